/*
 * Reads and writes native structures by byte offset: holders that keep a stream pointer at offset
 * 0 and an ownership byte at offset 4, counted strings, byte and wide buffers, job arrays, status
 * records, file dates and a wrapper around an OS file handle. The Assign and Reset helpers release
 * the current object before storing a new one and set the ownership byte from whether the new
 * pointer is non-null; Attach and Detach clear that byte instead. Status records are filled by
 * copying each scalar, then pointing each text field at a string the record owns. RecordStatus
 * sends each of three status kinds to its own section of a job status. The file helpers share one
 * layout: offset 8 holds the handle, with -1 meaning none, and offsets 31 to 37 hold flags derived
 * from an access mask.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal static unsafe DFileInputStream* GetFileStream(FileStreamHolder* a)
	{
		return *(DFileInputStream**)a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsFileStreamNull(FileStreamHolder* a)
	{
		// Reports empty from the first 32 bits of the holder, the slot that stores the stream
		// pointer.
		return ((*(int*)a == 0) ? 1 : 0) != 0;
	}

	internal static unsafe DFileInputStream* AccessFileStream(FileStreamHolder* a)
	{
		return *(DFileInputStream**)a;
	}

	/// <summary>
	/// Returns the holder itself so calls can be chained.
	/// </summary>
	internal static unsafe FileStreamHolder* AssignFileStream(FileStreamHolder* a, DFileInputStream* p)
	{
		// Comparing against the current pointer first means that assigning the object the holder
		// already owns neither releases it nor leaves the holder pointing at a released object.
		if (p != *(DFileInputStream**)a)
		{
			ReleaseFileStream(a);
			ReleaseFileStream(a);
			*(DFileInputStream**)a = p;
			int num;
			if (p == null)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			// The ownership byte at offset 4 becomes 1 for a non-null stream and 0 for null, so
			// releasing the holder later disposes of only a stream it actually holds.
			int num2 = num;
			*(sbyte*)((nint)a + 4) = (sbyte)num2;
		}
		return a;
	}

	internal static unsafe DMemoryInputStream* GetMemoryStream(MemoryStreamHolder* a)
	{
		return *(DMemoryInputStream**)a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsMemoryStreamNull(MemoryStreamHolder* a)
	{
		return ((*(int*)a == 0) ? 1 : 0) != 0;
	}

	internal static unsafe DMemoryInputStream* AccessMemoryStream(MemoryStreamHolder* a)
	{
		return *(DMemoryInputStream**)a;
	}

	internal static unsafe MemoryStreamHolder* AssignMemoryStream(MemoryStreamHolder* a, DMemoryInputStream* p)
	{
		if (p != *(DMemoryInputStream**)a)
		{
			ReleaseMemoryStream(a);
			ReleaseMemoryStream(a);
			*(DMemoryInputStream**)a = p;
			int num;
			if (p == null)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			int num2 = num;
			*(sbyte*)((nint)a + 4) = (sbyte)num2;
		}
		return a;
	}

	/// <summary>
	/// Unlike AssignFileStream, this releases unconditionally, so passing the pointer already held
	/// releases it before storing it again. It returns the new pointer rather than the holder.
	/// </summary>
	internal static unsafe DFileInputStream* ResetFileStream(FileStreamHolder* a, DFileInputStream* p)
	{
		ReleaseFileStream(a);
		*(DFileInputStream**)a = p;
		int num;
		if (p == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num;
		*(sbyte*)((nint)a + 4) = (sbyte)num2;
		return p;
	}

	internal static unsafe DMemoryInputStream* ResetMemoryStream(MemoryStreamHolder* a, DMemoryInputStream* p)
	{
		ReleaseMemoryStream(a);
		*(DMemoryInputStream**)a = p;
		int num;
		if (p == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num;
		*(sbyte*)((nint)a + 4) = (sbyte)num2;
		return p;
	}

	/// <summary>
	/// A DString keeps its length at offset 4, its text pointer at offset 12 and an ownership byte
	/// at offset 16; several helpers below rely on this layout.
	/// </summary>
	internal static unsafe sbyte* GetText(DString* a)
	{
		return *(sbyte**)((nint)a + 12);
	}

	internal static unsafe sbyte* GetText(DStringProperty* a)
	{
		return *(sbyte**)((nint)a + 12);
	}

	internal static unsafe int AddString(DStringSetProperty* a, sbyte* s, int fCheckUnique)
	{
		return AddStringCore(a, s, fCheckUnique);
	}

	internal static unsafe int GetItemCount(DStringSetProperty* a)
	{
		return GetCount((DStringSet*)a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsBlank(DString* a)
	{
		return strIsBlank(*(sbyte**)((nint)a + 12));
	}

	internal static unsafe int IsBlank(DStringProperty* a)
	{
		return (strIsBlank(*(sbyte**)((nint)a + 12)) ? 1 : 0);
	}

	internal static unsafe int GetError(DFileInputStream* a)
	{
		return GetError((DFile*)((nint)a + 1888));
	}

	/// <summary>
	/// A negative byte count means measure s as NUL-terminated: for "abc" with -1 the loop stops at
	/// the terminator and 3 bytes are appended. A null s appends nothing.
	/// </summary>
	internal static unsafe void Append(DString* a, sbyte* s, int bytes)
	{
		if (s != null)
		{
			if (bytes < 0)
			{
				sbyte* ptr = s;
				sbyte b = *s;
				if (b != 0)
				{
					do
					{
						ptr++;
					}
					while (*ptr != 0);
				}
				// The loop leaves ptr on the terminator, so the difference excludes it.
				bytes = (int)((nint)ptr - (nint)s);
			}
			AppendRaw(a, s, bytes);
		}
	}

	internal static unsafe DString* AppendText(DString* a, sbyte* s)
	{
		if (s != null)
		{
			sbyte* ptr = s;
			sbyte b = *s;
			if (b != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			AppendRaw(a, s, (int)((nint)ptr - (nint)s));
		}
		return a;
	}

	internal static unsafe int IsHandleValid(DFileInputStream* a)
	{
		return IsHandleValid((DFile*)((nint)a + 1888));
	}

	internal static unsafe sbyte* GetTextPointer(DString* a)
	{
		return *(sbyte**)((nint)a + 12);
	}

	/// <summary>
	/// Frees the text only when the ownership byte is set, so borrowed text is never freed. The
	/// pointer is cleared in both cases.
	/// </summary>
	internal static unsafe void ReleaseText(DString* a)
	{
		void* num = *(void**)((nint)a + 12);
		if (num != null && *(sbyte*)((nint)a + 16) != 0)
		{
			ReleaseMemory(num);
			*(sbyte*)((nint)a + 16) = 0;
		}
		*(int*)((nint)a + 12) = 0;
	}

	/// <summary>
	/// Copies the eight scalars, then gives the record its own copy of the source text. Offset 4 is
	/// then pointed at that copy's text pointer (112 + 12 = 124), so the record no longer depends
	/// on the caller's string.
	/// </summary>
	internal static unsafe void CopyFrom(InternalApiIndexJob.CVerifyStatusWithBuffers* a, dtsVerifyStatusInfo* other)
	{
		*(int*)((nint)a + 32) = *(int*)((nint)other + 32);
		*(int*)((nint)a + 36) = *(int*)((nint)other + 36);
		*(int*)((nint)a + 28) = *(int*)((nint)other + 28);
		*(int*)((nint)a + 24) = *(int*)((nint)other + 24);
		*(int*)((nint)a + 20) = *(int*)((nint)other + 20);
		*(int*)((nint)a + 16) = *(int*)((nint)other + 16);
		*(int*)((nint)a + 12) = *(int*)((nint)other + 12);
		*(int*)((nint)a + 8) = *(int*)((nint)other + 8);
		// AssignString must run before offset 4 is read from 124, since the copy's text pointer
		// exists only after the assignment.
		AssignString((DString*)((nint)a + 112), *(sbyte**)((nint)other + 4));
		*(int*)((nint)a + 4) = *(int*)((nint)a + 124);
	}

	internal static unsafe void CopyFrom(InternalApiIndexJob.CMergeStatusWithBuffers* a, dtsMergeStatusInfo* other)
	{
		AssignString((DString*)((nint)a + 112), *(sbyte**)((nint)other + 4));
		*(int*)((nint)a + 4) = *(int*)((nint)a + 124);
		*(int*)((nint)a + 8) = *(int*)((nint)other + 8);
		*(int*)((nint)a + 12) = *(int*)((nint)other + 12);
		*(int*)((nint)a + 16) = *(int*)((nint)other + 16);
		*(int*)((nint)a + 20) = *(int*)((nint)other + 20);
		*(int*)((nint)a + 24) = *(int*)((nint)other + 24);
		*(int*)((nint)a + 28) = *(int*)((nint)other + 28);
		*(int*)((nint)a + 32) = *(int*)((nint)other + 32);
		*(int*)((nint)a + 36) = *(int*)((nint)other + 36);
		*(int*)((nint)a + 40) = *(int*)((nint)other + 40);
		*(int*)((nint)a + 44) = *(int*)((nint)other + 44);
	}

	/// <summary>
	/// Copies the seven text fields into owned strings, copies the scalar fields, then
	/// RefreshStringPointers points each text field at its owned copy.
	/// </summary>
	internal static unsafe void CopyFrom(InternalApiIndexJob.CIndexProgressWithBuffers* a, dtsIndexProgressInfo* other)
	{
		AssignString((DString*)((nint)a + 288), *(sbyte**)((nint)other + 8));
		AssignString((DString*)((nint)a + 308), *(sbyte**)((nint)other + 12));
		AssignString((DString*)((nint)a + 328), *(sbyte**)((nint)other + 16));
		// The source slots at 64 and 68 go to the strings at 408 and 388 respectively;
		// RefreshStringPointers uses the same crossed pairing, so each field gets back its own
		// text.
		AssignString((DString*)((nint)a + 348), *(sbyte**)((nint)other + 56));
		AssignString((DString*)((nint)a + 368), *(sbyte**)((nint)other + 60));
		AssignString((DString*)((nint)a + 388), *(sbyte**)((nint)other + 68));
		AssignString((DString*)((nint)a + 408), *(sbyte**)((nint)other + 64));
		*(int*)a = *(int*)other;
		*(int*)((nint)a + 4) = *(int*)((nint)other + 4);
		*(int*)((nint)a + 20) = *(int*)((nint)other + 20);
		*(int*)((nint)a + 24) = *(int*)((nint)other + 24);
		*(int*)((nint)a + 28) = *(int*)((nint)other + 28);
		*(int*)((nint)a + 32) = *(int*)((nint)other + 32);
		*(int*)((nint)a + 36) = *(int*)((nint)other + 36);
		*(int*)((nint)a + 40) = *(int*)((nint)other + 40);
		*(int*)((nint)a + 44) = *(int*)((nint)other + 44);
		*(int*)((nint)a + 48) = *(int*)((nint)other + 48);
		*(int*)((nint)a + 52) = *(int*)((nint)other + 52);
		*(int*)((nint)a + 72) = *(int*)((nint)other + 72);
		*(int*)((nint)a + 76) = *(int*)((nint)other + 76);
		*(short*)((nint)a + 84) = *(short*)((nint)other + 84);
		*(short*)((nint)a + 86) = *(short*)((nint)other + 86);
		*(int*)((nint)a + 108) = *(int*)((nint)other + 108);
		*(int*)((nint)a + 112) = *(int*)((nint)other + 112);
		*(int*)((nint)a + 116) = *(int*)((nint)other + 116);
		*(int*)((nint)a + 120) = *(int*)((nint)other + 120);
		*(long*)((nint)a + 279) = *(long*)((nint)other + 279);
		*(int*)((nint)a + 124) = *(int*)((nint)other + 124);
		*(int*)((nint)a + 128) = *(int*)((nint)other + 128);
		*(int*)((nint)a + 132) = *(int*)((nint)other + 132);
		*(int*)((nint)a + 136) = *(int*)((nint)other + 136);
		*(int*)((nint)a + 140) = *(int*)((nint)other + 140);
		*(int*)((nint)a + 144) = *(int*)((nint)other + 144);
		*(int*)((nint)a + 148) = *(int*)((nint)other + 148);
		*(int*)((nint)a + 152) = *(int*)((nint)other + 152);
		*(int*)((nint)a + 24) = *(int*)((nint)other + 24);
		*(int*)((nint)a + 156) = *(int*)((nint)other + 156);
		*(int*)((nint)a + 160) = *(int*)((nint)other + 160);
		*(int*)((nint)a + 108) = *(int*)((nint)other + 108);
		*(long*)((nint)a + 184) = *(long*)((nint)other + 184);
		*(long*)((nint)a + 192) = *(long*)((nint)other + 192);
		*(long*)((nint)a + 200) = *(long*)((nint)other + 200);
		*(int*)((nint)a + 176) = *(int*)((nint)other + 176);
		// Must follow the AssignString calls; it reads each owned string's text slot (its base +
		// 12, for example 288 + 12 = 300) into the matching field.
		RefreshStringPointers(a);
	}

	/// <summary>
	/// Can also be called by itself after the record has been copied or moved, to make its text
	/// fields point into its own strings again.
	/// </summary>
	internal static unsafe void RefreshStringPointers(InternalApiIndexJob.CIndexProgressWithBuffers* a)
	{
		*(int*)((nint)a + 8) = *(int*)((nint)a + 300);
		*(int*)((nint)a + 12) = *(int*)((nint)a + 320);
		*(int*)((nint)a + 16) = *(int*)((nint)a + 340);
		*(int*)((nint)a + 56) = *(int*)((nint)a + 360);
		*(int*)((nint)a + 60) = *(int*)((nint)a + 380);
		*(int*)((nint)a + 68) = *(int*)((nint)a + 400);
		*(int*)((nint)a + 64) = *(int*)((nint)a + 420);
	}

	/// <summary>
	/// The index progress section sits at offset 0 of the job status. Offset 708 records the kind
	/// of the latest update (1 for index), 692 marks that an index update has arrived, and 704
	/// counts updates of every kind.
	/// </summary>
	internal static unsafe void RecordStatus(InternalApiIndexJob.CJobStatus* a, dtsIndexProgressInfo* other)
	{
		CopyFrom((InternalApiIndexJob.CIndexProgressWithBuffers*)a, other);
		*(int*)((nint)a + 708) = 1;
		*(int*)((nint)a + 692) = 1;
		*(int*)((nint)a + 704) = *(int*)((nint)a + 704) + 1;
	}

	/// <summary>
	/// The merge section lives at offset 428; kind 2 is recorded at 708 and 696 marks that a merge
	/// update has arrived.
	/// </summary>
	internal static unsafe void RecordStatus(InternalApiIndexJob.CJobStatus* a, dtsMergeStatusInfo* other)
	{
		CopyFrom((InternalApiIndexJob.CMergeStatusWithBuffers*)((nint)a + 428), other);
		*(int*)((nint)a + 708) = 2;
		*(int*)((nint)a + 696) = 1;
		*(int*)((nint)a + 704) = *(int*)((nint)a + 704) + 1;
	}

	/// <summary>
	/// The verify section lives at offset 560; kind 3 is recorded at 708 and 700 marks that a
	/// verify update has arrived.
	/// </summary>
	internal static unsafe void RecordStatus(InternalApiIndexJob.CJobStatus* a, dtsVerifyStatusInfo* other)
	{
		CopyFrom((InternalApiIndexJob.CVerifyStatusWithBuffers*)((nint)a + 560), other);
		*(int*)((nint)a + 708) = 3;
		*(int*)((nint)a + 700) = 1;
		*(int*)((nint)a + 704) = *(int*)((nint)a + 704) + 1;
	}

	internal static unsafe void ClearJobQueue(InternalApiIndexJob.CJobQueue* a)
	{
		ClearJobArray((JobArrayHolder*)((nint)a + 144));
	}

	/// <summary>
	/// Copies two names into 512-byte buffers at 666 and 154. The first date is always copied. The
	/// second date falls back to the first when its leading 16-bit year field is zero, so an unset
	/// second date takes the first one's value.
	/// </summary>
	internal static unsafe void PrepareNames(InternalApiIndexJob.CInputStreamMaker* a)
	{
		strCopy((sbyte*)((nint)a + 666), *(sbyte**)((nint)a + 44), 512);
		strCopy((sbyte*)((nint)a + 154), *(sbyte**)((nint)a + 76), 512);
		ushort num = *(ushort*)((nint)a + 147);
		CopyDate((dtsFileDate*)((nint)a + 1182), (dtsFileDate*)((nint)a + 140));
		if (num != 0)
		{
			CopyDate((dtsFileDate*)((nint)a + 1189), (dtsFileDate*)((nint)a + 147));
		}
		else
		{
			CopyDate((dtsFileDate*)((nint)a + 1189), (dtsFileDate*)((nint)a + 140));
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsStreamEmpty(BufferHandle* a)
	{
		return ((*(int*)a == 0) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Stores p with the ownership byte cleared, so the holder will not release it later; the
	/// previous object is released first.
	/// </summary>
	internal static unsafe DInputStreamBase* AttachStream(BufferHandle* a, DInputStreamBase* p)
	{
		ReleaseStream(a);
		*(sbyte*)((nint)a + 4) = 0;
		*(DInputStreamBase**)a = p;
		return p;
	}

	/// <summary>
	/// Hands the pointer back without releasing it and clears both slots, so the caller takes over
	/// the object.
	/// </summary>
	internal static unsafe DInputStreamBase* DetachStream(BufferHandle* a)
	{
		DInputStreamBase* num = *(DInputStreamBase**)a;
		*(int*)a = 0;
		*(sbyte*)((nint)a + 4) = 0;
		return num;
	}

	internal static unsafe DInputStreamBase* GetStream(BufferHandle* a)
	{
		return *(DInputStreamBase**)a;
	}

	internal static unsafe BufferHandle* AssignStream(BufferHandle* a, DInputStreamBase* p)
	{
		if (p != *(DInputStreamBase**)a)
		{
			ReleaseStream(a);
			ReleaseStream(a);
			*(DInputStreamBase**)a = p;
			int num;
			if (p == null)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			int num2 = num;
			*(sbyte*)((nint)a + 4) = (sbyte)num2;
		}
		return a;
	}

	internal static unsafe void DestroyJobArray(JobArrayHolder* a)
	{
		ClearJobArray(a);
	}

	internal static unsafe int GetJobCount(JobArrayHolder* a)
	{
		return *(int*)((nint)a + 4);
	}

	/// <summary>
	/// In-range indexes return the address of an element in the array at offset 8; the count at
	/// offset 4 bounds them. Any other index, for example -1 or the count itself, returns the
	/// address of the spare slot at offset 12 rather than failing.
	/// </summary>
	internal static unsafe DJobBase** GetJobAt(JobArrayHolder* a, int i)
	{
		if (i >= 0 && i < *(int*)((nint)a + 4))
		{
			return *(DJobBase***)((nint)a + 8) + i;
		}
		return (DJobBase**)((nint)a + 12);
	}

	/// <summary>
	/// Frees the array but leaves the count at offset 4 unchanged.
	/// </summary>
	internal static unsafe void FreeJobArray(JobArrayHolder* a)
	{
		void* num = *(void**)((nint)a + 8);
		if (num != null)
		{
			ReleaseMemory(num);
			*(int*)((nint)a + 8) = 0;
		}
	}

	internal static unsafe DInputStreamBase* ResetStream(BufferHandle* a, DInputStreamBase* p)
	{
		ReleaseStream(a);
		*(DInputStreamBase**)a = p;
		int num;
		if (p == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		int num2 = num;
		*(sbyte*)((nint)a + 4) = (sbyte)num2;
		return p;
	}

	/// <summary>
	/// The old array is freed before the new one is installed, so tempNewArray must not be the
	/// current array. aSize goes to offset 0; the count at offset 4 is left as it was.
	/// </summary>
	internal static unsafe void ReplaceJobArray(JobArrayHolder* a, int aSize, DJobBase** tempNewArray)
	{
		void* num = *(void**)((nint)a + 8);
		if (num != null)
		{
			ReleaseMemory(num);
			*(int*)((nint)a + 8) = 0;
		}
		*(DJobBase***)((nint)a + 8) = tempNewArray;
		*(int*)a = aSize;
	}

	/// <summary>
	/// Counts UTF-16 code units up to the terminator; a null pointer is passed on with a length of
	/// 0.
	/// </summary>
	internal static unsafe void AssignWide(DString* a, char* ws)
	{
		int cNum;
		if (ws != null)
		{
			char* ptr = ws;
			if (*ws != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			cNum = (int)(ptr - ws);
		}
		else
		{
			cNum = 0;
		}
		AssignWide(a, ws, cNum);
	}

	internal static unsafe int GetLength(DString* a)
	{
		return *(int*)((nint)a + 4);
	}

	/// <summary>
	/// The file info is copied into the stream at offset 48. The name string at 1864 is then
	/// reassigned from the copied info's leading name field, unless both the stored name (its
	/// length at 1868) and the incoming name are at least 511 bytes long, in which case the stored
	/// name is kept.
	/// </summary>
	internal static unsafe void SetFileInfo(DInputStreamBase* a, dtsFileInfo* info)
	{
		DInputStreamBase* src = (DInputStreamBase*)((nint)a + 48);
		CopyFileInfo((dtsFileInfo*)src, info);
		bool keepLongName = false;
		if (*(int*)((nint)a + 1868) >= 511)
		{
			sbyte* ptr = (sbyte*)info;
			if (*ptr != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			keepLongName = (nuint)(ptr - (sbyte*)info) >= 511;
		}
		if (!keepLongName)
		{
			AssignString((DString*)((nint)a + 1864), (sbyte*)src);
		}
	}

	internal static unsafe sbyte* GetData(ByteBuffer* a)
	{
		return *(sbyte**)((nint)a + 4);
	}

	/// <summary>
	/// The stream's byte buffer starts at 1884 and its data pointer is 4 bytes in, hence 1888.
	/// </summary>
	internal static unsafe sbyte* GetData(DMemoryInputStream* a)
	{
		return *(sbyte**)((nint)a + 1888);
	}

	/// <summary>
	/// Byte and wide buffers keep a size at offset 0, data at 4 and an ownership byte at 8. Data is
	/// freed only when owned, and all three slots are always zeroed.
	/// </summary>
	internal static unsafe void FreeBuffer(ByteBuffer* a)
	{
		void* num = *(void**)((nint)a + 4);
		if (num != null && *(sbyte*)((nint)a + 8) != 0)
		{
			ReleaseMemory(num);
		}
		*(int*)((nint)a + 4) = 0;
		*(sbyte*)((nint)a + 8) = 0;
		*(int*)a = 0;
	}

	internal static unsafe void ResizeBuffer(DMemoryInputStream* a, int size)
	{
		Allocate((ByteBuffer*)((nint)a + 1884), size, fKeep: true);
	}

	/// <summary>
	/// The 64-bit size at 1606 takes precedence; when it is zero the 32-bit size at 1024 is used
	/// instead.
	/// </summary>
	internal static unsafe long GetSize(dtsFileInfo* a)
	{
		long result = *(long*)((nint)a + 1606);
		if (result != 0)
		{
			return result;
		}
		return *(int*)((nint)a + 1024);
	}

	internal static unsafe long GetSize(DInputStreamBase* a)
	{
		return *(long*)((nint)a + 48 + 1606) switch
		{
			0L => *(int*)((nint)a + 48 + 1024), 
			var num => num, 
		};
	}

	/// <summary>
	/// Sizes above int.MaxValue store 0 in the 32-bit field. For example, 3,000,000,000 leaves 1024
	/// at 0 while GetSize still returns the full value from 1606, and a size of 100 is stored in
	/// both fields.
	/// </summary>
	internal static unsafe void SetSize(dtsFileInfo* a, long s)
	{
		*(long*)((nint)a + 1606) = s;
		if (s > 2147483647L)
		{
			*(int*)((nint)a + 1024) = 0;
		}
		else
		{
			*(int*)((nint)a + 1024) = (int)s;
		}
	}

	internal static unsafe void Initialize(WideBuffer* a)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
		*(sbyte*)((nint)a + 8) = 0;
	}

	/// <summary>
	/// Starts from an empty, unowned buffer and allocates only for a positive size, so 0 or a
	/// negative size leaves it empty.
	/// </summary>
	internal static unsafe WideBuffer* Initialize(WideBuffer* a, int aSize)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
		*(sbyte*)((nint)a + 8) = 0;
		if (aSize > 0)
		{
			Allocate(a, aSize, fKeep: true);
		}
		return a;
	}

	internal static unsafe void FreeBuffer(WideBuffer* a)
	{
		void* num = *(void**)((nint)a + 4);
		if (num != null && *(sbyte*)((nint)a + 8) != 0)
		{
			ReleaseMemory(num);
		}
		*(int*)((nint)a + 4) = 0;
		*(sbyte*)((nint)a + 8) = 0;
		*(int*)a = 0;
	}

	internal static unsafe void DestroyBuffer(WideBuffer* a)
	{
		FreeBuffer(a);
	}

	internal static unsafe int GetLength(CConvertedDotNetString* a)
	{
		return *(int*)((nint)a + 16);
	}

	internal static unsafe char* GetChars(WideBuffer* a)
	{
		return *(char**)((nint)a + 4);
	}

	internal static unsafe char* GetChars(CConvertedDotNetString* a)
	{
		return *(char**)((nint)a + 8);
	}

	internal static unsafe DString* AppendByte(DString* a, sbyte c)
	{
		AppendCharacter(a, c);
		return a;
	}

	/// <summary>
	/// Copies the 16-bit year and then the five single-byte fields one at a time.
	/// </summary>
	internal static unsafe dtsFileDate* CopyDate(dtsFileDate* a, dtsFileDate* other)
	{
		*(short*)a = *(short*)other;
		*(sbyte*)((nint)a + 2) = *(sbyte*)((nint)other + 2);
		*(sbyte*)((nint)a + 3) = *(sbyte*)((nint)other + 3);
		*(sbyte*)((nint)a + 4) = *(sbyte*)((nint)other + 4);
		*(sbyte*)((nint)a + 5) = *(sbyte*)((nint)other + 5);
		*(sbyte*)((nint)a + 6) = *(sbyte*)((nint)other + 6);
		return a;
	}

	internal static unsafe int IsEmpty(DIndexVerifyJob* a)
	{
		return (strIsBlank(*(sbyte**)((nint)a + 156)) ? 1 : 0);
	}

	internal static unsafe int IsEmpty(DIndexMergeJob* a)
	{
		return ((GetCount((DStringSet*)((nint)a + 144)) == 0) ? 1 : 0);
	}

	/// <summary>
	/// A job counts as empty only when all five 16-bit fields from 1158 to 1166 are zero.
	/// </summary>
	internal static unsafe int IsEmpty(DIndexJob* a)
	{
		if (*(ushort*)((nint)a + 1158) == 0 && *(short*)((nint)a + 1162) == 0 && *(ushort*)((nint)a + 1166) == 0 && *(ushort*)((nint)a + 1164) == 0 && *(ushort*)((nint)a + 1160) == 0)
		{
			return 1;
		}
		return 0;
	}

	internal static unsafe void AssignSet(DStringSet* a, DStringSet* other)
	{
		CopySet(a, other);
	}

	internal static unsafe void ClearDate(dtsFileDate* a)
	{
		*(short*)a = 0;
		*(sbyte*)((nint)a + 2) = 0;
		*(sbyte*)((nint)a + 3) = 0;
		*(sbyte*)((nint)a + 4) = 0;
		*(sbyte*)((nint)a + 5) = 0;
		*(sbyte*)((nint)a + 6) = 0;
	}

	internal static unsafe void LeaveLock(DCriticalSection.Lock* a)
	{
		LeaveCriticalSection(*(_RTL_CRITICAL_SECTION**)a);
	}

	/// <summary>
	/// The lock records which critical section it entered, so LeaveLock leaves that same one; each
	/// EnterLock must be matched by one LeaveLock on the same lock.
	/// </summary>
	internal static unsafe DCriticalSection.Lock* EnterLock(DCriticalSection.Lock* a, DCriticalSection* A_0)
	{
		*(DCriticalSection**)a = A_0;
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)A_0);
		return a;
	}

	/// <summary>
	/// Follows the Windows SYSTEMTIME layout: year at 0, month at 2, day at 6, hour, minute and
	/// second at 8, 10 and 12. The day of week at 4 is not copied, and each narrower field keeps
	/// only its low byte.
	/// </summary>
	internal static unsafe void SetDate(DFileDate* a, _SYSTEMTIME* st)
	{
		*(sbyte*)((nint)a + 3) = (sbyte)(*(ushort*)((nint)st + 6));
		*(sbyte*)((nint)a + 2) = (sbyte)(*(ushort*)((nint)st + 2));
		*(short*)a = *(short*)st;
		*(sbyte*)((nint)a + 4) = (sbyte)(*(ushort*)((nint)st + 8));
		*(sbyte*)((nint)a + 5) = (sbyte)(*(ushort*)((nint)st + 10));
		*(sbyte*)((nint)a + 6) = (sbyte)(*(ushort*)((nint)st + 12));
	}

	/// <summary>
	/// Follows the C struct tm layout. tm_mon counts from 0, so 1 is added to get the month. A year
	/// field under 500 has 1900 added, turning a years-since-1900 offset into a full year, while
	/// larger values are kept as they are.
	/// </summary>
	internal static unsafe void SetDate(DFileDate* a, tm* t)
	{
		*(sbyte*)((nint)a + 4) = (sbyte)(*(int*)((nint)t + 8));
		*(sbyte*)((nint)a + 5) = (sbyte)(*(int*)((nint)t + 4));
		*(sbyte*)((nint)a + 6) = (sbyte)(*(int*)t);
		ushort num = (ushort)(*(int*)((nint)t + 20));
		*(short*)a = (short)num;
		if (num < 500)
		{
			*(short*)a = (short)((ushort)(short)num + 1900u);
		}
		*(sbyte*)((nint)a + 2) = (sbyte)((sbyte)(*(int*)((nint)t + 16)) + 1);
		*(sbyte*)((nint)a + 3) = (sbyte)(*(int*)((nint)t + 12));
	}

	internal static unsafe int GetError(DFile* a)
	{
		return *(int*)((nint)a + 40);
	}

	internal static unsafe sbyte* GetName(DFile* a)
	{
		return *(sbyte**)((nint)a + 132);
	}

	internal static unsafe long GetPosition(DFile* a)
	{
		return *(long*)((nint)a + 48);
	}

	/// <summary>
	/// ResetFile runs first so no earlier state survives. File information is refreshed only when
	/// the handle is not -1, and the name is stored in the string at offset 120 afterwards.
	/// </summary>
	internal static unsafe void AttachHandle(DFile* a, sbyte* aName, void* handle, int access, [MarshalAs(UnmanagedType.U1)] bool fShouldClose)
	{
		ResetFile(a);
		*(void**)((nint)a + 8) = handle;
		*(sbyte*)((nint)a + 12) = (sbyte)(fShouldClose ? 1 : 0);
		SetAccessFlags(a, access);
		if (*(int*)((nint)a + 8) != -1)
		{
			RefreshFileInfo(a);
		}
		AssignString((DString*)((nint)a + 120), aName);
	}

	internal static unsafe void AttachHandle(DFile* a, void* handle, int access, [MarshalAs(UnmanagedType.U1)] bool fShouldClose)
	{
		ResetFile(a);
		*(void**)((nint)a + 8) = handle;
		*(sbyte*)((nint)a + 12) = (sbyte)(fShouldClose ? 1 : 0);
		SetAccessFlags(a, access);
		if (*(int*)((nint)a + 8) != -1)
		{
			RefreshFileInfo(a);
		}
	}

	/// <summary>
	/// Bit 1 sets 31, bit 2 sets 32, both bits together set 33, bit 0x20 sets 34 and bit 0x100 sets
	/// 37. For example, access 1 gives 31 = 1, 32 = 0 and 35 = 1, while access 6 gives 32 = 1 and
	/// 33 = 1 with 35 and 36 left at 0.
	/// </summary>
	internal static unsafe void SetAccessFlags(DFile* a, int access)
	{
		byte b = (byte)(((access & 2) != 0) ? 1u : 0u);
		*(sbyte*)((nint)a + 31) = (sbyte)(access & 1);
		*(sbyte*)((nint)a + 32) = (sbyte)b;
		*(sbyte*)((nint)a + 33) = (sbyte)((((access & 6) == 6) ? 1 : 0) != 0 ? 1 : 0);
		*(sbyte*)((nint)a + 34) = (sbyte)(access >> 5 & 1);
		*(sbyte*)((nint)a + 37) = (sbyte)(access >> 8 & 1);
		*(sbyte*)((nint)a + 35) = 0;
		*(sbyte*)((nint)a + 36) = 0;
		if (b == 0)
		{
			*(sbyte*)((nint)a + 35) = 1;
		}
		if ((access & 0x40) != 0)
		{
			*(sbyte*)((nint)a + 36) = 1;
		}
		if ((access & 0x80) != 0)
		{
			*(sbyte*)((nint)a + 35) = 1;
		}
		// With 0x400, flag 35 is always set, and flag 36 is also set when bit 2 is clear; for
		// example, 0x402 sets only 35.
		if ((access & 0x400) != 0)
		{
			*(sbyte*)((nint)a + 35) = 1;
			if (b == 0)
			{
				*(sbyte*)((nint)a + 36) = 1;
			}
		}
		if ((uint)(access & 2) == 0)
		{
			*(sbyte*)((nint)a + 35) = 1;
		}
		*(int*)((nint)a + 16) = access;
	}

	/// <summary>
	/// After the handle is closed, the file is deleted by name only when flag 13 and the write flag
	/// at 32 are set and the stored name contains TempFileMarker.
	/// </summary>
	internal static unsafe void CloseFile(DFile* a)
	{
		CloseFileHandle(a);
		if (*(sbyte*)((nint)a + 13) != 0 && *(sbyte*)((nint)a + 32) != 0)
		{
			sbyte* src = TempFileMarker;
			byte b = (byte)((IndexOfFrom((DString*)((nint)a + 120), src, 0) < 0) ? 0u : 1u);
			if (b != 0)
			{
				RemoveFile(*(sbyte**)((nint)a + 132));
			}
		}
		*(sbyte*)((nint)a + 29) = 0;
		*(int*)((nint)a + 16) = 0;
	}

	internal static unsafe int IsOpen(DFile* a)
	{
		return ((*(int*)((nint)a + 8) == -1) ? 0 : 1);
	}

	/// <summary>
	/// Returns -1 when the write flag is clear or there is no handle. A non-negative result
	/// advances the position at 48, and the end position at 112 grows to match: position 100 and
	/// end 120 after a 50-byte write become 150 and 150.
	/// </summary>
	internal static unsafe long WriteBytes(DFile* a, void* buf, long len)
	{
		if (*(sbyte*)((nint)a + 32) != 0)
		{
			if (*(int*)((nint)a + 8) == -1)
			{
				return -1L;
			}
			long result = WriteBytesCore(a, buf, len);
			if (0 <= result)
			{
				*(long*)((nint)a + 48) = *(long*)((nint)a + 48) + result;
			}
			long num = *(long*)((nint)a + 48);
			if (*(long*)((nint)a + 112) < num)
			{
				*(long*)((nint)a + 112) = num;
			}
			return result;
		}
		return -1L;
	}

	internal static unsafe long GetEndPosition(DFile* a)
	{
		return *(long*)((nint)a + 112);
	}

	/// <summary>
	/// Keeps the first error: a later failure does not overwrite a stored nonzero code.
	/// </summary>
	internal static unsafe void RecordLastError(DFile* a)
	{
		if (*(int*)((nint)a + 40) == 0)
		{
			*(int*)((nint)a + 40) = (int)GetLastError();
		}
	}

	internal static unsafe void LogFileEvent(DFile* a, uint code, sbyte* cmt, long val, [MarshalAs(UnmanagedType.U1)] bool bOK)
	{
	}

	internal static unsafe int IsHandleValid(DFile* a)
	{
		return ((*(int*)((nint)a + 8) == -1) ? 0 : 1);
	}

	/// <summary>
	/// Flag 34 is cleared while the handle is reopened and restored afterwards. Returns 0 on
	/// success and ~0, that is -1, when no handle results.
	/// </summary>
	internal static unsafe int ReopenFile(DFile* a)
	{
		CloseFileHandle(a);
		bool flag = *(sbyte*)((nint)a + 34) != 0;
		*(sbyte*)((nint)a + 34) = 0;
		OpenFileHandle(a);
		*(bool*)((nint)a + 34) = flag;
		int num = 0;
		if (*(int*)((nint)a + 8) == -1)
		{
			return ~num;
		}
		return num;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FileExists(sbyte* fn)
	{
		// A uint.MaxValue result from ReadFileAttributes is treated as not found.
		return (ReadFileAttributes(fn) != uint.MaxValue) ? true : false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRegularFile(sbyte* fn)
	{
		uint num = ReadFileAttributes(fn);
		if (num == uint.MaxValue)
		{
			return false;
		}
		// Returns true only when attribute bit 0x10 is clear.
		return (~(num >> 4) & 1) != 0;
	}

	/// <summary>
	/// Copies the two 32-bit halves, the high half first.
	/// </summary>
	internal static unsafe void CopyFileTime(_FILETIME* dest, _FILETIME* source)
	{
		*(int*)((nint)dest + 4) = *(int*)((nint)source + 4);
		*(int*)dest = *(int*)source;
	}
}
