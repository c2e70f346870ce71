using System.Runtime.InteropServices;

// ---- Owning holders: pointer at +0, owns flag at +4 ----

/// <summary>
/// Holder of a DFileInputStream.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct FileStreamHolder
{
}

/// <summary>
/// Holder of a DMemoryInputStream.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct MemoryStreamHolder
{
}

/// <summary>
/// Holder of a DUtf8MemoryInputStream.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct Utf8StreamHolder
{
}

/// <summary>
/// Holder of a DInputStreamBase.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct BufferHandle
{
}

/// <summary>
/// Holder of a DDataSourceBase (DIndexJob +3336).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct DataSourceHandle
{
}

/// <summary>
/// Holder of a dtsSearchFilter (DSearchJob +3748).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct FilterSlot
{
}

/// <summary>
/// Holder of a DSearchResults (DSearchJob +3732).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct ResultsSlot
{
}

/// <summary>
/// Holder of a DOptions2.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct OptionsSlot
{
}

/// <summary>
/// Holder of an InternalApiIndexJob.CJobStatus.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct JobStatusHandle
{
}

// ---- GCHandle slots: the handle as a 32-bit int at +0 ----

/// <summary>
/// GCHandle of a byte[].
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct ByteArrayHandle
{
}

/// <summary>
/// GCHandle of an IndexFileInfo.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct IndexFileInfoHandle
{
}

/// <summary>
/// GCHandle of an IndexProgressInfo.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct ProgressInfoHandle
{
}

/// <summary>
/// GCHandle of an IIndexStatusHandler.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct StatusHandlerHandle
{
}

/// <summary>
/// GCHandle of a SearchResultsItem (NetSearchJob +4056).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct ResultsItemSlot
{
}

/// <summary>
/// GCHandle of an ISearchStatusHandler (NetSearchJob +4052, followed by the results item slot at
/// +4056).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct StatusHandlerSlot
{
}

/// <summary>
/// GCHandle of an ISearchStatusHandler2.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct StatusHandler2Slot
{
}

// ---- Buffers and arrays ----

/// <summary>
/// Size at +0, data at +4, owns flag at +8 (DMemoryInputStream +1884, its length follows at
/// +1900).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct ByteBuffer
{
}

/// <summary>
/// Capacity at +0, data at +4, owns flag at +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct WideBuffer
{
}

/// <summary>
/// Int array: capacity at +0, count at +4, data at +8; two of them sit 20 bytes apart (+3208 and
/// +3228).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct IntBuffer
{
}

/// <summary>
/// Array of job pointers: capacity at +0, count at +4, data at +8, fallback slot at +12. Minimum
/// size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct JobArrayHolder
{
}

/// <summary>
/// Array of uint: capacity at +0, count at +4, data at +8. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct StringSetSlot
{
}

/// <summary>
/// Array of string pointers: capacity at +0, count at +4, data at +8, fallback slot at +12; the
/// value array follows the name array at +20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct NarrowPairStore
{
}

/// <summary>
/// Array of wide-string pointers: capacity at +0, count at +4, data at +8, fallback slot at +12.
/// Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct WidePointerVector
{
}

/// <summary>
/// Array of 16-bit values: capacity at +0, count at +4, data at +8. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct WideCharVector
{
}

/// <summary>
/// Output stream, only used through pointers; its size is not in the code.
/// </summary>
internal unsafe struct StreamBase
{
    /// <summary>
    /// The stream at +0, the ok flag at +4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct sentry
    {
    }
}
