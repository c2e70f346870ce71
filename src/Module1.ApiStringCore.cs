using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	// The API part's string family. DString: length +4, capacity +8 (bytes, not counting the
	// terminator), text +12, owns-text flag +16. DWString: text +0, length +4, capacity +8,
	// WideBuffer +12 (size +12, data +16, owns flag +20). A zeroed string is empty and has no text
	// yet; every function that writes gives it text of its own.

	/// <summary>
	/// Makes room for newLen bytes and a terminator, keeping the text. Borrowed text (owns flag
	/// clear) is first copied into a block of the string's own, so it can be written.
	/// </summary>
	internal static unsafe void EnsureStringCapacity(DString* a, int newLen)
	{
		byte* p = (byte*)a;
		sbyte* text = *(sbyte**)(p + 12);
		int capacity = *(int*)(p + 8);
		if (text != null && *(p + 16) != 0 && capacity >= newLen)
		{
			return;
		}
		int length = (text != null) ? *(int*)(p + 4) : 0;
		int newCapacity = CalcReallocSize(capacity, (newLen > length) ? newLen : length);
		sbyte* block = (sbyte*)AllocateMemory((uint)newCapacity + 1u);
		if (length > 0)
		{
			memmove((void*)block, (void*)text, (uint)length);
		}
		block[length] = 0;
		ReleaseText(a);
		*(sbyte**)(p + 12) = block;
		*(p + 16) = 1;
		*(int*)(p + 8) = newCapacity;
		*(int*)(p + 4) = length;
	}

	internal static unsafe void AssignString(DString* a, sbyte* s)
	{
		AssignString(a, s, -1);
	}

	/// <summary>
	/// Replaces the text with len bytes of s (len below 0: up to its terminator); null gives an
	/// empty string. s may point into the string's own text.
	/// </summary>
	internal static unsafe void AssignString(DString* a, sbyte* s, int len)
	{
		byte* p = (byte*)a;
		if (s == null)
		{
			len = 0;
		}
		else if (len < 0)
		{
			len = (int)MeasureNarrowLength(s);
		}
		sbyte* text = *(sbyte**)(p + 12);
		if (s != null && text != null && *(p + 16) != 0 && s >= text && s <= text + *(int*)(p + 4))
		{
			memmove((void*)text, (void*)s, (uint)len);
			text[len] = 0;
			*(int*)(p + 4) = len;
			return;
		}
		*(int*)(p + 4) = 0;
		EnsureStringCapacity(a, len);
		text = *(sbyte**)(p + 12);
		if (len > 0)
		{
			memmove((void*)text, (void*)s, (uint)len);
		}
		text[len] = 0;
		*(int*)(p + 4) = len;
	}

	/// <summary>
	/// Appends bytes bytes of s; s may point into the string's own text.
	/// </summary>
	internal static unsafe void AppendRaw(DString* a, sbyte* s, int bytes)
	{
		byte* p = (byte*)a;
		sbyte* text = *(sbyte**)(p + 12);
		int length = (text != null) ? *(int*)(p + 4) : 0;
		if (s == null || bytes <= 0)
		{
			EnsureStringCapacity(a, length);
			return;
		}
		long inside = (text != null && s >= text && s <= text + length) ? s - text : -1;
		EnsureStringCapacity(a, length + bytes);
		text = *(sbyte**)(p + 12);
		if (inside >= 0)
		{
			s = text + inside;
		}
		memmove((void*)(text + length), (void*)s, (uint)bytes);
		text[length + bytes] = 0;
		*(int*)(p + 4) = length + bytes;
	}

	internal static unsafe void AppendCharacter(DString* a, sbyte c)
	{
		AppendRaw(a, &c, 1);
	}

	/// <summary>
	/// Cuts the text at pos; a position outside the text changes nothing.
	/// </summary>
	internal static unsafe void TruncateString(DString* a, int pos)
	{
		byte* p = (byte*)a;
		int length = (*(sbyte**)(p + 12) != null) ? *(int*)(p + 4) : 0;
		if (pos < 0 || pos >= length)
		{
			return;
		}
		EnsureStringCapacity(a, length);
		(*(sbyte**)(p + 12))[pos] = 0;
		*(int*)(p + 4) = pos;
	}

	/// <summary>
	/// Removes count bytes from pos (fewer when the text ends first).
	/// </summary>
	internal static unsafe void RemoveRange(DString* a, int pos, int count)
	{
		byte* p = (byte*)a;
		int length = (*(sbyte**)(p + 12) != null) ? *(int*)(p + 4) : 0;
		if (pos < 0 || pos >= length || count <= 0)
		{
			return;
		}
		if (count > length - pos)
		{
			count = length - pos;
		}
		EnsureStringCapacity(a, length);
		sbyte* text = *(sbyte**)(p + 12);
		memmove((void*)(text + pos), (void*)(text + pos + count), (uint)(length - pos - count + 1));
		*(int*)(p + 4) = length - count;
	}

	/// <summary>
	/// Inserts the terminated text s at pos (clamped to the text).
	/// </summary>
	internal static unsafe void InsertText(DString* a, sbyte* s, int pos)
	{
		if (s == null || *s == 0)
		{
			return;
		}
		byte* p = (byte*)a;
		int length = (*(sbyte**)(p + 12) != null) ? *(int*)(p + 4) : 0;
		if (pos < 0)
		{
			pos = 0;
		}
		if (pos > length)
		{
			pos = length;
		}
		int n = (int)MeasureNarrowLength(s);
		EnsureStringCapacity(a, length + n);
		sbyte* text = *(sbyte**)(p + 12);
		memmove((void*)(text + pos + n), (void*)(text + pos), (uint)(length - pos + 1));
		memmove((void*)(text + pos), (void*)s, (uint)n);
		*(int*)(p + 4) = length + n;
	}

	/// <summary>
	/// Removes trailing spaces and 9 to 13.
	/// </summary>
	internal static unsafe void TrimTrailing(DString* a)
	{
		byte* p = (byte*)a;
		sbyte* text = *(sbyte**)(p + 12);
		if (text == null)
		{
			return;
		}
		int length = *(int*)(p + 4);
		int end = length;
		while (end > 0 && (text[end - 1] == 32 || (text[end - 1] >= 9 && text[end - 1] <= 13)))
		{
			end--;
		}
		if (end < length)
		{
			EnsureStringCapacity(a, length);
			(*(sbyte**)(p + 12))[end] = 0;
			*(int*)(p + 4) = end;
		}
	}

	internal static unsafe void ClearLength(DString* a)
	{
		*(int*)((byte*)a + 4) = 0;
	}

	/// <summary>
	/// Terminates the text at its length, giving the string text of its own if it has none.
	/// </summary>
	internal static unsafe void Finish(DString* a)
	{
		byte* p = (byte*)a;
		int length = (*(sbyte**)(p + 12) != null) ? *(int*)(p + 4) : 0;
		EnsureStringCapacity(a, length);
		(*(sbyte**)(p + 12))[length] = 0;
	}

	/// <summary>
	/// Copies other's text (its whole length) into a.
	/// </summary>
	internal static unsafe void AssignStringFrom(DString* a, DString* other)
	{
		sbyte* text = *(sbyte**)((byte*)other + 12);
		AssignString(a, text, (text != null) ? *(int*)((byte*)other + 4) : 0);
	}

	internal static unsafe void AppendInt32(DString* a, int v)
	{
		sbyte* buf = stackalloc sbyte[16];
		Int32ToAscii(v, buf, 16, 10);
		AppendText(a, buf);
	}

	/// <summary>
	/// Replaces the text with cNum UTF-16 units of ws, encoded as UTF-8 by the engine's encoder.
	/// </summary>
	internal static unsafe void AssignWide(DString* a, char* ws, int cNum)
	{
		if (ws == null || cNum <= 0)
		{
			AssignString(a, null, 0);
			return;
		}
		long needed = 0;
		dtssUtf8Encode2(null, 0, ws, cNum, &needed);
		*(int*)((byte*)a + 4) = 0;
		EnsureStringCapacity(a, (int)needed);
		sbyte* text = *(sbyte**)((byte*)a + 12);
		*(int*)((byte*)a + 4) = dtssUtf8Encode2(text, (int)needed + 1, ws, cNum, null);
	}

	/// <summary>
	/// Empties the string; with freeText set its text block is released as well.
	/// </summary>
	internal static unsafe void FreeString(DString* a, [MarshalAs(UnmanagedType.U1)] bool freeText)
	{
		byte* p = (byte*)a;
		if (freeText)
		{
			ReleaseText(a);
			*(int*)(p + 8) = 0;
		}
		else if (*(sbyte**)(p + 12) != null && *(p + 16) != 0)
		{
			**(sbyte**)(p + 12) = 0;
		}
		*(int*)(p + 4) = 0;
	}

	/// <summary>
	/// Stores the property's text pointer (+12) where its bound pointer (+20) points, if it is
	/// bound, so the record that holds that pointer sees the current text.
	/// </summary>
	internal static unsafe void RefreshProperty(DStringProperty* a)
	{
		sbyte** bound = *(sbyte***)((byte*)a + 20);
		if (bound != null)
		{
			*bound = *(sbyte**)((byte*)a + 12);
		}
	}

	/// <summary>
	/// Appends n units of s; s may point into the string's own text.
	/// </summary>
	internal static unsafe void AppendWideChars(DWString* a, char* s, int n)
	{
		if (s == null || n <= 0)
		{
			return;
		}
		char* text = *(char**)a;
		int length = *(int*)((byte*)a + 4);
		long inside = (text != null && s >= text && s <= text + length) ? s - text : -1;
		EnsureCapacity(a, length + n);
		text = *(char**)a;
		if (inside >= 0)
		{
			s = text + inside;
		}
		memmove((void*)(text + length), (void*)s, (uint)(n * 2));
		text[length + n] = '\0';
		*(int*)((byte*)a + 4) = length + n;
	}

	internal static unsafe void PutChar(DWString* a, [MarshalAs(UnmanagedType.U2)] char c)
	{
		AppendWideChars(a, &c, 1);
	}

	/// <summary>
	/// Inserts the terminated text s at pos (clamped to the text).
	/// </summary>
	internal static unsafe void InsertTextWide(DWString* a, char* s, int pos)
	{
		if (s == null || *s == 0)
		{
			return;
		}
		int length = *(int*)((byte*)a + 4);
		if (pos < 0)
		{
			pos = 0;
		}
		if (pos > length)
		{
			pos = length;
		}
		int n = (int)swcslen(s);
		EnsureCapacity(a, length + n);
		char* text = *(char**)a;
		memmove((void*)(text + pos + n), (void*)(text + pos), (uint)((length - pos + 1) * 2));
		memmove((void*)(text + pos), (void*)s, (uint)(n * 2));
		*(int*)((byte*)a + 4) = length + n;
	}

	/// <summary>
	/// Removes count units from pos (fewer when the text ends first).
	/// </summary>
	internal static unsafe void RemoveRangeWide(DWString* a, int pos, int count)
	{
		char* text = *(char**)a;
		int length = *(int*)((byte*)a + 4);
		if (text == null || pos < 0 || pos >= length || count <= 0)
		{
			return;
		}
		if (count > length - pos)
		{
			count = length - pos;
		}
		memmove((void*)(text + pos), (void*)(text + pos + count), (uint)((length - pos - count + 1) * 2));
		*(int*)((byte*)a + 4) = length - count;
	}

	/// <summary>
	/// Removes leading spaces and 9 to 13.
	/// </summary>
	internal static unsafe void TrimLeadingWide(DWString* a)
	{
		char* text = *(char**)a;
		if (text == null)
		{
			return;
		}
		int count = 0;
		while (text[count] == ' ' || (text[count] >= 9 && text[count] <= 13))
		{
			count++;
		}
		RemoveRangeWide(a, 0, count);
	}

	/// <summary>
	/// Removes trailing spaces and 9 to 13.
	/// </summary>
	internal static unsafe void TrimTrailingWide(DWString* a)
	{
		char* text = *(char**)a;
		if (text == null)
		{
			return;
		}
		int end = *(int*)((byte*)a + 4);
		while (end > 0 && (text[end - 1] == ' ' || (text[end - 1] >= 9 && text[end - 1] <= 13)))
		{
			end--;
		}
		text[end] = '\0';
		*(int*)((byte*)a + 4) = end;
	}

	/// <summary>
	/// EnsureWideCapacity that reports a failed allocation as false instead of throwing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TryEnsureWideCapacity(WideBuffer* a, int newSize, int dataCount)
	{
		try
		{
			EnsureWideCapacity(a, newSize, dataCount);
			return true;
		}
		catch (OutOfMemoryException)
		{
			return false;
		}
	}

	/// <summary>
	/// Gives the buffer (size +0, data +4, owns flag +8) an owned block of at least aSize bytes;
	/// with fKeep the bytes that fit are carried over. A large enough owned block is kept.
	/// </summary>
	internal static unsafe void Allocate(ByteBuffer* a, int aSize, [MarshalAs(UnmanagedType.U1)] bool fKeep)
	{
		byte* p = (byte*)a;
		sbyte* data = *(sbyte**)(p + 4);
		int size = *(int*)p;
		if (aSize <= 0 || (data != null && *(p + 8) != 0 && aSize <= size))
		{
			return;
		}
		sbyte* block = (sbyte*)AllocateMemory((uint)aSize);
		if (fKeep && data != null && size > 0)
		{
			memmove((void*)block, (void*)data, (uint)((size < aSize) ? size : aSize));
		}
		FreeBuffer(a);
		*(sbyte**)(p + 4) = block;
		*(int*)p = aSize;
		*(p + 8) = 1;
	}

	/// <summary>
	/// As Allocate for bytes, with aSize 16-bit units.
	/// </summary>
	internal static unsafe void Allocate(WideBuffer* a, int aSize, [MarshalAs(UnmanagedType.U1)] bool fKeep)
	{
		byte* p = (byte*)a;
		char* data = *(char**)(p + 4);
		int size = *(int*)p;
		if (aSize <= 0 || (data != null && *(p + 8) != 0 && aSize <= size))
		{
			return;
		}
		char* block = (char*)AllocateMemory((uint)aSize * 2u);
		if (fKeep && data != null && size > 0)
		{
			memmove((void*)block, (void*)data, (uint)(((size < aSize) ? size : aSize) * 2));
		}
		FreeBuffer(a);
		*(char**)(p + 4) = block;
		*(int*)p = aSize;
		*(p + 8) = 1;
	}

	// DStringSet (API part): count +0, bytes used +4 (every item with its terminator, plus the
	// final empty item), capacity +8, buffer +12. The buffer is the engine's list form: items each
	// zero-terminated, an empty item last.

	/// <summary>
	/// Grows the buffer to hold at least bytes bytes, keeping what is used.
	/// </summary>
	private static unsafe void ReserveSet(DStringSet* a, int bytes)
	{
		byte* p = (byte*)a;
		int capacity = *(int*)(p + 8);
		sbyte* buffer = *(sbyte**)(p + 12);
		if (buffer != null && capacity >= bytes)
		{
			return;
		}
		int newCapacity = CalcReallocSize(capacity, bytes);
		sbyte* block = (sbyte*)AllocateMemory((uint)newCapacity);
		int used = *(int*)(p + 4);
		if (buffer != null && used > 0)
		{
			memmove((void*)block, (void*)buffer, (uint)used);
		}
		else
		{
			block[0] = 0;
			*(int*)(p + 4) = 1;
		}
		ReleaseStorage(a);
		*(sbyte**)(p + 12) = block;
		*(int*)(p + 8) = newCapacity;
	}

	/// <summary>
	/// Adds len bytes of s (len below 0: up to its terminator) as a new last item.
	/// </summary>
	internal static unsafe void AddString(DStringSet* a, sbyte* s, int len)
	{
		byte* p = (byte*)a;
		if (s == null)
		{
			len = 0;
		}
		else if (len < 0)
		{
			len = (int)MeasureNarrowLength(s);
		}
		sbyte* buffer = *(sbyte**)(p + 12);
		long inside = (s != null && buffer != null && s >= buffer && s < buffer + *(int*)(p + 8)) ? s - buffer : -1;
		int used = (buffer != null && *(int*)(p + 4) > 0) ? *(int*)(p + 4) : 1;
		ReserveSet(a, used + len + 1);
		buffer = *(sbyte**)(p + 12);
		if (inside >= 0)
		{
			s = buffer + inside;
		}
		sbyte* dest = buffer + used - 1;
		if (len > 0)
		{
			memmove((void*)dest, (void*)s, (uint)len);
		}
		dest[len] = 0;
		dest[len + 1] = 0;
		*(int*)(p + 4) = used + len + 1;
		*(int*)p = *(int*)p + 1;
	}

	/// <summary>
	/// Adds s unless fCheckUnique is set and an equal item exists; returns the index of the item.
	/// </summary>
	internal static unsafe int AddStringCore(DStringSetProperty* a, sbyte* s, int fCheckUnique)
	{
		if (fCheckUnique != 0)
		{
			int found = FindStringInSet(a, s);
			if (found >= 0)
			{
				return found;
			}
		}
		AddString((DStringSet*)a, s, -1);
		return *(int*)a - 1;
	}

	/// <summary>
	/// Item i, or null outside 0 to count - 1.
	/// </summary>
	internal static unsafe sbyte* GetStringAt(DStringSet* a, int i)
	{
		sbyte* item = *(sbyte**)((byte*)a + 12);
		if (i < 0 || i >= *(int*)a || item == null)
		{
			return null;
		}
		for (int k = 0; k < i; k++)
		{
			item += MeasureNarrowLength(item) + 1;
		}
		return item;
	}

	/// <summary>
	/// Removes item i; later items move down one place.
	/// </summary>
	internal static unsafe void RemoveStringAt(DStringSet* a, int i)
	{
		byte* p = (byte*)a;
		sbyte* item = GetStringAt(a, i);
		if (item == null)
		{
			return;
		}
		int n = (int)MeasureNarrowLength(item) + 1;
		sbyte* end = *(sbyte**)(p + 12) + *(int*)(p + 4);
		memmove((void*)item, (void*)(item + n), (uint)(end - (item + n)));
		*(int*)(p + 4) = *(int*)(p + 4) - n;
		*(int*)p = *(int*)p - 1;
	}

	/// <summary>
	/// Adds the items of a block in list form (aLen bytes; below 0: up to its empty item).
	/// </summary>
	internal static unsafe void AppendStringBlock(DStringSet* a, sbyte* buf, int aLen)
	{
		if (buf == null)
		{
			return;
		}
		if (aLen < 0)
		{
			aLen = GetMultiStringLength(buf);
		}
		sbyte* item = buf;
		sbyte* end = buf + aLen;
		while (item < end && *item != 0)
		{
			int n = 0;
			while (item + n < end && item[n] != 0)
			{
				n++;
			}
			AddString(a, item, n);
			item += n + 1;
		}
	}

	/// <summary>
	/// Replaces the items with those of a block in list form (len bytes; below 0: up to its empty
	/// item); a null block empties the set. The block may be the set's own buffer.
	/// </summary>
	internal static unsafe void AssignStringBlock(DStringSet* a, sbyte* buf, int len)
	{
		byte* p = (byte*)a;
		sbyte* buffer = *(sbyte**)(p + 12);
		sbyte* copy = null;
		if (buf != null && len < 0)
		{
			len = GetMultiStringLength(buf);
		}
		if (buf != null && buffer != null && buf >= buffer && buf < buffer + *(int*)(p + 8))
		{
			copy = (sbyte*)AllocateMemory((uint)len);
			memmove((void*)copy, (void*)buf, (uint)len);
			buf = copy;
		}
		*(int*)p = 0;
		if (buffer != null)
		{
			*buffer = 0;
			*(int*)(p + 4) = 1;
		}
		AppendStringBlock(a, buf, len);
		if (copy != null)
		{
			ReleaseMemory(copy);
		}
	}

	internal static unsafe void CopySet(DStringSet* a, DStringSet* other)
	{
		if (a != other)
		{
			AssignStringBlock(a, *(sbyte**)((byte*)other + 12), *(int*)((byte*)other + 4));
		}
	}

	// DWStringSet (API part): count +0, capacity +4 (units), units used +8 (with the final empty
	// item), buffer +12, item pointers in the WidePointerVector at +16.

	/// <summary>
	/// Adds len units of s (len below 0: up to its terminator) as a new last item.
	/// </summary>
	internal static unsafe void AddString(DWStringSet* a, char* s, int len)
	{
		byte* p = (byte*)a;
		if (s == null)
		{
			len = 0;
		}
		else if (len < 0)
		{
			len = (int)swcslen(s);
		}
		char* buffer = *(char**)(p + 12);
		long inside = (s != null && buffer != null && s >= buffer && s < buffer + *(int*)(p + 4)) ? s - buffer : -1;
		if (buffer == null || *(int*)(p + 8) == 0)
		{
			Reserve(a, len + 2);
		}
		int used = *(int*)(p + 8);
		Reserve(a, used + len + 1);
		buffer = *(char**)(p + 12);
		if (inside >= 0)
		{
			s = buffer + inside;
		}
		char* dest = buffer + used - 1;
		if (len > 0)
		{
			memmove((void*)dest, (void*)s, (uint)(len * 2));
		}
		dest[len] = '\0';
		dest[len + 1] = '\0';
		int count = *(int*)p;
		*GetWidePointerSlot((WidePointerVector*)(p + 16), count) = dest;
		*(int*)p = count + 1;
		*(int*)(p + 8) = used + len + 1;
	}

	/// <summary>
	/// Item i, or null outside 0 to count - 1.
	/// </summary>
	internal static unsafe char* GetStringAt(DWStringSet* a, int i)
	{
		if (i < 0 || i >= *(int*)a)
		{
			return null;
		}
		return *GetWideVectorSlot((WidePointerVector*)((byte*)a + 16), i);
	}

	/// <summary>
	/// Replaces the items with copies of other's.
	/// </summary>
	internal static unsafe void CopyContents(DWStringSet* a, DWStringSet* other)
	{
		if (a == other)
		{
			return;
		}
		byte* p = (byte*)a;
		*(int*)p = 0;
		char* buffer = *(char**)(p + 12);
		if (buffer != null)
		{
			*buffer = '\0';
			*(int*)(p + 8) = 1;
		}
		*(int*)(p + 16 + 4) = 0;
		AddAll(a, other);
	}

	/// <summary>
	/// Slot i of the vector (capacity +0, size +4, array +8), growing the array and the size to
	/// reach it; a negative index gets the spare slot at +12.
	/// </summary>
	internal static unsafe char** GetWidePointerSlot(WidePointerVector* a, int i)
	{
		byte* p = (byte*)a;
		if (i < 0)
		{
			return (char**)(p + 12);
		}
		int capacity = *(int*)p;
		if (i >= capacity)
		{
			int newCapacity = CalcReallocSize(capacity, i + 1);
			char** block = (char**)AllocateMemory((uint)newCapacity * 4u);
			int size = *(int*)(p + 4);
			if (size > 0)
			{
				memmove((void*)block, (void*)*(char***)(p + 8), (uint)(size * 4));
			}
			ReplaceWideVectorBuffer(a, newCapacity, block);
		}
		if (i >= *(int*)(p + 4))
		{
			*(int*)(p + 4) = i + 1;
		}
		return *(char***)(p + 8) + i;
	}

	/// <summary>
	/// Adds text in the ANSI code page, converted to UTF-16.
	/// </summary>
	internal static unsafe void AddAnsiString(DWStringSet* a, sbyte* s)
	{
		if (s == null)
		{
			return;
		}
		int n = MultiByteToWideChar(0u, 0u, s, -1, null, 0);
		if (n <= 0)
		{
			return;
		}
		char* wide = (char*)AllocateMemory((uint)n * 2u);
		int written = MultiByteToWideChar(0u, 0u, s, -1, wide, n);
		AddString(a, wide, (written > 0) ? written - 1 : 0);
		ReleaseMemory(wide);
	}

	// Paths.

	/// <summary>
	/// 1 for a rooted path (leading separator, drive, UNC or URL), 0 for a relative, empty or null
	/// one.
	/// </summary>
	internal static unsafe int IsAbsolutePath(sbyte* s)
	{
		if (s == null || *s == 0)
		{
			return 0;
		}
		return IsRelativePath(s) ? 0 : 1;
	}

	internal static unsafe void AssignFilenameTail(DFilename* a, DString* tail)
	{
		AssignStringFrom((DString*)a, tail);
	}

	/// <summary>
	/// Replaces the folder part of the name (up to its last separator) with path, adding a
	/// separator between them when path does not end in one.
	/// </summary>
	internal static unsafe void SetFilenameFolder(DFilename* a, DString* path)
	{
		DString* name = (DString*)a;
		sbyte* text = *(sbyte**)((byte*)name + 12);
		if (text != null)
		{
			int last = -1;
			int length = *(int*)((byte*)name + 4);
			for (int i = 0; i < length; i++)
			{
				if (text[i] == 92 || text[i] == 47)
				{
					last = i;
				}
			}
			RemoveRange(name, 0, last + 1);
		}
		sbyte* folder = *(sbyte**)((byte*)path + 12);
		int folderLength = (folder != null) ? *(int*)((byte*)path + 4) : 0;
		if (folderLength == 0)
		{
			return;
		}
		sbyte last2 = folder[folderLength - 1];
		if (last2 != 92 && last2 != 47)
		{
			sbyte* separator = stackalloc sbyte[2];
			separator[0] = (sbyte)((strchr(folder, 47) != null && strchr(folder, 92) == null) ? 47 : 92);
			separator[1] = 0;
			InsertText(name, separator, 0);
		}
		InsertText(name, folder, 0);
	}

	// Holders and records.

	/// <summary>
	/// Empties the job array: its block is freed and capacity (+0) and count (+4) are zeroed. The
	/// jobs themselves belong to whoever queued them.
	/// </summary>
	internal static unsafe void ClearJobArray(JobArrayHolder* a)
	{
		FreeJobArray(a);
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
	}

	/// <summary>
	/// A retrieved-file record starts zeroed (the records are copied flat, 795 bytes each).
	/// </summary>
	internal static unsafe void ConstructRetrievedFile(dtsRetrievedFile* a)
	{
		for (int i = 0; i < 795; i++)
		{
			((byte*)a)[i] = 0;
		}
	}
}
