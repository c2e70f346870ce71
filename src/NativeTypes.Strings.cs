using System.Runtime.InteropServices;

/// <summary>
/// 64-byte text buffer for a decimal number; the object is the text.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal unsafe struct NumImage
{
}

/// <summary>
/// 64-byte text buffer for a hexadecimal number; the object is the text.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal unsafe struct HexNum
{
}

/// <summary>
/// 64-byte text buffer for a padded number (at most 63 characters); the object is the text.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal unsafe struct PadNum
{
}

/// <summary>
/// 64-byte text buffer for a padded hexadecimal number (at most 63 characters).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal unsafe struct PadHexNum
{
}

/// <summary>
/// 256-byte text buffer, its length at +256.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 260)]
internal unsafe struct ik
{
}

/// <summary>
/// A double at +0 and three flag bytes at +8 to +10.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct XDouble
{
}

/// <summary>
/// Current position at +0, end at +4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct Utf8Iterator32
{
}

/// <summary>
/// Used as its acf storage (32 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct Char8String
{
}

/// <summary>
/// Used as its lw storage (32 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct Char32String
{
}

internal enum ConversionFlags
{
    strictConversion
}

internal enum ConversionResult
{
    conversionOK,
    sourceExhausted,
    targetExhausted,
    sourceIllegal
}

/// <summary>
/// Pointer to the wide-character buffer at +0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct TCFilenameBuf
{
    public char* pw;
}

/// <summary>
/// Pointer to the wide-character buffer at +0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct WFilenameBuf
{
}

/// <summary>
/// Two ints at +0 and +4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct cboutput
{
}

/// <summary>
/// Four "set" flags at +0 to +3, then last access at +4, creation at +12 and last write at +20 as
/// 64-bit FILETIME values.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal unsafe struct FileTimes
{
}

/// <summary>
/// Five DWStrings (32 bytes each) at +0 to +128; the name's text pointer is at +20 and the path's at
/// +52.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 160)]
internal unsafe struct IndexLibraryEntry
{
}

/// <summary>
/// An IndexLibraryEntry read through the text pointers of its name (+20) and path (+52) strings.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 160)]
internal unsafe struct TCIndexMapping
{
    [FieldOffset(20)] public char* IndexName;
    [FieldOffset(52)] public char* IndexPath;
}

/// <summary>
/// Module handle at +0, int at +4, id at +8. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct ProgramModule
{
}

/// <summary>
/// Holds the caller's file name. The offset of the pointer is not in the code (+0 assumed).
/// </summary>
internal unsafe struct AutoDeleteTempFile
{
    public sbyte* pYourFileName;
}

/// <summary>
/// Allocator interface, only used through pointers; its size is not in the code.
/// </summary>
internal unsafe struct IAllocator
{
}

/// <summary>
/// Only used through pointers; its size is not in the code.
/// </summary>
internal unsafe struct AllocatorStats
{
}

/// <summary>
/// A string set (its count read at +0 in the API part) with the root length at +36. The token count
/// is the count at +0; where the letter-token count sits is not in the code (+40 assumed).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 44)]
internal unsafe struct TokenizedFilename
{
    [FieldOffset(0)] public int fTokens;
    [FieldOffset(40)] public int fLetterTokens;
}

/// <summary>
/// Buffer: capacity at +8, data at +12, owns flag at +16. Its allocator (WCharAllocator) starts at
/// +0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct WCharBuffer
{
}

/// <summary>
/// The narrow twin of WCharBuffer at the start of a DStringSet, whose own fields begin at +20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct CharBuffer
{
}

/// <summary>
/// Allocator part of a WCharBuffer (+0), the same shape as ByteBufferAllocator. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct WCharAllocator
{
}

/// <summary>
/// Array of strings: capacity at +0, count at +4, data at +8, fallback slot at +12, owns flag at
/// +17, allocator (StringPtrAllocator) at +56.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
internal unsafe struct StringPtrArray
{
}

/// <summary>
/// Array of wide strings, the same layout as StringPtrArray; allocator (WStringPtrAllocator) at +56.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
internal unsafe struct WStringPtrArray
{
}

/// <summary>
/// Allocator of a StringPtrArray (+56), the last field of the array.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct StringPtrAllocator
{
}

/// <summary>
/// Allocator of a WStringPtrArray (+56), the last field of the array.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct WStringPtrAllocator
{
}

/// <summary>
/// Storage of string pointers: capacity at +0, count at +4, data at +8; a second one follows at +20
/// in the name/value store.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct StringPtrStorage
{
}

/// <summary>
/// Storage of 16-bit values: capacity at +0, count at +4, data at +8. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct UShortStorage
{
}

namespace evveVan.CPP
{
    // Module1.CrawlerStringEdits.cs imports these with "using static"; the code calls nothing
    // through them.

    internal static class ExtraImplementationsPart1
    {
    }

    internal static class ExtraImplementationsPart2
    {
    }

    internal static class StringToolsImpl
    {
    }

    internal static class TokenizedFilenameImpl
    {
    }
}
