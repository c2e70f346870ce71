using System.Runtime.InteropServices;

// The D* string family. The two parts lay these classes out differently: the crawler uses a 36-byte
// DString (embedded buffer, then length, capacity and text pointer), the API part a 20-byte one
// (length +4, capacity +8, text +12, owns flag +16). Both reach the bytes raw; the named fields are
// the ones the crawler code reads by name, at its offsets. Where the parts disagree, Size follows
// the crawler and the summary gives the API part's layout. Where the code gives no full size, Size
// covers the fields it uses.

/// <summary>
/// Crawler: embedded buffer at +4 (capacity +12, data +16, owns flag +20), length +24, capacity
/// +28, text +32; 36 bytes, the stride of the strings in CXmlSearchResultsItem and Utilities.Url.
/// API part: length +4, capacity +8, text +12, owns flag +16; 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 36)]
internal unsafe struct DString
{
    [FieldOffset(24)] public int fLen;
    /// <summary>The length again: StringCopy passes mData and mAllocSize where hjz passes +32 and +24.</summary>
    [FieldOffset(24)] public int mAllocSize;
    [FieldOffset(28)] public int fChars;
    [FieldOffset(32)] public sbyte* fStr;
    [FieldOffset(32)] public sbyte* mData;
}

/// <summary>
/// Crawler: buffer at +0 (capacity +8, data +12, owns flag +16), text +20, length +24, capacity
/// +28; 32 bytes, the stride in IndexLibraryEntry. API part: text +0, length +4, capacity +8,
/// buffer +12.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
internal unsafe struct DWString
{
    [FieldOffset(20)] public char* fStr;
    [FieldOffset(24)] public int fLen;
    [FieldOffset(28)] public int fChars;
}

/// <summary>
/// Begins with a DString. Crawler: text at +32, 48 bytes (DDataSourceFileInfo holds two at +76 and
/// +124). API part: text +12, bound pointer +20, 32 bytes (fourteen end DOptions at 7436).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal unsafe struct DStringProperty
{
}

/// <summary>
/// Crawler: buffer fields +8 to +24 (data length +24), +92, item count +96; 100 bytes, the stride
/// in CFilenameFilter and CHttpCrawlSpec. API part: count at +0; 36 bytes (DSearchResults +520 to
/// +556).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)]
internal unsafe struct DStringSet
{
}

/// <summary>
/// Begins with a DStringSet; the size covers it (crawler). API part: 40 bytes (DSearchResults +556
/// to +596).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)]
internal unsafe struct DStringSetProperty
{
}

/// <summary>
/// Crawler: buffer fields +84 to +92, item count +96; the size covers them. API part: count +0,
/// fields +4 to +12, pointer vector +16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)]
internal unsafe struct DWStringSet
{
}

/// <summary>
/// Crawler: DStringSet at +40, int at +140; the size covers them. API part: pair store +20,
/// DStringSet +40, ints +44 to +76.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 144)]
internal unsafe struct DStringMap
{
}

/// <summary>
/// Table at +56, count at +108; 184 bytes, the stride in CXmlReader (+76, +260).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 184)]
internal unsafe struct DStringTable
{
}

/// <summary>
/// Pending text DString at +184 (its length read at +208, text at +216); 288 bytes, the space
/// CXmlMaker gives it (+44 to +332).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 288)]
internal unsafe struct DStringBuilder
{
}

/// <summary>
/// A DString (crawler layout, 36 bytes: CXmlMaker's last member at +372 of 408).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 36)]
internal unsafe struct DFilename
{
    /// <summary>The length, as in DString.</summary>
    [FieldOffset(24)] public int mAllocSize;
    [FieldOffset(32)] public sbyte* fStr;
    [FieldOffset(32)] public sbyte* mData;
}

/// <summary>
/// A DWString, handed to the DWString functions; the crawler reads +20 and +24.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct DWFilename
{
}

/// <summary>
/// A DString: text at +32 (crawler; the API part reads it at +12). Utilities.Url holds one at +0
/// and its next string at +36.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct DUrl
{
}

/// <summary>
/// Text at +32, copied into a DUrl (gxb); the size covers it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct DUrl2
{
}

/// <summary>
/// Destroyed as a DString; text at +32 (crawler), +12 (API part).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct DUtf8StringFromUiString
{
}

/// <summary>
/// Destroyed as a DWString.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct DWStringFromUiString
{
}

/// <summary>
/// Same bytes as dtsFileDate: 16-bit year at +0, then month, day, hour, minute, second at +2 to
/// +6.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 7)]
internal unsafe struct DFileDate
{
}

/// <summary>
/// "Has value" byte at +0, value byte at +1.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2)]
internal unsafe struct DFlag
{
}

/// <summary>
/// Bit array pointer at +0, bit count at +4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct DBitVector
{
}

/// <summary>
/// Handled by the IntBuffer functions: capacity +0, count +4, data +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct DIntArray
{
}
