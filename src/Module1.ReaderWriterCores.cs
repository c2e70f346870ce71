using System;
using System.Runtime.InteropServices;

// Buffers, readers, writers and the file input stream of Module1.Zip to Module1.ReadersAndWriters.
// CCharBufferBase: owned-buffer record (AllocByteBuffer) at +4, data +24, capacity +28; CReader
// adds the used length +40 and the read position +44; CCharWriteBuffer the high-water mark +40 and
// the write position +48.
internal partial class Module1
{
	/// <summary>
	/// Next byte of the reader, or 0 once the position has reached the used length.
	/// </summary>
	internal unsafe static sbyte eyi(CReader* a)
	{
		int position = *(int*)((byte*)a + 44);
		if (position >= *(int*)((byte*)a + 40))
		{
			return 0;
		}
		*(int*)((byte*)a + 44) = position + 1;
		return *(sbyte*)(*(int*)((byte*)a + 24) + position);
	}

	/// <summary>
	/// Copies up to bytes unread bytes of the reader to dest and moves past them; returns the
	/// number copied.
	/// </summary>
	internal unsafe static int hmv(CReader* a, void* dest, int bytes)
	{
		int position = *(int*)((byte*)a + 44);
		int available = *(int*)((byte*)a + 40) - position;
		int count = (bytes < available) ? bytes : available;
		if (count <= 0)
		{
			return 0;
		}
		memmove(dest, (void*)(*(int*)((byte*)a + 24) + position), (uint)count);
		*(int*)((byte*)a + 44) = position + count;
		return count;
	}

	/// <summary>
	/// Reads size bytes of the reader into s (fewer when the reader ends first).
	/// </summary>
	internal unsafe static void hmo(CReader* a, DString* s, int size)
	{
		if (size < 0)
		{
			size = 0;
		}
		DStringReserve(s, size);
		sbyte* text = (sbyte*)*(int*)((byte*)s + 32);
		if (text == null)
		{
			return;
		}
		int count = hmv(a, text, size);
		*(int*)((byte*)s + 24) = count;
		text[count] = 0;
	}

	/// <summary>
	/// Copies other's data, used length and position.
	/// </summary>
	internal unsafe static void hly(CReader* self, CReader* other)
	{
		int length = *(int*)((byte*)other + 40);
		if (geo((CCharBufferBase*)self, length) && length > 0)
		{
			memmove((void*)*(int*)((byte*)self + 24), (void*)*(int*)((byte*)other + 24), (uint)length);
		}
		*(int*)((byte*)self + 40) = length;
		*(int*)((byte*)self + 44) = *(int*)((byte*)other + 44);
	}

	/// <summary>
	/// Makes the buffer hold at least size bytes; its contents need not survive. False when the
	/// memory cannot be had.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool geo(CCharBufferBase* a, int size)
	{
		if (size <= *(int*)((byte*)a + 28))
		{
			return true;
		}
		if (!CharBufferReserve((AllocByteBuffer*)((byte*)a + 4), size, 0))
		{
			return false;
		}
		ResetBuffer(a);
		return true;
	}

	/// <summary>
	/// Forgets the view of the current buffer (data +24, capacity +28) before it is released.
	/// </summary>
	internal unsafe static void gew(CCharBufferBase* a)
	{
		*(int*)((byte*)a + 24) = 0;
		*(int*)((byte*)a + 28) = 0;
	}

	/// <summary>
	/// Grows the buffer to newSize bytes keeping its contents; a failure throws.
	/// </summary>
	internal unsafe static void hrf(CCharBufferBase* a, int newSize)
	{
		fkw((AllocByteBuffer*)((byte*)a + 4), newSize, *(int*)((byte*)a + 28));
		ResetBuffer(a);
	}

