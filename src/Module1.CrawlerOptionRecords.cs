/*
 * Helpers that read, compare, copy and range-check fixed-layout option, job and result records
 * through raw pointers at byte offsets. Every field access goes through IntAt, SbyteAt or TextAt,
 * so each record is handled as a plain byte block. TextAt reads an int field and uses it as the
 * address of a zero-terminated string. Size-stamped records are copied through the CopySized
 * overloads, which all pass to CopyWithSize the offset of their size field. The equality checks
 * require equal size fields, then accept a byte-for-byte match, and otherwise compare field by
 * field.
 */
using System;

internal unsafe partial class Module1
{
    // Document type ids as stored in a search results item
    private const int PdfTypeId = 227;
    private const int HtmlTypeId = 226;

    private const int GreaterThanChar = 62;
    private const int PipeChar = 124;

    /// <summary>
    /// Byte stride of one retrieved-file entry when AllocRetrievedFileTable walks the entry block.
    /// </summary>
    private const uint RetrievedFileSize = 795;
    /// <summary>
    /// Largest entry count whose byte total fits in a uint: 5402474 * 795 = 4294966830, while
    /// 5402475 entries would need 4294967625, past uint.MaxValue.
    /// </summary>
    private const uint MaxRetrievedFiles = 5402474;
    /// <summary>
    /// Largest count of 4-byte index slots that fits in a uint: 1073741823 * 4 = 4294967292.
    /// </summary>
    private const uint MaxIndexEntries = 1073741823;

    private static int* IntAt(void* p, int offset)
    {
        return (int*)((byte*)p + offset);
    }

    private static sbyte* SbyteAt(void* p, int offset)
    {
        return (sbyte*)((byte*)p + offset);
    }

    /// <summary>
    /// The record holds only an int at this offset, and that int is used as the address of the
    /// string.
    /// </summary>
    private static sbyte* TextAt(void* p, int offset)
    {
        return (sbyte*)*IntAt(p, offset);
    }

    private static bool SameInt(void* a, void* b, int offset)
    {
        return *IntAt(a, offset) == *IntAt(b, offset);
    }

    private static bool SameByte(void* a, void* b, int offset)
    {
        return *SbyteAt(a, offset) == *SbyteAt(b, offset);
    }

    /// <summary>
    /// Compares text held directly inside each record, unlike SameTextPointer, which follows a
    /// stored address first.
    /// </summary>
    private static bool SameInlineText(void* a, void* b, int offset)
    {
        return CompareStrings(SbyteAt(a, offset), SbyteAt(b, offset)) == 0;
    }

    private static bool SameTextPointer(void* a, void* b, int offset)
    {
        return CompareStrings(TextAt(a, offset), TextAt(b, offset)) == 0;
    }

    /// <summary>
    /// Returns at the first differing byte; a count of 0 yields true.
    /// </summary>
    private static bool SameBytes(void* a, void* b, int offset, uint count)
    {
        byte* left = (byte*)a + offset;
        byte* right = (byte*)b + offset;
        for (uint i = 0; i < count; i++)
        {
            if (left[i] != right[i])
                return false;
        }
        return true;
    }

    // Copies a structure whose first field (or the field at sizeOffset) holds its size,
    // copying no more than the smaller of the two sizes and keeping the target's size field.
    private static void CopyWithSize(void* dest, void* source, int defaultSize, int sizeOffset)
    {
        // A zero size field stands for an unstamped record, so defaultSize is used as its length;
        // e.g. dest size 0, source size 100, default 6988 copies Min(6988, 100) = 100 bytes.
        int destSize = *IntAt(dest, sizeOffset);
        int sourceSize = *IntAt(source, sizeOffset);
        int destLength = destSize == 0 ? defaultSize : destSize;
        int sourceLength = sourceSize == 0 ? defaultSize : sourceSize;
        // Taking the minimum keeps the copy from reading past a shorter source or writing past a
        // shorter destination; the destination's own size is then written back over the copied
        // one.
        memmove(dest, source, (uint)Math.Min(destLength, sourceLength));
        *IntAt(dest, sizeOffset) = destSize;
    }

