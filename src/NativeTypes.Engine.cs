using System.Runtime.InteropServices;

// Records of the search engine's interface. Most are packed and versioned: an int holds the
// record's own size (at +0 unless noted) and copies move only as many bytes as both records hold.

/// <summary>
/// Date and time: 16-bit year at +0, then month, day, hour, minute and second as signed bytes at
/// +2 to +6.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 7)]
public unsafe struct dtsFileDate
{
}

/// <summary>
/// Job that owns it at +4; five heap pointers at +8 to +24; counters at +36 (message count), +40
/// and +44. A job holds one at its +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
internal unsafe struct dtsErrorInfo
{
}

/// <summary>
/// Engine handle at +4; handle owned at +8; dtsSR_GetCounts fills +12, +16 and +20, and +24 marks
/// them loaded; dtsSR_GetSearchFlags fills +36 and +40. DSearchResults starts with it.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 44)]
internal unsafe struct dtsSearchResults
{
    [FieldOffset(12)] public int count;
    [FieldOffset(20)] public int totalHitCount;
    [FieldOffset(36)] public int searchFlags;
}

/// <summary>
/// One result, packed. filename, title, score, typeId and userFields sit where the code reads them
/// raw; displayName is the name GetAltDisplayName reads at +16; indexedBy is the build number
/// compared at +87. The code reads ints at +170 and +174 (-1 = unset) and shows no offset for the
/// other fields, which are placed in +91 to +161, space no code reads.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 190)]
internal unsafe struct dtsSearchResultsItem
{
    [FieldOffset(8)] public sbyte* filename;
    [FieldOffset(12)] public sbyte* title;
    [FieldOffset(16)] public sbyte* displayName;
    [FieldOffset(39)] public int score;
    [FieldOffset(67)] public int typeId;
    [FieldOffset(87)] public int indexedBy;
    [FieldOffset(91)] public sbyte* location;
    [FieldOffset(95)] public sbyte* shortName;
    [FieldOffset(99)] public sbyte* indexRetrievedFrom;
    [FieldOffset(103)] public sbyte* synopsis;
    [FieldOffset(107)] public sbyte* hitDetails;
    [FieldOffset(111)] public sbyte* hitList2;
    [FieldOffset(115)] public int* hitList;
    [FieldOffset(119)] public int wordCount;
    [FieldOffset(123)] public int fileSize;
    [FieldOffset(127)] public int hitCount;
    [FieldOffset(131)] public int whichIndex;
    [FieldOffset(135)] public int scorePercent;
    [FieldOffset(139)] public int docId;
    [FieldOffset(143)] public int phraseCount;
    [FieldOffset(147)] public dtsFileDate modifiedDate;
    [FieldOffset(154)] public dtsFileDate createdDate;
    /// <summary>Field name, value, ... each null-terminated, an empty string last.</summary>
    [FieldOffset(163)] public sbyte* userFields;
}

/// <summary>
/// Report settings given to dtsSR_MakeReport; copied as 152 bytes by default. DSearchReportJob
/// holds it at +724 (its output pointer at +764, flags at +768, count at +772, ints at +800 and
/// +804, its item bit vector right after it at +876). Flag 4 reports every item; without it, the
/// items whose bit is set in that bit vector (32 per int) are reported. contextWords words are
/// shown on each side of each hit.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 152)]
internal unsafe struct dtsSearchReportJob
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
    [FieldOffset(40)] public dtsOutputInfo* output;
    [FieldOffset(44)] public int flags;
    [FieldOffset(48)] public int contextWords;
}

/// <summary>
/// Output target: callback at +16, its context at +20, output format at +24, 64-bit maximum at
/// +60. DOutputBase holds it at +420; a job record points to it at its +40. Output goes to the
/// callback when one is set, else to outputFile. The seven strings are the pointers DOutputBase's
/// string properties (+144 to +368) keep current.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 136)]
internal unsafe struct dtsOutputInfo
{
    [FieldOffset(4)] public sbyte* outputFile;
    /// <summary>
    /// Called as delegate*&lt;void*, sbyte*, int, void&gt; with callbackData, the bytes and their
    /// count, once per piece of output.
    /// </summary>
    [FieldOffset(16)] public int callback;
    [FieldOffset(20)] public void* callbackData;
    [FieldOffset(24)] public int outputFormat;
    [FieldOffset(28)] public sbyte* beforeHit;
    [FieldOffset(32)] public sbyte* afterHit;
    [FieldOffset(36)] public sbyte* header;
    [FieldOffset(40)] public sbyte* footer;
    [FieldOffset(44)] public sbyte* htmlHead;
    [FieldOffset(48)] public sbyte* baseHRef;
    [FieldOffset(52)] public sbyte* docTypeTag;
    [FieldOffset(60)] public long maxSize;
}

