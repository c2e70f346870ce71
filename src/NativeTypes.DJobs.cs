using System.Runtime.InteropServices;

// The D* job, options and results classes of the engine bridge (API part only), and the native
// parts of the .NET job wrappers. Raw offsets are the ones the API part's functions use (its
// DStringProperty is 32 bytes there). Where the code gives no full size, Size covers the fields it
// uses.

/// <summary>
/// Job marker 1126240820 at +4, dtsErrorInfo at +8, failed +92, running +96, done +100, parent
/// +140; 144 bytes, where DIndexMergeJob's own fields begin.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 144)]
internal unsafe struct DJobBase
{
}

/// <summary>
/// A DJobBase; output file DStringProperty +368 (text +380), output DString +400, dtsOutputInfo
/// +420 (callback +436, context +440, format +444, 64-bit maximum +480), mode +556, maximum
/// length +560. 564 bytes, where the convert and report jobs' own fields begin.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 564)]
internal unsafe struct DOutputBase
{
}

/// <summary>
/// A DOutputBase; DStringProperty +564 (input file), +596 (alphabet), +628 (index retrieved from);
/// dtsFileConvertJob2 +724 (flags +760, input type +768, doc id +772, detected type +780,
/// extraction options pointer +792, cache handle +800, index path +804); DExtractionOptions +844; hit lists +3208
/// and +3228. FileConverter allocates it as 3404 bytes.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 3404)]
internal unsafe struct DFileConvertJob
{
    /// <summary>
    /// The input item, read after SetConvertJobInput. No code reads it raw, so the code fixes no
    /// offset; +3248 follows the second hit list (the lists are 20 bytes apart), space no code uses.
    /// </summary>
    [FieldOffset(3248)] public dtsSearchResultsItem* item;
}

/// <summary>
/// A DOutputBase; output info pointer +764 (to +420), flags +768, count +772, ints +800/+804,
/// DBitVector of selected items +876; the size covers them. +764 to +804 are the fields at +40 to
/// +80 of the 152-byte dtsSearchReportJob, which therefore starts at +724 and ends at the
/// DBitVector.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 884)]
internal unsafe struct DSearchReportJob
{
    [FieldOffset(724)] public dtsSearchReportJob report;
}

/// <summary>
/// dtsSearchJob at +464; fields +3658 to +3757 (flags +3670, cache +3706, results slot +3732,
/// filter slot +3748, veto +3756, score changed +3757); the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 3758)]
internal unsafe struct DSearchJob
{
}

/// <summary>
/// Counts +1158 to +1172, +3264, +3272, +3284, data source slot +3336 (owns flag +3340); the size
/// covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 3341)]
internal unsafe struct DIndexJob
{
}

/// <summary>
/// A DJobBase; index DStringSet +144, dtsIndexMergeJob +184 (target +224, clear +232, result
/// +236), +240; the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 244)]
internal unsafe struct DIndexMergeJob
{
}

/// <summary>
/// A DJobBase; index path text +156, dtsIndexVerifyJob +176 (result +216); the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 220)]
internal unsafe struct DIndexVerifyJob
{
}

/// <summary>
/// Ints at +308 and +312; the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 316)]
internal unsafe struct DListIndexJob
{
}

/// <summary>
/// Marker 1986483269 +0, flags +4 to +6, thread handle +8, job +12.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct DJobThread
{
}

/// <summary>
/// Mode +104, site id +120; the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 124)]
internal unsafe struct DConvertPathRequest
{
}

/// <summary>
/// dtsOptions (6988 bytes), then 14 DStringProperty at +6988 to +7404; deleted as 7436 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 7436)]
internal unsafe struct DOptions
{
}

/// <summary>
/// dtsOptions2 (908 bytes), then 14 DStringProperty at +908 to +1324; deleted as 1356 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1356)]
internal unsafe struct DOptions2
{
}

/// <summary>
/// dtsExtractionOptions (52 bytes) at +264, flags +268; the size covers it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 316)]
internal unsafe struct DExtractionOptions
{
}

/// <summary>
/// dtsIndexInfo (452 bytes) at +4, byte +456, index path DStringProperty +460.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 492)]
internal unsafe struct DIndexInfo
{
}

/// <summary>
/// dtsCrashHandlerInfo (368 bytes), then DStringProperty at +368 and +400.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 432)]
internal unsafe struct DCrashHandlerInfo
{
}

/// <summary>
/// dtsSearchResults at +0 (handle +4, owned +8, counts +12 to +24, flags +36/+40); current item
/// +44; request DStringProperty +452; refresh time +492; request buffer size/pointer +504/+508;
/// loaded flags +516/+517; field DStringSet +520; "_" info DStringSetProperty +556; details
/// DStringProperty +596. Allocated as 628 bytes. docRequest and docDetails are 20-byte API-part
/// strings (length +4, text +12); the DString struct is the crawler's 36-byte layout, so its named
/// fields do not apply to them.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 628)]
public unsafe struct DSearchResults
{
    [FieldOffset(44)] internal dtsSearchResultsItem response;
    /// <summary>The current document's hits (GetSearchHits); read only while currentDoc is set.</summary>
    [FieldOffset(239)] internal int* sortedHitList;
    /// <summary>
    /// No code reads the document name raw, so the code fixes no offset; +244 is in +243 to +452,
    /// space no code uses. An API-part wide string (text +0, length +4).
    /// </summary>
    [FieldOffset(244)] internal DWString docNameW;
    [FieldOffset(452)] internal DString docRequest;
    /// <summary>0 after a refresh, when no document is selected.</summary>
    [FieldOffset(484)] internal int docHitCount;
    /// <summary>-1 after a refresh or sort.</summary>
    [FieldOffset(488)] internal int currentDoc;
    [FieldOffset(596)] internal DString docDetails;
}

/// <summary>
/// The native half of a .NET search job: a DSearchJob at +0, totals +3784/+3788, status handler
/// slot +4052, results item slot +4056; the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4060)]
internal unsafe struct NetSearchJob
{
}

/// <summary>
/// The native half of a .NET index job: status handler slot +4824, progress slot +4832, text
/// flag +5070 and DString +5072 (length +5076, text +5084); the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 5088)]
internal unsafe struct CApiIndexJobForNet
{
}

/// <summary>
/// A Windows critical section at +0 (DestroySearchJobStatus deletes it).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct SearchJobStatus
{
}