    /// <summary>
    /// The low bound is applied first and the high bound second, so if lowBound exceeds highBound
    /// the result is highBound.
    /// </summary>
    internal static void Clamp(int* val, int lowBound, int highBound)
    {
        if (*val < lowBound)
            *val = lowBound;
        if (*val > highBound)
            *val = highBound;
    }

    /// <summary>
    /// Same rule as Clamp; CheckOptions2Limits uses this one.
    /// </summary>
    internal static void ClampValue(int* val, int lowBound, int highBound)
    {
        if (*val < lowBound)
            *val = lowBound;
        if (*val > highBound)
            *val = highBound;
    }

    /// <summary>
    /// Forces each limited int field of the options record into range in place; e.g. 2 at offset
    /// 1808 becomes 16, and 1000000 becomes 524288.
    /// </summary>
    internal static void CheckOptionLimits(dtsOptions* options)
    {
        Clamp(IntAt(options, 1808), 16, 524288);
        Clamp(IntAt(options, 1812), 4, 8192);
        Clamp(IntAt(options, 5932), 1, 32);
        Clamp(IntAt(options, 1816), 4, 2048);
        Clamp(IntAt(options, 2332), 4, 128);
        Clamp(IntAt(options, 6728), 1024, 20971520);
        // A zero here is left as zero rather than raised to 3, so zero stays distinct from every
        // in-range value.
        if (*IntAt(options, 6740) != 0)
            Clamp(IntAt(options, 6740), 3, 1024);
    }

    /// <summary>
    /// The 6988-byte default matters only when a size field is zero; otherwise the smaller stamped
    /// size decides the length.
    /// </summary>
    internal static void CopyOptions(dtsOptions* options, dtsOptions* other)
    {
        CopySized(options, other, 6988);
    }

    internal static bool OptionsEqual(dtsOptions* a, dtsOptions* other)
    {
        // Records with different size fields never compare equal, even when every shared field
        // matches.
        int structSize = *IntAt(a, 0);
        if (*IntAt(other, 0) != structSize)
            return false;
        // Fast path: identical bytes over the stamped size settle the result; a size of 0 compares
        // no bytes and returns true.
        if (SameBytes(a, other, 0, (uint)structSize))
            return true;

        // Fallback when the raw bytes differ: only the listed fields are checked, text by
        // CompareStrings and the rest by value, so differences at unlisted offsets are ignored.
        // The first mismatch ends the chain.
        return SameInt(a, other, 4)
            && SameInlineText(a, other, 8)
            && SameInt(a, other, 264)
            && SameInlineText(a, other, 268)
            && SameInt(a, other, 780)
            && SameInlineText(a, other, 784)
            && SameInlineText(a, other, 1296)
            && SameInt(a, other, 1808)
            && SameInt(a, other, 1812)
            && SameInt(a, other, 1816)
            && SameInlineText(a, other, 1820)
            && SameInt(a, other, 2332)
            && SameInlineText(a, other, 2336)
            && SameInlineText(a, other, 2848)
            && SameInlineText(a, other, 3360)
            && SameInlineText(a, other, 3880)
            && SameInlineText(a, other, 4392)
            && SameInlineText(a, other, 6752)
            && SameInlineText(a, other, 4904)
            && SameInlineText(a, other, 5416)
            && SameInt(a, other, 5928)
            && SameInt(a, other, 5944)
            && SameInt(a, other, 5932)
            && SameInlineText(a, other, 5948)
            && SameByte(a, other, 6460)
            && SameByte(a, other, 6461)
            && SameByte(a, other, 6462)
            && SameByte(a, other, 6463)
            && SameByte(a, other, 6464)
            && SameByte(a, other, 6465)
            && SameByte(a, other, 6466)
            && SameInt(a, other, 6468)
            && SameBytes(a, other, 6472, 256u)
            && SameInt(a, other, 6728)
            && SameInt(a, other, 6732)
            && SameInt(a, other, 6740)
            && SameInt(a, other, 6748);
    }

