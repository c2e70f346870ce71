using System.Runtime.InteropServices;

/// <summary>
/// Start at +0, position at +4, end at +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct CTextSegment3
{
}

/// <summary>
/// End at +0, start at +4, position at +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct CTextSegmentBase
{
}

/// <summary>
/// Same layout as CTextSegmentBase.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct CTextSegment
{
}

/// <summary>
/// Bucket count at +36, int at +40, node array (a HashNodeSegArray, at least 124 bytes) at +176
/// whose count is read at +228.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 300)]
internal unsafe struct CStringHashTable
{
    /// <summary>
    /// Key at +4, value at +8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal unsafe struct HashNode
    {
    }
}

/// <summary>
/// DStringTable (184 bytes) followed by an int at +184.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 188)]
internal unsafe struct CStringGrid
{
}

/// <summary>
/// A DWString (32 bytes); the converted text pointer is read at +20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct CUiStringFromUtf8
{
}

/// <summary>
/// Characters at +8, length at +16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct CConvertedDotNetString
{
}

/// <summary>
/// An ATL string: one pointer to the characters.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct CSFilename
{
}

/// <summary>
/// Include set at +0, exclude set at +100, third set at +200 (DStringSet, 100 bytes each),
/// lowercase flag at +300. CWebFilter holds two of them, at +784 and +1088.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 304)]
internal unsafe struct CFilenameFilter
{
}