	/// <summary>
	/// Writes one byte at the write position, growing the buffer as hqu does.
	/// </summary>
	internal unsafe static void hqw(CCharWriteBuffer* a, sbyte c)
	{
		int position = *(int*)((byte*)a + 48);
		if (position >= *(int*)((byte*)a + 28))
		{
			hqu(a, 1);
		}
		*(sbyte*)(*(int*)((byte*)a + 24) + position) = c;
		*(int*)((byte*)a + 48) = position + 1;
		hqv(a);
	}

	/// <summary>
	/// A CWriter buffers what is written to it in its CCharWriteBuffer part; hee hands it on.
	/// </summary>
	internal unsafe static void gfi(CWriter* a, sbyte c)
	{
		hqw((CCharWriteBuffer*)a, c);
	}

	internal unsafe static void ggd(CWriter* a, void* pData, int size)
	{
		if (size <= 0)
		{
			return;
		}
		CCharWriteBuffer* buffer = (CCharWriteBuffer*)a;
		int position = *(int*)((byte*)buffer + 48);
		if (position + size > *(int*)((byte*)buffer + 28))
		{
			hqu(buffer, size);
		}
		memmove((void*)(*(int*)((byte*)buffer + 24) + position), pData, (uint)size);
		*(int*)((byte*)buffer + 48) = position + size;
		hqv(buffer);
	}

	/// <summary>
	/// Flushes the buffered bytes of a CWriterToFile (the writer hef passes) to its file (+72),
	/// counts them at +232 and empties the buffer.
	/// </summary>
	internal unsafe static void hee(CWriter* a)
	{
		CCharWriteBuffer* buffer = (CCharWriteBuffer*)a;
		long length = hqf(buffer);
		if (length > 0)
		{
			long written = dws((DFile*)((byte*)a + 72), (void*)*(int*)((byte*)buffer + 24), length);
			if (written > 0)
			{
				*(long*)((byte*)a + 232) = *(long*)((byte*)a + 232) + written;
			}
		}
		hnl(buffer);
	}

	/// <summary>
	/// Gives the writer a buffer of size bytes and starts it empty.
	/// </summary>
	internal unsafe static void heh(CWriter* a, int size)
	{
		hrf((CCharBufferBase*)a, size);
		hnl((CCharWriteBuffer*)a);
	}

	/// <summary>
	/// Flushes what is buffered and closes the file.
	/// </summary>
	internal unsafe static void heg(CWriterToFile* a)
	{
		hee((CWriter*)a);
		DFileClose((DFile*)((byte*)a + 72));
	}

	/// <summary>
	/// Constructs an empty DString with room for initialSize bytes.
	/// </summary>
	internal unsafe static void fas(DString* a, int initialSize)
	{
		*(int*)((byte*)a + 8) = 0;
		fpv((AllocByteBuffer*)((byte*)a + 4));
		*(int*)((byte*)a + 24) = 0;
		*(int*)((byte*)a + 28) = 0;
		*(int*)((byte*)a + 32) = 0;
		if (initialSize > 0 && DStringReserve(a, initialSize))
		{
			*(sbyte*)*(int*)((byte*)a + 32) = 0;
		}
	}

	/// <summary>
	/// Grows the buffer to newSize bytes keeping its first dataCount bytes; a failure throws.
	/// </summary>
	internal unsafe static void fkw(AllocByteBuffer* a, int newSize, int dataCount)
	{
		if (!CharBufferReserve(a, newSize, dataCount))
		{
			throw new OutOfMemoryException();
		}
	}

	/// <summary>
	/// Makes the buffer hold size bytes, keeping its contents when keep is set.
	/// </summary>
	internal unsafe static void fpw(AllocByteBuffer* a, int size, [MarshalAs(UnmanagedType.U1)] bool keep)
	{
		fkw(a, size, keep ? *(int*)((byte*)a + 8) : 0);
	}

	/// <summary>
	/// Points the text (+0) at the buffer's data (+12 +12) after the buffer moved.
	/// </summary>
	internal unsafe static void hpq(acf* self)
	{
		*(int*)self = *(int*)((byte*)self + 24);
	}

