internal partial class Module1
{
	/// <summary>
	/// Opens the engine cache behind a dtsIndexCache: the handle goes to +4 and the owner flag at +0
	/// is set, so DisposeIndexCache frees it. A cache already held is freed first.
	/// </summary>
	internal unsafe static void OpenIndexCache(dtsIndexCache* a, int maxCount, int flags)
	{
		FreeIndexCache(a);
		void* handle = dtsIndexCache_Alloc(maxCount, flags);
		*(int*)((byte*)a + 4) = (int)handle;
		*(sbyte*)a = (sbyte)((handle != null) ? 1 : 0);
	}

	/// <summary>
	/// Copies the text of an engine string handle into dest; a null handle gives an empty string.
	/// With fReleaseHandle set, the handle is deleted afterwards.
	/// </summary>
	internal unsafe static void AssignFromStringHandle(DString* dest, void* hStr, int fReleaseHandle)
	{
		sbyte empty = 0;
		if (hStr == null)
		{
			AssignString(dest, &empty);
			return;
		}
		int len = dtssStringGetLength(hStr);
		if (len < 0)
		{
			len = 0;
		}
		sbyte* buf = (sbyte*)@new((uint)(len + 1));
		dtssStringGetText(hStr, buf, len + 1);
		buf[len] = 0;
		AssignString(dest, buf);
		ReleaseMemory(buf);
		if (fReleaseHandle != 0)
		{
			dtssStringDelete(hStr);
		}
	}

	/// <summary>
	/// Replaces the items of dest (size +0, count +4, data +8) with those of an engine int array
	/// handle, then deletes the handle when fReleaseHandle is set.
	/// </summary>
	internal unsafe static void AssignFromIntArrayHandle(DIntArray* dest, void* hArray, int fReleaseHandle)
	{
		int n = dtssIntArrayGetLength(hArray);
		if (n < 0)
		{
			n = 0;
		}
		int* data = null;
		if (n > 0)
		{
			data = (int*)@new((uint)(n * 4));
			dtssIntArrayGetItems(hArray, data, n);
		}
		SetIntBufferArray((IntBuffer*)dest, n, data);
		*(int*)((byte*)dest + 4) = n;
		if (fReleaseHandle != 0)
		{
			dtssIntArrayDelete(hArray);
		}
	}

	/// <summary>
	/// Appends *pValue to the buffer, growing its array (size +0, count +4, data +8) when full.
	/// </summary>
	internal unsafe static void AddIntBufferValue(IntBuffer* a, int* pValue)
	{
		int count = *(int*)((byte*)a + 4);
		int size = *(int*)a;
		if (count >= size)
		{
			int newSize = CalcReallocSize(size, count + 1);
			int* newData = (int*)@new((uint)(newSize * 4));
			if (count > 0)
			{
				memmove((void*)newData, (void*)(*(int*)((byte*)a + 8)), (uint)(count * 4));
			}
			SetIntBufferArray(a, newSize, newData);
		}
		int* data = (int*)(*(int*)((byte*)a + 8));
		data[count] = *pValue;
		*(int*)((byte*)a + 4) = count + 1;
	}

	/// <summary>
	/// Resizes a bit vector (bits +0, bit count +4) to ct bits, keeping the bits that fit. The array
	/// holds ct / 32 + 1 ints, the size InitBitVector and AssignBitVector assume.
	/// </summary>
	internal unsafe static void ResizeBitVector(DBitVector* a, int ct)
	{
		if (ct < 0)
		{
			ct = 0;
		}
		int newWords = ct / 32 + 1;
		int* newBits = (int*)@new((uint)(newWords * 4));
		for (int i = 0; i < newWords; i++)
		{
			newBits[i] = 0;
		}
		int* oldBits = (int*)(*(int*)a);
		if (oldBits != null)
		{
			int oldWords = *(int*)((byte*)a + 4) / 32 + 1;
			memmove((void*)newBits, (void*)oldBits, (uint)(((oldWords < newWords) ? oldWords : newWords) * 4));
			ReleaseMemory(oldBits);
		}
		*(int*)a = (int)newBits;
		*(int*)((byte*)a + 4) = ct;
	}