/// <summary>
/// Flags at +4. DExtractionOptions holds it at +264.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 52)]
internal unsafe struct dtsExtractionOptions
{
}

/// <summary>
/// Convert job given to dtssConvertFile2. DFileConvertJob holds it at +724, so its flags are at
/// +760, output pointer at +764, input type at +768, doc id at +772, detected type at +780,
/// extraction options pointer at +792, cache handle at +800 and index path at +804 (the index
/// retrieved from property +628 is bound to it); it ends before the extraction options at +844.
/// The input is inputFile, else inputText (inputTextLength bytes), else inputStream. hits are word
/// positions counting from 0.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 120)]
internal unsafe struct dtsFileConvertJob2
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
    [FieldOffset(8)] public sbyte* inputFile;
    [FieldOffset(12)] public sbyte* inputText;
    [FieldOffset(16)] public int inputTextLength;
    [FieldOffset(20)] public dtsInputStream* inputStream;
    [FieldOffset(24)] public int* hits;
    [FieldOffset(28)] public int hitCount;
    [FieldOffset(40)] public dtsOutputInfo* output;
    [FieldOffset(44)] public int typeId;
    [FieldOffset(56)] public int detectedTypeId;
    [FieldOffset(76)] public int cacheHandle;
    [FieldOffset(80)] public sbyte* indexRetrievedFrom;
}

/// <summary>
/// Path conversion request; the code shows no other field and no size.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct dtsConvertPathRequest
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
}

/// <summary>
/// Index listing job; the code shows no other field and no size.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct dtsListIndexJob
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
}

/// <summary>
/// Index job; copied as 2768 bytes by default. Error info pointer at +4, as in every job record.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 2768)]
internal unsafe struct dtsIndexJob
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
}

/// <summary>
/// Search job; DSearchJob holds it at +464. Error info pointer at +4, as in every job record.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 3254)]
internal unsafe struct dtsSearchJob
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
}

/// <summary>
/// Merge job, at +184 of DIndexMergeJob: error info pointer at +4, target at +40, clear flag at
/// +48, result at +52 (nonzero = failed), +56 set by SetMergeJobSlot. The size covers these
/// fields only.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 60)]
internal unsafe struct dtsIndexMergeJob
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
    [FieldOffset(52)] public int result;
}

/// <summary>
/// Verify job, at +176 of DIndexVerifyJob: error info pointer at +4, result at +40 (nonzero =
/// failed). The size covers these fields only.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 44)]
internal unsafe struct dtsIndexVerifyJob
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
    [FieldOffset(40)] public int result;
}

/// <summary>
/// Hit-map job: error info pointer at +4, block pointer at +40, its count at +44. The size covers
/// these fields only.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 48)]
internal unsafe struct dtsMapHitsJob
{
    [FieldOffset(4)] public dtsErrorInfo* errorInfo;
}

/// <summary>
/// Index progress. Its size field is at +220. Step at +4 (step 7 keeps its count at +140, the
/// others at +20); string pointers at +8, +12, +16, +56, +60, +64 and +68; 64-bit values at +184,
/// +192, +200 and +279.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 287)]
internal unsafe struct dtsIndexProgressInfo
{
}

/// <summary>
/// Merge status: name pointer at +4, ints at +8 to +44. CMergeStatusWithBuffers keeps its own
/// string right after it, at +112.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal unsafe struct dtsMergeStatusInfo
{
}

