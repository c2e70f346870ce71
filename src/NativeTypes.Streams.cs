using System.Runtime.InteropServices;

/// <summary>
/// Byte buffer base: vtable at +0, owned-buffer record (AllocByteBuffer) at +4, data pointer at
/// +24, capacity at +28, 4 bytes of inline storage at +32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct CCharBufferBase
{
}

/// <summary>
/// CCharBufferBase followed by the used length at +40 and the read position at +44.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal unsafe struct CReader
{
}

/// <summary>
/// CCharBufferBase followed by the high-water mark at +40, a field reset on every seek at +44
/// and the write position at +48.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 52)]
internal unsafe struct CCharWriteBuffer
{
}

/// <summary>
/// Writer base; CWriterToFile and CWriterToMem both start their own members at +72.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal unsafe struct CWriter
{
}

/// <summary>
/// CWriter, DFile at +72, 64-bit counter at +232. It sits at +80 of a CTempListInFile whose next
/// member is at +320.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 240)]
internal unsafe struct CWriterToFile
{
}

/// <summary>
/// CWriter, flag at +72, DStringBuilder at +76, flag at +356. It fills +72 to +432 of a
/// CWriterToTemp.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 360)]
internal unsafe struct CWriterToMem
{
}

/// <summary>
/// CWriterToMem at +72, temp-file handle at +432, current writer at +440, reader holder at +444,
/// limit at +456, positions at +464 and +472, flag at +492.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 496)]
internal unsafe struct CWriterToTemp
{
}

/// <summary>
/// Reader over a stream: CReader fields up to +44, end flag at +49, positions at +52, +56 and
/// +72, dtsInputStreamReader at +80. A CInputFileBuffer puts its CFileInputStream at +240.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 240)]
internal unsafe struct CInputStreamBuffer
{
}

/// <summary>
/// dtsInputStreamReader at +0, DFile at +160, int at +320.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 324)]
internal unsafe struct CFileInputStream
{
}

/// <summary>
/// CInputStreamBuffer followed by its CFileInputStream at +240.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 564)]
internal unsafe struct CInputFileBuffer
{
}

/// <summary>
/// Mode flag at +49, pushed-back flag at +52 and character at +54, CReader pointer at +56.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
internal unsafe struct CLineReader
{
}

/// <summary>
/// Holds the CWriter pointer it writes to at +0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct CBinaryFormatter
{
}

/// <summary>
/// Buffer base of the 64-bit readers and writers: owned-buffer record at +4 after the vtable, data
/// pointer at +16, capacity at +20 (read raw by CharBuffer64Capacity).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 24)]
internal unsafe struct CCharBufferBase64
{
    [FieldOffset(4)] public eu x_buffer;
    [FieldOffset(16)] public sbyte* buffer;
    [FieldOffset(20)] public int bytes;
}

/// <summary>
/// CCharBufferBase64 followed by the used length and the read position.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
internal unsafe struct CReader64
{
    [FieldOffset(4)] public eu x_buffer;
    [FieldOffset(16)] public sbyte* buffer;
    [FieldOffset(20)] public int bytes;
    [FieldOffset(24)] public int bytesUsed;
    [FieldOffset(28)] public int curPos;
}

/// <summary>
/// CCharBufferBase64 followed by the used length, the position inside the buffer and the logical
/// write position.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 36)]
internal unsafe struct CCharWriteBuffer64
{
    [FieldOffset(16)] public sbyte* buffer;
    [FieldOffset(20)] public int bytes;
    [FieldOffset(24)] public int bytesUsed;
    [FieldOffset(28)] public int curPos;
    [FieldOffset(32)] public int proxyPos;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CReader64_From_Stream
{
    public int bytesUsed;
    public int curPos;
    public ef pStream;
    public long readFromShift;
    public long singlePos;
    public byte bDoneReading;
    public byte bHitEnd;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CWriter64_to_Stream
{
    public int bytesUsed;
    public int curPos;
    public int nShiftedChars;
    public int rawBufferSize;
    public long streamPos;
    public byte bReallyUsed;
    /// <summary>The window's bytes, written to pStream at streamPos by dmh.</summary>
    public sbyte* buffer;
    public StreamBase* pStream;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CMemoryStream
{
    public long size;
    public long curPos;
    public long maxSize;
    public int chunkSize;
    public MemoryStreamSuballocator.en blocks;
}

namespace MemoryStreamSuballocator
{
    /// <summary>
    /// Node header; the payload starts 12 bytes past the node's start.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 12)]
    internal unsafe struct BlockAllocatorNode
    {
        [FieldOffset(0)] public BlockAllocatorNode* pNextNode;
        [FieldOffset(4)] public int chunkSize;
        [FieldOffset(8)] public int bytesUsed;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct LightSubAllocator
    {
        public IAllocator* pAlloc;
        public BlockAllocatorNode* pCurrent;
        public uint defaultSize;
    }

    /// <summary>
    /// Lazily created block list. The ownership flag is written raw at +12.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    internal unsafe struct en
    {
        [FieldOffset(4)] public IAllocator* pAlloc;
        [FieldOffset(8)] public el* pData;
    }

    /// <summary>
    /// Block list, allocated and freed as 112 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 112)]
    internal unsafe struct el
    {
        public ep array;
        public int size;
    }
}

/// <summary>
/// Directory entries (segmented array oq, at least 216 bytes) at +424; their count is read at +472.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 640)]
internal unsafe struct CZipDirectoryReader
{
}

/// <summary>
/// Total at +0, counted bytes at +8, repeat count at +16, enabled flag at +24.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct CZipBombDetector
{
}

/// <summary>
/// DFile (160 bytes) at +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 168)]
internal unsafe struct CFile
{
}

/// <summary>
/// Date fields as 16-bit values at +0 to +14, 64-bit size at +16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct CFileStatus
{
}

/// <summary>
/// Built on a DString (36 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct CFileException
{
}

/// <summary>
/// File name (256 bytes) at +0, message (256 bytes) at +256, flags at +512 to +518.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 519)]
internal unsafe struct CFileParserException
{
}