    /// <summary>
    /// Moves values from the first options layout to this one's offsets. Of the source's inline
    /// text fields only the one at offset 8 is carried over, so the target's other text slots keep
    /// whatever they held before.
    /// </summary>
    internal static void CopyOptionsToOptions2(dtsOptions2* target, dtsOptions* source)
    {
        *IntAt(target, 4) = *IntAt(source, 4);
        // This 256-byte text block sits inline at offset 8 in both layouts.
        memmove(SbyteAt(target, 8), SbyteAt(source, 8), 256u);
        *IntAt(target, 264) = *IntAt(source, 264);
        *IntAt(target, 272) = *IntAt(source, 780);
        *IntAt(target, 284) = *IntAt(source, 1808);
        *IntAt(target, 288) = *IntAt(source, 1812);
        *IntAt(target, 292) = *IntAt(source, 1816);
        *IntAt(target, 300) = *IntAt(source, 2332);
        *IntAt(target, 316) = *IntAt(source, 3872);
        *IntAt(target, 340) = *IntAt(source, 5928);
        *IntAt(target, 344) = *IntAt(source, 5932);
        *IntAt(target, 348) = *IntAt(source, 5936);
        *IntAt(target, 352) = *IntAt(source, 5944);
        // The eight single-byte fields at 6460 through 6467 land at 360 through 367.
        for (int i = 0; i < 8; i++)
            *SbyteAt(target, 360 + i) = *SbyteAt(source, 6460 + i);
        *IntAt(target, 368) = *IntAt(source, 6468);
        // The 256-byte block at 6472 is copied whole, not as a terminated string.
        memmove(SbyteAt(target, 372), SbyteAt(source, 6472), 256u);
        *IntAt(target, 628) = *IntAt(source, 6728);
        *IntAt(target, 632) = *IntAt(source, 6732);
        *IntAt(target, 640) = *IntAt(source, 6740);
        *IntAt(target, 644) = *IntAt(source, 6744);
        *IntAt(target, 648) = *IntAt(source, 6748);
        *IntAt(target, 636) = *IntAt(source, 6736);
    }

    /// <summary>
    /// Same ranges as CheckOptionLimits, at this layout's offsets; e.g. source offset 1808 maps to
    /// 284 here.
    /// </summary>
    internal static void CheckOptions2Limits(dtsOptions2* options)
    {
        ClampValue(IntAt(options, 284), 16, 524288);
        ClampValue(IntAt(options, 288), 4, 8192);
        ClampValue(IntAt(options, 344), 1, 32);
        ClampValue(IntAt(options, 292), 4, 2048);
        ClampValue(IntAt(options, 300), 4, 128);
        ClampValue(IntAt(options, 628), 1024, 20971520);
        // Zero is again left alone rather than raised to 3.
        if (*IntAt(options, 640) != 0)
            ClampValue(IntAt(options, 640), 3, 1024);
    }

    /// <summary>
    /// 908 is used only when a size field is zero.
    /// </summary>
    internal static void CopyOptions2(dtsOptions2* options, dtsOptions2* other)
    {
        CopySized(options, other, 908);
    }