	/// <summary>
	/// Sets bit n, first growing the vector when n lies past its count.
	/// </summary>
	internal unsafe static void SetBitVectorBit(DBitVector* a, int n)
	{
		if (n >= *(int*)((byte*)a + 4) || *(int*)a == 0)
		{
			ResizeBitVector(a, n + 1);
		}
		int element;
		int mask;
		ComputeBitPosition(a, n, &element, &mask);
		((int*)(*(int*)a))[element] |= mask;
	}

	/// <summary>
	/// Marks a job as running before its engine call: running (+96) set, done (+100) and result
	/// (+92) cleared. MarkJobCompleted writes the opposite state afterwards.
	/// </summary>
	internal unsafe static void MarkJobRunning(DJobBase* a)
	{
		*(int*)((byte*)a + 92) = 0;
		*(int*)((byte*)a + 100) = 0;
		*(int*)((byte*)a + 96) = 1;
	}

	/// <summary>
	/// Returns a job to its idle state: result, running and done cleared, and the error counters of
	/// its error record at +8 reset.
	/// </summary>
	internal unsafe static void ResetJobState(DJobBase* a)
	{
		*(int*)((byte*)a + 92) = 0;
		*(int*)((byte*)a + 96) = 0;
		*(int*)((byte*)a + 100) = 0;
		ResetErrorInfo((dtsErrorInfo*)((byte*)a + 8));
	}

	/// <summary>
	/// Clears an output record and stores its own size (136) in its first int, as the sized copies
	/// expect.
	/// </summary>
	internal unsafe static void InitOutputInfo(dtsOutputInfo* a)
	{
		for (int i = 0; i < 136; i++)
		{
			((byte*)a)[i] = 0;
		}
		*(int*)a = 136;
	}

	/// <summary>
	/// Address of WriteOutputToBuffer, the callback UpdateOutputLimits puts in dtsOutputInfo.callback
	/// (+436 of a DOutputBase) with the DOutputBase as its data (+440).
	/// </summary>
	internal unsafe static readonly int WriteOutputCallbackPtr = (int)(void*)(delegate*<void*, sbyte*, int, void>)&WriteOutputToBuffer;

	/// <summary>
	/// Receives each piece of output for a DOutputBase. In mode 1 (+556) the bytes are appended to
	/// the DString at +400, stopping at the maximum length at +560 when that is positive; in any
	/// other mode they go to OnOutputText.
	/// </summary>
	internal unsafe static void WriteOutputToBuffer(void* data, sbyte* text, int count)
	{
		DOutputBase* output = (DOutputBase*)data;
		if (output == null || text == null || count <= 0)
		{
			return;
		}
		if (*(int*)((byte*)output + 556) != 1)
		{
			OnOutputText(output, text, count);
			return;
		}
		DString* buffer = (DString*)((byte*)output + 400);
		int maxLen = *(int*)((byte*)output + 560);
		if (maxLen > 0)
		{
			AppendLimited(buffer, text, count, maxLen);
		}
		else
		{
			Append(buffer, text, count);
		}
	}

	/// <summary>
	/// Points the convert job's engine record (at +724) at the primary hit list held in the
	/// IntBuffer at +3208: hits at +748, hit count at +752.
	/// </summary>
	internal unsafe static void UpdateConvertJobHits(DFileConvertJob* a)
	{
		IntBuffer* hits = (IntBuffer*)((byte*)a + 3208);
		*(int*)((byte*)a + 748) = (int)GetIntBufferData(hits);
		*(int*)((byte*)a + 752) = GetIntBufferCount(hits);
	}

	/// <summary>
	/// Sets the job to convert len bytes of text as input type aTypeId: inputText (+736),
	/// inputTextLength (+740) and typeId (+768) of its engine record at +724, with no input stream
	/// (+744). The text is not copied, so it must stay valid until the conversion has run. The
	/// record has no field for a name, so aFn is not passed on.
	/// </summary>
	internal unsafe static void SetConvertJobText(DFileConvertJob* a, sbyte* text, int len, sbyte* aFn, int aTypeId)
	{
		*(int*)((byte*)a + 736) = (int)text;
		*(int*)((byte*)a + 740) = len;
		*(int*)((byte*)a + 744) = 0;
		SetConvertJobType(a, aTypeId);
	}

