/*
 * Low-level helpers that work on raw struct pointers and reach fields at fixed byte offsets. They
 * cover path and extension joining, narrow and wide string sets, a name/value map built on a
 * string set embedded at offset 40, growable pointer arrays, wide character buffers, and small
 * allocation and C string routines. The map stores each pair as two consecutive items of its set.
 * Lookups read name and value slot vectors and a pair count at offset 140, so most map mutations
 * end with StringMapBuildTables. String set resizing always reserves the buffer, then copies its
 * data pointer and capacity into the set's own fields, then rebuilds tables.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal static unsafe int IsParentDirPrefix(sbyte* p)
	{
		bool flag = false;
		// Matches a leading "..\" or "../" (46 is '.', 92 is '\\', 47 is '/'). For the bare string
		// "..", p[2] is the terminator, so the result is 0.
		if (*p == 46 && p[1] == 46)
		{
			sbyte c = p[2];
			if (c == 92 || c == 47)
			{
				flag = true;
			}
		}
		int result;
		if (flag)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal static unsafe void AddExtension(DWFilename* a, char* ext)
	{
		// When ext already starts with '.', no second dot goes to eho, so "txt" and ".txt" give
		// the same result.
		char c = *ext;
		if (c != '.')
		{
			eho((DWString*)a, '.');
		}
		ehm((DWString*)a, ext);
	}

	internal static unsafe void AddPathComponent(DWFilename* a, char* s)
	{
		// Backslash is the default. The separator switches to '/' only when the name is neither a
		// drive path nor a UNC path and IsWebType accepts it.
		sbyte separator = 92;
		char* name = *(char**)((byte*)a + 20);
		if (!IsDrivePath(name) && !IsUncPath(name))
		{
			if (IsWebType(name))
			{
				separator = 47;
			}
		}
		else
		{
			separator = 92;
		}
		char first = *s;
		// A separator is added only if s does not start with a slash, the current text does not
		// end with one, and the length at offset 24 is positive. This avoids doubled slashes, and
		// a component added to an empty name gets no leading separator.
		if (first != '\\' && first != '/')
		{
			char last = WStringLastChar((DWString*)a);
			if (last != '\\' && last != '/' && *(int*)((byte*)a + 24) > 0)
			{
				eho((DWString*)a, (char)separator);
			}
		}
		ehm((DWString*)a, s);
	}

	internal static unsafe DStringSet* StringSetAssign(DStringSet* a, DStringSet* other)
	{
		if (a != other)
		{
			StringSetCopy(a, other);
		}
		return a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringSetEquals(DStringSet* a, DStringSet* other)
	{
		return StringSetIsEqual(a, other);
	}

	internal static unsafe void StringSetExtend(DStringSet* a, int newLen)
	{
		// Only grows when newLen reaches the capacity field at offset 92; smaller requests do
		// nothing. The size is clamped to at least 3, so a request for 1 reserves 3. The used-byte
		// count at offset 96 tells the reserve how much existing data to keep.
		if (newLen >= *(int*)((byte*)a + 92))
		{
			int num;
			if (newLen >= 3)
			{
				num = newLen;
			}
			else
			{
				num = 3;
			}
			newLen = num;
			// After the reserve, the buffer's data pointer (offset 12) and capacity (offset 8) are
			// copied into the set's fields at 20 and 92. Tables are rebuilt last, so they point
			// into the new buffer.
			CharBufferReserve((AllocByteBuffer*)a, newLen, *(int*)((byte*)a + 96));
			*(int*)((byte*)a + 20) = *(int*)((byte*)a + 12);
			*(int*)((byte*)a + 92) = *(int*)((byte*)a + 8);
			StringSetBuildTables(a);
		}
	}

	/// <summary>
	/// Measures a list of NUL-terminated strings that ends with an extra NUL. For "a\0bc\0\0" the
	/// scan stops on the final NUL at index 5 and returns 6, the byte count including that NUL. An
	/// empty list "\0" gives 1.
	/// </summary>
	internal static unsafe int MultiStringLength(sbyte* ptr)
	{
		sbyte* ptr2 = ptr;
		sbyte c = *ptr;
		if (c != 0)
		{
			do
			{
				sbyte* ptr3 = ptr2;
				while (*ptr3 != 0)
				{
					ptr3++;
				}
				ptr2 = ptr3 + 1;
				c = *ptr2;
			}
			while (c != 0);
		}
		return (int)(ptr2 - ptr) + 1;
	}

	internal static unsafe void AddFieldValue(DStringSet* a, sbyte* f, sbyte* v)
	{
		// Both strings must be non-blank. Otherwise nothing is added, which keeps the set strictly
		// alternating field, value.
		if (!strIsBlank(f) && !strIsBlank(v))
		{
			StringSetAdd(a, f, -1);
			StringSetAdd(a, v, -1);
		}
	}

	internal static unsafe void AddFieldValue(DWStringSet* a, sbyte* f, sbyte* v)
	{
		if (!strIsBlank(f) && !strIsBlank(v))
		{
			WStringSetAddAnsi(a, f);
			WStringSetAddAnsi(a, v);
		}
	}

	internal static unsafe void StringSetFreeBuffer(DStringSet* a)
	{
		// After the release, the set's data pointer and capacity are synced from the buffer
		// fields, the same way as after a reserve.
		CharBufferRelease((AllocByteBuffer*)a);
		*(int*)((byte*)a + 20) = *(int*)((byte*)a + 12);
		*(int*)((byte*)a + 92) = *(int*)((byte*)a + 8);
	}

	internal static unsafe int StringSetItemCount(DStringSet* a)
	{
		return *(int*)((byte*)a + 24);
	}

	internal static unsafe sbyte* StringSetData(DStringSet* a)
	{
		return *(sbyte**)((byte*)a + 20);
	}

	internal static unsafe int StringSetUsedBytes(DStringSet* a)
	{
		return *(int*)((byte*)a + 96);
	}

	internal static unsafe DStringMap* StringMapAssign(DStringMap* a, DStringMap* other)
	{
		// Copies only the embedded set; the slot vectors are rebuilt from the copy rather than
		// copied.
		StringSetCopy((DStringSet*)((byte*)a + 40), (DStringSet*)((byte*)other + 40));
		StringMapBuildTables(a);
		return a;
	}

	internal static unsafe void StringMapClear(DStringMap* a)
	{
		*(int*)((byte*)a + 140) = 0;
		StringSetClear((DStringSet*)((byte*)a + 40));
	}

	internal static unsafe void StringMapCopy(DStringMap* a, DStringMap* other)
	{
		StringSetCopy((DStringSet*)((byte*)a + 40), (DStringSet*)((byte*)other + 40));
		StringMapBuildTables(a);
	}

	internal static unsafe void StringMapSet(DStringMap* a, sbyte* aName, sbyte* aValue, int valueLen)
	{
		// Removes only the first entry with a matching name, so a map that already holds
		// duplicates keeps its later copies. The -1 length is passed for the name, while the value
		// uses the caller's valueLen.
		StringMapRemove(a, aName);
		DStringSet* ptr = (DStringSet*)((byte*)a + 40);
		StringSetAdd(ptr, aName, -1);
		StringSetAdd(ptr, aValue, valueLen);
		StringMapBuildTables(a);
	}

	internal static unsafe void StringMapRemove(DStringMap* a, sbyte* aName)
	{
		for (int num = 0; num < *(int*)((byte*)a + 140); num++)
		{
			if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, num), aName) == 0)
			{
				// Pair num occupies set items 2*num and 2*num+1. Removing index 2*num twice
				// deletes the name, then the value that has shifted down into the same index.
				int num3 = num * 2;
				DStringSet* ptr = (DStringSet*)((byte*)a + 40);
				StringSetRemove(ptr, num3);
				StringSetRemove(ptr, num3);
				StringMapBuildTables(a);
				return;
			}
		}
	}

	internal static unsafe void StringMapAdd(DStringMap* a, sbyte* aName, sbyte* aValue, int valueLen, int fBuildTables)
	{
		// Unlike StringMapSet, duplicates are allowed. Passing fBuildTables as 0 lets a caller add
		// many pairs and rebuild once at the end.
		StringSetAdd((DStringSet*)((byte*)a + 40), aName, -1);
		StringSetAdd((DStringSet*)((byte*)a + 40), aValue, valueLen);
		if (fBuildTables != 0)
		{
			StringMapBuildTables(a);
		}
	}

	internal static unsafe void StringMapAssignBuffer(DStringMap* a, sbyte* buf, int aLen)
	{
		StringSetAssignBuffer((DStringSet*)((byte*)a + 40), buf, aLen);
		StringMapBuildTables(a);
	}

	internal static unsafe sbyte* StringMapData(DStringMap* a)
	{
		return *(sbyte**)((byte*)a + 60);
	}

	internal static unsafe int StringMapDataLength(DStringMap* a)
	{
		return *(int*)((byte*)a + 136);
	}

	/// <summary>
	/// which picks the nth case-insensitive match, counting from 0. With names [A, b, a], looking
	/// up "a" with which 1 skips index 0 and returns 2. If there are too few matches, the result is
	/// -1.
	/// </summary>
	internal static unsafe int StringMapFind(DStringMap* a, sbyte* aName, int which)
	{
		for (int num = 0; num < *(int*)((byte*)a + 140); num++)
		{
			if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, num), aName) == 0)
			{
				if (which == 0)
				{
					return num;
				}
				which--;
			}
		}
		return -1;
	}

	internal static unsafe sbyte* StringMapGet(DStringMap* a, sbyte* aName, int which)
	{
		for (int num = 0; num < *(int*)((byte*)a + 140); num++)
		{
			if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, num), aName) == 0)
			{
				if (which == 0)
				{
					// The value slot vector sits at offset 20, and the name vector at offset 0,
					// both indexed by the same pair number.
					return *GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), num);
				}
				which--;
			}
		}
		return null;
	}

	internal static unsafe void StringMapGetAll(DStringMap* a, sbyte* aName, DString* s)
	{
		int num = 0;
		if (num < *(int*)((byte*)a + 140))
		{
			sbyte* ptr;
			do
			{
				// Every matching value is appended with its measured length, and each match is
				// followed by a call to dtp with 32 (a space). For two matches "x" and "yz" this
				// gives "x yz ". The space is passed even when the value slot is null.
				if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, num), aName) == 0)
				{
					ptr = *GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), num);
					if (ptr != null)
					{
						sbyte* ptr2 = ptr;
						if (*ptr != 0)
						{
							do
							{
								ptr2++;
							}
							while (*ptr2 != 0);
						}
						int aCount = (int)(ptr2 - ptr);
						dve(s, ptr, aCount);
					}
					dtp(s, 32);
				}
				num++;
			}
			while (num < *(int*)((byte*)a + 140));
		}
	}

	internal static unsafe void StringMapGetAll(DStringMap* a, sbyte* aName, DStringSet* s)
	{
		int num = 0;
		if (num < *(int*)((byte*)a + 140))
		{
			do
			{
				if (Ascii_stricmp(*GetNarrowVectorSlot((NarrowPairStore*)a, num), aName) == 0)
				{
					sbyte** ptr = GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), num);
					StringSetAdd(s, *ptr, -1);
				}
				num++;
			}
			while (num < *(int*)((byte*)a + 140));
		}
	}

	internal static unsafe sbyte* StringMapName(DStringMap* a, int i)
	{
		return *GetNarrowVectorSlot((NarrowPairStore*)a, i);
	}

	internal static unsafe sbyte* StringMapValue(DStringMap* a, int i)
	{
		return *GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), i);
	}

	internal static unsafe int StringMapCount(DStringMap* a, sbyte* name)
	{
		int num = 0;
		int num2 = 0;
		if (num < *(int*)((byte*)a + 140))
		{
			do
			{
				sbyte** value = GetNarrowVectorSlot((NarrowPairStore*)a, num);
				// Arguments are in the reverse order from the other lookups. This does not matter
				// for the count, since only equality to 0 is tested.
				if (Ascii_stricmp(name, *value) == 0)
				{
					num2++;
				}
				num++;
			}
			while (num < *(int*)((byte*)a + 140));
		}
		return num2;
	}

	internal static unsafe DWStringSet* WStringSetAssign(DWStringSet* a, DWStringSet* other)
	{
		WStringSetCopy(a, other);
		return a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WStringSetEquals(DWStringSet* a, DWStringSet* other)
	{
		return WStringSetIsEqual(a, other);
	}

	internal static unsafe void WStringSetExtend(DWStringSet* a, int newLen)
	{
		// This mirrors StringSetExtend, but the wide set keeps its data pointer at offset 84
		// instead of 20.
		if (newLen >= *(int*)((byte*)a + 92))
		{
			int num;
			if (newLen >= 3)
			{
				num = newLen;
			}
			else
			{
				num = 3;
			}
			newLen = num;
			WCharBufferReserve((WCharBuffer*)a, newLen, *(int*)((byte*)a + 96));
			*(int*)((byte*)a + 84) = *(int*)((byte*)a + 12);
			*(int*)((byte*)a + 92) = *(int*)((byte*)a + 8);
			WStringSetBuildTables(a);
		}
	}

	internal static unsafe void AddFieldValue(DWStringSet* a, char* f, char* v)
	{
		if (!strIsBlank(f) && !strIsBlank(v))
		{
			WStringSetAdd(a, f, -1);
			WStringSetAdd(a, v, -1);
		}
	}

	internal static unsafe int WStringSetItemCount(DWStringSet* a)
	{
		return *(int*)((byte*)a + 88);
	}

	internal static unsafe char* WStringSetData(DWStringSet* a)
	{
		return *(char**)((byte*)a + 84);
	}

	internal static unsafe int WStringSetUsedChars(DWStringSet* a)
	{
		return *(int*)((byte*)a + 96);
	}

	internal static unsafe int IsWebUrl(DUrl* a)
	{
		int result;
		// The scheme or type string is read from offset 32 of the URL.
		if (IsWebType(*(sbyte**)((byte*)a + 32)))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal static int ScaleValue(int num, int denom, int scale)
	{
		if (denom != 0 && scale != 0 && num != 0)
		{
			// The product is formed in 64 bits, so it cannot overflow before the division. For
			// example, 50000*50000/100000 is 25000, even though 2.5 billion does not fit in an
			// int. If any of the three inputs is zero, the result is 0, which also avoids dividing
			// by zero.
			return (int)((long)num * (long)scale / denom);
		}
		return 0;
	}

	internal static int ScaleValue64(long num, long denom, int scale)
	{
		if (denom != 0L && scale != 0 && num != 0L)
		{
			// scale is widened to long for the multiply. The quotient is then truncated to int.
			return (int)(scale * num / denom);
		}
		return 0;
	}

	internal static unsafe void debugLogIgnore(sbyte* text)
	{
	}

	internal static unsafe void debugLogIgnore(char* text)
	{
	}

	internal static unsafe void debugLogIgnore(sbyte* text, long value)
	{
	}

	internal static unsafe void debugLogIgnore(char* text, long value)
	{
	}

	internal static unsafe void debugLogIgnore(sbyte* text, sbyte* arg)
	{
	}

	internal static unsafe void debugLogIgnore(sbyte* text, sbyte* arg1, sbyte* arg2)
	{
	}

	internal static unsafe void debugLogIgnore(sbyte* text, char* arg)
	{
	}

	internal static unsafe void debugLogIgnore(sbyte* text, long value1, long value2)
	{
	}

	internal static unsafe void debugLogIgnore(char* text, char* arg1, char* arg2)
	{
	}

	internal static unsafe sbyte** StringPtrArrayAccess(StringPtrArray* a, int i)
	{
		// For a negative index, StringPtrArrayBadIndex is called and a pointer to element 0 comes
		// back.
		if (i < 0)
		{
			StringPtrArrayBadIndex(a, i);
			return *(sbyte***)((byte*)a + 8);
		}
		// Capacity is at offset 0 and count at offset 4. If TryReserve fails, Grow is used as a
		// fallback.
		if (i >= *(int*)a)
		{
			int num = i + 1;
			if (!StringPtrArrayTryReserve(a, num))
			{
				StringPtrArrayGrow(a, num);
			}
		}
		if (i >= *(int*)((byte*)a + 4))
		{
			// Accessing past the end extends the count. Writing index 5 of an empty array leaves
			// the count at 6.
			StringPtrArraySetCount(a, i + 1);
		}
		return *(sbyte***)((byte*)a + 8) + i;
	}

	internal static unsafe void StringPtrStorageReset(StringPtrStorage* a)
	{
		// Frees the buffer at offset 8 when one exists. Capacity and count are zeroed either way,
		// so a reset on an empty storage is harmless.
		uint num = *(uint*)((byte*)a + 8);
		if (num != 0U)
		{
			delete((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
	}

	internal static unsafe void UShortStorageReset(UShortStorage* a)
	{
		uint num = *(uint*)((byte*)a + 8);
		if (num != 0U)
		{
			delete((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
	}

	internal static unsafe ushort* UShortStorageData(UShortStorage* a)
	{
		return *(ushort**)((byte*)a + 8);
	}

	internal static unsafe void WStringPtrArrayClear(WStringPtrArray* a)
	{
		*(int*)((byte*)a + 4) = 0;
	}

	internal static unsafe int WStringPtrArrayCount(WStringPtrArray* a)
	{
		return *(int*)((byte*)a + 4);
	}

	internal static unsafe char** WStringPtrArrayItem(WStringPtrArray* a, int i)
	{
		char** result;
		// An out-of-range index does not fail. It returns the address of the field at offset 12
		// inside the array struct, so the caller always gets a slot it can dereference.
		if (i >= 0 && i < *(int*)((byte*)a + 4))
		{
			result = *(char***)((byte*)a + 8) + i;
		}
		else
		{
			result = (char**)((byte*)a + 12);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WCharBufferReserve(WCharBuffer* a, int newSize, int dataCount)
	{
		int num = *(int*)((byte*)a + 8);
		bool result;
		if (num >= newSize)
		{
			result = true;
		}
		else
		{
			// When the buffer already has capacity, the target becomes max(newSize, 2*capacity).
			// Above 512 it rounds up to 1024, then 2048, then at least 4096. For capacity 300 and
			// newSize 310, this gives 600, then 1024. A buffer with no capacity gets newSize
			// exactly.
			int num2 = newSize;
			int num3 = num;
			if (num3 > 0)
			{
				int num4 = num3 * 2;
				int num5;
				if (newSize >= num4)
				{
					num5 = num2;
				}
				else
				{
					num5 = num4;
				}
				num2 = num5;
				if (num2 > 512)
				{
					if (num2 < 1024)
					{
						num2 = 1024;
					}
					else if (num2 < 2048)
					{
						num2 = 2048;
					}
					else
					{
						int num6;
						if (num2 >= 4096)
						{
							num6 = num2;
						}
						else
						{
							num6 = 4096;
						}
						num2 = num6;
					}
				}
			}
			char* ptr = WCharAllocate((WCharAllocator*)a, num2);
			// If allocation fails, false is returned and the old buffer and its fields are left
			// untouched.
			if (ptr == null)
			{
				result = false;
			}
			else
			{
				uint num7 = *(uint*)((byte*)a + 12);
				// Copies at most the new capacity in characters, as a byte count (chars << 1).
				// This happens only when an old buffer exists and dataCount is positive.
				if (num7 != 0U && dataCount > 0)
				{
					int num8;
					if (dataCount <= num2)
					{
						num8 = dataCount;
					}
					else
					{
						num8 = num2;
					}
					int size = num8;
					memmove((void*)ptr, (void*)num7, (uint)(size << 1));
				}
				// The old buffer is released only after its data has been copied. The new buffer
				// is then marked as owned through the flag at offset 16.
				WCharBufferRelease(a);
				*(char**)((byte*)a + 12) = ptr;
				*(int*)((byte*)a + 8) = num2;
				*((byte*)a + 16) = 1;
				result = true;
			}
		}
		return result;
	}

	internal static unsafe void StringPtrArrayClear(StringPtrArray* a)
	{
		*(int*)((byte*)a + 4) = 0;
	}

	internal static unsafe int StringPtrArrayCount(StringPtrArray* a)
	{
		return *(int*)((byte*)a + 4);
	}

	internal static unsafe sbyte** StringPtrArrayItem(StringPtrArray* a, int i)
	{
		sbyte** result;
		if (i >= 0 && i < *(int*)((byte*)a + 4))
		{
			result = *(sbyte***)((byte*)a + 8) + i;
		}
		else
		{
			result = (sbyte**)((byte*)a + 12);
		}
		return result;
	}

	internal static unsafe void StringPtrStorageRelease(StringPtrStorage* a)
	{
		uint num = *(uint*)((byte*)a + 8);
		if (num != 0U)
		{
			delete((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
	}

	internal static unsafe void UShortStorageRelease(UShortStorage* a)
	{
		uint num = *(uint*)((byte*)a + 8);
		if (num != 0U)
		{
			delete((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
	}

	/// <summary>
	/// The old array is freed and replaced. Only the capacity at offset 0 is set; the count at
	/// offset 4 keeps its value.
	/// </summary>
	internal static unsafe void UShortStorageAdopt(UShortStorage* a, int aSize, ushort* tempNewArray)
	{
		uint num = *(uint*)((byte*)a + 8);
		if (num != 0U)
		{
			delete((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
		*(ushort**)((byte*)a + 8) = tempNewArray;
		*(int*)a = aSize;
	}

	internal static unsafe char** WStringPtrArrayGetItem(WStringPtrArray* a, int i)
	{
		if (i >= 0 && i < *(int*)((byte*)a + 4))
		{
			return *(char***)((byte*)a + 8) + i;
		}
		return (char**)((byte*)a + 12);
	}

	internal static unsafe sbyte** StringPtrArrayGetItem(StringPtrArray* a, int i)
	{
		if (i >= 0 && i < *(int*)((byte*)a + 4))
		{
			return *(sbyte***)((byte*)a + 8) + i;
		}
		return (sbyte**)((byte*)a + 12);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SentryOk(std.ostream.sentry* a)
	{
		// The byte at offset 4 of the sentry holds its ok state.
		return *((byte*)a + 4) != 0;
	}

	internal static unsafe std.ostream* ForwardStream(std.ostream* _Val)
	{
		return _Val;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WStringPtrArrayIsValidIndex(WStringPtrArray* a, int i)
	{
		int num;
		if (i >= 0 && i < *(int*)((byte*)a + 4))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return num != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringPtrArrayIsValidIndex(StringPtrArray* a, int i)
	{
		int num;
		if (i >= 0 && i < *(int*)((byte*)a + 4))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return num != 0;
	}

	internal static unsafe void StringPtrStorageAdopt(StringPtrStorage* a, int aSize, sbyte** tempNewArray)
	{
		uint num = *(uint*)((byte*)a + 8);
		if (num != 0U)
		{
			delete((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
		*(sbyte***)((byte*)a + 8) = tempNewArray;
		*(int*)a = aSize;
	}

	internal static unsafe std.char_allocator* ForwardAllocator(std.char_allocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.char_allocator* CopyAllocator(std.char_allocator* a, std.char_allocator* _Al)
	{
		return a;
	}

	internal static unsafe std._Fake_proxy_ptr_impl* InitProxy(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* allocator, std._Container_base0* container)
	{
		return a;
	}

	internal static unsafe uint AllocatorMaxSize(std.char_allocator* allocator)
	{
		return uint.MaxValue;
	}

	internal static unsafe std.char_allocator* GetAllocator(std.string_storage* a)
	{
		return (std.char_allocator*)a;
	}

	internal static unsafe std.char_allocator* GetAllocator(std.string_pair* a)
	{
		return (std.char_allocator*)a;
	}

	internal static unsafe uint* MaxRef(uint* _Left, uint* _Right)
	{
		uint* result;
		// On equal values the left pointer is returned, in both MaxRef and MinRef.
		if (*_Left >= *_Right)
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal static unsafe uint* MinRef(uint* _Left, uint* _Right)
	{
		uint* result;
		if (*_Right >= *_Left)
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal static int MaxIntValue()
	{
		return int.MaxValue;
	}

	internal static unsafe uint StringMaxSize(std.string_pair* a)
	{
		return 2147483647U;
	}

	internal static unsafe void* AllocateAligned(uint _Bytes)
	{
		// Reserves 35 extra bytes, enough to round up to a 32-byte boundary and keep 4 bytes in
		// front of it. If the addition wraps around, num is not above _Bytes, and
		// ThrowBadArrayLength is called.
		uint num = _Bytes + 35U;
		if (num <= _Bytes)
		{
			ThrowBadArrayLength();
		}
		void* block = AllocateMemory(num);
		if (block == null)
		{
			_invoke_watson(null, null, null, 0U, 0U);
		}
		// Rounds block+35 down to a multiple of 32. For block 0x1004, this gives 0x1027 & ~31 =
		// 0x1020. The original block pointer is stored in the 4 bytes just before the returned
		// address, at 0x101C.
		uint num3 = ((uint)block + 35U) & 4294967264U;
		void* result = (void*)num3;
		*(int*)((byte*)result - 4) = (int)block;
		return result;
	}

	internal static unsafe void* AllocateDefault(uint _Bytes)
	{
		return AllocateMemory(_Bytes);
	}

	internal static unsafe void* Allocate(uint _Bytes)
	{
		void* result;
		// A size of 0 gives null. Requests of 4096 bytes or more go through the aligned path, and
		// smaller ones use the plain allocator. AllocateChars applies the same split.
		if (_Bytes == 0U)
		{
			result = null;
		}
		else if (_Bytes >= 4096U)
		{
			result = AllocateAligned(_Bytes);
		}
		else
		{
			result = AllocateMemory(_Bytes);
		}
		return result;
	}

	internal static uint ByteCount(uint _Count)
	{
		return _Count;
	}

	internal static unsafe sbyte* AllocateChars(std.char_allocator* a, uint _Count)
	{
		void* ptr;
		if (_Count == 0U)
		{
			ptr = null;
		}
		else if (_Count >= 4096U)
		{
			ptr = AllocateAligned(_Count);
		}
		else
		{
			ptr = AllocateMemory(_Count);
		}
		return (sbyte*)ptr;
	}

	internal static unsafe sbyte* AllocateForCount(std.char_allocator* _Al, uint* _Count)
	{
		return AllocateChars(_Al, *_Count);
	}

	internal static unsafe sbyte* AllocateForCapacity(std.char_allocator* _Al, uint* _Capacity)
	{
		*_Capacity = *_Capacity + 1;
		uint num = *_Capacity;
		sbyte* result = AllocateChars(_Al, num);
		*_Capacity = *_Capacity - 1;
		return result;
	}

	internal static unsafe sbyte** ForwardStringPointer(sbyte** _Val)
	{
		return _Val;
	}

	internal static unsafe sbyte** MoveStringPointer(sbyte** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ConstructPointer(sbyte** _Obj, sbyte** a)
	{
		*_Obj = *a;
	}

	internal static unsafe sbyte* UnfancyPointer(sbyte* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void DestroyProxy(std._Fake_proxy_ptr_impl* a)
	{
	}

	internal static unsafe void DestroyStringBuffer(std.string_val._Bxty* a)
	{
	}

	internal static unsafe void DestroyStringVal(std.string_val* a)
	{
	}

	internal static unsafe void DestroyStringStorage(std.string_storage* a)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLargeString(std.string_val* a)
	{
		// The capacity field at offset 20 decides the storage. A value above 15 means the
		// characters are held outside the 16-byte inline buffer.
		return *(uint*)((byte*)a + 20) > 15U;
	}

	internal static unsafe std.char_allocator* GetStringAllocator(std.string_storage* a)
	{
		return (std.char_allocator*)a;
	}

	internal static unsafe std.char_allocator* GetStringAllocator(std.string_pair* a)
	{
		return (std.char_allocator*)a;
	}

	internal static unsafe void WCharBufferInit(WCharBuffer* a)
	{
		*(int*)((byte*)a + 8) = 0;
		*(int*)((byte*)a + 12) = 0;
		*((byte*)a + 16) = 0;
	}

	internal static unsafe void WCharBufferAdopt(WCharBuffer* a, char* pData, int aCount, [MarshalAs(UnmanagedType.U1)] bool shouldDelete)
	{
		// The old buffer is released first. pData's length becomes the capacity, and shouldDelete
		// records whether this buffer owns pData.
		WCharBufferRelease(a);
		*(char**)((byte*)a + 12) = pData;
		*(int*)((byte*)a + 8) = aCount;
		*(bool*)((byte*)a + 16) = shouldDelete;
	}

	internal static unsafe char** WStringPtrArrayAllocate(WStringPtrArray* a, int aSize)
	{
		return WStringPtrAllocate((WStringPtrAllocator*)((byte*)a + 56), aSize);
	}

	internal static unsafe void WStringPtrArrayAdopt(WStringPtrArray* a, int aSize, char** tempNewArray, [MarshalAs(UnmanagedType.U1)] bool aShouldDelete)
	{
		// Only the capacity at offset 0 and the ownership flag at offset 17 change. The count is
		// left as it was.
		WStringPtrArrayRelease(a);
		*(char***)((byte*)a + 8) = tempNewArray;
		*(int*)a = aSize;
		*(bool*)((byte*)a + 17) = aShouldDelete;
	}

	internal static unsafe void WStringPtrArrayReserve(WStringPtrArray* a, int newSize)
	{
		if (!WStringPtrArrayTryReserve(a, newSize))
		{
			WStringPtrArrayGrow(a, newSize);
		}
	}

	internal static unsafe sbyte** StringPtrArrayAllocate(StringPtrArray* a, int aSize)
	{
		return StringPtrAllocate((StringPtrAllocator*)((byte*)a + 56), aSize);
	}

	internal static unsafe void StringPtrArrayAdopt(StringPtrArray* a, int aSize, sbyte** tempNewArray, [MarshalAs(UnmanagedType.U1)] bool aShouldDelete)
	{
		StringPtrArrayRelease(a);
		*(sbyte***)((byte*)a + 8) = tempNewArray;
		*(int*)a = aSize;
		*(bool*)((byte*)a + 17) = aShouldDelete;
	}

	internal static unsafe void StringPtrArrayReserve(StringPtrArray* a, int newSize)
	{
		if (!StringPtrArrayTryReserve(a, newSize))
		{
			StringPtrArrayGrow(a, newSize);
		}
	}

	internal static int EofValue()
	{
		return -1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EqualInts(int _Left, int _Right)
	{
		return _Left == _Right;
	}

	internal static unsafe uint CStringLength(sbyte* _First)
	{
		sbyte* ptr = _First;
		if (*_First != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		return (uint)(int)(ptr - _First);
	}

	internal static unsafe void WStringSetSyncBuffer(DWStringSet* a)
	{
		*(int*)((byte*)a + 84) = *(int*)((byte*)a + 12);
		*(int*)((byte*)a + 92) = *(int*)((byte*)a + 8);
	}

	internal static unsafe void WStringSetAllocate(DWStringSet* a, int aLen)
	{
		// The set's data pointer and capacity are synced from the new buffer before
		// WStringSetClear runs.
		WCharBufferAllocate((WCharBuffer*)a, aLen, true);
		*(int*)((byte*)a + 84) = *(int*)((byte*)a + 12);
		*(int*)((byte*)a + 92) = *(int*)((byte*)a + 8);
		WStringSetClear(a);
	}

	internal static unsafe sbyte** StringPtrArrayData(StringPtrArray* a)
	{
		return *(sbyte***)((byte*)a + 8);
	}

	internal static unsafe int sstrlen(sbyte* s)
	{
		// A null pointer counts as length 0. CStringLength has no such check.
		if (s != null)
		{
			sbyte* ptr = s;
			if (*s != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			return (int)(ptr - s);
		}
		return 0;
	}

	internal static unsafe void StringSetSyncBuffer(DStringSet* a)
	{
		*(int*)((byte*)a + 20) = *(int*)((byte*)a + 12);
		*(int*)((byte*)a + 92) = *(int*)((byte*)a + 8);
	}

	internal static unsafe void StringSetAllocate(DStringSet* a, int aLen)
	{
		CharBufferAllocate((CharBuffer*)a, aLen, true);
		*(int*)((byte*)a + 20) = *(int*)((byte*)a + 12);
		*(int*)((byte*)a + 92) = *(int*)((byte*)a + 8);
		StringSetClear(a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSlash([MarshalAs(UnmanagedType.U2)] char c)
	{
		bool flag;
		if (c != '/' && c != '\\')
		{
			flag = false;
		}
		else
		{
			flag = true;
		}
		return flag;
	}

	internal static unsafe uint GetCurrentDirectory(uint nBufferLength, char* lpBuffer)
	{
		return GetCurrentDirectoryW(nBufferLength, lpBuffer);
	}

	internal static unsafe int Ascii_stricmp(sbyte* a, sbyte* b)
	{
		sbyte c = *a;
		sbyte d = *b;
		while (c != 0)
		{
			if (d == 0)
			{
				return 1;
			}
			// Only ASCII a–z are folded to upper case: (byte)(c-97) <= 25 holds exactly for 'a'
			// through 'z'. For "Abc" against "aBd", A and B match, then 'C' - 'D' gives -1.
			sbyte upperC = (byte)(c - 97) <= 25 ? (sbyte)(c - 32) : c;
			sbyte upperD = (byte)(d - 97) <= 25 ? (sbyte)(d - 32) : d;
			int diff = upperC - upperD;
			if (diff != 0)
			{
				return diff;
			}
			a++;
			b++;
			c = *a;
			d = *b;
		}
		// The result is 1 when b ends first, -1 when a ends first, and 0 only when both end
		// together.
		return d == 0 ? 0 : -1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsUncStyle(DFilename* a)
	{
		return IsUncPath(*(sbyte**)((byte*)a + 32));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsDosStyle(DFilename* a)
	{
		return IsDrivePath(*(sbyte**)((byte*)a + 32));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSlash(sbyte c)
	{
		bool flag;
		if (c != 47 && c != 92)
		{
			flag = false;
		}
		else
		{
			flag = true;
		}
		return flag;
	}

	internal static unsafe char* wcsstr(char* _String, char* _SubStr)
	{
		return FindWideSubstring(_String, _SubStr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsSelfOverlappingWrite(void* thisPointer, int thisDataSizeInBytes, int thisMaxSizeInBytes, void* otherPointer, int otherSizeInBytes)
	{
		// Returns true when otherPointer falls inside this buffer and the combined size would
		// reach the maximum. That is the case where growing the buffer would move data that is
		// still being read.
		if ((byte*)otherPointer >= (byte*)thisPointer && (byte*)otherPointer < (byte*)thisPointer + thisMaxSizeInBytes && thisDataSizeInBytes + otherSizeInBytes >= thisMaxSizeInBytes)
		{
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsSelfOverlappingWrite(WCharBuffer* a, int currentCount, char* pointer, int toWriteCount)
	{
		// A buffer that does not own its data (flag at offset 16 clear) is never treated as
		// overlapping. Sizes are compared in bytes: with capacity 10, count 6 and 4 chars written
		// from inside the buffer, 20 >= 20 gives true.
		if (*((byte*)a + 16) == 0)
		{
			return false;
		}
		int sizeInBytes = *(int*)((byte*)a + 8) << 1;
		byte* data = *(byte**)((byte*)a + 12);
		return (byte*)pointer >= data && (byte*)pointer < data + sizeInBytes && (currentCount + toWriteCount) << 1 >= sizeInBytes;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsSelfOverlappingAppend(DWString* a, char* p, int toAppendLen)
	{
		if (*((byte*)a + 16) == 0)
		{
			return false;
		}
		int sizeInBytes = *(int*)((byte*)a + 8) << 1;
		byte* data = *(byte**)((byte*)a + 12);
		// Uses the string's current length at offset 24 as the count already written.
		return (byte*)p >= data && (byte*)p < data + sizeInBytes && (*(int*)((byte*)a + 24) + toAppendLen) << 1 >= sizeInBytes;
	}

	internal static unsafe char* WCharBufferData(WCharBuffer* a)
	{
		return *(char**)((byte*)a + 12);
	}

	internal static unsafe int WCharBufferCapacity(WCharBuffer* a)
	{
		return *(int*)((byte*)a + 8);
	}
}