    /// <summary>
    /// Like OptionsEqual, but text fields here are addresses, so SameTextPointer compares the
    /// strings they point to. Two records with different pointers to equal text are still equal
    /// through the fallback.
    /// </summary>
    internal static bool Options2Equal(dtsOptions2* a, dtsOptions2* other)
    {
        int structSize = *IntAt(a, 0);
        if (*IntAt(other, 0) != structSize)
            return false;
        if (SameBytes(a, other, 0, (uint)structSize))
            return true;

        return SameInt(a, other, 4)
            && SameInlineText(a, other, 8)
            && SameInt(a, other, 264)
            && SameTextPointer(a, other, 268)
            && SameInt(a, other, 272)
            && SameTextPointer(a, other, 276)
            && SameTextPointer(a, other, 280)
            && SameInt(a, other, 284)
            && SameInt(a, other, 288)
            && SameInt(a, other, 292)
            && SameTextPointer(a, other, 296)
            && SameInt(a, other, 300)
            && SameTextPointer(a, other, 304)
            && SameTextPointer(a, other, 308)
            && SameTextPointer(a, other, 312)
            && SameTextPointer(a, other, 320)
            && SameTextPointer(a, other, 324)
            && SameTextPointer(a, other, 328)
            && SameTextPointer(a, other, 332)
            && SameTextPointer(a, other, 336)
            && SameInt(a, other, 340)
            && SameInt(a, other, 352)
            && SameInt(a, other, 344)
            && SameTextPointer(a, other, 356)
            && SameByte(a, other, 360)
            && SameByte(a, other, 361)
            && SameByte(a, other, 362)
            && SameByte(a, other, 363)
            && SameByte(a, other, 364)
            && SameByte(a, other, 365)
            && SameByte(a, other, 366)
            && SameInt(a, other, 368)
            && SameBytes(a, other, 372, 256u)
            && SameInt(a, other, 628)
            && SameInt(a, other, 632)
            && SameInt(a, other, 640)
            && SameInt(a, other, 648);
    }

    /// <summary>
    /// Frees both blocks the table owns, then allocates maxSize entries and one 4-byte index slot
    /// per entry, and records maxSize at offset 8. A maxSize of 0 leaves both pointers zero.
    /// </summary>
    internal static void AllocRetrievedFileTable(dtsRetrievedFileTable* table, int maxSize)
    {
        if (*IntAt(table, 0) != 0)
        {
            // Each pointer is zeroed right after release, so a later call will not free it a
            // second time.
            ReleaseMemory((void*)*IntAt(table, 0));
            *IntAt(table, 0) = 0;
        }
        if (*IntAt(table, 4) != 0)
        {
            ReleaseMemory((void*)*IntAt(table, 4));
            *IntAt(table, 4) = 0;
        }
        if (maxSize != 0)
        {
            uint count = (uint)maxSize;
            // A count above MaxRetrievedFiles requests uint.MaxValue bytes instead of a wrapped
            // product, so an oversized table asks for too much rather than too little.
            uint fileBytes = count <= MaxRetrievedFiles ? count * RetrievedFileSize : uint.MaxValue;
            dtsRetrievedFile* files = (dtsRetrievedFile*)AllocateMemory(fileBytes);
            // When allocation returns null, construction is skipped and null is stored as the
            // entry pointer.
            if (files != null)
            {
                try
                {
                    byte* entry = (byte*)files;
                    // Constructs each entry in place at 795-byte steps; e.g. maxSize 3 constructs
                    // entries at offsets 0, 795 and 1590.
                    for (uint remaining = count; remaining > 0u; remaining--)
                    {
                        ConstructRetrievedFile((dtsRetrievedFile*)entry);
                        entry += RetrievedFileSize;
                    }
                }
                catch
                {
                    // Any exception during construction releases the whole block and is rethrown,
                    // so the table keeps the zero entry pointer set above.
                    ReleaseSized((void*)files, fileBytes);
                    throw;
                }
            }
            *IntAt(table, 0) = (int)files;

            // Same overflow guard for the index block, at 4 bytes per entry and capped by
            // MaxIndexEntries.
            uint indexBytes = count <= MaxIndexEntries ? (uint)(maxSize << 2) : uint.MaxValue;
            *IntAt(table, 4) = (int)AllocateMemory(indexBytes);
        }
        *IntAt(table, 8) = maxSize;
    }

    /// <summary>
    /// Only the int at offset 12 is reset; both blocks and the capacity at offset 8 stay as they
    /// are.
    /// </summary>
    internal static void ClearRetrievedFileTable(dtsRetrievedFileTable* table)
    {
        *IntAt(table, 12) = 0;
    }

