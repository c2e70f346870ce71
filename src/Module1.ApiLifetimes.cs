using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Error record constructor: room for maxMessages messages (code, text and two arguments each)
	/// whose texts share one buffer of textSize bytes. The five blocks are the ones FreeErrorInfo
	/// frees: codes +8, messages +12, first arguments +16, second arguments +20, text +24. The two
	/// sizes are kept at +28 and +32; the message count (+36) and the text bytes used (+40) start
	/// at 0, the state ResetErrorInfo returns to.
	/// </summary>
	internal static unsafe dtsErrorInfo* ConstructErrorInfo(dtsErrorInfo* a, int maxMessages, int textSize)
	{
		byte* p = (byte*)a;
		for (int i = 0; i < 84; i++)
		{
			p[i] = 0;
		}
		*(int*)p = 84;
		if (maxMessages < 0)
		{
			maxMessages = 0;
		}
		if (textSize < 1)
		{
			textSize = 1;
		}
		*(int**)(p + 8) = (int*)AllocateMemory((uint)maxMessages * 4u);
		*(sbyte***)(p + 12) = (sbyte**)AllocateMemory((uint)maxMessages * 4u);
		*(sbyte***)(p + 16) = (sbyte**)AllocateMemory((uint)maxMessages * 4u);
		*(sbyte***)(p + 20) = (sbyte**)AllocateMemory((uint)maxMessages * 4u);
		sbyte* text = (sbyte*)AllocateMemory((uint)textSize);
		*text = 0;
		*(sbyte**)(p + 24) = text;
		*(int*)(p + 28) = maxMessages;
		*(int*)(p + 32) = textSize;
		return a;
	}

	/// <summary>
	/// Adds one message with its code and two optional arguments; the texts are copied into the
	/// record's text buffer, so the caller's strings need not outlive the call. A null argument
	/// stays null. Once the table is full, further messages are dropped; a text that does not fit
	/// in the space left is cut, and a message whose text finds no space at all is dropped.
	/// </summary>
	internal static unsafe void AddErrorMessage(dtsErrorInfo* a, int code, sbyte* msg, sbyte* arg1, sbyte* arg2)
	{
		byte* p = (byte*)a;
		int count = *(int*)(p + 36);
		if (count >= *(int*)(p + 28) || *(int*)(p + 24) == 0)
		{
			return;
		}
		sbyte* text = StoreErrorText(a, msg);
		if (msg != null && text == null)
		{
			return;
		}
		(*(int**)(p + 8))[count] = code;
		(*(sbyte***)(p + 12))[count] = text;
		(*(sbyte***)(p + 16))[count] = StoreErrorText(a, arg1);
		(*(sbyte***)(p + 20))[count] = StoreErrorText(a, arg2);
		*(int*)(p + 36) = count + 1;
	}

	/// <summary>
	/// Copies s to the unused part of the text buffer (+24; size +32, used +40), cut to fit and
	/// terminated. Null when s is null or no byte is left.
	/// </summary>
	private static unsafe sbyte* StoreErrorText(dtsErrorInfo* a, sbyte* s)
	{
		byte* p = (byte*)a;
		int used = *(int*)(p + 40);
		int room = *(int*)(p + 32) - used;
		if (s == null || room <= 0)
		{
			return null;
		}
		sbyte* dest = *(sbyte**)(p + 24) + used;
		int n = 0;
		while (n < room - 1 && s[n] != 0)
		{
			dest[n] = s[n];
			n++;
		}
		dest[n] = 0;
		*(int*)(p + 40) = used + n + 1;
		return dest;
	}

	/// <summary>
	/// Engine text (UTF-8, zero-terminated) as a managed string; null gives null.
	/// </summary>
	internal static unsafe string MakeManagedString(sbyte* s)
	{
		if (s == null)
		{
			return null;
		}
		return Utf8ToManaged(s, -1);
	}

	/// <summary>
	/// The text of a string (length +4 bytes of UTF-8 at +12, so embedded zeros are kept). A string
	/// with no text yet gives an empty string.
	/// </summary>
	internal static unsafe string MakeManagedString(DString* a)
	{
		sbyte* text = *(sbyte**)((byte*)a + 12);
		int length = *(int*)((byte*)a + 4);
		if (text == null || length <= 0)
		{
			return string.Empty;
		}
		return Utf8ToManaged(text, length);
	}

	/// <summary>
	/// The text of a wide string (text +0, length +4); no text gives an empty string.
	/// </summary>
	internal static unsafe string MakeManagedString(DWString* a)
	{
		char* text = *(char**)a;
		int length = *(int*)((byte*)a + 4);
		if (text == null || length <= 0)
		{
			return string.Empty;
		}
		return new string(text, 0, length);
	}

	/// <summary>
	/// Decodes len bytes of UTF-8 (len below 0: up to the terminator) with the engine's decoder.
	/// </summary>
	private static unsafe string Utf8ToManaged(sbyte* s, int len)
	{
		int needed = 0;
		dtssUtf8Decode2(null, 0, s, len, &needed);
		if (needed <= 0)
		{
			return string.Empty;
		}
		char[] chars = new char[needed + 1];
		fixed (char* buf = chars)
		{
			int written = dtssUtf8Decode2(buf, needed + 1, s, len, null);
			return new string(buf, 0, written);
		}
	}

	/// <summary>
	/// DSearchResults constructor: an engine result list from dtsSR_Alloc(maxCount, flags), owned
	/// (+8) so FreeSearchResults frees it; the item at +44 carries its size (190) for the sized
	/// copies; the document name (+244) and the request buffer (+504, size +504, data +508) are
	/// set up; then RefreshSearchResults loads the request and counts and leaves no document
	/// selected. The other members start empty (zeroed).
	/// </summary>
	internal static unsafe DSearchResults* ConstructSearchResults(DSearchResults* a, int maxCount, int flags)
	{
		byte* p = (byte*)a;
		for (int i = 0; i < 628; i++)
		{
			p[i] = 0;
		}
		*(int*)(p + 4) = (int)dtsSR_Alloc(maxCount, flags);
		*(int*)(p + 8) = 1;
		*(int*)(p + 44) = 190;
		ConstructWideString((DWString*)(p + 244));
		// The engine copies the request into this buffer cut to its size; the code gives no size,
		// so the one used for the texts of an error record is used.
		Allocate((ByteBuffer*)(p + 504), 8192, fKeep: false);
		RefreshSearchResults(a);
		return a;
	}

	/// <summary>
	/// DSearchResults destructor body (the caller frees the 628 bytes): the engine list when owned,
	/// the request (+452) and details (+596) texts, the document name (+244), the request buffer
	/// (+504) and the two field sets (+520, +556).
	/// </summary>
	internal static unsafe void DestroySearchResults(DSearchResults* a)
	{
		byte* p = (byte*)a;
		FreeSearchResults((dtsSearchResults*)a);
		ReleaseText((DString*)(p + 452));
		ReleaseText((DString*)(p + 596));
		FreeBuffer((WideBuffer*)(p + 244 + 12));
		FreeBuffer((ByteBuffer*)(p + 504));
		ReleaseStorage((DStringSet*)(p + 520));
		ReleaseStorage((DStringSet*)(p + 556));
	}

	/// <summary>
	/// Makes document iDoc current. Its item is read from the engine into the item at +44, and the
	/// current index (+488), hit count (+484), hit list (+239) and name (+244, from the item's file
	/// name) follow it; the lazily loaded field sets (+516, +517) belonged to the previous document
	/// and are marked stale. Returns iDoc, or the engine's negative result, which changes nothing.
	/// </summary>
	internal static unsafe int SelectNthDoc(DSearchResults* a, int iDoc)
	{
		byte* p = (byte*)a;
		if (*(int*)(p + 4) == 0)
		{
			return -1;
		}
		byte* read = stackalloc byte[190];
		for (int i = 0; i < 190; i++)
		{
			read[i] = 0;
		}
		*(int*)read = 190;
		int result = GetSearchResultDocInfo((dtsSearchResults*)a, iDoc, (dtsSearchResultsItem*)read);
		if (result < 0)
		{
			return result;
		}
		dtsSearchResultsItem* item = (dtsSearchResultsItem*)(p + 44);
		CopySearchResultsItem(item, (dtsSearchResultsItem*)read);
		*(int*)(p + 488) = iDoc;
		*(int*)(p + 484) = item->hitCount;
		*(int*)(p + 239) = (int)item->hitList;
		DWString* name = (DWString*)(p + 244);
		sbyte* filename = item->filename;
		int needed = 0;
		if (filename != null)
		{
			dtssUtf8Decode2(null, 0, filename, -1, &needed);
		}
		EnsureCapacity(name, needed);
		int written = 0;
		if (filename != null)
		{
			written = dtssUtf8Decode2(*(char**)name, needed + 1, filename, -1, null);
		}
		(*(char**)name)[written] = '\0';
		*(int*)((byte*)name + 4) = written;
		*(p + 516) = 0;
		*(p + 517) = 0;
		return iDoc;
	}

	/// <summary>
	/// Loads the document-information strings of the current document (+488) into the details
	/// string at +596 as the engine gives them: name, value, ... each zero-terminated. With no
	/// current document, or none the engine knows, the details are empty.
	/// </summary>
	internal static unsafe void LoadDocDetails(DSearchResults* a)
	{
		byte* p = (byte*)a;
		DStringProperty* details = (DStringProperty*)(p + 596);
		void* handle = (void*)*(int*)(p + 4);
		int item = *(int*)(p + 488);
		int needed = -1;
		if (handle != null && item > -1)
		{
			needed = dtsSR_GetDocInfoStrings(handle, item, null, 0);
		}
		if (needed <= 1)
		{
			AssignString((DString*)details, null);
			RefreshProperty(details);
			return;
		}
		sbyte* block = (sbyte*)AllocateMemory((uint)needed);
		block[0] = 0;
		block[1] = 0;
		int total = dtsSR_GetDocInfoStrings(handle, item, block, needed);
		if (total > needed || total < 1)
		{
			total = GetMultiStringLength(block);
		}
		// The block ends with an empty name; the string's own terminator stands for it.
		AssignString((DString*)details, block, total - 1);
		RefreshProperty(details);
		ReleaseMemory(block);
	}

	/// <summary>
	/// DFileConvertJob constructor (3404 bytes): the output job part (ConstructOutputJob) with the
	/// dtsFileConvertJob2 as its engine record at +724, and the input file (+564) and index
	/// retrieved from (+628) properties bound to that record's input file and index path pointers.
	/// </summary>
	internal static unsafe CInternalApiConvertJob* ConstructConvertJob(CInternalApiConvertJob* a)
	{
		byte* p = ConstructOutputJob((byte*)a, 3404, sizeof(dtsFileConvertJob2));
		SetStringPropertyPointer((DStringProperty*)(p + 564), (sbyte**)(p + 724 + 8));
		SetStringPropertyPointer((DStringProperty*)(p + 628), (sbyte**)(p + 724 + 80));
		return a;
	}

	/// <summary>
	/// The part the output jobs (convert, search report) share: size bytes zeroed, the job marker
	/// (+4), the error record (+8, as large as a NetJobBase's), the output record (+420) and idle
	/// state through ResetOutputBase, the seven output strings (+144 to +336, in the order of
	/// their fields +28 to +52 of the output record) and the output file (+368) bound to the
	/// output record's pointers, and the engine record at +724 with its size, the error record and
	/// the output record.
	/// </summary>
	internal static unsafe byte* ConstructOutputJob(byte* p, int size, int recordSize)
	{
		for (int i = 0; i < size; i++)
		{
			p[i] = 0;
		}
		*(int*)(p + 4) = 1126240820;
		ConstructErrorInfo((dtsErrorInfo*)(p + 8), 100, 8192);
		ResetOutputBase((DOutputBase*)p);
		for (int i = 0; i < 7; i++)
		{
			SetStringPropertyPointer((DStringProperty*)(p + 144 + i * 32), (sbyte**)(p + 420 + 28 + i * 4));
		}
		SetStringPropertyPointer((DStringProperty*)(p + 368), (sbyte**)(p + 420 + 4));
		*(int*)(p + 724) = recordSize;
		*(int*)(p + 728) = (int)(p + 8);
		*(int*)(p + 764) = (int)(p + 420);
		return p;
	}

	/// <summary>
	/// DFileConvertJob destructor body (the caller frees the 3404 bytes): the texts of its string
	/// properties and output string, its hit lists and its error record.
	/// </summary>
	internal static unsafe void DestroyConvertJob(DFileConvertJob* a)
	{
		byte* p = (byte*)a;
		for (int offset = 144; offset <= 368; offset += 32)
		{
			ReleaseText((DString*)(p + offset));
		}
		ReleaseText((DString*)(p + 400));
		ReleaseText((DString*)(p + 564));
		ReleaseText((DString*)(p + 596));
		ReleaseText((DString*)(p + 628));
		FreeIntBuffer((IntBuffer*)(p + 3208));
		FreeIntBuffer((IntBuffer*)(p + 3228));
		FreeErrorInfo((dtsErrorInfo*)(p + 8));
	}

	/// <summary>
	/// Makes item whichItem of results the job's input: that item becomes the results' current
	/// document (SelectNthDoc), and its file name (+564), index path (+628), doc id and type id
	/// go to the job. The job's item pointer refers to the results' current item, so it is valid
	/// even when the item cannot be selected; nothing is copied then.
	/// </summary>
	internal static unsafe void SetConvertJobInput(DFileConvertJob* a, DSearchResults* results, int whichItem)
	{
		int selected = SelectNthDoc(results, whichItem);
		dtsSearchResultsItem* item = (dtsSearchResultsItem*)((byte*)results + 44);
		a->item = item;
		if (selected < 0)
		{
			return;
		}
		SetPropertyValueAndRefresh((DStringProperty*)((byte*)a + 564), item->filename);
		SetPropertyValueAndRefresh((DStringProperty*)((byte*)a + 628), item->indexRetrievedFrom);
		SetConvertDocId(a, item->docId);
		SetConvertJobType(a, item->typeId);
	}

	/// <summary>
	/// Whether the engine is there to use: it is when its version call reports a version.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool LoadEngine()
	{
		dtsVersionInfo info = default(dtsVersionInfo);
		dtssVersionEx(&info);
		return info.majorVersion > 0;
	}

	/// <summary>
	/// std::string assignment (24 bytes: text inline at +0 while the capacity at +20 is at most
	/// 15, else a pointer at +0; length +16). The target keeps its block when the text fits,
	/// otherwise it gets a new one and frees the old (blocks of 4096 bytes or more carry the
	/// aligned allocation's raw pointer just below them).
	/// </summary>
	internal static unsafe void AssignNativeBuffer(std.NativeBuffer24* target, std.NativeBuffer24* source)
	{
		if (target == source)
		{
			return;
		}
		byte* t = (byte*)target;
		byte* s = (byte*)source;
		uint length = *(uint*)(s + 16);
		sbyte* from = (*(uint*)(s + 20) > 15u) ? *(sbyte**)s : (sbyte*)s;
		uint capacity = *(uint*)(t + 20);
		sbyte* to;
		if (length <= capacity)
		{
			to = (capacity > 15u) ? *(sbyte**)t : (sbyte*)t;
		}
		else
		{
			uint newCapacity = length | 15u;
			to = AllocateArray((std.CharAllocator*)t, newCapacity + 1u);
			if (capacity > 15u)
			{
				void* old = *(void**)t;
				if (capacity + 1u >= 4096u)
				{
					old = *(void**)((byte*)old - 4);
				}
				ReleaseMemory(old);
			}
			*(sbyte**)t = to;
			*(uint*)(t + 20) = newCapacity;
		}
		memmove((void*)to, (void*)from, length);
		to[length] = 0;
		*(uint*)(t + 16) = length;
	}

	// Input stream holders (pointer +0, owns flag +4) and the API part's stream layout:
	// DInputStreamBase with its field set +4, marker 0x77776666 at +44, file info +48 (size field
	// +1650) and strings +1812 (name), +1836 (error message) and +1864; DMemoryInputStream (1904
	// bytes) adds its buffer +1884 (size, data +1888, owns flag +1892), read position +1896 and
	// length +1900; DFileInputStream adds a DFile at +1888.

	/// <summary>
	/// DInputStreamBase destructor body (the API part's layout; the crawler has its own
	/// DestroyInputStreamBase).
	/// </summary>
	internal static unsafe void ReleaseInputStreamBase(DInputStreamBase* a)
	{
		byte* p = (byte*)a;
		ReleaseStorage((DStringSet*)(p + 4));
		ReleaseText((DString*)(p + 1812));
		ReleaseText((DString*)(p + 1836));
		ReleaseText((DString*)(p + 1864));
	}

	/// <summary>
	/// DMemoryInputStream constructor: empty, with the stream marker and the file info's size.
	/// </summary>
	internal static unsafe DMemoryInputStream* ConstructMemoryStream(DMemoryInputStream* a)
	{
		byte* p = (byte*)a;
		for (int i = 0; i < 1904; i++)
		{
			p[i] = 0;
		}
		*(int*)(p + 44) = 0x77776666;
		*(int*)(p + 48 + 1602) = 1622;
		return a;
	}

	/// <summary>
	/// Records that the buffer now holds bytes bytes to read, from the start.
	/// </summary>
	internal static unsafe void SetBytesRead(DMemoryInputStream* a, int bytes)
	{
		*(int*)((byte*)a + 1900) = bytes;
		*(int*)((byte*)a + 1896) = 0;
	}

	/// <summary>
	/// Deletes the held memory stream when the holder owns it, and empties the holder.
	/// </summary>
	internal static unsafe void ReleaseMemoryStream(MemoryStreamHolder* a)
	{
		DMemoryInputStream* stream = *(DMemoryInputStream**)a;
		if (stream != null && *((byte*)a + 4) != 0)
		{
			FreeBuffer((ByteBuffer*)((byte*)stream + 1884));
			ReleaseInputStreamBase((DInputStreamBase*)stream);
			delete((void*)stream, 1904u);
		}
		*(int*)a = 0;
		*((sbyte*)a + 4) = 0;
	}

	/// <summary>
	/// As ReleaseMemoryStream for a UTF-8 memory stream, which is destroyed as the memory stream it
	/// is built on.
	/// </summary>
	internal static unsafe void DeleteUtf8Stream(Utf8StreamHolder* a)
	{
		DUtf8MemoryInputStream* stream = *(DUtf8MemoryInputStream**)a;
		if (stream != null && *((byte*)a + 4) != 0)
		{
			FreeBuffer((ByteBuffer*)((byte*)stream + 1884));
			ReleaseInputStreamBase((DInputStreamBase*)stream);
			delete((void*)stream);
		}
		*(int*)a = 0;
		*((sbyte*)a + 4) = 0;
	}

	/// <summary>
	/// Deletes the held file stream when the holder owns it (its file is closed), and empties the
	/// holder.
	/// </summary>
	internal static unsafe void ReleaseFileStream(FileStreamHolder* a)
	{
		DFileInputStream* stream = *(DFileInputStream**)a;
		if (stream != null && *((byte*)a + 4) != 0)
		{
			DFile* file = (DFile*)((byte*)stream + 1888);
			CloseFile(file);
			ReleaseText((DString*)((byte*)file + 120));
			ReleaseInputStreamBase((DInputStreamBase*)stream);
			delete((void*)stream);
		}
		*(int*)a = 0;
		*((sbyte*)a + 4) = 0;
	}

	/// <summary>
	/// Deletes the held stream when the holder owns it, and empties the holder. The holder knows
	/// only the base class, so only the base part is destroyed (the port has no virtual
	/// destructor to reach a derived class's members).
	/// </summary>
	internal static unsafe void ReleaseStream(BufferHandle* a)
	{
		DInputStreamBase* stream = *(DInputStreamBase**)a;
		if (stream != null && *((byte*)a + 4) != 0)
		{
			ReleaseInputStreamBase(stream);
			delete((void*)stream);
		}
		*(int*)a = 0;
		*((sbyte*)a + 4) = 0;
	}

	// DFile (API part): handle +8 (-1 when closed), close flag +12, flags +13 and +28 to +37 (read
	// +31, write +32, create +33, truncate +34, share read +35, share write +36), access bits
	// +16, error +40, position +48, creation date +64, last access date +71, size +112, name
	// DString +120 (text +132).

	/// <summary>
	/// UTF-8 path as a new UTF-16 string (freed with ReleaseMemory); null stays null.
	/// </summary>
	private static unsafe char* Utf8ToWidePath(sbyte* s)
	{
		if (s == null)
		{
			return null;
		}
		int needed = 0;
		dtssUtf8Decode2(null, 0, s, -1, &needed);
		char* wide = (char*)AllocateMemory((uint)(needed + 1) * 2u);
		dtssUtf8Decode2(wide, needed + 1, s, -1, null);
		return wide;
	}

	/// <summary>
	/// Forgets the handle (without closing it: a caller that detaches it keeps it), the state and
	/// the name.
	/// </summary>
	internal static unsafe void ResetFile(DFile* a)
	{
		byte* p = (byte*)a;
		*(int*)(p + 8) = -1;
		*(p + 12) = 0;
		*(p + 13) = 0;
		*(int*)(p + 16) = 0;
		for (int i = 28; i <= 37; i++)
		{
			p[i] = 0;
		}
		*(int*)(p + 40) = 0;
		*(long*)(p + 48) = 0L;
		ClearDate((dtsFileDate*)(p + 64));
		ClearDate((dtsFileDate*)(p + 71));
		*(long*)(p + 112) = 0L;
		ReleaseText((DString*)(p + 120));
		*(int*)(p + 124) = 0;
	}

	/// <summary>
	/// Reads size (+112) and the creation (+64) and last access (+71) dates from the open handle;
	/// a failure is recorded as the file's error.
	/// </summary>
	internal static unsafe void RefreshFileInfo(DFile* a)
	{
		byte* p = (byte*)a;
		_BY_HANDLE_FILE_INFORMATION info;
		if (GetFileInformationByHandle((void*)*(int*)(p + 8), &info) == 0)
		{
			RecordLastError(a);
			return;
		}
		*(long*)(p + 112) = ((long)info.nFileSizeHigh << 32) | info.nFileSizeLow;
		_SYSTEMTIME st;
		if (FileTimeToSystemTime(&info.ftCreationTime, &st) != 0)
		{
			SetDate((DFileDate*)(p + 64), &st);
		}
		if (FileTimeToSystemTime(&info.ftLastAccessTime, &st) != 0)
		{
			SetDate((DFileDate*)(p + 71), &st);
		}
	}

	/// <summary>
	/// Closes the handle if this file owns it (+12), and marks it closed.
	/// </summary>
	internal static unsafe void CloseFileHandle(DFile* a)
	{
		byte* p = (byte*)a;
		int handle = *(int*)(p + 8);
		if (handle != -1 && *(p + 12) != 0)
		{
			CloseHandle((void*)handle);
		}
		*(int*)(p + 8) = -1;
	}

	/// <summary>
	/// Opens the named file (+132, UTF-8) as the access flags say: read (+31) and write (+32)
	/// access; sharing for readers (+35) and writers (+36); create a new file always (+34), else
	/// open or create it (+33), else open it only if it exists. The file owns the handle. A
	/// failure leaves the handle -1 and records the error.
	/// </summary>
	internal static unsafe void OpenFileHandle(DFile* a)
	{
		byte* p = (byte*)a;
		uint access = 0u;
		if (*(p + 31) != 0)
		{
			access |= 0x80000000u;
		}
		if (*(p + 32) != 0)
		{
			access |= 0x40000000u;
		}
		uint share = (uint)((*(p + 35) != 0) ? 1 : 0) | (uint)((*(p + 36) != 0) ? 2 : 0);
		uint disposition = (*(p + 34) != 0) ? 2u : ((*(p + 33) != 0) ? 4u : 3u);
		char* name = Utf8ToWidePath(*(sbyte**)(p + 132));
		void* handle = CreateFileW(name, access, share, null, disposition, 0x80u, null);
		ReleaseMemory(name);
		*(int*)(p + 8) = (int)handle;
		*(p + 12) = 1;
		*(long*)(p + 48) = 0L;
		if ((int)handle == -1)
		{
			RecordLastError(a);
			return;
		}
		RefreshFileInfo(a);
	}

	/// <summary>
	/// Writes len bytes at the handle's position; returns the bytes written, or -1 (with the error
	/// recorded) when a write fails.
	/// </summary>
	internal static unsafe long WriteBytesCore(DFile* a, void* buf, long len)
	{
		void* handle = (void*)*(int*)((byte*)a + 8);
		long total = 0L;
		while (total < len)
		{
			long left = len - total;
			uint chunk = (left > 0x40000000L) ? 0x40000000u : (uint)left;
			uint written = 0u;
			if (WriteFile(handle, (byte*)buf + total, chunk, &written, null) == 0)
			{
				RecordLastError(a);
				return -1L;
			}
			if (written == 0u)
			{
				break;
			}
			total += written;
		}
		return total;
	}

	/// <summary>
	/// Windows attributes of the file named by a UTF-8 path; uint.MaxValue when it does not exist.
	/// </summary>
	internal static unsafe uint ReadFileAttributes(sbyte* fn)
	{
		if (fn == null)
		{
			return uint.MaxValue;
		}
		char* name = Utf8ToWidePath(fn);
		uint attributes = GetFileAttributesW(name);
		ReleaseMemory(name);
		return attributes;
	}

	/// <summary>
	/// Deletes the file named by a UTF-8 path.
	/// </summary>
	internal static unsafe void RemoveFile(sbyte* fn)
	{
		if (fn == null)
		{
			return;
		}
		char* name = Utf8ToWidePath(fn);
		DeleteFileW(name);
		ReleaseMemory(name);
	}
}
