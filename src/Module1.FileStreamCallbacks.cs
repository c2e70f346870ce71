using System;
using System.Runtime.InteropServices;

// Callbacks of the stream record InputStreamFillRecord fills (crawler layout: marker +108, file
// info +112; object at +26). The engine calls +30 as seek(object, position) and +34 as read(object,
// buffer, count) -> count (EngineReadStream, hxz, hya). InputStreamFillRecord's only caller is
// SpiderFileExportStream, for a CSpiderFile, which is a DFileInputStream (file +2000, handle +2008,
// position +2160), so the callbacks serve that kind. +38, +78 and +94 get the same operations as
// the API part's StreamPositionCallbackPtr, 4 and 2 (position, size, file info); inferred, as
// there.
internal partial class Module1
{
	/// <summary>Address of SeekFileStreamCallback (record +30).</summary>
	internal static readonly unsafe int SeekFileStreamCallbackPtr = (int)(delegate*<void*, long, void>)&SeekFileStreamCallback;

	/// <summary>Address of ReadFileStreamCallback (record +34).</summary>
	internal static readonly unsafe int ReadFileStreamCallbackPtr = (int)(delegate*<void*, void*, int, int>)&ReadFileStreamCallback;

	/// <summary>Address of FileStreamPositionCallback (record +38).</summary>
	internal static readonly unsafe int FileStreamPositionCallbackPtr = (int)(delegate*<void*, long>)&FileStreamPositionCallback;

	/// <summary>Address of FileStreamSizeCallback (record +78).</summary>
	internal static readonly unsafe int FileStreamSizeCallbackPtr = (int)(delegate*<void*, long>)&FileStreamSizeCallback;

	/// <summary>Address of FileStreamFileInfoCallback (record +94).</summary>
	internal static readonly unsafe int FileStreamFileInfoCallbackPtr = (int)(delegate*<void*, dtsFileInfo*, void>)&FileStreamFileInfoCallback;

	/// <summary>
	/// Moves the read position of the file stream pData to where; a pointer that is not a stream
	/// is ignored.
	/// </summary>
	private unsafe static void SeekFileStreamCallback(void* pData, long where)
	{
		DInputStreamBase* stream = eau(pData);
		if (stream != null)
		{
			ebs((DFileInputStream*)stream, where);
		}
	}

	/// <summary>
	/// Reads up to bytes bytes of the file stream pData from its position, which moves past them
	/// (as ReadFileInputStream does for a CFileInputStream); the count read, 0 when the file
	/// cannot be read, -1 when pData is not a stream.
	/// </summary>
	private unsafe static int ReadFileStreamCallback(void* pData, void* dest, int bytes)
	{
		DInputStreamBase* stream = eau(pData);
		if (stream == null)
		{
			return -1;
		}
		void* handle = (void*)*(int*)((byte*)stream + 2000 + 8);
		long position = *(long*)((byte*)stream + 2160);
		_LARGE_INTEGER where = *(_LARGE_INTEGER*)&position;
		uint read = 0;
		if (bytes <= 0 || SetFilePointerEx(handle, where, null, 0u) == 0 || ReadFile(handle, dest, (uint)bytes, &read, null) == 0)
		{
			return 0;
		}
		*(long*)((byte*)stream + 2160) = position + read;
		return (int)read;
	}

	/// <summary>
	/// The read position of the file stream pData, -1 when pData is not a stream.
	/// </summary>
	private unsafe static long FileStreamPositionCallback(void* pData)
	{
		DInputStreamBase* stream = eau(pData);
		if (stream == null)
		{
			return -1L;
		}
		return edi((DFileInputStream*)stream);
	}

	/// <summary>
	/// The size its file info (+112) gives the stream pData, -1 when pData is not a stream.
	/// </summary>
	private unsafe static long FileStreamSizeCallback(void* pData)
	{
		DInputStreamBase* stream = eau(pData);
		if (stream == null)
		{
			return -1L;
		}
		return eef((dtsFileInfo*)((byte*)stream + 112));
	}

	/// <summary>
	/// Copies the file info of the stream pData into info; a pointer that is not a stream leaves
	/// info as it is.
	/// </summary>
	private unsafe static void FileStreamFileInfoCallback(void* pData, dtsFileInfo* info)
	{
		DInputStreamBase* stream = eau(pData);
		if (stream != null)
		{
			eds(stream, info);
		}
	}
}
