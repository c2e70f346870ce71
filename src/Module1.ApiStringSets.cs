/*
 * Offset-based helpers for several packed native string structures, with every field read at a
 * fixed byte offset. A name/value map keeps alternating names and values in an embedded narrow
 * string set at offset 40. AddEntry and AppendAndBuild feed that set, and BuildTables copies its
 * string pointers into parallel name and value vectors and records the pair count. The lookups
 * then scan those vectors case-insensitively, so they only see entries added before the last
 * BuildTables. A wide string set keeps null-separated strings in one block with a pointer index,
 * which Reserve rebuilds after moving the block, and offers joining and several search modes.
 * Pointer vectors, a growable wide buffer, and small allocator, path and character helpers
 * complete the file.
 */
using System;
using System.Runtime.InteropServices;
using std;

internal partial class Module1 {
    /// <summary>
    /// The name is added as a whole string. The value uses valueLen, so it may be a slice. Pass
    /// fBuildTables as 0 when adding many entries, then build once.
    /// </summary>
    internal static unsafe void AddEntry(DStringMap* a, sbyte* aName, sbyte* aValue, int valueLen, int fBuildTables) {
        // Both strings go into the set at offset 40, name first. Names therefore sit at even
        // positions and values at odd ones, which is the alternation BuildTables depends on.
        AddString((DStringSet*)((byte*)a + 40), aName, -1);
        AddString((DStringSet*)((byte*)a + 40), aValue, valueLen);
        if (fBuildTables != 0) {
            BuildTables(a);
        }
    }
    /// <summary>
    /// The whole block goes in through AppendStringBlock and the tables are rebuilt once, so
    /// lookups see the new entries as soon as this returns.
    /// </summary>
    internal static unsafe void AppendAndBuild(DStringMap* a, sbyte* buf, int aLen) {
        AppendStringBlock((DStringSet*)((byte*)a + 40), buf, aLen);
        BuildTables(a);
    }
    /// <summary>
    /// Rebuilds the name vector at offset 0 and the value vector at offset 20 from the string set,
    /// and stores the pair count at offset 76. That count bounds every lookup below, so after
    /// AddEntry with fBuildTables 0 the lookups keep using the old count.
    /// </summary>
    internal static unsafe void BuildTables(DStringMap* a) {
        int b;
        // Entries alternate name, value. The pair count is half the string count, so a trailing
        // unpaired name is ignored.
        int c = *(int*)((byte*)a + 40) / 2;
        *(int*)((byte*)a + 76) = c;
        b = 0;
        if (0 < c) {
            sbyte* d, f;
            // Slots come from GetNarrowVectorSlot, so a pointer reaches a vector's array only when
            // that vector already reports a size above b. Otherwise it lands in the spare slot.
            NarrowPairStore* h = (NarrowPairStore*)((byte*)a + 20);
            do {
                // Pair b reads string 2b as the name and 2b+1 as the value. For example, pair 1
                // reads strings 2 and 3, and with 5 strings only pairs 0 and 1 are built.
                f = GetStringAt((DStringSet*)((byte*)a + 40), b * 2);
                *GetNarrowVectorSlot((NarrowPairStore*)a, b) = f;
                d = GetStringAt((DStringSet*)((byte*)a + 40), b * 2 + 1);
                *GetNarrowVectorSlot(h, b) = d;
                b = b + 1;
            } while (b < *(int*)((byte*)a + 76));
        }
    }
    /// <summary>
    /// Reads the pointer 52 bytes in, which is 12 bytes into the embedded string set at offset 40.
    /// </summary>
    internal static unsafe sbyte* GetStringData(DStringMap* a) {
        return *(sbyte**)((byte*)a + 52);
    }
    /// <summary>
    /// Reads the int 4 bytes into the embedded string set. This is not the pair count at offset 76.
    /// </summary>
    internal static unsafe int GetDataLength(DStringMap* a) {
        return *(int*)((byte*)a + 44);
    }
    /// <summary>
    /// which selects the nth case-insensitive match, counting from 0. -1 means there are fewer
    /// matches than that.
    /// </summary>
    internal static unsafe int FindKeyIndex(DStringMap* a, sbyte* aName, int which) {
        // Example: with names "a", "B", "A", aName "a" and which 1, index 0 matches and which
        // drops to 0, then index 2 matches and 2 is returned. A negative which never reaches 0, so
        // it always yields -1.
        int b = 0;
        while (b < *(int*)((byte*)a + 76)) {
            if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, b), aName) == 0) {
                if (which == 0) {
                    return b;
                }
                which = which - 1;
            }
            b = b + 1;
        }
        return -1;
    }
    /// <summary>
    /// Same matching as FindKeyIndex, but returns the value. Null means there is no such match.
    /// </summary>
    internal static unsafe sbyte* FindValue(DStringMap* a, sbyte* aName, int which) {
        // Walks the names exactly as FindKeyIndex does, then reads the value vector at offset 20
        // at the matching index. A stored null value also comes back as null.
        int b = 0;
        while (b < *(int*)((byte*)a + 76)) {
            if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, b), aName) == 0) {
                if (which == 0) {
                    return *GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), b);
                }
                which = which - 1;
            }
            b = b + 1;
        }
        return null;
    }
    /// <summary>
    /// Appends the value of every name that matches aName, ignoring case, in table order. Example:
    /// matches with values "x" and "yz" append "x yz " to s, ending with a space.
    /// </summary>
    internal static unsafe void AppendValuesToText(DStringMap* a, sbyte* aName, DString* s) {
        sbyte* b;
        int c = 0;
        if (0 < *(int*)((byte*)a + 76)) {
            do {
                if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, c), aName) == 0) {
                    b = *GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), c);
                    if (b != null) {
                        // The length is measured by hand up to the terminator so AppendRaw gets an
                        // explicit count. An empty value appends no characters but still gets its
                        // space.
                        sbyte* d = b;
                        if (*b != 0) {
                            do {
                                d = d + 1;
                            } while (*d != 0);
                        }
                        int f = (int)(d - b);
                        AppendRaw(s, b, f);
                    }
                    // A space follows every matching entry, even one with a null value, so the
                    // output keeps one separator per match.
                    AppendCharacter(s, 0x20);
                }
                c = c + 1;
            } while (c < *(int*)((byte*)a + 76));
        }
    }
    /// <summary>
    /// Adds every matching value to s in table order, each as a whole string. s is appended to, not
    /// cleared.
    /// </summary>
    internal static unsafe void AppendValuesToList(DStringMap* a, sbyte* aName, DStringSet* s) {
        int b = 0;
        if (0 < *(int*)((byte*)a + 76)) {
            do {
                if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, b), aName) == 0) {
                    sbyte** c = GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), b);
                    AddString(s, *c, -1);
                }
                b = b + 1;
            } while (b < *(int*)((byte*)a + 76));
        }
    }
    /// <summary>
    /// An out-of-range i returns whatever the spare slot holds instead of reading past the array,
    /// because GetNarrowVectorSlot falls back to it.
    /// </summary>
    internal static unsafe sbyte* GetKeyAt(DStringMap* a, int i) {
        return *GetNarrowVectorSlot((NarrowPairStore*)a, i);
    }
    internal static unsafe sbyte* GetValueAt(DStringMap* a, int i) {
        return *GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), i);
    }
    /// <summary>
    /// Counts case-insensitive name matches. FindKeyIndex and FindValue find a match for every
    /// which from 0 to this count minus 1.
    /// </summary>
    internal static unsafe int CountKey(DStringMap* a, sbyte* name) {
        int b;
        int c = 0;
        b = 0;
        if (0 < *(int*)((byte*)a + 76)) {
            do {
                sbyte** d = GetNarrowVectorSlot((NarrowPairStore*)a, b);
                if (Ascii_stricmp(name, *d) == 0) {
                    c = c + 1;
                }
                b = b + 1;
            } while (b < *(int*)((byte*)a + 76));
        }
        return c;
    }
    /// <summary>
    /// Copies other into a through CopyContents and returns a, so the call can be chained like an
    /// assignment.
    /// </summary>
    internal static unsafe DWStringSet* CopyFrom(DWStringSet* a, DWStringSet* other) {
        CopyContents(a, other);
        return a;
    }
    /// <summary>
    /// Layout used by this and the other DWStringSet helpers: the item count at offset 0, capacity
    /// in characters at 4, used length at 8, block pointer at 12, and the item pointer vector at
    /// 16.
    /// </summary>
    internal static unsafe void Reserve(DWStringSet* a, int newLen) {
        if (newLen >= *(int*)((byte*)a + 4)) {
            int n;
            // The minimum capacity is 3 characters. Nothing happens unless newLen reaches the
            // current capacity.
            if (newLen >= 3) {
                n = newLen;
            } else {
                n = 3;
            }
            newLen = n;
            char* b, c, d;
            int f, h;
            char* i = *(char**)((byte*)a + 12);
            int p;
            // The byte size is twice the character count. If newLen, read as unsigned, is past the
            // int range, p becomes -1, which is the largest size once cast to uint.
            if ((uint)newLen <= 2147483647u) {
                p = newLen << 1;
            } else {
                p = -1;
            }
            // The old block stays alive until the used characters have been copied out of it, and
            // only then is it released.
            d = (char*)AllocateMemory((uint)p);
            *(int*)((byte*)a + 4) = newLen;
            // The copy is terminated at the old used length. The block holds strings separated by
            // nulls and ends with an empty string.
            memmove((void*)d, (void*)i, (uint)(*(int*)((byte*)a + 8) << 1));
            d[*(int*)((byte*)a + 8)] = '\0';
            *(char**)((byte*)a + 12) = d;
            ReleaseMemory((void*)i);
            *(int*)a = 0;
            *(int*)((byte*)a + 8) = 1;
            // The index is rebuilt from scratch because the old item pointers pointed into the
            // released block. Count restarts at 0 and used length at 1, which accounts for the
            // final empty string.
            b = *(char**)((byte*)a + 12);
            // An empty block, whose first character is zero, leaves the count at 0 and the used
            // length at 1.
            if (*b != 0) {
                int l;
                WidePointerVector* m = (WidePointerVector*)((byte*)a + 16);
                do {
                    h = *(int*)a;
                    l = h;
                    *(int*)a = h + 1;
                    *GetWidePointerSlot(m, l) = b;
                    c = b;
                    if (*c != 0) {
                        do {
                            c = c + 1;
                        } while (*c != 0);
                    }
                    // Each item adds its length plus its terminator. Example: for the block "ab",
                    // "c" and then the empty string, used goes 1, 4, 6 and the count ends at 2.
                    f = (int)(c - b) + 1;
                    b = b + f;
                    *(int*)((byte*)a + 8) = *(int*)((byte*)a + 8) + f;
                } while (*b != 0);
            }
        }
    }
    internal static unsafe void AddPair(DWStringSet* a, char* f, char* v) {
        // The pair is dropped entirely if either side is null, empty or whitespace only, so names
        // and values stay aligned.
        if (!strIsBlank(f) && !strIsBlank(v)) {
            // The name is added before the value, so in a set holding only pairs the names sit at
            // even indices.
            AddString(a, f, -1);
            AddString(a, v, -1);
        }
    }
    /// <summary>
    /// Writes every item to dest in order, separated by the delimiter. Example: items "a b" and
    /// "c", with delimiter 0 and quote '"', produce "a b" in quotes, a space, then c.
    /// </summary>
    internal static unsafe void JoinTo(DWStringSet* a, DWString* dest, [MarshalAs(UnmanagedType.U2)] char delimiter, [MarshalAs(UnmanagedType.U2)] char quote) {
        // A zero delimiter means a space.
        char f;
        if (delimiter != 0) {
            f = delimiter;
        } else {
            f = ' ';
        }
        delimiter = f;
        int b = 0;
        if (0 < *(int*)a) {
            do {
                // The separator goes before each item except the first, so there is no leading or
                // trailing delimiter, and a single item gets none.
                if (b > 0) {
                    PutChar(dest, delimiter);
                }
                int c;
                // Only items containing the delimiter are wrapped in quote. A zero quote disables
                // quoting. Quotes already inside an item are not escaped.
                if (wcschr(GetStringAt(a, b), delimiter) != null) {
                    c = 1;
                    if (quote != 0) {
                        PutChar(dest, quote);
                    }
                } else {
                    c = 0;
                }
                char* d = GetStringAt(a, b);
                AppendWideText(dest, d);
                // c records that the item held the delimiter, so a closing quote is written only
                // where an opening one was.
                if (c != 0 && quote != 0) {
                    PutChar(dest, quote);
                }
                b = b + 1;
            } while (b < *(int*)a);
        }
    }
    internal static unsafe int GetCount(DWStringSet* a) {
        return *(int*)a;
    }
    /// <summary>
    /// A linear, case-sensitive exact comparison. It returns the first equal entry or -1 and does
    /// not depend on the order of entries.
    /// </summary>
    internal static unsafe int FindSorted(DWStringSet* a, char* s) {
        char* b;
        char* t;
        int d = 0;
        while (d < *(int*)a) {
            b = GetStringAt(a, d);
            t = s;
            // Characters are compared until they differ, and reaching a shared terminator means
            // the strings are equal. Example: s "ab" against entry "abc" stops at 0 versus 'c', so
            // a prefix is not a match.
            while (*t == *b) {
                if (*t == 0) {
                    return d;
                }
                t = t + 1;
                b = b + 1;
            }
            d = d + 1;
        }
        return -1;
    }
    /// <summary>
    /// Returns the first entry that equals s ignoring case through _wcsicmp, or -1. An empty set
    /// gives -1.
    /// </summary>
    internal static unsafe int IndexOfIgnoreCase(DWStringSet* a, char* s) {
        int b = 0;
        while (b < *(int*)a) {
            if (_wcsicmp(s, GetStringAt(a, b)) == 0) {
                return b;
            }
            b = b + 1;
        }
        return -1;
    }
    internal static unsafe int IndexOfPrefixMatch(DWStringSet* a, char* s) {
        int b;
        char* c = s;
        if (*s != 0) {
            do {
                c = c + 1;
            } while (*c != 0);
        }
        // Only the length of s is compared, so an entry matches when it starts with s. An empty s
        // matches entry 0 whenever the list is not empty.
        int d = (int)(c - s);
        b = 0;
        while (b < *(int*)a) {
            // Example: s "ab" against entries "xa" and "abc" returns 1, because only the first two
            // characters of each entry are compared.
            if (wcsncmp(s, GetStringAt(a, b), (uint)d) == 0) {
                return b;
            }
            b = b + 1;
        }
        return -1;
    }
    /// <summary>
    /// Returns the block pointer. The block holds every item back to back, each followed by its
    /// terminator.
    /// </summary>
    internal static unsafe char* GetDataBuffer(DWStringSet* a) {
        return *(char**)((byte*)a + 12);
    }
    /// <summary>
    /// The used length in characters counts every terminator, including the final empty string's,
    /// so an empty set reports 1 after Reserve.
    /// </summary>
    internal static unsafe int GetDataLength(DWStringSet* a) {
        return *(int*)((byte*)a + 8);
    }
    /// <summary>
    /// Adds each string of other to a in order, each as a whole string. other is only read.
    /// </summary>
    internal static unsafe void AddAll(DWStringSet* a, DWStringSet* other) {
        int b = 0;
        if (0 < *(int*)other) {
            do {
                AddString(a, GetStringAt(other, b), -1);
                b = b + 1;
            } while (b < *(int*)other);
        }
    }
    /// <summary>
    /// Maps IsAbsolutePath's result for the text at offset 12 to exactly 1 or 0.
    /// IsFilenameAbsolute, by contrast, returns the raw value.
    /// </summary>
    internal static unsafe int IsAbsolute(DUrl* a) {
        int b;
        if (IsAbsolutePath(*(sbyte**)((byte*)a + 12)) != 0) {
            b = 1;
        } else {
            b = 0;
        }
        return b;
    }
    /// <summary>
    /// Returns the first ch in str, or the position of its terminator. A null str gives null.
    /// </summary>
    internal static unsafe sbyte* FindCharOrEnd(sbyte* str, sbyte ch) {
        if (str == null) {
            return null;
        }
        sbyte* a;
        // strchr with ch 0 already finds the terminator, so that case also returns the end of the
        // string.
        sbyte* b = (sbyte*)strchr(str, ch);
        if (b == null) {
            a = str;
            if (*str != 0) {
                do {
                    a = a + 1;
                } while (*a != 0);
            }
            // When the character is absent, this returns the terminator's position, never null, so
            // callers can always measure up to it.
            b = (int)(a - str) + str;
        }
        return b;
    }
    /// <summary>
    /// Frees the array and zeroes both ints at offsets 0 and 4. After that, GetNarrowVectorSlot
    /// sends every index to the spare slot, because the size at offset 4 is 0.
    /// </summary>
    internal static unsafe void ReleaseNarrowVector(NarrowPairStore* a) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
    }
    /// <summary>
    /// Same reset as ReleaseNarrowVector, here for a vector of wide string pointers.
    /// </summary>
    internal static unsafe void ReleaseWideVector(WidePointerVector* a) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
    }
    /// <summary>
    /// Same reset as ReleaseNarrowVector, here for a character array.
    /// </summary>
    internal static unsafe void ReleaseWideCharVector(WideCharVector* a) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
    }
    /// <summary>
    /// Returns the array pointer at offset 8, which is null after a release or free.
    /// </summary>
    internal static unsafe ushort* GetWideCharData(WideCharVector* a) {
        return *(ushort**)((byte*)a + 8);
    }
    /// <summary>
    /// Reads the size at offset 4, which is the bound GetWideVectorSlot checks.
    /// </summary>
    internal static unsafe int GetWideVectorSize(WidePointerVector* a) {
        return *(int*)((byte*)a + 4);
    }
    internal static unsafe char** GetWideVectorSlot(WidePointerVector* a, int i) {
        // An out-of-range index returns a spare slot inside the vector itself instead of touching
        // the array. Writes through it are kept, but do not reach the array.
        if (i >= 0 && i < *(int*)((byte*)a + 4)) {
            return *(char***)((byte*)a + 8) + i;
        }
        return (char**)((byte*)a + 12);
    }
    internal static unsafe int GetNarrowVectorSize(NarrowPairStore* a) {
        return *(int*)((byte*)a + 4);
    }
    /// <summary>
    /// Same out-of-range fallback as the wide vector: a spare slot 12 bytes into the structure.
    /// </summary>
    internal static unsafe sbyte** GetNarrowVectorSlot(NarrowPairStore* a, int i) {
        // Example: with size 3, i of 3 or -1 returns the spare slot, while i of 2 returns the
        // third element.
        if (i >= 0 && i < *(int*)((byte*)a + 4)) {
            return *(sbyte***)((byte*)a + 8) + i;
        }
        return (sbyte**)((byte*)a + 12);
    }
    internal static unsafe void EnsureWideCapacity(WideBuffer* a, int newSize, int dataCount) {
        int b;
        uint c;
        char* d;
        uint f;
        int h, i;
        // Layout used: capacity in characters at offset 0, data pointer at 4, and owning flag byte
        // at 8.
        int l = *(int*)a;
        // Never shrinks. A request at or below the current capacity changes nothing.
        if (l < newSize) {
            b = newSize;
            i = l;
            // Starting from capacity 0 or less, the request is taken as is, with no doubling or
            // rounding. A first request of 700 allocates exactly 700 characters.
            if (i > 0) {
                h = i * 2;
                int m;
                // Grows to at least double the old capacity. Sizes between 513 and 4095 are
                // rounded up to 1024, 2048 or 4096. For example, capacity 300 with a request of
                // 310 goes to 600, then to 1024. Above 4096 the doubled value is kept.
                if (newSize >= h) {
                    m = b;
                } else {
                    m = h;
                }
                b = m;
                if (b > 512) {
                    if (b < 1024) {
                        b = 1024;
                    } else if (b < 2048) {
                        b = 2048;
                    } else if (b < 4096) {
                        b = 4096;
                    }
                }
            }
            // The byte count wraps to the maximum when doubling would overflow, so the allocator
            // fails instead of returning a short block.
            if ((uint)b <= 2147483647U) {
                f = (uint)(b << 1);
            } else {
                f = 4294967295U;
            }
            d = (char*)AllocateMemory(f);
            // dataCount characters are read from the old buffer, so dataCount should not exceed
            // the old capacity. The copy is skipped when there is no old storage.
            c = *(uint*)((byte*)a + 4);
            if (c != 0u && *(int*)a > 0) {
                // Only the first dataCount characters are preserved; anything past them is not
                // carried over. The buffer is cleared before the new storage is attached, and the
                // owning flag is set.
                memmove((void*)d, (void*)c, (uint)(dataCount << 1));
            }
            FreeBuffer(a);
            *(char**)((byte*)a + 4) = d;
            *(int*)a = b;
            *(sbyte*)((byte*)a + 8) = 1;
        }
    }
    /// <summary>
    /// Frees the array and nulls the pointer. Unlike ReleaseNarrowVector, it leaves the ints at
    /// offsets 0 and 4 as they are.
    /// </summary>
    internal static unsafe void FreeNarrowBuffer(NarrowPairStore* a) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
    }
    /// <summary>
    /// Same as FreeNarrowBuffer, here for the wide pointer vector; the counters are not touched.
    /// </summary>
    internal static unsafe void FreeWideBuffer(WidePointerVector* a) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
    }
    /// <summary>
    /// Same as FreeNarrowBuffer, here for the character array; the counters are not touched.
    /// </summary>
    internal static unsafe void FreeWideCharBuffer(WideCharVector* a) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
    }
    /// <summary>
    /// Frees the current array and takes ownership of tempNewArray. The caller must not free it
    /// afterwards.
    /// </summary>
    internal static unsafe void ReplaceWideCharBuffer(WideCharVector* a, int aSize, ushort* tempNewArray) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
        *(ushort**)((byte*)a + 8) = tempNewArray;
        *(int*)a = aSize;
    }
    /// <summary>
    /// Reports the byte at offset 4 of the sentry as a bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSentryOk(StreamBase.sentry* a) {
        return *((byte*)a + 4) != 0;
    }
    internal static unsafe StreamBase* PassThroughStream(StreamBase* _Val) {
        return _Val;
    }
    /// <summary>
    /// Only the int at offset 0 takes aSize. The size at offset 4, which bounds GetWideVectorSlot,
    /// is not changed here.
    /// </summary>
    internal static unsafe void ReplaceWideVectorBuffer(WidePointerVector* a, int aSize, char** tempNewArray) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
        *(char***)((byte*)a + 8) = tempNewArray;
        *(int*)a = aSize;
    }
    /// <summary>
    /// As with the wide vector, offset 0 takes aSize and the size at offset 4 that
    /// GetNarrowVectorSlot checks is left unchanged.
    /// </summary>
    internal static unsafe void ReplaceNarrowVectorBuffer(NarrowPairStore* a, int aSize, sbyte** tempNewArray) {
        void* b = *(void**)((byte*)a + 8);
        if (b != null) {
            ReleaseMemory(b);
            *(void**)((byte*)a + 8) = null;
        }
        *(sbyte***)((byte*)a + 8) = tempNewArray;
        *(int*)a = aSize;
    }
    internal static unsafe std.CharAllocator* PassThroughAllocator(std.CharAllocator* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Ignores _Al and returns a.
    /// </summary>
    internal static unsafe std.CharAllocator* SelectAllocator(std.CharAllocator* a, std.CharAllocator* _Al) {
        return a;
    }
    internal static unsafe std._Fake_proxy_ptr_impl* ReturnProxySelf(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* A_0, std._Container_base0* A_1) {
        return a;
    }
    /// <summary>
    /// Reports the largest unsigned 32-bit value for every allocator, without reading it.
    /// </summary>
    internal static unsafe uint MaxAllocationSize(std.CharAllocator* A_0) {
        return 4294967295U;
    }
    internal static unsafe std.CharAllocator* CastProxyToAllocator(std.ProxyAllocator* a) {
        return (std.CharAllocator*)a;
    }
    internal static unsafe std.CharAllocator* CastBaseToAllocator(NativeBuffer24* a) {
        return (std.CharAllocator*)a;
    }
    /// <summary>
    /// Returns the pointer whose target is larger, with _Left on a tie. Example: targets 5 and 5
    /// return _Left, and 3 and 7 return _Right.
    /// </summary>
    internal static unsafe uint* MaxPointerByValue(uint* _Left, uint* _Right) {
        uint* a;
        if (*_Left >= *_Right) {
            a = _Left;
        } else {
            a = _Right;
        }
        return a;
    }
    /// <summary>
    /// Ties return _Left, which matches MaxPointerByValue.
    /// </summary>
    internal static unsafe uint* MinPointerByValue(uint* _Left, uint* _Right) {
        uint* a;
        if (*_Right >= *_Left) {
            a = _Left;
        } else {
            a = _Right;
        }
        return a;
    }
    /// <summary>
    /// Returns the int maximum, as an unsigned value, for every buffer.
    /// </summary>
    internal static unsafe uint MaxSizeValue(NativeBuffer24* a) {
        return 2147483647U;
    }
    internal static unsafe void* AllocateRaw(uint _Bytes) {
        return (void*)@new(_Bytes);
    }
    internal static unsafe void* AllocateBytes(uint _Bytes) {
        if (_Bytes == 0u) {
            return null;
        }
        // Requests of 4096 bytes or more take the aligned path, which stores a hidden header.
        // Smaller ones are plain allocations, and zero returns null without allocating.
        if (_Bytes >= 4096u) {
            return AllocateAligned(_Bytes);
        }
        return (void*)@new(_Bytes);
    }
    internal static uint IdentityCount(uint _Count) {
        return _Count;
    }
    /// <summary>
    /// Uses the same three-way split as AllocateBytes. _Count serves directly as the byte count
    /// because the elements are single bytes.
    /// </summary>
    internal static unsafe sbyte* AllocateArray(std.CharAllocator* a, uint _Count) {
        void* b;
        if (_Count == 0u) {
            b = null;
        } else if (_Count >= 4096u) {
            b = AllocateAligned(_Count);
        } else {
            b = (void*)@new(_Count);
        }
        return (sbyte*)b;
    }
    internal static unsafe sbyte* AllocateFromCountPointer(std.CharAllocator* _Al, uint* _Count) {
        // The count is read through an int view of the pointer.
        return AllocateArray(_Al, (uint)*(int*)_Count);
    }
    /// <summary>
    /// Allocates one byte more than *_Capacity and then restores the caller's value. Example: 15
    /// allocates 16 bytes, and *_Capacity is 15 again on return.
    /// </summary>
    internal static unsafe sbyte* AllocateWithGuard(std.CharAllocator* _Al, uint* _Capacity) {
        *(int*)_Capacity = *(int*)_Capacity + 1;
        uint a = (uint)*(int*)_Capacity;
        sbyte* b = AllocateArray(_Al, a);
        *(int*)_Capacity = *(int*)_Capacity + -1;
        return b;
    }
    /// <summary>
    /// Allocates nothing and returns _Where, so an object can be built in storage the caller
    /// already owns.
    /// </summary>
    internal static unsafe void* PlacementNew(uint _Size, void* _Where) {
        return _Where;
    }
    internal static unsafe sbyte** PassThroughPointer(sbyte** _Val) {
        return _Val;
    }
    internal static unsafe sbyte** PassThroughPointerArg(sbyte** _Arg) {
        return _Arg;
    }
    internal static unsafe void AssignPointer(sbyte** _Obj, sbyte** a) {
        *(int*)_Obj = *(int*)a;
    }
    internal static unsafe sbyte* PassThroughChar(sbyte* _Ptr) {
        return _Ptr;
    }
    internal static unsafe void ReleaseFakeProxy(std._Fake_proxy_ptr_impl* a) {
    }
    internal static unsafe void ReleaseContainerBlock(std.StringValue._Bxty* a) {
    }
    internal static unsafe void ReleaseContainerProxy(std.StringValue* a) {
    }
    internal static unsafe void ReleaseAllocatorProxy(std.ProxyAllocator* a) {
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLargeBuffer(std.StringValue* a) {
        return *(uint*)((byte*)a + 20) > 15u;
    }
    internal static unsafe std.CharAllocator* ProxyAsAllocator(std.ProxyAllocator* a) {
        return (std.CharAllocator*)a;
    }
    internal static unsafe std.CharAllocator* BaseAsAllocator(NativeBuffer24* a) {
        return (std.CharAllocator*)a;
    }
    /// <summary>
    /// Existing contents are released first. shouldDelete decides whether this buffer later frees
    /// pData.
    /// </summary>
    internal static unsafe void AttachWideBuffer(WideBuffer* a, char* pData, int aCount, [MarshalAs(UnmanagedType.U1)] bool shouldDelete) {
        FreeBuffer(a);
        *(char**)((byte*)a + 4) = pData;
        *(int*)a = aCount;
        *(bool*)((byte*)a + 8) = shouldDelete;
    }
    /// <summary>
    /// -1 is the not-found value that FindKeyIndex, FindSorted and the other index searches return.
    /// </summary>
    internal static int InvalidIndex() {
        return -1;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqualInts(int _Left, int _Right) {
        return _Left == _Right;
    }
    /// <summary>
    /// Counts the bytes before the terminator, so an empty string gives 0.
    /// </summary>
    internal static unsafe uint MeasureNarrowLength(sbyte* _First) {
        sbyte* a = _First;
        if (*_First != 0) {
            do {
                a = a + 1;
            } while (*a != 0);
        }
        return (uint)(a - _First);
    }
    internal static unsafe sbyte* GetUrlText(DUrl* a) {
        return *(sbyte**)((byte*)a + 12);
    }
    internal static unsafe sbyte** GetNarrowVectorData(NarrowPairStore* a) {
        return *(sbyte***)((byte*)a + 8);
    }
    /// <summary>
    /// Casting through byte zero-extends the character. A byte of 0xE9 becomes U+00E9 rather than a
    /// sign-extended value.
    /// </summary>
    internal static unsafe DWString* AppendNarrowChar(DWString* a, sbyte c) {
        PutChar(a, (char)(byte)c);
        return a;
    }
    /// <summary>
    /// Both backslash and forward slash count as separators. The result is 1 or 0.
    /// </summary>
    internal static int IsPathSeparatorWide([MarshalAs(UnmanagedType.U2)] char c) {
        int a = 0;
        if (c == '\\' || c == '/') {
            a = 1;
        }
        return a;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ContainsChar(DString* a, sbyte c) {
        // A zero character always reports false; it is not taken as the terminator.
        if (c != 0) {
            sbyte* d = (sbyte*)strchr(*(sbyte**)((byte*)a + 12), c);
            if (d != null && d - *(sbyte**)((byte*)a + 12) >= 0) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the same constant for every buffer, without reading it.
    /// </summary>
    internal static unsafe int GetBufferCapacity(TCFilenameBuf* a) {
        return 4094;
    }
    internal static unsafe char* GetBufferData(TCFilenameBuf* a) {
        return *(char**)a;
    }
    /// <summary>
    /// Frees the buffer pointer at offset 0 and nulls it, so GetBufferData then returns null.
    /// </summary>
    internal static unsafe void ReleaseFileNameBuffer(TCFilenameBuf* a) {
        ReleaseMemory(*(void**)a);
        *(char**)a = null;
    }
    internal static unsafe int IsFilenameAbsolute(DFilename* a) {
        return IsAbsolutePath(*(sbyte**)((byte*)a + 12));
    }
    /// <summary>
    /// IsUncPath's bool result is mapped to 1 or 0, as is IsDrivePath's in the next method.
    /// </summary>
    internal static unsafe int IsFilenameUnc(DFilename* a) {
        return IsUncPath(*(sbyte**)((byte*)a + 12)) ? 1 : 0;
    }
    internal static unsafe int IsFilenameDrivePath(DFilename* a) {
        return IsDrivePath(*(sbyte**)((byte*)a + 12)) ? 1 : 0;
    }
    internal static int IsPathSeparatorNarrow(sbyte c) {
        int a = 0;
        if (c == '\\' || c == '/') {
            a = 1;
        }
        return a;
    }
    internal static unsafe DWString* AppendWideChar(DWString* a, [MarshalAs(UnmanagedType.U2)] char wc) {
        PutChar(a, wc);
        return a;
    }
    /// <summary>
    /// On a tie, a is returned.
    /// </summary>
    internal static int MinInt(int a, int b) {
        int c;
        if (a <= b) {
            c = a;
        } else {
            c = b;
        }
        return c;
    }
    internal static unsafe DWString* AppendWideString(DWString* a, char* ws) {
        AppendWideText(a, ws);
        return a;
    }
    internal static unsafe int GetWideCount(WideBuffer* a) {
        return *(int*)a;
    }
    /// <summary>
    /// Sets the pointer at offset 0 back to the pointer at offset 16. It also sets the int at
    /// offset 8 to one less than the int at offset 12, keeping one character back.
    /// </summary>
    internal static unsafe void ResetWideBuffer(DWString* a) {
        *(char**)a = *(char**)((byte*)a + 16);
        *(int*)((byte*)a + 8) = *(int*)((byte*)a + 12) - 1;
    }
    /// <summary>
    /// A null or empty string appends nothing. Otherwise the length is measured and all characters
    /// go to AppendWideChars in one call.
    /// </summary>
    internal static unsafe void AppendWideText(DWString* a, char* s) {
        if (s != null && *s != 0) {
            char* b = s;
            do {
                b = b + 1;
            } while (*b != 0);
            int c = (int)(b - s);
            AppendWideChars(a, s, c);
        }
    }
    /// <summary>
    /// Appends one character at a time until the terminator, which itself is not appended.
    /// </summary>
    internal static unsafe void AppendNarrowText(DString* a, sbyte* s) {
        sbyte b = *s;
        if (b != 0) {
            do {
                AppendCharacter(a, b);
                s = s + 1;
                b = *s;
            } while (b != 0);
        }
    }
    /// <summary>
    /// Forwards to the two-argument overload with true.
    /// </summary>
    internal static unsafe void FreeString(DString* a) {
        FreeString(a, true);
    }
    /// <summary>
    /// Works over the stored length at offset 4 of the data at offset 12. Example: "a.b.c" with '.'
    /// replaced by '/' becomes "a/b/c".
    /// </summary>
    internal static unsafe void ReplaceChars(DString* a, sbyte from, sbyte to) {
        sbyte* b, c, d;
        sbyte* f = *(sbyte**)((byte*)a + 12);
        d = f + *(int*)((byte*)a + 4);
        // A zero from replaces embedded nulls within the stored length. The terminator beyond that
        // length is left untouched.
        if (from == 0) {
            c = f;
            if (c < d) {
                do {
                    if (*c == 0) {
                        *c = to;
                    }
                    c = c + 1;
                } while (c < d);
            }
        } else {
            b = f;
            if (b < d) {
                do {
                    if (*b == from) {
                        *b = to;
                    }
                    b = b + 1;
                } while (b < d);
            }
        }
    }
    /// <summary>
    /// The numeric image's text starts at its first byte, so the struct pointer itself is returned
    /// as the text.
    /// </summary>
    internal static unsafe sbyte* GetNumericImageText(NumImage* a) {
        return (sbyte*)a;
    }
    /// <summary>
    /// The byte is reinterpreted as sbyte for AppendCharacter, so 0xE9 arrives as -23.
    /// </summary>
    internal static unsafe DString* AppendByte(DString* a, byte c) {
        AppendCharacter(a, (sbyte)c);
        return a;
    }
    /// <summary>
    /// Reads the int at offset 8, which ResetWideBuffer sets to one less than the int at offset 12.
    /// </summary>
    internal static unsafe int GetWideCapacity(DWString* a) {
        return *(int*)((byte*)a + 8);
    }
    /// <summary>
    /// Returns the pointer at offset 0, which ResetWideBuffer sets back to the pointer stored at
    /// offset 16.
    /// </summary>
    internal static unsafe char* GetWideData(DWString* a) {
        return *(char**)a;
    }
}