    /// <summary>
    /// After the sized copy, several int fields of the destination are zeroed, so their values are
    /// not carried over from the source.
    /// </summary>
    internal static void CopyIndexProgressInfo(dtsIndexProgressInfo* info, dtsIndexProgressInfo* other)
    {
        CopySized(info, other, 287);
        *IntAt(info, 8) = 0;
        *IntAt(info, 12) = 0;
        *IntAt(info, 16) = 0;
        *IntAt(info, 247) = 0;
        *IntAt(info, 56) = 0;
        *IntAt(info, 60) = 0;
        *IntAt(info, 64) = 0;
        *IntAt(info, 68) = 0;
    }

    /// <summary>
    /// Frees the block at offset 40, then zeroes both that pointer and the int beside it at 44.
    /// </summary>
    internal static void ReleaseMapHitsJob(dtsMapHitsJob* job)
    {
        ReleaseMemory((void*)*IntAt(job, 40));
        *IntAt(job, 40) = 0;
        *IntAt(job, 44) = 0;
    }

    internal static void CopySearchResultsItem(dtsSearchResultsItem* item, dtsSearchResultsItem* other)
    {
        CopySized(item, other, 190);
    }

    /// <summary>
    /// Returns 1 for null, empty, or text made only of isspace characters; any negative byte counts
    /// as non-blank.
    /// </summary>
    internal static int IsBlank(sbyte* p)
    {
        if (p == null || *p == 0)
            return 1;
        // A first byte above 32 cannot be whitespace, so most non-blank text is settled without
        // the loop.
        if (*p > 32 || *p < 0)
            return 0;
        for (; *p != 0; p++)
        {
            if (*p < 0 || isspace(*p) == 0)
                return 0;
        }
        return 1;
    }

    /// <summary>
    /// Returns a pointer into fn just past the last backslash or slash, or fn itself when there is
    /// none; e.g. c:\docs\a.pdf yields a.pdf, and no copy is made. A trailing separator yields an
    /// empty name.
    /// </summary>
    internal static sbyte* FileNameOf(sbyte* fn)
    {
        if (fn == null || *fn == 0)
            return null;

        sbyte* end = fn;
        do
        {
            end++;
        } while (*end != 0);

        // last is the index of the final character; a one-character name is returned at once.
        int last = (int)(end - fn - 1);
        if (last == 0)
            return fn;

        // Scanning backward means the rightmost separator wins.
        for (int pos = last; pos >= 0; pos--)
        {
            sbyte ch = fn[pos];
            if (ch == '\\' || ch == '/')
                return fn + pos + 1;
        }
        return fn;
    }

    /// <summary>
    /// Picks the text shown for a result item. It starts from the bare file name, cut after its
    /// final pipe when the name holds both &gt; and |. For PDF or HTML items with the matching flag
    /// set, the title is used instead when it is non-blank and differs from the full file name,
    /// ignoring case.
    /// </summary>
    internal static sbyte* DisplayNameOf(dtsSearchResultsItem* item, int fPdfUseTitleAsName, int fHtmlUseTitleAsName)
    {
        sbyte* fileName = TextAt(item, 8);
        sbyte* title = TextAt(item, 12);

        sbyte* name = FileNameOf(fileName);
        // FileNameOf returns null for a null or empty file name, so the raw field is used then.
        if (name == null)
            name = fileName;
        // Only the text after the last pipe is kept.
        if (strchr(name, GreaterThanChar) != null && strchr(name, PipeChar) != null)
            name = (sbyte*)strrchr(name, PipeChar) + 1;

        bool hasTitle = IsBlank(title) == 0 && _stricmp(title, fileName) != 0;
        int typeId = *IntAt(item, 67);
        if (typeId == PdfTypeId)
        {
            if (fPdfUseTitleAsName != 0 && hasTitle)
                name = title;
        }
        else if (typeId == HtmlTypeId && fHtmlUseTitleAsName != 0 && hasTitle)
        {
            name = title;
        }
        return name;
    }

