using System.Runtime.InteropServices;

/// <summary>
/// Zip directory entry, 96 bytes apart in the entry array: name (DString) at +0, date at +36,
/// item size at +48, 64-bit value at +56, ints at +64 and +68, 16-bit value at +72, byte at +74,
/// 64-bit value at +80, int at +88.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 96)]
internal unsafe struct ZipDirEntry
{
}

/// <summary>
/// The 4 signature bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct ZipSignature
{
}

/// <summary>
/// General-purpose flags at +6 (bit 0 and bit 6 mark encryption). Minimum size; it lies within the
/// first 50 bytes of ZipCentralDirHeader.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct LocalFileHeader
{
}

/// <summary>
/// Starts with a LocalFileHeader; 16-bit fields at +50 and +210 to +214, an int at +216. Minimum
/// size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 220)]
internal unsafe struct ZipCentralDirHeader
{
}

/// <summary>
/// Comment (DString, 36 bytes) at +24. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
internal unsafe struct EndOfCentralDirectory
{
}

/// <summary>
/// Flag byte at +0, int at +4, text (DString, 36 bytes) at +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal unsafe struct UnicodeStringRecord
{
}

/// <summary>
/// A CFileParserException (519 bytes) with nothing added.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 519)]
internal unsafe struct ZipBombException
{
}

/// <summary>
/// Stream state: next input at +8, input bytes left at +12, bytes done at +16, next output at +20,
/// output space at +24; CZipBombDetector at +80, input FILE at +112, output FILE at +116, total at
/// +120, status at +124, 4096-byte input buffer at +128, 4096-byte output buffer at +4224.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8320)]
internal unsafe struct ZlibEngine
{
}

/// <summary>
/// A ZlibEngine at +0; nothing past it is read. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8320)]
internal unsafe struct ZipZlibEngine
{
}

/// <summary>
/// Magic bytes at +0 and +1, FLG byte at +3. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct GzipHeader
{
}

/// <summary>
/// Six doubles at +0 to +40.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal unsafe struct EstimatedContainerState
{
}

/// <summary>
/// No state: its check always answers "not cancelled".
/// </summary>
internal unsafe struct DummyCancelChecker
{
}