	internal unsafe static void hpe(acf* self, sbyte c)
	{
		int length = *(int*)((byte*)self + 4);
		hpl(self, length + 1);
		sbyte* text = (sbyte*)*(int*)self;
		text[length] = c;
		text[length + 1] = 0;
		*(int*)((byte*)self + 4) = length + 1;
	}

	/// <summary>
	/// Empties the text (length +8, data +12).
	/// </summary>
	internal unsafe static void hpj(ace* self)
	{
		*(int*)((byte*)self + 8) = 0;
		if (*(int*)((byte*)self + 12) != 0)
		{
			*(sbyte*)*(int*)((byte*)self + 12) = 0;
		}
	}

	/// <summary>
	/// Appends count bytes of the text at s (all of it up to its terminator when count is -1).
	/// </summary>
	internal unsafe static void hpi(ace* self, int s, int count)
	{
		if (s == 0)
		{
			return;
		}
		if (count < 0)
		{
			count = sstrlen((sbyte*)s);
		}
		int length = *(int*)((byte*)self + 8);
		if (length + count + 1 > *(int*)((byte*)self + 4))
		{
			hps(self, length + count + 1);
		}
		sbyte* text = (sbyte*)*(int*)((byte*)self + 12);
		memmove(text + length, (void*)s, (uint)count);
		text[length + count] = 0;
		*(int*)((byte*)self + 8) = length + count;
	}

	/// <summary>
	/// Moves the reader to where, through the stream's seek callback (+4 +30).
	/// </summary>
	internal unsafe static void hxz(dtsInputStreamReader* reader, long where)
	{
		*(long*)((byte*)reader + 146) = where;
		int seek = *(int*)((byte*)reader + 4 + 30);
		if (seek != 0)
		{
			((delegate*<void*, long, void>)seek)((void*)*(int*)((byte*)reader + 4 + 26), where);
		}
	}

	/// <summary>
	/// Reads up to bytes into buffer through the stream's read callback (+4 +34); returns the
	/// count read. The reader's position (+146) stays where the read began.
	/// </summary>
	internal unsafe static int hya(dtsInputStreamReader* reader, int buffer, int bytes)
	{
		int read = *(int*)((byte*)reader + 4 + 34);
		if (read == 0)
		{
			return -1;
		}
		return ((delegate*<void*, void*, int, int>)read)((void*)*(int*)((byte*)reader + 4 + 26), (void*)buffer, bytes);
	}

	/// <summary>
	/// The reader's position as a share of the stream's length, scaled to scale (1000: per mille).
	/// </summary>
	internal unsafe static int hyh(dtsInputStreamReader* reader, int scale)
	{
		long length = GetReaderLength(reader);
		if (length <= 0)
		{
			return 0;
		}
		long position = GetReaderPosition(reader);
		if (position >= length)
		{
			return scale;
		}
		return (int)(position * scale / length);
	}

	/// <summary>
	/// Attaches the buffer to stream, starting at offset start; a buffer without memory gets
	/// 65536 bytes, the size the file writer uses (hei).
	/// </summary>
	internal unsafe static void hnz(CInputStreamBuffer* a, dtsInputStream* stream, int start)
	{
		InitInputStreamReader((dtsInputStreamReader*)((byte*)a + 80), stream);
		*(int*)((byte*)a + 40) = 0;
		*(int*)((byte*)a + 44) = 0;
		*((byte*)a + 49) = 0;
		*(int*)((byte*)a + 52) = 0;
		*(long*)((byte*)a + 56) = start;
		*(int*)((byte*)a + 68) = 0;
		*(long*)((byte*)a + 72) = start;
		if (*(int*)((byte*)a + 28) <= 0)
		{
			geo((CCharBufferBase*)a, 65536);
		}
	}