	/// <summary>
	/// Loads the document-information strings of the current document (+488) into the name/value
	/// set at +556 once; byte +516 marks them loaded until RefreshSearchResults clears it. An
	/// unknown document leaves the set empty.
	/// </summary>
	internal unsafe static void EnsureDocInfoLoaded(DSearchResults* a)
	{
		if (*((byte*)a + 516) != 0)
		{
			return;
		}
		void* handle = (void*)(*(int*)((byte*)a + 4));
		int item = *(int*)((byte*)a + 488);
		int needed = dtsSR_GetDocInfoStrings(handle, item, null, 0);
		int size = (needed > 2) ? needed : 2;
		sbyte* buf = (sbyte*)@new((uint)size);
		buf[0] = 0;
		buf[1] = 0;
		if (needed > 2)
		{
			dtsSR_GetDocInfoStrings(handle, item, buf, size);
		}
		AssignStringBlock((DStringSet*)((byte*)a + 556), buf, -1);
		ReleaseMemory(buf);
		*((sbyte*)a + 516) = (sbyte)1;
	}

	/// <summary>
	/// Release of an owning ResultsSlot (pointer +0, owns flag +4): an owned DSearchResults is
	/// destroyed and its 628 bytes freed; the slot is cleared either way.
	/// </summary>
	internal unsafe static void ReleaseOwnedResults(ResultsSlot* slot)
	{
		if (*(byte*)((byte*)slot + 4) != 0)
		{
			DSearchResults* p = (DSearchResults*)(*(int*)slot);
			*(int*)slot = 0;
			if (p != null)
			{
				DestroySearchResults(p);
				delete((void*)p, 628u);
			}
		}
		*(int*)slot = 0;
		*(sbyte*)((byte*)slot + 4) = 0;
	}

	/// <summary>
	/// The messages of an error record (count +36; texts +12, first and second arguments +16 and
	/// +20) as text in dest, one message a line, each followed by its non-null arguments separated
	/// by spaces; the text is cut at maxLen bytes.
	/// </summary>
	internal unsafe static void FormatErrorInfoText(DString* dest, dtsErrorInfo* info, int maxLen)
	{
		sbyte empty = 0;
		AssignString(dest, &empty);
		int count = *(int*)((byte*)info + 36);
		sbyte** messages = *(sbyte***)((byte*)info + 12);
		sbyte** args1 = *(sbyte***)((byte*)info + 16);
		sbyte** args2 = *(sbyte***)((byte*)info + 20);
		sbyte newline = (sbyte)'\n';
		sbyte space = (sbyte)' ';
		for (int i = 0; i < count && messages != null; i++)
		{
			if (i > 0)
			{
				AppendLimited(dest, &newline, 1, maxLen);
			}
			AppendLimited(dest, messages[i], -1, maxLen);
			if (args1 != null && args1[i] != null)
			{
				AppendLimited(dest, &space, 1, maxLen);
				AppendLimited(dest, args1[i], -1, maxLen);
			}
			if (args2 != null && args2[i] != null)
			{
				AppendLimited(dest, &space, 1, maxLen);
				AppendLimited(dest, args2[i], -1, maxLen);
			}
		}
	}

	/// <summary>
	/// Appends bytes of s (bytes &lt; 0: up to its terminator) to dest, no further than maxLen bytes
	/// in all.
	/// </summary>
	internal unsafe static void AppendLimited(DString* dest, sbyte* s, int bytes, int maxLen)
	{
		if (s == null)
		{
			return;
		}
		if (bytes < 0)
		{
			bytes = 0;
			while (s[bytes] != 0)
			{
				bytes++;
			}
		}
		int room = maxLen - GetLength(dest);
		if (room <= 0)
		{
			return;
		}
		Append(dest, s, (bytes < room) ? bytes : room);
	}

	/// <summary>
	/// Release of an owning DataSourceHandle (pointer +0, owns flag +4): an owned data source goes
	/// through ReleaseDataSource, the DDataSourceBase destructor body, and is freed; the handle is
	/// cleared either way.
	/// </summary>
	internal unsafe static void ReleaseOwnedDataSource(DataSourceHandle* handle)
	{
		if (*(byte*)((byte*)handle + 4) != 0)
		{
			DDataSourceBase* p = (DDataSourceBase*)(*(int*)handle);
			*(int*)handle = 0;
			if (p != null)
			{
				ReleaseDataSource(p);
				delete((void*)p);
			}
		}
		*(int*)handle = 0;
		*(sbyte*)((byte*)handle + 4) = 0;
	}
}
