using System.Runtime.InteropServices;

// The D* file, stream, data-source and logging classes. As with the strings, the two parts lay some
// of them out differently (their embedded strings differ in size); Size follows the crawler and the
// summary gives the API part's offsets. Where the code gives no full size, Size covers the fields
// it uses; where it gives none at all, Size is left out.

/// <summary>
/// Handle +8, close flag +12, flag +13, access bits +16, flags +29 to +37, error +40, position +48,
/// dates +64/+71, size +112, name DString +120 (crawler text +152, API part text +132). 160 bytes
/// (crawler): CWriterToFile holds one at +72 and its next field at +232.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 160)]
internal unsafe struct DFile
{
    /// <summary>
    /// Written only by SetCheckDataSync and read by nothing, so the code fixes no offset; +14 is
    /// a byte no code uses.
    /// </summary>
    [FieldOffset(14)] public bool mCheckDataSyncAcrossProcesses;

    /// <summary>
    /// Ten flag bytes, cleared together (dwc).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 10)]
    internal unsafe struct FlagBlock
    {
    }
}

/// <summary>
/// Crawler: longs +0/+8/+24, kind +16, flag +20, message buffer +32 (512 bytes, length +544), name
/// buffer +548 (length +1060); the size covers them. API part: message +32 (1024), name +1056
/// (512).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1064)]
internal unsafe struct DFileException
{
}

/// <summary>
/// A Windows critical section at +0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct DCriticalSection
{
    /// <summary>
    /// Holds the section it entered, so the unlock leaves the same one.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal unsafe struct Lock
    {
        [FieldOffset(0)] public DCriticalSection* mCritSec;
    }
}

/// <summary>
/// Int at +1428, flags +1544 to +1548 (+1546 enables logging); the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1549)]
internal unsafe struct DLogger
{
}

/// <summary>
/// Flag byte +0, level +32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct DOptionalLogger
{
}

/// <summary>
/// Only held through pointers; the code shows no field and no size.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct DStreamBase
{
}

/// <summary>
/// Crawler: marker 2004313702 at +108, dtsFileInfo +112, error code +1912 and message DString
/// +1916, DString +1960; 1996 bytes, where DMemoryInputStream's own fields begin. API part: file
/// info +48, DString +1864, derived fields from +1884.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1996)]
internal unsafe struct DInputStreamBase
{
}

/// <summary>
/// A DInputStreamBase, then its buffer (crawler +1996, data +2000, +2008, +2012). Allocated as 2016
/// bytes in the crawler and 1904 in the API part (buffer +1884, data +1888).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2016)]
internal unsafe struct DMemoryInputStream
{
}

/// <summary>
/// A DInputStreamBase, then a DFile (crawler +2000, API part +1888) and a 64-bit position (crawler
/// +2160); the size covers them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2168)]
internal unsafe struct DFileInputStream
{
}

/// <summary>
/// Only held through pointers; the code shows no field and no size.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct DUtf8MemoryInputStream
{
}

/// <summary>
/// Marker 0x2020202 at +4; +8 is handed to the engine with the callbacks. The size covers the
/// marker only.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct DDataSourceBase
{
}

/// <summary>
/// A DDataSourceBase with a second marker 0x3030303 at +228; the size covers it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 232)]
internal unsafe struct DDataSourceBase2
{
}

/// <summary>
/// dtsDataSourceFileInfo at +0 (size +8, dates +24/+31), then two DStringProperty: crawler at +76
/// and +124 (172 bytes), API part at +76 and +108.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 172)]
internal unsafe struct DDataSourceFileInfo
{
}
