/*
 * Compares, copies, range-limits and allocates raw blocks of options, dates, search results and
 * file tables by reading and writing fixed byte offsets through pointers, so every offset here
 * must stay in step with the layouts that callers pass in. Two options layouts are handled: the
 * first keeps strings inline in fixed buffers, the second holds pointers to strings at its own
 * offsets. CopyOptionsToV2 and the two clamp routines share one offset mapping between those
 * layouts. The retrieved-file table keeps an entry array, a four-byte-per-slot array, a capacity
 * and a separate count, and ResizeRetrievedFileTable is the single place that releases and
 * reallocates the arrays.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe dtsFileSpec* CopyFileSpec(dtsFileSpec* a, dtsFileSpec* other)
    {
        // Copies 1568 bytes as a raw block; memmove also tolerates overlapping source and
        // destination. Returns the destination.
        memmove((void*)a, (void*)other, 1568u);
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FileDateEquals(dtsFileDate* a, dtsFileDate* other)
    {
        sbyte* x = (sbyte*)a;
        sbyte* y = (sbyte*)other;
        // Equal only when the ushort at offset 0 and the bytes at offsets 2 through 6 all match.
        return x[3] == y[3]
            && x[2] == y[2]
            && *(ushort*)x == *(ushort*)y
            && x[4] == y[4]
            && x[5] == y[5]
            && x[6] == y[6];
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FileDateNotEquals(dtsFileDate* a, dtsFileDate* other)
    {
        return !FileDateEquals(a, other);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FileDateCompare(dtsFileDate* a, dtsFileDate* other)
    {
        // Returns true only when a is strictly greater. The ushort at offset 0 decides first, then
        // bytes 2 to 6 in order. For example, 2020 against 2019 returns true at once, and fully
        // equal values return false. The bytes compare as signed, so a byte above 127 counts as
        // negative.
        ushort yearA = *(ushort*)a;
        ushort yearB = *(ushort*)other;
        if (yearA != yearB)
            return yearA > yearB;
        sbyte* x = (sbyte*)a;
        sbyte* y = (sbyte*)other;
        for (int i = 2; i <= 6; i++)
        {
            if (x[i] != y[i])
                return x[i] > y[i];
        }
        return false;
    }

    internal static unsafe dtsIndexJob* CopyIndexJob(dtsIndexJob* a, dtsIndexJob* other)
    {
        CopyIndexJob(a, other, 2768);
        return a;
    }

    internal static unsafe dtsSearchJob* CopySearchJob(dtsSearchJob* a, dtsSearchJob* other)
    {
        CopySearchJob(a, other, 3254);
        return a;
    }

    /// <summary>
    /// Orders like strcmp over unsigned bytes, with null sorting before any non-null string and two
    /// nulls equal. Tracing "ab" against "abc": at the third byte 0 is less than 'c', so the result
    /// is -1.
    /// </summary>
    internal static unsafe int CompareStrings(sbyte* a, sbyte* b)
    {
        if (a == null)
            return b != null ? -1 : 0;
        if (b == null)
            return 1;
        byte* x = (byte*)a;
        byte* y = (byte*)b;
        while (true)
        {
            if (*x < *y)
                return -1;
            if (*x > *y)
                return 1;
            if (*x == 0)
                return 0;
            x++;
            y++;
        }
    }

    internal static unsafe void ClampOptions(dtsOptions* a)
    {
        byte* p = (byte*)a;
        // Each field is limited to its own range. The same bounds reappear in ClampOptionsV2 at
        // the mapped offsets.
        ClampValue((int*)(p + 1808), 16, 524288);
        ClampValue((int*)(p + 1812), 4, 8192);
        ClampValue((int*)(p + 5932), 1, 32);
        ClampValue((int*)(p + 1816), 4, 2048);
        ClampValue((int*)(p + 2332), 4, 128);
        ClampValue((int*)(p + 6728), 1024, 20971520);
        // A zero at offset 6740 is left unchanged; only nonzero values are forced into 3 to 1024.
        if (*(int*)(p + 6740) != 0)
            ClampValue((int*)(p + 6740), 3, 1024);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool OptionsEquals(dtsOptions* a, dtsOptions* other)
    {
        // The int at offset 0 is read as the block's size. Different sizes are unequal, and a size
        // of zero counts as equal with no further checks.
        int structSize = *(int*)a;
        if (*(int*)other != structSize)
            return false;
        if (structSize == 0)
            return true;

        byte* x = (byte*)a;
        byte* y = (byte*)other;

        bool identical = true;
        // Fast path: if the first structSize bytes all match, the blocks are equal without looking
        // at individual fields.
        for (uint k = 0; k < (uint)structSize; k++)
        {
            if (x[k] != y[k])
            {
                identical = false;
                break;
            }
        }
        if (identical)
            return true;

        // Slow path: int fields compare by value and inline strings compare only up to their
        // terminator, so bytes after a terminator can differ while the blocks still count as
        // equal.
        if (*(int*)(x + 4) != *(int*)(y + 4)
            || CompareStrings((sbyte*)(x + 8), (sbyte*)(y + 8)) != 0
            || *(int*)(x + 264) != *(int*)(y + 264)
            || CompareStrings((sbyte*)(x + 268), (sbyte*)(y + 268)) != 0
            || *(int*)(x + 780) != *(int*)(y + 780)
            || CompareStrings((sbyte*)(x + 784), (sbyte*)(y + 784)) != 0
            || CompareStrings((sbyte*)(x + 1296), (sbyte*)(y + 1296)) != 0
            || *(int*)(x + 1808) != *(int*)(y + 1808)
            || *(int*)(x + 1812) != *(int*)(y + 1812)
            || *(int*)(x + 1816) != *(int*)(y + 1816)
            || CompareStrings((sbyte*)(x + 1820), (sbyte*)(y + 1820)) != 0
            || *(int*)(x + 2332) != *(int*)(y + 2332)
            || CompareStrings((sbyte*)(x + 2336), (sbyte*)(y + 2336)) != 0
            || CompareStrings((sbyte*)(x + 2848), (sbyte*)(y + 2848)) != 0
            || CompareStrings((sbyte*)(x + 3360), (sbyte*)(y + 3360)) != 0
            || CompareStrings((sbyte*)(x + 3880), (sbyte*)(y + 3880)) != 0
            || CompareStrings((sbyte*)(x + 4392), (sbyte*)(y + 4392)) != 0
            || CompareStrings((sbyte*)(x + 6752), (sbyte*)(y + 6752)) != 0
            || CompareStrings((sbyte*)(x + 4904), (sbyte*)(y + 4904)) != 0
            || CompareStrings((sbyte*)(x + 5416), (sbyte*)(y + 5416)) != 0
            || *(int*)(x + 5928) != *(int*)(y + 5928)
            || *(int*)(x + 5944) != *(int*)(y + 5944)
            || *(int*)(x + 5932) != *(int*)(y + 5932)
            || CompareStrings((sbyte*)(x + 5948), (sbyte*)(y + 5948)) != 0)
            return false;

        // Compares seven single bytes at offsets 6460 to 6466.
        for (int k = 6460; k <= 6466; k++)
        {
            if ((sbyte)x[k] != (sbyte)y[k])
                return false;
        }

        if (*(int*)(x + 6468) != *(int*)(y + 6468))
            return false;

        // This 256-byte block compares in full, including any bytes after a zero.
        for (int k = 0; k < 256; k++)
        {
            if (x[6472 + k] != y[6472 + k])
                return false;
        }

        if (*(int*)(x + 6728) != *(int*)(y + 6728)
            || *(int*)(x + 6732) != *(int*)(y + 6732)
            || *(int*)(x + 6740) != *(int*)(y + 6740))
            return false;

        return *(int*)(x + 6748) == *(int*)(y + 6748);
    }

    /// <summary>
    /// Copies numeric fields and the two 256-byte blocks from the first layout into the second at
    /// the mapped offsets. Offset 0 and the second layout's string-pointer slots are not written
    /// here.
    /// </summary>
    internal static unsafe void CopyOptionsToV2(dtsOptions2* a, dtsOptions* source)
    {
        byte* x = (byte*)a;
        byte* s = (byte*)source;
        *(int*)(x + 4) = *(int*)(s + 4);
        memmove((void*)(x + 8), (void*)(s + 8), 256u);
        *(int*)(x + 264) = *(int*)(s + 264);
        *(int*)(x + 272) = *(int*)(s + 780);
        *(int*)(x + 284) = *(int*)(s + 1808);
        *(int*)(x + 288) = *(int*)(s + 1812);
        *(int*)(x + 292) = *(int*)(s + 1816);
        *(int*)(x + 300) = *(int*)(s + 2332);
        *(int*)(x + 316) = *(int*)(s + 3872);
        *(int*)(x + 340) = *(int*)(s + 5928);
        *(int*)(x + 344) = *(int*)(s + 5932);
        *(int*)(x + 348) = *(int*)(s + 5936);
        *(int*)(x + 352) = *(int*)(s + 5944);
        *(sbyte*)(x + 360) = *(sbyte*)(s + 6460);
        *(sbyte*)(x + 361) = *(sbyte*)(s + 6461);
        *(sbyte*)(x + 362) = *(sbyte*)(s + 6462);
        *(sbyte*)(x + 363) = *(sbyte*)(s + 6463);
        *(sbyte*)(x + 364) = *(sbyte*)(s + 6464);
        *(sbyte*)(x + 365) = *(sbyte*)(s + 6465);
        *(sbyte*)(x + 366) = *(sbyte*)(s + 6466);
        *(sbyte*)(x + 367) = *(sbyte*)(s + 6467);
        *(int*)(x + 368) = *(int*)(s + 6468);
        // The 256-byte block at 6472 moves to 372 in one raw copy.
        memmove((void*)(x + 372), (void*)(s + 6472), 256u);
        *(int*)(x + 628) = *(int*)(s + 6728);
        *(int*)(x + 632) = *(int*)(s + 6732);
        *(int*)(x + 640) = *(int*)(s + 6740);
        *(int*)(x + 644) = *(int*)(s + 6744);
        *(int*)(x + 648) = *(int*)(s + 6748);
        *(int*)(x + 636) = *(int*)(s + 6736);
    }

    /// <summary>
    /// Applies the lower bound first, then the upper bound. With bounds 4 to 128, a value of 3
    /// becomes 4 and 200 becomes 128. If lowBound exceeds highBound, the result is highBound.
    /// </summary>
    internal static unsafe void ClampToBounds(int* val, int lowBound, int highBound)
    {
        if (*val < lowBound)
            *val = lowBound;
        if (*val > highBound)
            *val = highBound;
    }

    internal static unsafe void ClampOptionsV2(dtsOptions2* a)
    {
        byte* p = (byte*)a;
        // Offsets 284, 288, 344, 292, 300, 628 and 640 receive the same bounds as 1808, 1812,
        // 5932, 1816, 2332, 6728 and 6740 in ClampOptions.
        ClampToBounds((int*)(p + 284), 16, 524288);
        ClampToBounds((int*)(p + 288), 4, 8192);
        ClampToBounds((int*)(p + 344), 1, 32);
        ClampToBounds((int*)(p + 292), 4, 2048);
        ClampToBounds((int*)(p + 300), 4, 128);
        ClampToBounds((int*)(p + 628), 1024, 20971520);
        if (*(int*)(p + 640) != 0)
            ClampToBounds((int*)(p + 640), 3, 1024);
    }

    internal static unsafe void CopyOptionsV2(dtsOptions2* a, dtsOptions2* other)
    {
        // Hands the copy to the three-argument CopyOptions2 with 908 as the third argument.
        CopyOptions2(a, other, 908);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool OptionsV2Equals(dtsOptions2* a, dtsOptions2* other)
    {
        // Same size and fast-path rules as OptionsEquals.
        int structSize = *(int*)a;
        if (*(int*)other != structSize)
            return false;
        if (structSize == 0)
            return true;

        byte* x = (byte*)a;
        byte* y = (byte*)other;

        bool identical = true;
        // Pointer values are part of the raw bytes, so two blocks holding different pointers to
        // the same text fail this check and fall through to the field comparison.
        for (uint k = 0; k < (uint)structSize; k++)
        {
            if (x[k] != y[k])
            {
                identical = false;
                break;
            }
        }
        if (identical)
            return true;

        // String fields here are pointers, so the text they point to is compared: two nulls are
        // equal, and null against non-null is unequal.
        if (*(int*)(x + 4) != *(int*)(y + 4)
            || CompareStrings((sbyte*)(x + 8), (sbyte*)(y + 8)) != 0
            || *(int*)(x + 264) != *(int*)(y + 264)
            || CompareStrings(*(sbyte**)(x + 268), *(sbyte**)(y + 268)) != 0
            || *(int*)(x + 272) != *(int*)(y + 272)
            || CompareStrings(*(sbyte**)(x + 276), *(sbyte**)(y + 276)) != 0
            || CompareStrings(*(sbyte**)(x + 280), *(sbyte**)(y + 280)) != 0
            || *(int*)(x + 284) != *(int*)(y + 284)
            || *(int*)(x + 288) != *(int*)(y + 288)
            || *(int*)(x + 292) != *(int*)(y + 292)
            || CompareStrings(*(sbyte**)(x + 296), *(sbyte**)(y + 296)) != 0
            || *(int*)(x + 300) != *(int*)(y + 300)
            || CompareStrings(*(sbyte**)(x + 304), *(sbyte**)(y + 304)) != 0
            || CompareStrings(*(sbyte**)(x + 308), *(sbyte**)(y + 308)) != 0
            || CompareStrings(*(sbyte**)(x + 312), *(sbyte**)(y + 312)) != 0
            || CompareStrings(*(sbyte**)(x + 320), *(sbyte**)(y + 320)) != 0
            || CompareStrings(*(sbyte**)(x + 324), *(sbyte**)(y + 324)) != 0
            || CompareStrings(*(sbyte**)(x + 328), *(sbyte**)(y + 328)) != 0
            || CompareStrings(*(sbyte**)(x + 332), *(sbyte**)(y + 332)) != 0
            || CompareStrings(*(sbyte**)(x + 336), *(sbyte**)(y + 336)) != 0
            || *(int*)(x + 340) != *(int*)(y + 340)
            || *(int*)(x + 352) != *(int*)(y + 352)
            || *(int*)(x + 344) != *(int*)(y + 344)
            || CompareStrings(*(sbyte**)(x + 356), *(sbyte**)(y + 356)) != 0)
            return false;

        for (int k = 360; k <= 366; k++)
        {
            if ((sbyte)x[k] != (sbyte)y[k])
                return false;
        }

        if (*(int*)(x + 368) != *(int*)(y + 368))
            return false;

        for (int k = 0; k < 256; k++)
        {
            if (x[372 + k] != y[372 + k])
                return false;
        }

        if (*(int*)(x + 628) != *(int*)(y + 628)
            || *(int*)(x + 632) != *(int*)(y + 632)
            || *(int*)(x + 640) != *(int*)(y + 640))
            return false;

        return *(int*)(x + 648) == *(int*)(y + 648);
    }

    /// <summary>
    /// The four ints are zeroed before the resize, because ResizeRetrievedFileTable releases
    /// whatever non-null pointers it finds at offsets 0 and 4.
    /// </summary>
    internal static unsafe dtsRetrievedFileTable* InitRetrievedFileTable(dtsRetrievedFileTable* a, int aMaxCount)
    {
        byte* x = (byte*)a;
        *(int*)x = 0;
        *(int*)(x + 4) = 0;
        *(int*)(x + 8) = 0;
        *(int*)(x + 12) = 0;
        ResizeRetrievedFileTable(a, aMaxCount);
        return a;
    }

    internal static unsafe void CopyRetrievedFileTable(dtsRetrievedFileTable* a, dtsRetrievedFileTable* other)
    {
        byte* x = (byte*)a;
        byte* y = (byte*)other;
        *(int*)(x + 12) = *(int*)(y + 12);
        // Reallocating to the source's capacity at offset 8 gives fresh arrays. Their constructed
        // entries are then overwritten byte for byte: 795 bytes per entry and 4 bytes per slot. A
        // capacity of zero leaves both pointers null and copies nothing.
        ResizeRetrievedFileTable(a, *(int*)(y + 8));
        memmove(*(void**)x, *(void**)y, (uint)(*(int*)(y + 8) * 795));
        memmove(*(void**)(x + 4), *(void**)(y + 4), (uint)(*(int*)(y + 8) << 2));
    }

    internal static unsafe void ResizeRetrievedFileTable(dtsRetrievedFileTable* a, int aMaxSize)
    {
        byte* x = (byte*)a;

        // Existing arrays are always released first, so resizing never keeps earlier contents.
        void* files = *(void**)x;
        if (files != null)
        {
            ReleaseMemory(files);
            *(void**)x = null;
        }

        void* selections = *(void**)(x + 4);
        if (selections != null)
        {
            ReleaseMemory(selections);
            *(void**)(x + 4) = null;
        }

        if (aMaxSize != 0)
        {
            // Saturates instead of wrapping: 5402474 × 795 = 4294966830 still fits in a uint,
            // while 5402475 × 795 would not, so any larger count, or a negative count cast to
            // uint, requests uint.MaxValue bytes.
            uint fileBytes = (uint)aMaxSize <= 5402474u ? (uint)aMaxSize * 795u : uint.MaxValue;
            dtsRetrievedFile* block = (dtsRetrievedFile*)AllocateMemory(fileBytes);
            dtsRetrievedFile* table = null;
            bool constructed = false;
            try
            {
                // When allocation fails, table stays null and the null is stored at offset 0.
                if (block != null)
                {
                    byte* item = (byte*)block;
                    // Each entry is constructed in place at a 795-byte stride.
                    for (uint remaining = (uint)aMaxSize; remaining > 0u; remaining--)
                    {
                        ConstructRetrievedFile((dtsRetrievedFile*)item);
                        item += 795;
                    }
                    table = block;
                }
                constructed = true;
            }
            finally
            {
                // Only reached with constructed false when ConstructRetrievedFile throws; the
                // partly built block is then released with its requested size.
                if (!constructed)
                    ReleaseSized((void*)block, fileBytes);
            }
            *(dtsRetrievedFile**)x = table;

            // Same saturating rule for 4-byte slots: 1073741823 × 4 = 4294967292 fits.
            uint indexBytes = (uint)aMaxSize <= 1073741823u ? (uint)(aMaxSize << 2) : uint.MaxValue;
            *(void**)(x + 4) = AllocateMemory(indexBytes);
        }
        *(int*)(x + 8) = aMaxSize;
    }

    /// <summary>
    /// Releases both arrays and sets the capacity to zero. The count at offset 12 is left as is.
    /// </summary>
    internal static unsafe void FreeRetrievedFileTable(dtsRetrievedFileTable* a)
    {
        ResizeRetrievedFileTable(a, 0);
    }

    /// <summary>
    /// Clears only the count at offset 12; both arrays and the capacity are kept.
    /// </summary>
    internal static unsafe void ResetRetrievedFileCount(dtsRetrievedFileTable* a)
    {
        *(int*)((byte*)a + 12) = 0;
    }

    internal static unsafe void ReleaseMapHits(dtsMapHitsJob* a)
    {
        byte* x = (byte*)a;
        // Writing int 0 at offset 40 clears the slot that held the released pointer, with the
        // field at 44 zeroed alongside it.
        ReleaseMemory(*(void**)(x + 40));
        *(int*)(x + 40) = 0;
        *(int*)(x + 44) = 0;
    }

    /// <summary>
    /// Returns 1 for null, empty or all-whitespace text; " \t" gives 1, " a" gives 0. Any negative
    /// (high-bit) char returns 0 before isspace sees it.
    /// </summary>
    internal static unsafe int IsBlankString(sbyte* p)
    {
        if (p == null || *p == 0)
            return 1;
        // Quick reject: a first char outside 1 to 32 cannot be whitespace.
        if (*p < 0 || *p > 32)
            return 0;
        for (; *p != 0; p++)
        {
            if (*p < 0 || isspace(*p) == 0)
                return 0;
        }
        return 1;
    }

    /// <summary>
    /// Returns a pointer into the same buffer just past the last '\\' or '/', or null for null or
    /// empty input. "dir/a.txt" yields "a.txt". "dir/" yields its empty tail, and a one-char string
    /// is returned whole even when it is a slash.
    /// </summary>
    internal static unsafe sbyte* GetFileNamePart(sbyte* fn)
    {
        if (fn == null || *fn == 0)
            return null;
        sbyte* end = fn;
        do
        {
            end++;
        } while (*end != 0);
        int last = (int)(end - fn) - 1;
        if (last == 0)
            return fn;
        for (int k = last; k >= 0; k--)
        {
            if (fn[k] == '\\' || fn[k] == '/')
                return fn + k + 1;
        }
        return fn;
    }

    internal static unsafe sbyte* GetDisplayName(dtsSearchResultsItem* a, int fPdfUseTitleAsName, int fHtmlUseTitleAsName)
    {
        byte* x = (byte*)a;
        // The file name pointer is read from offset 8.
        sbyte* filename = *(sbyte**)(x + 8);
        sbyte* name = GetFileNamePart(filename);
        if (name == null)
            name = filename;
        // When the name contains both '>' and '|', only the text after the last '|' is kept, so
        // "a.zip>b|c.txt" becomes "c.txt".
        if (FindNarrowChar(name, '>') != null && FindNarrowChar(name, '|') != null)
            name = strrchr(name, '|') + 1;

        sbyte* title = *(sbyte**)(x + 12);
        // A title is used only when it is non-blank and differs from the full file name ignoring
        // case.
        bool hasTitle = IsBlankString(title) == 0 && _stricmp(title, filename) != 0;
        // The type value is an int read from the unaligned offset 67. Value 227 pairs with
        // fPdfUseTitleAsName and 226 with fHtmlUseTitleAsName.
        int typeId = *(int*)(x + 67);
        if (typeId == 227)
        {
            if (fPdfUseTitleAsName != 0 && hasTitle)
                name = title;
        }
        else if (typeId == 226 && fHtmlUseTitleAsName != 0 && hasTitle)
        {
            name = title;
        }
        return name;
    }

    internal static unsafe sbyte* GetAltDisplayName(dtsSearchResultsItem* a, int fPdfUseTitleAsName, int fHtmlUseTitleAsName)
    {
        byte* x = (byte*)a;
        // Starts from the pointer at offset 16. The title replaces it when the matching flag is
        // zero, the reverse of GetDisplayName, so whichever name one routine does not show, the
        // other does. No comparison with the file name is made here.
        sbyte* name = *(sbyte**)(x + 16);
        sbyte* title = *(sbyte**)(x + 12);
        if (*(int*)(x + 67) == 227 && fPdfUseTitleAsName == 0 && IsBlankString(title) == 0)
            name = title;
        if (*(int*)(x + 67) == 226 && fHtmlUseTitleAsName == 0 && IsBlankString(title) == 0)
            name = title;
        return name;
    }

    internal static unsafe int FileMapEntryMatches(dtsFileMapEntry* a, dtsFileMapEntry* other)
    {
        // Entries match on the first int alone; the rest of the 32 bytes is ignored.
        return *(int*)a == *(int*)other ? 1 : 0;
    }

    internal static unsafe dtsFileMapEntry* DuplicateFileMapEntry(dtsFileMapEntry* a, dtsFileMapEntry* other)
    {
        // Raw 32-byte copy that returns the destination.
        memmove((void*)a, (void*)other, 32u);
        return a;
    }

    internal static unsafe void CopySearchReportJob(dtsSearchReportJob* a, dtsSearchReportJob* other)
    {
        // This routine and the three below each pass a fixed number, 152, 368, 452 or 56, to their
        // three-argument overloads.
        CopySearchReportJob(a, other, 152);
    }

    internal static unsafe void CopyCrashHandlerInfo(dtsCrashHandlerInfo* a, dtsCrashHandlerInfo* other)
    {
        CopyCrashHandlerInfo(a, other, 368);
    }

    internal static unsafe void CopyIndexInfo(dtsIndexInfo* a, dtsIndexInfo* other)
    {
        CopyIndexInfo(a, other, 452);
    }

    internal static unsafe void CopySearchProgressInfo(dtsSearchProgressInfo* a, dtsSearchProgressInfo* other)
    {
        CopySearchProgressInfo(a, other, 56);
    }
}
