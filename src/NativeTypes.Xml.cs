using System.Runtime.InteropServices;

/// <summary>
/// Item lengths (IntArray) at +56, field names (DStringTable, 184 bytes) at +76 with their count at
/// +184, field values (DStringTable) at +260, DString at +444.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 480)]
internal unsafe struct CXmlReader
{
    /// <summary>
    /// First and last field index.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct Selection
    {
    }

    /// <summary>
    /// An int array (IntArray): capacity, count, data, and the fallback item at +12.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    internal unsafe struct FieldSet
    {
        [FieldOffset(0)] public int fMapSize;
        [FieldOffset(4)] public int fMapUsed;
        [FieldOffset(8)] public int* fMap;
    }
}

/// <summary>
/// DString at +8, DStringBuilder at +44, DString at +332, element count at +368, DFilename at +372.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 408)]
internal unsafe struct CXmlMaker
{
}

/// <summary>
/// DStrings at +0, +36 and +72, int at +108.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal unsafe struct CXmlSearchResultsItem
{
}
