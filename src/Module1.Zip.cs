internal partial class Module1 {
    /// <summary>
    /// Copies two fixed 256-byte text fields, at offsets 0 and 256, and then the seven single bytes
    /// at offsets 512 to 518. Each text copy stops at the source terminator or after 255
    /// characters, then always writes a terminator, so a 300-character source keeps its first 255
    /// characters. A null source leaves an empty string in the destination, and a null destination
    /// is never written by the text copies.
    /// </summary>
    internal static unsafe void CopyFileParserException(CFileParserException* a, CFileParserException* other) {
        sbyte* b, c;
        sbyte d;
        int e;
        int f = 256;
        c = (sbyte*)a;
        sbyte h;
        CFileParserException* i;
        sbyte* l;
        if (other != null) {
            if (a != null) {
                if (*(sbyte*)other != 0) {
                    // m is the distance from the destination to the source, so the single cursor c
                    // can read the source at c + m and write the destination at c.
                    int m = (int)((nint)other - (nint)a);
                    do {
                        int p = f;
                        f = f - 1;
                        // The budget starts at 256 and the copy stops once it reaches 1, so at
                        // most 255 characters are written and byte 255 is left for the terminator.
                        if (p <= 1) {
                            break;
                        }
                        *c = *(sbyte*)(m + (nint)c);
                        c = (sbyte*)((nint)c + 1);
                    } while (*(sbyte*)(m + (nint)c) != 0);
                }
                *c = 0;
            }
        } else if (a != null) {
            *(sbyte*)a = 0;
        }
        // The second text field at offset 256 follows the same rules as the first: 255 characters
        // at most, then a terminator.
        e = 256;
        l = (sbyte*)((nint)other + 256);
        i = (CFileParserException*)((nint)a + 256);
        b = (sbyte*)i;
        if (l != null) {
            if (b != null) {
                d = *l;
                if (d != 0) {
                    // n plays the same role as m: the offset from the destination field to the
                    // source field.
                    int n = (int)((nint)other + 256 - (nint)i);
                    do {
                        int s = e;
                        e = e - 1;
                        if (s <= 1) {
                            break;
                        }
                        *b = d;
                        b = (sbyte*)((nint)b + 1);
                        // The cursor has already moved forward, so this reads the next source
                        // character, and the loop test stops on its terminator.
                        h = *(sbyte*)(n + (nint)b);
                        d = h;
                    } while (h != 0);
                }
                *b = 0;
            }
        } else if (b != null) {
            *b = 0;
        }
        *(byte*)((nint)a + 512) = *(byte*)((nint)other + 512);
        *(byte*)((nint)a + 513) = *(byte*)((nint)other + 513);
        *(byte*)((nint)a + 515) = *(byte*)((nint)other + 515);
        *(byte*)((nint)a + 514) = *(byte*)((nint)other + 514);
        *(byte*)((nint)a + 516) = *(byte*)((nint)other + 516);
        *(byte*)((nint)a + 517) = *(byte*)((nint)other + 517);
        *(byte*)((nint)a + 518) = *(byte*)((nint)other + 518);
    }
    /// <summary>
    /// Calls fzt on the destination before the field copy and returns the destination so
    /// assignments can be chained; the fields come from CopyFileParserException.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ZipBombException* AssignZipBombException(ZipBombException* a, ZipBombException* other) {
        fzt((CFileParserException*)a);
        CopyFileParserException((CFileParserException*)a, (CFileParserException*)other);
        return a;
    }
    /// <summary>
    /// Unlike AssignZipBombException, this does not call fzt first; it only copies the shared
    /// CFileParserException layout.
    /// </summary>
    internal static unsafe void CopyZipBombException(ZipBombException* a, ZipBombException* other) {
        CopyFileParserException((CFileParserException*)a, (CFileParserException*)other);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe EstimatedContainerState* AssignEstimatedContainerState(EstimatedContainerState* a, EstimatedContainerState* other) {
        // Returns the destination after a plain six-field copy, so calls can be chained.
        CopyEstimatedContainerState(a, other);
        return a;
    }
    /// <summary>
    /// Copies six doubles at offsets 0 to 40, 48 bytes in all, field by field.
    /// </summary>
    internal static unsafe void CopyEstimatedContainerState(EstimatedContainerState* a, EstimatedContainerState* other) {
        *(double*)a = *(double*)other;
        *(double*)((nint)a + 8) = *(double*)((nint)other + 8);
        *(double*)((nint)a + 16) = *(double*)((nint)other + 16);
        *(double*)((nint)a + 32) = *(double*)((nint)other + 32);
        *(double*)((nint)a + 24) = *(double*)((nint)other + 24);
        *(double*)((nint)a + 40) = *(double*)((nint)other + 40);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe UtcDate* AssignUtcDate(UtcDate* a, UtcDate* other) {
        // Returns the destination so calls can be chained.
        CopyUtcDate(a, other);
        return a;
    }
    /// <summary>
    /// Copies a 16-bit value at offset 0 and six single bytes at offsets 2 to 7, eight bytes in
    /// all, and returns the destination.
    /// </summary>
    internal static unsafe UtcDate* CopyUtcDate(UtcDate* a, UtcDate* other) {
        *(short*)a = *(short*)other;
        *(sbyte*)((nint)a + 2) = *(sbyte*)((nint)other + 2);
        *(sbyte*)((nint)a + 3) = *(sbyte*)((nint)other + 3);
        *(sbyte*)((nint)a + 4) = *(sbyte*)((nint)other + 4);
        *(sbyte*)((nint)a + 5) = *(sbyte*)((nint)other + 5);
        *(sbyte*)((nint)a + 6) = *(sbyte*)((nint)other + 6);
        *(sbyte*)((nint)a + 7) = *(sbyte*)((nint)other + 7);
        return a;
    }
    /// <summary>
    /// Returns the destination after CopyZipDirEntry so calls can be chained.
    /// </summary>
    internal static unsafe ZipDirEntry* AssignZipDirEntry(ZipDirEntry* a, ZipDirEntry* other) {
        CopyZipDirEntry(a, other);
        return a;
    }
    /// <summary>
    /// Copies the string at offset 0 and the date at offset 36 through their own copy routines,
    /// then copies the listed scalar fields. The long at offset 48 is the value GetZipItemSize
    /// returns for an entry.
    /// </summary>
    internal static unsafe void CopyZipDirEntry(ZipDirEntry* a, ZipDirEntry* other) {
        AssignFrom((DString*)a, (DString*)other);
        FileDateCopy((dtsFileDate*)((nint)a + 36), (dtsFileDate*)((nint)other + 36));
        *(long*)((nint)a + 48) = *(long*)((nint)other + 48);
        *(long*)((nint)a + 56) = *(long*)((nint)other + 56);
        *(int*)((nint)a + 64) = *(int*)((nint)other + 64);
        *(int*)((nint)a + 68) = *(int*)((nint)other + 68);
        *(long*)((nint)a + 80) = *(long*)((nint)other + 80);
        *(byte*)((nint)a + 74) = *(byte*)((nint)other + 74);
        *(ushort*)((nint)a + 72) = *(ushort*)((nint)other + 72);
        *(int*)((nint)a + 88) = *(int*)((nint)other + 88);
    }
    /// <summary>
    /// Returns a pointer into the signature itself and not a copy, so the bytes it points to change
    /// whenever SetZipSignature writes.
    /// </summary>
    internal static unsafe sbyte* GetZipSignatureBytes(ZipSignature* a) {
        return (sbyte*)a;
    }
    /// <summary>
    /// Always writes exactly 4 bytes from v, so v must point to at least four readable bytes.
    /// </summary>
    internal static unsafe void SetZipSignature(ZipSignature* a, void* v) {
        memmove((void*)a, v, 4u);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLocalFileHeaderEncrypted(LocalFileHeader* a) {
        int b;
        short c = *(short*)((nint)a + 6);
        if ((short)(c & 1) == 0 && (short)(c & 64) == 0) {
            b = 0;
        } else {
            b = 1;
        }
        return (byte)b != 0;
    }
    internal static unsafe int GetZipItemCount(CZipDirectoryReader* a) {
        // The entry count is stored at offset 472 of the reader.
        return *(int*)((nint)a + 472);
    }
    /// <summary>
    /// Index bounds are checked against the count at offset 472, and the entry is found in the
    /// table at offset 424. An index out of range returns 0, which looks the same as a real
    /// zero-size item.
    /// </summary>
    internal static unsafe long GetZipItemSize(CZipDirectoryReader* a, int iItem) {
        if (iItem >= 0 && iItem < *(int*)((nint)a + 472)) {
            return *(long*)((nint)GetDirEntry((oq*)((nint)a + 424), iItem) + 48);
        }
        return 0L;
    }
    /// <summary>
    /// A record needs at least 5 bytes: one signed byte, then a little-endian 32-bit value, and the
    /// rest goes to hmo. For size 12, hmo gets 7. A size below 5 reads nothing and leaves the
    /// record as it was.
    /// </summary>
    internal static unsafe void ReadUnicodeStringRecord(UnicodeStringRecord* a, CReader* @in, int size) {
        if (size >= 5) {
            *(sbyte*)a = eyi(@in);
            *(int*)((nint)a + 4) = ReadInt32(@in);
            hmo(@in, (DString*)((nint)a + 8), size - 5);
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AlwaysTrue() {
        return true;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsMaxUInt32(uint val) {
        return (byte)(val == uint.MaxValue ? 1 : 0) != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsMaxUInt16(ushort val) {
        return (byte)(val == 65535 ? 1 : 0) != 0;
    }
    /// <summary>
    /// Zeroes the byte and int fields and prepares the string at offset 8 with fas(…, 127). Release
    /// it with DestroyUnicodeStringRecord, which destroys only that string.
    /// </summary>
    internal static unsafe UnicodeStringRecord* InitUnicodeStringRecord(UnicodeStringRecord* a) {
        *(sbyte*)a = 0;
        *(int*)((nint)a + 4) = 0;
        fas((DString*)((nint)a + 8), 127);
        return a;
    }
    internal static unsafe void DestroyUnicodeStringRecord(UnicodeStringRecord* a) {
        DStringDestroy((DString*)((nint)a + 8));
    }
    /// <summary>
    /// Unpacks MS-DOS packed date and time fields. The date holds the day in bits 0 to 4, the month
    /// in bits 5 to 8, and the years since 1980 in bits 9 to 15. The time holds seconds divided by
    /// two in bits 0 to 4, minutes in bits 5 to 10, and hours in bits 11 to 15. For example, time
    /// 0x7B2F becomes 15:25:30. Values are stored as decoded with no range checks, so a month can
    /// come out anywhere from 0 to 15.
    /// </summary>
    internal static unsafe void DosDateTimeToFileDate(dtsFileDate* date, ushort ffDate, ushort ffTime) {
        *(sbyte*)((nint)date + 3) = (sbyte)(ffDate % 32);
        // The day has been taken, so shifting by 5 brings the month into the low bits. The year in
        // bits 9 to 15 lies 4 bits above that.
        ffDate = (ushort)((uint)ffDate >> 5);
        *(sbyte*)((nint)date + 2) = (sbyte)(ffDate % 16);
        *(short*)date = (short)((ffDate >>> 4) + 1980);
        *(sbyte*)((nint)date + 6) = (sbyte)((ffTime & 31) << 1);
        // The seconds have been taken, so shifting by 5 leaves the minutes in the low 6 bits and
        // the hours above them.
        ffTime = (ushort)((uint)ffTime >> 5);
        *(sbyte*)((nint)date + 5) = (sbyte)(ffTime & 63);
        *(sbyte*)((nint)date + 4) = (sbyte)((ffTime >>> 6) % 32);
    }
    internal static unsafe void InitZipCentralDirHeader(ZipCentralDirHeader* a) {
        // The start of the central header is first set up by gbk as a LocalFileHeader; then the
        // fields that only the central header has are zeroed.
        gbk((LocalFileHeader*)a);
        *(short*)((nint)a + 50) = 0;
        *(short*)((nint)a + 210) = 0;
        *(short*)((nint)a + 212) = 0;
        *(short*)((nint)a + 214) = 0;
        *(int*)((nint)a + 216) = 0;
    }
    internal static unsafe void DestroyZipDirEntry(ZipDirEntry* a) {
        // An entry owns only the string at offset 0; the other fields need no cleanup.
        DStringDestroy((DString*)a);
    }
    internal static unsafe void DestroyEndOfCentralDirectory(EndOfCentralDirectory* a) {
        // Only the string at offset 24 needs releasing.
        DStringDestroy((DString*)((nint)a + 24));
    }
    internal static unsafe void NormalizeZipPath(CZipDirectoryReader* a, DString* n) {
        // Changes each backslash (92) into a forward slash (47) in place, so SameName's
        // leading-slash skipping works whichever separator a path uses.
        DStringReplaceChar(n, (sbyte)92, (sbyte)47);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SameName(sbyte* a, sbyte* b) {
        sbyte* c;
        if (*a == 47) {
            do {
                sbyte* d = (sbyte*)((nint)a + 1);
                if (*d == 0) {
                    break;
                }
                a = d;
            } while (*a == 47);
        }
        if (*b == 47) {
            do {
                c = (sbyte*)((nint)b + 1);
                if (*c == 0) {
                    break;
                }
                b = c;
            } while (*b == 47);
        }
        return (byte)(_stricmp(a, b) == 0 ? 1 : 0) != 0;
    }
    /// <summary>
    /// Makes room for one more entry and raises the count at offset 48 before copying, so the new
    /// last index count - 1 is inside the count when gdi is called.
    /// </summary>
    internal static unsafe void AppendDirEntry(oq* a, ZipDirEntry* v) {
        EnsureDirEntryCapacity(a, *(int*)((nint)a + 48) + 1);
        *(int*)((nint)a + 48) = *(int*)((nint)a + 48) + 1;
        int b = *(int*)((nint)a + 48);
        CopyZipDirEntry(gdi(a, b - 1), v);
    }
    internal static unsafe void PointerArrayNoOp(os* a, int A_0) {
    }
    internal static unsafe int GetDirEntryCount(oq* a) {
        return *(int*)((nint)a + 48);
    }
    /// <summary>
    /// Entries are 96 bytes each and are stored in blocks holding the number of entries at offset
    /// 44. The first block, at offset 36, is used directly when the index is below both the
    /// capacity at 40 and the block size. Otherwise the block number and slot come from division:
    /// with a block size of 16, index 37 is block 2, slot 5, which is 480 bytes into that block. A
    /// missing block gives the fallback entry at offset 120.
    /// </summary>
    internal static unsafe ZipDirEntry* GetDirEntry(oq* a, int i) {
        ZipDirEntry* b;
        int c, d;
        if (i >= 0 && i < *(int*)((nint)a + 40)) {
            d = 1;
        } else {
            d = 0;
        }
        if ((byte)d != 0 && i < *(int*)((nint)a + 44)) {
            return (ZipDirEntry*)(i * 96 + *(int*)((nint)a + 36));
        }
        c = *(int*)((nint)a + 44);
        int e;
        int f = i / c;
        e = i % c;
        b = *GetPointerAt((os*)((nint)a + 52), f);
        if (b != null) {
            return (ZipDirEntry*)(e * 96 + (nint)b);
        }
        return (ZipDirEntry*)((nint)a + 120);
    }
    internal static unsafe ZipDirEntry* GetDirEntryAt(oq* a, int i) {
        return gdi(a, i);
    }
    internal static unsafe CFileInputStream* GetStream(ot* a) {
        // The holder stores the stream pointer as a 32-bit value at offset 0, and a flag byte at
        // offset 4 records whether a stream was set.
        return (CFileInputStream*)*(int*)a;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasStream(ot* a) {
        int b;
        if (*(int*)a == 0) {
            b = 0;
        } else {
            b = 1;
        }
        return (byte)b != 0;
    }
    internal static unsafe void ReleaseStream(ot* a) {
        // Passes the holder to gde, which is also what SetStream calls on the old contents before
        // it stores a new stream.
        gde(a);
    }
    /// <summary>
    /// Both fields are zeroed before gde runs, so gde sees an empty holder. Then p is stored, and
    /// the flag byte becomes 1 only when p is non-null.
    /// </summary>
    internal static unsafe ot* InitStreamHolder(ot* a, CFileInputStream* p) {
        *(sbyte*)((nint)a + 4) = 0;
        *(int*)a = 0;
        gde(a);
        *(int*)a = (int)p;
        int c;
        if ((nint)p == 0) {
            c = 0;
        } else {
            c = 1;
        }
        int b = c;
        *(sbyte*)((nint)a + 4) = (sbyte)b;
        return a;
    }
    internal static unsafe int GetItemCount(me* a) {
        // The count is read from offset 8.
        return *(int*)((nint)a + 8);
    }
    /// <summary>
    /// Requests below 2 are raised to 2. Growing works in whole blocks: the blocks needed are
    /// rounded up and the blocks already held (offset 60) are subtracted. With a block size of 16,
    /// a request for 40, and 2 blocks held, ceil(40/16) = 3, so 1 block is added. When gdt fails,
    /// gea is asked for 16 × 1 entries.
    /// </summary>
    internal static unsafe void EnsureDirEntryCapacity(oq* a, int newSize) {
        int d;
        if (newSize >= 2) {
            d = newSize;
        } else {
            d = 2;
        }
        newSize = d;
        if (newSize > *(int*)((nint)a + 40)) {
            int b;
            int c = *(int*)((nint)a + 44);
            b = (newSize + c - 1) / c - *(int*)((nint)a + 60);
            if (!gdt(a, b)) {
                gea(a, *(int*)((nint)a + 44) * b);
            }
        }
    }
    /// <summary>
    /// Each block pointer in the table at offset 52 is passed to gds with 3 when it is non-null,
    /// and then its slot is zeroed. Afterwards the first-block pointer, block count, capacity and
    /// entry count are reset. The block size at offset 44 is kept, so later growth uses the same
    /// block size.
    /// </summary>
    internal static unsafe void ClearDirEntries(oq* a) {
        int b = 0;
        if (0 < *(int*)((nint)a + 60)) {
            ZipDirEntry* c;
            oq* d = (oq*)((nint)a + 52);
            do {
                c = *GetPointerAt((os*)d, b);
                if (c != null) {
                    gds(c, 3u);
                }
                *(int*)GetPointerSlot((os*)d, b) = 0;
                b = b + 1;
            } while (b < *(int*)((nint)a + 60));
        }
        *(int*)((nint)a + 36) = 0;
        *(int*)((nint)a + 60) = 0;
        *(int*)((nint)a + 40) = 0;
        *(int*)((nint)a + 48) = 0;
    }
    /// <summary>
    /// Deletes the storage at offset 12 and zeroes the pointer. The count at 8 and the capacity at
    /// 4 are left as they were.
    /// </summary>
    internal static unsafe void FreePointerArray(os* a) {
        uint b = (uint)(*(int*)((nint)a + 12));
        if (b != 0u) {
            delete((void*)b);
            *(int*)((nint)a + 12) = 0;
        }
    }
    /// <summary>
    /// Stores a default value in the slot at offset 16 and sets the flag at 20, so GetPointerAt
    /// returns that slot for an index out of range. The count starts at 0.
    /// </summary>
    internal static unsafe void InitPointerArrayDefault(os* a, ZipDirEntry** v) {
        *(int*)((nint)a + 16) = *(int*)v;
        *(int*)((nint)a + 20) = 1;
        *(int*)((nint)a + 8) = 0;
    }
    /// <summary>
    /// Slots are 4 bytes each, starting at the storage pointer at offset 12. An index outside 0 to
    /// count - 1 returns the default slot when the flag at offset 20 is set; otherwise gdz is
    /// called and the storage base is returned.
    /// </summary>
    internal static unsafe ZipDirEntry** GetPointerAt(os* a, int i) {
        int b;
        if (i >= 0 && i < *(int*)((nint)a + 8)) {
            b = 1;
        } else {
            b = 0;
        }
        if ((byte)b != 0) {
            return (ZipDirEntry**)(i * 4 + *(int*)((nint)a + 12));
        }
        if (*(int*)((nint)a + 20) != 0) {
            return (ZipDirEntry**)((nint)a + 16);
        }
        gdz(a, i);
        return (ZipDirEntry**)*(int*)((nint)a + 12);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsValidDirEntryIndex(oq* a, int i) {
        int b;
        if (i >= 0 && i < *(int*)((nint)a + 40)) {
            b = 1;
        } else {
            b = 0;
        }
        return (byte)b != 0;
    }
    /// <summary>
    /// Zeroes the pointer and flag without calling gde, so whatever the holder had is not passed to
    /// gde.
    /// </summary>
    internal static unsafe void ClearStreamHolder(ot* a) {
        *(sbyte*)((nint)a + 4) = 0;
        *(int*)a = 0;
    }
    /// <summary>
    /// gde runs on the current contents before p is stored; the flag byte then records whether p is
    /// non-null, and p is returned.
    /// </summary>
    internal static unsafe CFileInputStream* SetStream(ot* a, CFileInputStream* p) {
        gde(a);
        *(int*)a = (int)p;
        int c;
        if ((nint)p == 0) {
            c = 0;
        } else {
            c = 1;
        }
        int b = c;
        *(sbyte*)((nint)a + 4) = (sbyte)b;
        return p;
    }
    /// <summary>
    /// Unlike GetPointerAt, this grows the array to fit the slot. An index at or above the capacity
    /// at offset 4 tries gee and then geg with i + 1. An index at or above the count at 8 calls gef
    /// with i + 1, so index 5 in a 3-entry array calls gef with 6. A negative index goes to gdz and
    /// returns the storage base.
    /// </summary>
    internal static unsafe ZipDirEntry** GetPointerSlot(os* a, int i) {
        if (i < 0) {
            gdz(a, i);
            return (ZipDirEntry**)*(int*)((nint)a + 12);
        }
        if (i >= *(int*)((nint)a + 4)) {
            int b = i + 1;
            if (!gee(a, b)) {
                geg(a, b);
            }
        }
        if (i >= *(int*)((nint)a + 8)) {
            gef(a, i + 1);
        }
        return (ZipDirEntry**)(i * 4 + *(int*)((nint)a + 12));
    }
    /// <summary>
    /// Tries gee first and falls back to geg only when gee returns false, the same order that
    /// GetPointerSlot uses.
    /// </summary>
    internal static unsafe void ReservePointerArray(os* a, int newSize) {
        if (!gee(a, newSize)) {
            geg(a, newSize);
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsValidPointerIndex(os* a, int i) {
        int b;
        if (i >= 0 && i < *(int*)((nint)a + 8)) {
            b = 1;
        } else {
            b = 0;
        }
        return (byte)b != 0;
    }
    /// <summary>
    /// Only the count is reset; the storage and capacity are kept for reuse.
    /// </summary>
    internal static unsafe void ClearPointerArray(os* a) {
        *(int*)((nint)a + 8) = 0;
    }
    internal static unsafe int GetPointerCount(os* a) {
        return *(int*)((nint)a + 8);
    }
    /// <summary>
    /// Deletes the old storage before adopting tempNewArray and setting aSize as the new capacity.
    /// The count at offset 8 is not changed.
    /// </summary>
    internal static unsafe void ReplacePointerArrayStorage(os* a, int aSize, ZipDirEntry** tempNewArray) {
        uint b = (uint)(*(int*)((nint)a + 12));
        if (b != 0u) {
            delete((void*)b);
            *(int*)((nint)a + 12) = 0;
        }
        *(int*)((nint)a + 12) = (int)tempNewArray;
        *(int*)((nint)a + 4) = aSize;
    }
    /// <summary>
    /// Both size getters return the length of the reader at offset 80.
    /// </summary>
    internal static unsafe long GetInputBufferSize(CInputStreamBuffer* a) {
        return GetReaderLength((dtsInputStreamReader*)((nint)a + 80));
    }
    internal static unsafe long GetInputBufferLength(CInputStreamBuffer* a) {
        return GetReaderLength((dtsInputStreamReader*)((nint)a + 80));
    }
    /// <summary>
    /// Returns the current data pointer, offset 24, which AttachBuffer and ResetBuffer set.
    /// </summary>
    internal static unsafe sbyte* GetBufferData(CCharBufferBase* a) {
        return (sbyte*)*(int*)((nint)a + 24);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetDataLength(CReader* a, int v) {
        int b;
        if (v >= 0) {
            b = v;
        } else {
            b = 0;
        }
        v = b;
        if (v <= *(int*)((nint)a + 28)) {
            *(int*)((nint)a + 40) = v;
            return true;
        }
        return false;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetDataLengthClamped(CReader* a, int v) {
        int d;
        if (v >= 0) {
            d = v;
        } else {
            d = 0;
        }
        v = d;
        int b = v;
        int e;
        if (v >= 0) {
            e = b;
        } else {
            e = 0;
        }
        b = e;
        byte c;
        if (b <= *(int*)((nint)a + 28)) {
            *(int*)((nint)a + 40) = b;
            c = 1;
        } else {
            c = 0;
        }
        return c != 0;
    }
    /// <summary>
    /// Calls hmu on the buffer first, then needs geo to accept the byte count, cut to int, before
    /// reading. A positive read becomes the data length if it fits the capacity. A result of zero
    /// or below calls hmu again. The read result is returned either way.
    /// </summary>
    internal static unsafe int ReadFromReader(CReader* a, CReader* reader, long nBytes64) {
        hmu(a);
        int b;
        int c = (int)nBytes64;
        if (!geo((CCharBufferBase*)a, c)) {
            return 0;
        }
        sbyte* d = (sbyte*)*(int*)((nint)a + 24);
        b = hmv(reader, (void*)d, c);
        if (b > 0) {
            if (b <= *(int*)((nint)a + 28)) {
                *(int*)((nint)a + 40) = b;
            }
        } else {
            hmu(a);
        }
        return b;
    }
    /// <summary>
    /// Calls gew, then releases the old allocation of the byte buffer at offset 4 before adopting
    /// aBuf, aSize and the delete flag. The last two lines copy the new storage pointer (offset 16)
    /// and size (offset 12) into the current data pointer at 24 and the capacity at 28. After this
    /// call, GetBufferData returns aBuf.
    /// </summary>
    internal static unsafe void AttachBuffer(CCharBufferBase* a, sbyte* aBuf, int aSize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bShouldDelete) {
        gew(a);
        AllocByteBuffer* b = (AllocByteBuffer*)((nint)a + 4);
        CharBufferRelease(b);
        *(int*)((nint)b + 12) = (int)aBuf;
        *(int*)((nint)b + 8) = aSize;
        *(bool*)((nint)b + 16) = bShouldDelete;
        *(int*)((nint)a + 24) = *(int*)((nint)a + 16);
        *(int*)((nint)a + 28) = *(int*)((nint)a + 12);
    }
    /// <summary>
    /// Uses the 4 inline bytes at offset 32 as storage and marks them as not to be deleted.
    /// </summary>
    internal static unsafe void AttachInternalBuffer(CCharBufferBase* a) {
        AttachBuffer(a, (sbyte*)((nint)a + 32), 4, false);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool BufferShouldDelete(AllocByteBuffer* a) {
        return *(byte*)((nint)a + 16) != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasBuffer(CReader* a) {
        int b;
        if (*(int*)((nint)a + 24) == 0) {
            b = 0;
        } else {
            b = 1;
        }
        return (byte)b != 0;
    }
    /// <summary>
    /// Moves the read position at offset 44 back to 0 and keeps the data.
    /// </summary>
    internal static unsafe void Rewind(CReader* a) {
        *(int*)((nint)a + 44) = 0;
    }
    internal static unsafe int GetDataLength(CReader* a) {
        return *(int*)((nint)a + 40);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Seek(CReader* a, int pos) {
        if (pos >= 0 && pos <= *(int*)((nint)a + 40)) {
            *(int*)((nint)a + 44) = pos;
            return true;
        }
        return false;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Seek64(CReader* a, long pos) {
        if (pos < 0L) {
            return false;
        }
        int b = (int)pos;
        byte c;
        if (b >= 0 && b <= *(int*)((nint)a + 40)) {
            *(int*)((nint)a + 44) = b;
            c = 1;
        } else {
            c = 0;
        }
        return c != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsReaderReady(CReader* a) {
        return true;
    }
    internal static unsafe CStackGuardMember* InitStackGuardMember(CStackGuardMember* a) {
        *(int*)a = 0;
        return a;
    }
    /// <summary>
    /// Writes the four bytes least significant first, one gfi call per byte, to the writer stored
    /// at offset 0. 0x12345678 is written as 78 56 34 12.
    /// </summary>
    internal static unsafe void WriteUInt32(CBinaryFormatter* a, uint v) {
        short b;
        short c = (short)v;
        gfi((CWriter*)*(int*)a, (sbyte)c);
        gfi((CWriter*)*(int*)a, (sbyte)(c >>> 8));
        b = (short)((int)v >>> 16);
        gfi((CWriter*)*(int*)a, (sbyte)b);
        gfi((CWriter*)*(int*)a, (sbyte)(b >>> 8));
    }
    /// <summary>
    /// Writes the low byte and then the high byte: 0x1234 is written as 34 12.
    /// </summary>
    internal static unsafe void WriteInt16(CBinaryFormatter* a, short v) {
        gfi((CWriter*)*(int*)a, (sbyte)v);
        gfi((CWriter*)*(int*)a, (sbyte)(v >>> 8));
    }
    internal static unsafe void WriteUInt16(CBinaryFormatter* a, ushort s) {
        short b = (short)s;
        gfi((CWriter*)*(int*)a, (sbyte)b);
        gfi((CWriter*)*(int*)a, (sbyte)(b >>> 8));
    }
    /// <summary>
    /// Sends the bytes to ggd unchanged; no byte order is applied.
    /// </summary>
    internal static unsafe void WriteBytes(CBinaryFormatter* a, void* pData, int size) {
        ggd((CWriter*)*(int*)a, pData, size);
    }
    internal static unsafe CBinaryFormatter* InitBinaryFormatter(CBinaryFormatter* a, CWriter* aOut) {
        *(int*)a = (int)aOut;
        return a;
    }
    /// <summary>
    /// Reads as signed and reinterprets the bits, so the bytes FF FF give 65535.
    /// </summary>
    internal static unsafe ushort ReadUInt16(CReader* a) {
        return (ushort)ReadInt16(a);
    }
    internal static unsafe ushort ReadWord(CReader* a) {
        return (ushort)ReadInt16(a);
    }
    internal static unsafe uint ReadUInt32(CReader* a) {
        return (uint)ReadInt32(a);
    }
    internal static unsafe uint ReadDword(CReader* a) {
        return (uint)ReadInt32(a);
    }
    /// <summary>
    /// Reads four bytes, least significant first, and assembles them: the bytes 01 02 03 04 give
    /// 0x04030201. The three locals are read in order, and the fourth read happens inside the
    /// return expression.
    /// </summary>
    internal static unsafe int ReadInt32(CReader* a) {
        byte b, c;
        byte d = (byte)eyi(a);
        c = (byte)eyi(a);
        b = (byte)eyi(a);
        return ((ushort)((byte)eyi(a) << 8) | b) << 16 | (ushort)(c << 8) | d;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsBigEndian(CReader* a) {
        return false;
    }
    internal static unsafe sbyte ReadSByte(CReader* a) {
        return eyi(a);
    }
    /// <summary>
    /// Low byte first: the bytes 34 12 give 0x1234.
    /// </summary>
    internal static unsafe short ReadInt16(CReader* a) {
        byte b = (byte)eyi(a);
        return (short)((byte)eyi(a) << 8 | b);
    }
    /// <summary>
    /// Restores the current data pointer and capacity from the stored buffer at offsets 16 and 12,
    /// the same values the end of AttachBuffer sets.
    /// </summary>
    internal static unsafe void ResetBuffer(CCharBufferBase* a) {
        *(int*)((nint)a + 24) = *(int*)((nint)a + 16);
        *(int*)((nint)a + 28) = *(int*)((nint)a + 12);
    }
    internal static unsafe sbyte* GetStackGuardMessage(StackGuardException* a) {
        // Returns a pointer into the exception object, not a copy of the message.
        return (sbyte*)((nint)a + 12);
    }
    internal static unsafe long GetPosition(CReader* a) {
        // The position and length are stored as 32-bit ints and widened to long here.
        return *(int*)((nint)a + 44);
    }
    internal static unsafe long GetLength(CReader* a) {
        return *(int*)((nint)a + 40);
    }
    /// <summary>
    /// Zeroes the running total (offset 0), the sampled byte count (8) and the repeat count (16),
    /// and leaves the enable byte at 24 off, so IsZipBomb returns false until that byte is set.
    /// </summary>
    internal static unsafe CZipBombDetector* InitZipBombDetector(CZipBombDetector* a) {
        *(long*)a = 0L;
        *(long*)((nint)a + 16) = 0L;
        *(long*)((nint)a + 8) = 0L;
        *(sbyte*)((nint)a + 24) = 0;
        return a;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsZipBomb(CZipBombDetector* a, void* p, int size) {
        if (*(byte*)((nint)a + 24) == 0) {
            return false;
        }
        int b;
        long c;
        long d = size;
        *(long*)a = *(long*)a + d;
        c = *(long*)a;
        // Small outputs stop here, before any sampling.
        if (c < 4194304L) {
            return false;
        }
        *(long*)((nint)a + 8) = *(long*)((nint)a + 8) + d;
        b = 1;
        if (1 < size) {
            do {
                // Pairs are compared only inside one chunk, so a chunk of n bytes adds at most n -
                // 1 repeats.
                if (*(sbyte*)(b + (nint)p) == *(sbyte*)((nint)p + b - 1)) {
                    *(long*)((nint)a + 16) = *(long*)((nint)a + 16) + 1L;
                }
                b = b + 1;
            } while (b < size);
        }
        if (c > 268697600L) {
            long e = *(long*)((nint)a + 8);
            // e - e / 20 is 95% of the sampled bytes, rounded up by integer division.
            if (*(long*)((nint)a + 16) > e - e / 20L) {
                return true;
            }
        }
        return false;
    }
    internal static unsafe void ZlibIgnoreValue(ZlibEngine* a, int A_0) {
    }
    internal static unsafe void ZlibIgnoreText(ZlibEngine* a, sbyte* A_0) {
    }
    /// <summary>
    /// Computes progress from the processed count at offset 16 and the total at 120. A total of 0
    /// is reported as 100. Above 10,000,000, the total is divided by 100 first so that done × 100
    /// cannot overflow: 5,000,000 of 20,000,000 gives 5,000,000 / 200,000 = 25. Smaller totals use
    /// done × 100 / total: 250 of 1000 gives 25.
    /// </summary>
    internal static unsafe int GetZlibPercentDone(ZlibEngine* a) {
        int b = *(int*)((nint)a + 120);
        if (b == 0) {
            return 100;
        }
        if (b > 10000000) {
            return *(int*)((nint)a + 16) / (b / 100);
        }
        return *(int*)((nint)a + 16) * 100 / b;
    }
    internal static unsafe int ZlibFillInput(ZlibEngine* a) {
        // A refill happens only when the available-input count at offset 12 is 0, so input that
        // has not been used yet is never overwritten.
        if (*(int*)((nint)a + 12) == 0) {
            // The 4096-byte input buffer is inline at offset 128, ending where the output buffer
            // starts at 4224. The count is what fread returned, which is 0 at end of file or on a
            // read error.
            ZlibEngine* b = (ZlibEngine*)((nint)a + 128);
            *(int*)((nint)a + 8) = (int)b;
            *(int*)((nint)a + 12) = (int)fread((void*)b, 1u, 4096u, *(int*)((nint)a + 112));
        }
        return *(int*)((nint)a + 12);
    }
    internal static unsafe int ZlibFlushOutput(ZlibEngine* a) {
        // The pending output is the 4096-byte buffer minus the free space left at offset 24: with
        // 1000 bytes free, 3096 bytes are pending.
        uint b = (uint)(4096 - *(int*)((nint)a + 24));
        ZlibEngine* c = (ZlibEngine*)((nint)a + 4224);
        // The pending bytes pass through the detector at offset 80 before they are written. If it
        // trips, the status at 124 becomes -100 and nothing is written.
        if (IsZipBomb((CZipBombDetector*)((nint)a + 80), (void*)c, (int)b)) {
            *(int*)((nint)a + 124) = -100;
            return 0;
        }
        if (b != 0u) {
            // A short write sets the status to -1 and returns 0. On success, the output pointer at
            // 20 and the free space at 24 go back to the whole empty buffer.
            if (fwrite((void*)c, 1u, b, *(int*)((nint)a + 116)) != b) {
                *(int*)((nint)a + 124) = -1;
                return 0;
            }
            *(int*)((nint)a + 20) = (int)c;
            *(int*)((nint)a + 24) = 4096;
        }
        return (int)b;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsZlibError(ZlibEngine* a) {
        // Treats -3, -4, 2 and -101 as errors; in zlib, the first three are the data error, memory
        // error and need-dictionary codes. The -1 and -100 set by ZlibFlushOutput are not in this
        // list, so for those codes both IsZlibError and IsZlibOk return false.
        int b = *(int*)((nint)a + 124);
        int c;
        if (b != -3 && b != -4 && b != 2 && b != -101) {
            c = 0;
        } else {
            c = 1;
        }
        return (byte)c != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsZlibOk(ZlibEngine* a) {
        int b;
        // Only 0 and 1 count as success, zlib's OK and stream-end codes.
        int c = *(int*)((nint)a + 124);
        if (c == 0 || c == 1) {
            b = 1;
        } else {
            b = 0;
        }
        return (byte)b != 0;
    }
    internal static unsafe int CharBuffer64Capacity(CCharBufferBase64* a) {
        // The capacity is read from offset 20.
        return *(int*)((nint)a + 20);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DummyIsCancelled(DummyCancelChecker* a, int A_0) {
        return false;
    }
    /// <summary>
    /// Zeroes the four parts and clears the set flag at offset 16; SetProgramVersion with four ints
    /// sets that flag to 1.
    /// </summary>
    internal static unsafe ProgramVersionNumber* InitProgramVersion(ProgramVersionNumber* a) {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        *(int*)((nint)a + 12) = 0;
        *(sbyte*)((nint)a + 16) = 0;
        return a;
    }
    internal static unsafe void SetProgramVersion(ProgramVersionNumber* a, int aMajor, int aMinor, int aSub, int aBuild) {
        *(int*)a = aMajor;
        *(int*)((nint)a + 4) = aMinor;
        *(int*)((nint)a + 8) = aSub;
        *(int*)((nint)a + 12) = aBuild;
        *(sbyte*)((nint)a + 16) = 1;
    }
    internal static unsafe void SetProgramVersion(ProgramVersionNumber* a, sbyte* s) {
        // Parsing the text is left entirely to gha.
        gha(a, s);
    }
    /// <summary>
    /// Resets all four parts and the set flag, leaving the version unset.
    /// </summary>
    internal static unsafe void ClearProgramVersion(ProgramVersionNumber* a) {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 12) = 0;
        *(int*)((nint)a + 8) = 0;
        *(sbyte*)((nint)a + 16) = 0;
    }
    /// <summary>
    /// Copies the four parts and the set flag, so an unset version stays unset.
    /// </summary>
    internal static unsafe void CopyProgramVersion(ProgramVersionNumber* a, ProgramVersionNumber* other) {
        *(int*)a = *(int*)other;
        *(int*)((nint)a + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)a + 12) = *(int*)((nint)other + 12);
        *(int*)((nint)a + 8) = *(int*)((nint)other + 8);
        *(byte*)((nint)a + 16) = *(byte*)((nint)other + 16);
    }
    /// <summary>
    /// Deletes every block pointer held in the array (count at offset 4, data at 8). This happens
    /// before StringArrayClear empties the array, while the pointers can still be read. Then the
    /// int array at offset 20 is freed and the counters at 40, 44 and 48 are zeroed.
    /// </summary>
    internal static unsafe void FreeAllocatedBlocks(MemAllocatorInternal.CAllocatedBlockTable* a) {
        int b = 0;
        if (0 < *(int*)((nint)a + 4)) {
            do {
                sbyte** c;
                if (b >= 0 && b < *(int*)((nint)a + 4)) {
                    c = (sbyte**)(b * 4 + *(int*)((nint)a + 8));
                } else {
                    c = (sbyte**)((nint)a + 12);
                }
                delete((void*)*(int*)c);
                b = b + 1;
            } while (b < *(int*)((nint)a + 4));
        }
        StringArrayClear((AllocatedBlockArray*)a);
        IntArrayFree((IntArray*)((nint)a + 20));
        *(int*)((nint)a + 40) = 0;
        *(int*)((nint)a + 44) = 0;
        *(int*)((nint)a + 48) = 0;
    }
    /// <summary>
    /// A bump allocator: the cursor is at offset 0 and the remaining byte count at 4. A request
    /// that fits, including one equal to what remains, returns the old cursor and advances both
    /// values. A larger request returns null and changes nothing.
    /// </summary>
    internal static unsafe sbyte* AllocFromBlock(CMemAllocator.MemBlock* a, int bytes) {
        int b;
        int c = *(int*)a;
        sbyte* d = (sbyte*)c;
        b = *(int*)((nint)a + 4);
        if (bytes <= b) {
            *(int*)a = c + bytes;
            *(int*)((nint)a + 4) = b - bytes;
            return d;
        }
        return null;
    }
    /// <summary>
    /// Pads the cursor up to a multiple of 4 before allocating, and the padding counts against the
    /// space left. For a cursor ending in 0x1006 and a request of 10: padding 2, total 12, the
    /// result is 0x1008, and the cursor moves to 0x1012. If the padding plus the request does not
    /// fit, the result is null and nothing changes.
    /// </summary>
    internal static unsafe sbyte* AllocAlignedFromBlock(CMemAllocator.MemBlock* a, int bytes) {
        uint b;
        sbyte* c;
        int d;
        uint e = (uint)(*(int*)a);
        b = e & 3u;
        if (b != 0u) {
            b = 4u - b;
        }
        d = (int)b + bytes;
        int f;
        sbyte* h = (sbyte*)e;
        f = *(int*)((nint)a + 4);
        if (d <= f) {
            *(int*)a = (int)e + d;
            *(int*)((nint)a + 4) = f - d;
            c = h;
        } else {
            c = null;
        }
        sbyte* i = c;
        if (c != null) {
            i = (sbyte*)((nint)c + (int)b);
        }
        return i;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SkipInBlock(CMemAllocator.MemBlock* a, int ct) {
        int b = *(int*)((nint)a + 4);
        if (ct <= b) {
            *(int*)a = *(int*)a + ct;
            *(int*)((nint)a + 4) = b - ct;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Makes sure the block table at offset 88 exists before allocating from the table pointer
    /// stored there. Only a successful allocation adds size to the running total at offset 8.
    /// </summary>
    internal static unsafe sbyte* AllocateMemory(CMemAllocator* a, int size) {
        sbyte* b;
        CMemAllocator* c = (CMemAllocator*)((nint)a + 88);
        BlockTableGetOrCreate((LazyBlockTableHolder*)c);
        b = BlockTableAllocate(*(int*)c, size);
        if (b != null) {
            *(int*)((nint)a + 8) = *(int*)((nint)a + 8) + size;
        }
        return b;
    }
}