/// <summary>
/// Verify status: name pointer at +4, ints at +8 to +36. CVerifyStatusWithBuffers keeps its own
/// string right after it, at +112.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal unsafe struct dtsVerifyStatusInfo
{
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
internal unsafe struct dtsSearchProgressInfo
{
}

/// <summary>
/// Passed through to the job's message handler; the code shows no field and no size.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct dtsMessage
{
}

/// <summary>
/// Index information. DIndexInfo holds it at +4: ints at +4 to +20, 40-byte name at +24, dates at
/// +64, +71 and +78, 32-byte string at +92, 64-bit value at +124.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 452)]
internal unsafe struct dtsIndexInfo
{
}

/// <summary>
/// Options with inline strings (256 or 512 bytes) and ints up to +6752. DOptions appends its
/// string properties at +6988.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 6988)]
internal unsafe struct dtsOptions
{
}

/// <summary>
/// Options whose strings are pointers (+268 to +356). DOptions2 appends its string properties at
/// +908.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 908)]
internal unsafe struct dtsOptions2
{
}

/// <summary>
/// dtsOptions2, then a buffer pointer at +908 and its size at +912.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 916)]
internal unsafe struct dtsOptionsReader
{
}

/// <summary>
/// Engine handle of a job-options object at +0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct dtsJobOptions
{
}

/// <summary>
/// Engine filter handle at +0; deleted as 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct dtsSearchFilter
{
}

/// <summary>
/// Engine handle at +0, index-open flag byte at +4; deleted as 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct dtsWordListBuilder
{
}

/// <summary>
/// Owner flag byte at +0, engine cache handle at +4; deleted as 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public unsafe struct dtsIndexCache
{
}

/// <summary>
/// Counters of an index cache, filled by dtsIndexCache_GetStatus.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct dtsIndexCacheStatus
{
    public int openIndexCount;
    public int inUseCount;
    public int hitCount;
}

/// <summary>
/// Times of an index cache, set by dtsIndexCache_SetOptions.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct dtsIndexCacheOptions
{
    public int autoReopenTime;
    public int autoCloseTime;
}

/// <summary>
/// Engine version, filled by dtssVersionEx.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct dtsVersionInfo
{
    public int majorVersion;
    public int minorVersion;
    public int build;
}

[StructLayout(LayoutKind.Sequential, Size = 368)]
internal unsafe struct dtsCrashHandlerInfo
{
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
internal unsafe struct dtsUrlEncodeRequest
{
}

[StructLayout(LayoutKind.Sequential, Size = 29)]
internal unsafe struct dtsAutoUpdateSearchItemRequest
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct dtsIcuStatus
{
}

/// <summary>
/// Copied flat as 1568 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1568)]
internal unsafe struct dtsFileSpec
{
}

/// <summary>
/// File records (795 bytes each) at +0, selection index at +4, capacity at +8, count at +12.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct dtsRetrievedFileTable
{
}

[StructLayout(LayoutKind.Sequential, Size = 795)]
internal unsafe struct dtsRetrievedFile
{
}

/// <summary>
/// Key int at +0, the only part compared.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct dtsFileMapEntry
{
}

/// <summary>
/// Four ints, cleared together.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct dtsHitLocation
{
}

[StructLayout(LayoutKind.Sequential, Size = 21)]
internal unsafe struct dtsBookMark
{
}

/// <summary>
/// Length at +0, capacity at +4, data pointer at +8, dtsBookMark at +12, int at +33. The size
/// covers these fields only.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 37)]
internal unsafe struct dtsTextBlock
{
}

[StructLayout(LayoutKind.Sequential, Size = 14)]
internal unsafe struct dtsRecognitionSignature
{
}

/// <summary>
/// 40-byte name at +4, 40-byte label at +46.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 247)]
internal unsafe struct dtsViewerInfo
{
}

/// <summary>
/// Size field at +1602. 512-byte name at +0 and display name at +512, 32-bit size at +1024,
/// dates at +1028 and +1035, type id (short) at +1554, 40-byte type name at +1558, 64-bit size
/// at +1606 (wins when nonzero).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1622)]
internal unsafe struct dtsFileInfo
{
}

/// <summary>
/// Size field at +1602, 32-bit size at +2134, 64-bit size at +2154 (present from size 2162).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2162)]
internal unsafe struct dtsContainerItemInfo
{
}

/// <summary>
/// Stream given to the engine. Name at +0, second name at +4, 32-bit size at +8, dates at +12
/// and +19, object at +26, callbacks at +30, +34, +38, +78 and +94, file info (display name) at
/// +42, fields at +46, status ints at +50, +58 and +62, size field at +54 (74 in the oldest
/// version), 64-bit size at +86. A dtsInputStreamReader holds it at +4 and its next field at +146.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 142)]
internal unsafe struct dtsInputStream
{
}

/// <summary>
/// dtsInputStream at +4 (so its dates are at +16 and +23), 64-bit read position at +146.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 154)]
internal unsafe struct dtsInputStreamReader
{
}

/// <summary>
/// Starts with the tag 1920234351 at +0; the code shows no other field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct dtsReadWriteStreamInterface
{
}

/// <summary>
/// Data source given to the engine: object at +4, callbacks at +8 and +12, pointer at +24,
/// extended callbacks at +32, +36 and +40.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 52)]
internal unsafe struct dtsDataSource
{
}

/// <summary>
/// Name pointer at +4, second name pointer at +20, dates at +24 and +31.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 74)]
internal unsafe struct dtsDataSourceFileInfo
{
}

/// <summary>
/// Table of engine entry points, copied flat as 528 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 528)]
internal unsafe struct dtsEngineFunctions
{
}