    internal static sbyte* DescriptionOf(dtsSearchResultsItem* item, int fPdfUseTitleAsName, int fHtmlUseTitleAsName)
    {
        sbyte* description = TextAt(item, 16);
        // For PDF or HTML items whose title is not used as the name, a non-blank title replaces
        // the stored description.
        if (*IntAt(item, 67) == PdfTypeId && fPdfUseTitleAsName == 0 && IsBlank(TextAt(item, 12)) == 0)
            description = TextAt(item, 12);
        if (*IntAt(item, 67) == HtmlTypeId && fHtmlUseTitleAsName == 0 && IsBlank(TextAt(item, 12)) == 0)
            description = TextAt(item, 12);
        return description;
    }

    /// <summary>
    /// Entries compare equal when their first int matches; all other bytes are ignored.
    /// </summary>
    internal static int FileMapEntriesEqual(dtsFileMapEntry* entry, dtsFileMapEntry* other)
    {
        return *IntAt(entry, 0) == *IntAt(other, 0) ? 1 : 0;
    }

    internal static dtsFileMapEntry* AssignFileMapEntry(dtsFileMapEntry* entry, dtsFileMapEntry* other)
    {
        // A raw 32-byte copy; AssignFileMapEntry and CopyFileMapEntry behave the same.
        memmove(entry, other, 32u);
        return entry;
    }

    internal static dtsFileMapEntry* CopyFileMapEntry(dtsFileMapEntry* entry, dtsFileMapEntry* other)
    {
        memmove(entry, other, 32u);
        return entry;
    }

    internal static void CopyExtractionOptions(dtsExtractionOptions* options, dtsExtractionOptions* other)
    {
        CopySized(options, other, 52);
    }

    internal static void CopyOutputInfo(dtsOutputInfo* info, dtsOutputInfo* other)
    {
        CopySized(info, other, 136);
    }

    internal static dtsUrlEncodeRequest* AssignUrlEncodeRequest(dtsUrlEncodeRequest* request, dtsUrlEncodeRequest* other)
    {
        // Passes 52 as the default size to the three-argument overload.
        CopyUrlEncodeRequest(request, other, 52);
        return request;
    }

    internal static dtsAutoUpdateSearchItemRequest* AssignAutoUpdateSearchItemRequest(dtsAutoUpdateSearchItemRequest* request, dtsAutoUpdateSearchItemRequest* other)
    {
        CopyAutoUpdateSearchItemRequest(request, other, 29);
        return request;
    }

    internal static void CopyIcuStatus(dtsIcuStatus* status, dtsIcuStatus* other)
    {
        CopyIcuStatus(status, other, 20);
    }

    /// <summary>
    /// Each CopySized overload passes offset 0 for the size field, except the index-progress one.
    /// </summary>
    internal static void CopySized(dtsIndexJob* dest, dtsIndexJob* source, int defaultSize)
    {
        CopyWithSize(dest, source, defaultSize, 0);
    }

    internal static void CopySized(dtsSearchJob* dest, dtsSearchJob* source, int defaultSize)
    {
        CopyWithSize(dest, source, defaultSize, 0);
    }

    internal static void CopySized(dtsOptions* dest, dtsOptions* source, int defaultSize)
    {
        CopyWithSize(dest, source, defaultSize, 0);
    }

    internal static void CopySized(dtsOptions2* dest, dtsOptions2* source, int defaultSize)
    {
        CopyWithSize(dest, source, defaultSize, 0);
    }

    internal static void CopySized(dtsIndexProgressInfo* dest, dtsIndexProgressInfo* source, int defaultSize)
    {
        // This record's size field sits at offset 220, not at offset 0.
        CopyWithSize(dest, source, defaultSize, 220);
    }

    internal static void CopySized(dtsSearchResultsItem* dest, dtsSearchResultsItem* source, int defaultSize)
    {
        CopyWithSize(dest, source, defaultSize, 0);
    }

    internal static void CopySized(dtsExtractionOptions* dest, dtsExtractionOptions* source, int defaultSize)
    {
        CopyWithSize(dest, source, defaultSize, 0);
    }

    internal static void CopySized(dtsOutputInfo* dest, dtsOutputInfo* source, int defaultSize)
    {
        CopyWithSize(dest, source, defaultSize, 0);
    }
}