	/// <summary>
	/// Opens the file name for reading and sets up the stream (+4) over it: name, size, dates and
	/// the seek (hoo) and read callbacks, which take this CFileInputStream. -1 when the file
	/// cannot be opened.
	/// </summary>
	internal unsafe static int hol(CFileInputStream* self, sbyte* name)
	{
		DFile* file = (DFile*)((byte*)self + 160);
		DFileClose(file);
		DStringAssignText((DString*)((byte*)file + 120), name);
		DFileSetAccess(file, 1);
		DFileOpen(file);
		if (DFileIsOpen(file) == 0)
		{
			return -1;
		}
		dtsInputStream* stream = (dtsInputStream*)((byte*)self + 4);
		ResetInputStream(stream);
		long size = 0;
		SetFilePointerEx((void*)*(int*)((byte*)file + 8), default(_LARGE_INTEGER), (_LARGE_INTEGER*)&size, 2u);
		*(int*)stream = *(int*)((byte*)file + 152);
		*(int*)((byte*)stream + 8) = (int)size;
		*(long*)((byte*)stream + 86) = size;
		edy(file, (dtsFileDate*)((byte*)stream + 12));
		edx(file, (dtsFileDate*)((byte*)stream + 19));
		*(int*)((byte*)stream + 26) = (int)self;
		*(int*)((byte*)stream + 30) = (int)(delegate*<void*, long, void>)&hoo;
		*(int*)((byte*)stream + 34) = (int)(delegate*<void*, void*, int, int>)&ReadFileInputStream;
		*(long*)((byte*)self + 146) = 0;
		return 0;
	}

	/// <summary>
	/// Read callback of a CFileInputStream: bytes from its file at its position (+146), which
	/// moves past them.
	/// </summary>
	private unsafe static int ReadFileInputStream(void* pData, void* dest, int bytes)
	{
		void* handle = (void*)*(int*)((byte*)pData + 160 + 8);
		long position = *(long*)((byte*)pData + 146);
		_LARGE_INTEGER where = *(_LARGE_INTEGER*)&position;
		uint read = 0;
		if (bytes <= 0 || SetFilePointerEx(handle, where, null, 0u) == 0 || ReadFile(handle, dest, (uint)bytes, &read, null) == 0)
		{
			return 0;
		}
		*(long*)((byte*)pData + 146) = position + read;
		return (int)read;
	}

	/// <summary>
	/// Releases the owned stream (flag +4): its file is closed and its 324 bytes freed.
	/// </summary>
	internal unsafe static void gde(ot* a)
	{
		CFileInputStream* stream = *(CFileInputStream**)a;
		if (*((byte*)a + 4) != 0 && stream != null)
		{
			*(int*)a = 0;
			DFileClose((DFile*)((byte*)stream + 160));
			DStringFree((DString*)((byte*)stream + 160 + 120));
			delete(stream, 324u);
		}
		*(int*)a = 0;
		*((byte*)a + 4) = 0;
	}

	/// <summary>
	/// Makes a new, empty CInputStreamBuffer (240 bytes) for the holder.
	/// </summary>
	internal unsafe static CInputStreamBuffer* hpn(acg* self)
	{
		byte* p = (byte*)@new(240u);
		for (int i = 0; i < 240; i++)
		{
			p[i] = 0;
		}
		return (CInputStreamBuffer*)p;
	}

	/// <summary>
	/// Releases the owned buffer (pointer +8, flag +12) with its memory.
	/// </summary>
	internal unsafe static void hpp(ach* self)
	{
		byte* buffer = *(byte**)((byte*)self + 8);
		if (*((byte*)self + 12) != 0 && buffer != null)
		{
			*(int*)((byte*)self + 8) = 0;
			CharBufferRelease((AllocByteBuffer*)(buffer + 4));
			delete(buffer, 240u);
		}
		*(int*)((byte*)self + 8) = 0;
		*((byte*)self + 12) = 0;
	}
}
