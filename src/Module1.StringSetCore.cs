using System;
using System.Runtime.InteropServices;

// Functions that Module1.TextEncoding, Module1.CrawlerStringEdits and Module1.CrawlerStringSets
// call: the string set, string map and pointer array cores, the buffers under them, and the DString
// and DWString editing steps.
internal unsafe partial class Module1
{
	// ---- DStringSet (crawler layout) ---- A CharBuffer (AllocByteBuffer) at +0 holds the strings
	// back to back, each with its terminator, and one more zero after the last ("a\0b\0\0"). +20
	// caches the buffer's data pointer and +92 its capacity; +24 is the string count, +28 a
	// StringPtrArray with a pointer to each string, and +96 the bytes in use including the final
	// zero (0 while no buffer was ever allocated).

	/// <summary>
	/// String i, or null when i is outside the set.
	/// </summary>
	internal static sbyte* StringSetItem(DStringSet* a, int i)
	{
		if (i < 0 || i >= *(int*)((byte*)a + 24))
		{
			return null;
		}
		return *StringPtrArrayGetItem((StringPtrArray*)((byte*)a + 28), i);
	}

	/// <summary>
	/// Points the table at +28 at each string of the buffer again, as needed after the buffer moved.
	/// </summary>
	internal static void StringSetBuildTables(DStringSet* a)
	{
		StringPtrArray* table = (StringPtrArray*)((byte*)a + 28);
		int count = *(int*)((byte*)a + 24);
		StringPtrArrayReserve(table, count);
		StringPtrArrayClear(table);
		sbyte* p = *(sbyte**)((byte*)a + 20);
		for (int i = 0; i < count; i++)
		{
			*StringPtrArrayAccess(table, i) = p;
			p += sstrlen(p) + 1;
		}
	}

	/// <summary>
	/// Appends len bytes of s as a new string; a negative len means up to the terminator, and a null
	/// s adds an empty string so that name/value pairs stay aligned.
	/// </summary>
	internal static void StringSetAdd(DStringSet* a, sbyte* s, int len)
	{
		if (s == null)
		{
			len = 0;
		}
		else if (len < 0)
		{
			len = sstrlen(s);
		}
		int used = *(int*)((byte*)a + 96);
		int pos = used > 0 ? used - 1 : 0;
		int newUsed = pos + len + 2;
		// Text that lies in this set's own buffer moves when the buffer grows.
		sbyte* data = *(sbyte**)((byte*)a + 20);
		int offset = -1;
		if (s != null && data != null && s >= data && s < data + *(int*)((byte*)a + 92))
		{
			offset = (int)(s - data);
		}
		StringSetExtend(a, newUsed);
		data = *(sbyte**)((byte*)a + 20);
		if (offset >= 0)
		{
			s = data + offset;
		}
		if (len > 0)
		{
			memmove(data + pos, s, (uint)len);
		}
		data[pos + len] = 0;
		data[pos + len + 1] = 0;
		*(int*)((byte*)a + 96) = newUsed;
		int count = *(int*)((byte*)a + 24) + 1;
		*(int*)((byte*)a + 24) = count;
		*StringPtrArrayAccess((StringPtrArray*)((byte*)a + 28), count - 1) = data + pos;
	}

	/// <summary>
	/// Replaces the contents with a block of zero-terminated strings ended by an empty one; a
	/// negative aLen means the block's own length (MultiStringLength). The strings are counted up to
	/// the first empty one or the end of aLen, and the ending zeros are supplied when missing.
	/// </summary>
	internal static void StringSetAssignBuffer(DStringSet* a, sbyte* buf, int aLen)
	{
		if (buf != null && aLen < 0)
		{
			aLen = MultiStringLength(buf);
		}
		if (buf == null || aLen <= 0)
		{
			StringSetClear(a);
			return;
		}
		StringSetExtend(a, aLen + 2);
		sbyte* data = *(sbyte**)((byte*)a + 20);
		memmove(data, buf, (uint)aLen);
		int count = 0;
		int pos = 0;
		while (pos < aLen && data[pos] != 0)
		{
			while (pos < aLen && data[pos] != 0)
			{
				pos++;
			}
			data[pos] = 0;
			pos++;
			count++;
		}
		data[pos] = 0;
		*(int*)((byte*)a + 96) = pos + 1;
		*(int*)((byte*)a + 24) = count;
		StringSetBuildTables(a);
	}

	/// <summary>
	/// Empties the set; the buffer is kept.
	/// </summary>
	internal static void StringSetClear(DStringSet* a)
	{
		*(int*)((byte*)a + 24) = 0;
		StringPtrArrayClear((StringPtrArray*)((byte*)a + 28));
		sbyte* data = *(sbyte**)((byte*)a + 20);
		if (data != null && *(int*)((byte*)a + 92) > 1)
		{
			data[0] = 0;
			data[1] = 0;
			*(int*)((byte*)a + 96) = 1;
		}
		else
		{
			*(int*)((byte*)a + 96) = 0;
		}
	}

	internal static void StringSetCopy(DStringSet* a, DStringSet* other)
	{
		if (a == other)
		{
			return;
		}
		sbyte* src = *(sbyte**)((byte*)other + 20);
		int used = *(int*)((byte*)other + 96);
		if (src == null || used <= 0)
		{
			StringSetClear(a);
			return;
		}
		StringSetExtend(a, used);
		memmove(*(sbyte**)((byte*)a + 20), src, (uint)used);
		*(int*)((byte*)a + 96) = used;
		*(int*)((byte*)a + 24) = *(int*)((byte*)other + 24);
		StringSetBuildTables(a);
	}

	/// <summary>
	/// Equal when both hold the same strings in the same order, compared byte for byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool StringSetIsEqual(DStringSet* a, DStringSet* other)
	{
		int count = *(int*)((byte*)a + 24);
		if (count != *(int*)((byte*)other + 24))
		{
			return false;
		}
		for (int i = 0; i < count; i++)
		{
			sbyte* s = StringSetItem(a, i);
			sbyte* t = StringSetItem(other, i);
			while (*s == *t && *s != 0)
			{
				s++;
				t++;
			}
			if (*s != *t)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Removes string i, moving the later ones down; an index outside the set changes nothing.
	/// </summary>
	internal static void StringSetRemove(DStringSet* a, int i)
	{
		sbyte* s = StringSetItem(a, i);
		if (s == null)
		{
			return;
		}
		sbyte* data = *(sbyte**)((byte*)a + 20);
		int used = *(int*)((byte*)a + 96);
		int len = sstrlen(s) + 1;
		int start = (int)(s - data);
		memmove(s, s + len, (uint)(used - start - len));
		*(int*)((byte*)a + 96) = used - len;
		*(int*)((byte*)a + 24) = *(int*)((byte*)a + 24) - 1;
		StringSetBuildTables(a);
	}

	/// <summary>
	/// Takes a new buffer of aLen bytes from the buffer's allocator, releasing the old one.
	/// </summary>
	internal static void CharBufferAllocate(CharBuffer* a, int aLen, [MarshalAs(UnmanagedType.U1)] bool shouldDelete)
	{
		duq((AllocByteBuffer*)a, CharAllocate((ByteBufferAllocator*)a, aLen), aLen, shouldDelete);
	}

	// ---- DStringMap (crawler layout): name and value pointer stores at +0 and +20, the pairs in
	// the DStringSet at +40 (name, value, name, ...), the pair count at +140 ----

	/// <summary>
	/// Rebuilds both pointer stores from the set; a trailing name without a value is left out.
	/// </summary>
	internal static void StringMapBuildTables(DStringMap* a)
	{
		DStringSet* pairs = (DStringSet*)((byte*)a + 40);
		int count = *(int*)((byte*)pairs + 24) / 2;
		for (int k = 0; k < 2; k++)
		{
			StringPtrStorage* store = (StringPtrStorage*)((byte*)a + k * 20);
			if (count > *(int*)store)
			{
				StringPtrStorageAdopt(store, count, (sbyte**)@new((uint)count * 4));
			}
			*(int*)((byte*)store + 4) = count;
		}
		*(int*)((byte*)a + 140) = count;
		for (int i = 0; i < count; i++)
		{
			*GetNarrowVectorSlot((NarrowPairStore*)a, i) = StringSetItem(pairs, i * 2);
			*GetNarrowVectorSlot((NarrowPairStore*)((byte*)a + 20), i) = StringSetItem(pairs, i * 2 + 1);
		}
	}

	// ---- DWStringSet (crawler layout): a WCharBuffer at +0, a WStringPtrArray with a pointer to
	// each string at +20, the cached data pointer +84, string count +88, cached capacity +92 and
	// the chars in use +96, in the same block form as DStringSet ----

	internal static char* WStringSetItem(DWStringSet* a, int i)
	{
		if (i < 0 || i >= *(int*)((byte*)a + 88))
		{
			return null;
		}
		return *WStringPtrArrayGetItem((WStringPtrArray*)((byte*)a + 20), i);
	}

	internal static void WStringSetBuildTables(DWStringSet* a)
	{
		WStringPtrArray* table = (WStringPtrArray*)((byte*)a + 20);
		int count = *(int*)((byte*)a + 88);
		WStringPtrArrayReserve(table, count);
		*(int*)((byte*)table + 4) = count;
		char* p = *(char**)((byte*)a + 84);
		for (int i = 0; i < count; i++)
		{
			*(*(char***)((byte*)table + 8) + i) = p;
			p += swcslen(p) + 1;
		}
	}

	/// <summary>
	/// Appends len chars of s as a new string (negative: up to the terminator; null: empty).
	/// </summary>
	internal static void WStringSetAdd(DWStringSet* a, char* s, int len)
	{
		if (s == null)
		{
			len = 0;
		}
		else if (len < 0)
		{
			len = swcslen(s);
		}
		int used = *(int*)((byte*)a + 96);
		int pos = used > 0 ? used - 1 : 0;
		int newUsed = pos + len + 2;
		char* data = *(char**)((byte*)a + 84);
		int offset = -1;
		if (s != null && data != null && s >= data && s < data + *(int*)((byte*)a + 92))
		{
			offset = (int)(s - data);
		}
		WStringSetExtend(a, newUsed);
		data = *(char**)((byte*)a + 84);
		if (offset >= 0)
		{
			s = data + offset;
		}
		if (len > 0)
		{
			memmove(data + pos, s, (uint)(len * 2));
		}
		data[pos + len] = '\0';
		data[pos + len + 1] = '\0';
		*(int*)((byte*)a + 96) = newUsed;
		int count = *(int*)((byte*)a + 88) + 1;
		*(int*)((byte*)a + 88) = count;
		WStringPtrArray* table = (WStringPtrArray*)((byte*)a + 20);
		WStringPtrArrayReserve(table, count);
		*(int*)((byte*)table + 4) = count;
		*(*(char***)((byte*)table + 8) + count - 1) = data + pos;
	}

	/// <summary>
	/// Adds a narrow string, converted from the ANSI code page.
	/// </summary>
	internal static void WStringSetAddAnsi(DWStringSet* a, sbyte* s)
	{
		if (s == null || *s == 0)
		{
			WStringSetAdd(a, null, 0);
			return;
		}
		int len = MultiByteToWideChar(0u, 0u, s, -1, null, 0);
		char* wide = (char*)@new((uint)len * 2);
		try
		{
			MultiByteToWideChar(0u, 0u, s, -1, wide, len);
			WStringSetAdd(a, wide, len - 1);
		}
		finally
		{
			delete(wide);
		}
	}

	internal static void WStringSetClear(DWStringSet* a)
	{
		*(int*)((byte*)a + 88) = 0;
		WStringPtrArrayClear((WStringPtrArray*)((byte*)a + 20));
		char* data = *(char**)((byte*)a + 84);
		if (data != null && *(int*)((byte*)a + 92) > 1)
		{
			data[0] = '\0';
			data[1] = '\0';
			*(int*)((byte*)a + 96) = 1;
		}
		else
		{
			*(int*)((byte*)a + 96) = 0;
		}
	}

	internal static void WStringSetCopy(DWStringSet* a, DWStringSet* other)
	{
		if (a == other)
		{
			return;
		}
		char* src = *(char**)((byte*)other + 84);
		int used = *(int*)((byte*)other + 96);
		if (src == null || used <= 0)
		{
			WStringSetClear(a);
			return;
		}
		WStringSetExtend(a, used);
		memmove(*(char**)((byte*)a + 84), src, (uint)(used * 2));
		*(int*)((byte*)a + 96) = used;
		*(int*)((byte*)a + 88) = *(int*)((byte*)other + 88);
		WStringSetBuildTables(a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool WStringSetIsEqual(DWStringSet* a, DWStringSet* other)
	{
		int count = *(int*)((byte*)a + 88);
		if (count != *(int*)((byte*)other + 88))
		{
			return false;
		}
		for (int i = 0; i < count; i++)
		{
			char* s = WStringSetItem(a, i);
			char* t = WStringSetItem(other, i);
			while (*s == *t && *s != 0)
			{
				s++;
				t++;
			}
			if (*s != *t)
			{
				return false;
			}
		}
		return true;
	}

	// ---- Buffers ----

	/// <summary>
	/// aSize UTF-16 units from the heap; null for a size of zero or less.
	/// </summary>
	internal static char* WCharAllocate(WCharAllocator* a, int aSize)
	{
		if (aSize <= 0)
		{
			return null;
		}
		return (char*)@new((uint)aSize * 2);
	}

	internal static void WCharBufferAllocate(WCharBuffer* a, int aLen, [MarshalAs(UnmanagedType.U1)] bool shouldDelete)
	{
		WCharBufferAdopt(a, WCharAllocate((WCharAllocator*)a, aLen), aLen, shouldDelete);
	}

	/// <summary>
	/// Frees the data when the buffer owns it (flag at +16), then forgets it.
	/// </summary>
	internal static void WCharBufferRelease(WCharBuffer* a)
	{
		char* data = *(char**)((byte*)a + 12);
		if (data != null && *((byte*)a + 16) != 0)
		{
			delete(data);
		}
		*(int*)((byte*)a + 12) = 0;
		*(int*)((byte*)a + 8) = 0;
		*((byte*)a + 16) = 0;
	}

	// ---- Pointer arrays (capacity +0, count +4, data +8, fallback +12, owns flag +17) ----

	internal static sbyte** StringPtrAllocate(StringPtrAllocator* a, int aSize)
	{
		if (aSize <= 0)
		{
			return null;
		}
		return (sbyte**)@new((uint)aSize * 4);
	}

	internal static char** WStringPtrAllocate(WStringPtrAllocator* a, int aSize)
	{
		if (aSize <= 0)
		{
			return null;
		}
		return (char**)@new((uint)aSize * 4);
	}

	/// <summary>
	/// True when the capacity already holds newSize entries; otherwise the caller grows the array.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool StringPtrArrayTryReserve(StringPtrArray* a, int newSize)
	{
		return newSize <= *(int*)a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool WStringPtrArrayTryReserve(WStringPtrArray* a, int newSize)
	{
		return newSize <= *(int*)a;
	}

	/// <summary>
	/// Moves the entries to a new block of at least newSize (GrowSize policy); new slots are null.
	/// </summary>
	internal static void StringPtrArrayGrow(StringPtrArray* a, int newSize)
	{
		int capacity = GrowSize(*(int*)a, newSize);
		sbyte** block = StringPtrArrayAllocate(a, capacity);
		int count = *(int*)((byte*)a + 4);
		sbyte** old = *(sbyte***)((byte*)a + 8);
		for (int i = 0; i < capacity; i++)
		{
			block[i] = (i < count && old != null) ? old[i] : null;
		}
		StringPtrArrayAdopt(a, capacity, block, true);
	}

	internal static void WStringPtrArrayGrow(WStringPtrArray* a, int newSize)
	{
		int capacity = GrowSize(*(int*)a, newSize);
		char** block = WStringPtrArrayAllocate(a, capacity);
		int count = *(int*)((byte*)a + 4);
		char** old = *(char***)((byte*)a + 8);
		for (int i = 0; i < capacity; i++)
		{
			block[i] = (i < count && old != null) ? old[i] : null;
		}
		WStringPtrArrayAdopt(a, capacity, block, true);
	}

	/// <summary>
	/// Frees the entries' block when the array owns it (flag at +17), then forgets it.
	/// </summary>
	internal static void StringPtrArrayRelease(StringPtrArray* a)
	{
		void* data = *(void**)((byte*)a + 8);
		if (data != null && *((byte*)a + 17) != 0)
		{
			delete(data);
		}
		*(int*)((byte*)a + 8) = 0;
	}

	internal static void WStringPtrArrayRelease(WStringPtrArray* a)
	{
		void* data = *(void**)((byte*)a + 8);
		if (data != null && *((byte*)a + 17) != 0)
		{
			delete(data);
		}
		*(int*)((byte*)a + 8) = 0;
	}

	/// <summary>
	/// Sets the count, reserving room first; slots added at the end are null.
	/// </summary>
	internal static void StringPtrArraySetCount(StringPtrArray* a, int newCount)
	{
		StringPtrArrayReserve(a, newCount);
		sbyte** data = *(sbyte***)((byte*)a + 8);
		for (int i = *(int*)((byte*)a + 4); i < newCount; i++)
		{
			data[i] = null;
		}
		*(int*)((byte*)a + 4) = newCount;
	}

	/// <summary>
	/// A negative index is a caller error: it is raised as IndexOutOfRangeException.
	/// </summary>
	internal static void StringPtrArrayBadIndex(StringPtrArray* a, int i)
	{
		throw new IndexOutOfRangeException();
	}

	// ---- Text tests ----

	/// <summary>
	/// True for a URL of the form scheme://..., the scheme being a letter followed by letters,
	/// digits, '+', '-' or '.'; such names take '/' as their separator.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsWebType(sbyte* s)
	{
		if (s == null || !Ascii_IsAlpha(*s))
		{
			return false;
		}
		s++;
		while (Ascii_IsAlpha(*s) || Ascii_IsDigit(*s) || *s == '+' || *s == '-' || *s == '.')
		{
			s++;
		}
		return s[0] == ':' && s[1] == '/' && s[2] == '/';
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsWebType(char* s)
	{
		if (s == null || !Ascii_IsAlpha(*s))
		{
			return false;
		}
		s++;
		while (Ascii_IsAlpha(*s) || Ascii_IsDigit(*s) || *s == '+' || *s == '-' || *s == '.')
		{
			s++;
		}
		return s[0] == ':' && s[1] == '/' && s[2] == '/';
	}

	/// <summary>
	/// The last character of the string, or 0 when it is empty.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U2)]
	internal static char WStringLastChar(DWString* a)
	{
		int len = *(int*)((byte*)a + 24);
		if (len <= 0)
		{
			return '\0';
		}
		return (*(char**)((byte*)a + 20))[len - 1];
	}

	// ---- Segmented string array (StringSegArray, the HashNodeSegArray layout: slots through
	// HashNodeSegArraySlot) ----

	/// <summary>
	/// Frees the strings in slots first to last and clears those slots.
	/// </summary>
	internal static void StringArrayFreeRange(StringSegArray* a, int first, int last)
	{
		for (int i = first; i <= last; i++)
		{
			sbyte** slot = (sbyte**)HashNodeSegArraySlot((HashNodeSegArray*)a, i);
			if (slot != (sbyte**)((byte*)a + 124) && *slot != null)
			{
				delete(*slot);
				*slot = null;
			}
		}
	}

	// ---- Pointer array ml ----

	internal static void evm(ml* a, int i)
	{
		throw new IndexOutOfRangeException();
	}

	// ---- int array (IntArray) and uint buffer (lv) ----

	/// <summary>
	/// Makes a hold a copy of other's items.
	/// </summary>
	internal static void exz(IntArray* a, IntArray* other)
	{
		int count = *(int*)((byte*)other + 4);
		int* block = null;
		if (count > 0)
		{
			block = (int*)@new((uint)count * 4);
			memmove(block, *(void**)((byte*)other + 8), (uint)count * 4);
		}
		IntArrayReplaceBuffer(a, count, block);
		*(int*)((byte*)a + 4) = count;
	}

	/// <summary>
	/// Sets up an empty array with room for aSize items.
	/// </summary>
	internal static void faf(IntArray* a, int aSize)
	{
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 12) = 0;
		*(int*)((byte*)a + 8) = aSize > 0 ? (int)@new((uint)aSize * 4) : 0;
		*(int*)a = aSize > 0 ? aSize : 0;
	}

	/// <summary>
	/// Frees the data when the buffer owns it (flag at +16), then forgets it.
	/// </summary>
	internal static void eoh(lv* a)
	{
		void* data = *(void**)((byte*)a + 12);
		if (data != null && *((byte*)a + 16) != 0)
		{
			delete(data);
		}
		*(int*)((byte*)a + 12) = 0;
		*(int*)((byte*)a + 8) = 0;
		*((byte*)a + 16) = 0;
	}

	/// <summary>
	/// Grows the buffer to at least newSize values (GrowSize policy), keeping the first dataCount.
	/// </summary>
	internal static void ewr(lv* a, int newSize, int dataCount)
	{
		int size = *(int*)((byte*)a + 8);
		if (size >= newSize)
		{
			return;
		}
		size = GrowSize(size, newSize);
		uint* block = (uint*)@new((uint)size * 4);
		uint* old = *(uint**)((byte*)a + 12);
		if (old != null && dataCount > 0)
		{
			memmove(block, old, (uint)(dataCount <= size ? dataCount : size) * 4);
		}
		eoh(a);
		*(uint**)((byte*)a + 12) = block;
		*(int*)((byte*)a + 8) = size;
		*((byte*)a + 16) = 1;
	}

	/// <summary>
	/// After the buffer at +12 changed: the text pointer +0 and the capacity +8 (one slot is kept for
	/// the terminator) follow it.
	/// </summary>
	internal static void exm(lw* a)
	{
		*(int*)a = *(int*)((byte*)a + 24);
		*(int*)((byte*)a + 8) = *(int*)((byte*)a + 20) - 1;
	}

	/// <summary>
	/// Replaces the text with the code points of len bytes of UTF-8. A malformed or cut-off
	/// sequence gives invalidChar for its first byte (nothing when invalidChar is 0).
	/// </summary>
	internal static void ewu(Char32String* a, sbyte* s, int len, uint invalidChar)
	{
		lw* buffer = (lw*)a;
		StringBufReserve(buffer, len);
		uint* dest = *(uint**)buffer;
		int n = 0;
		int i = 0;
		while (i < len)
		{
			byte lead = (byte)s[i];
			uint offset;
			int trailing = Utf8TrailingByteCount(lead, &offset);
			bool valid = !(lead >= 128 && trailing == 0) && i + trailing < len;
			uint ch = lead;
			for (int k = 1; valid && k <= trailing; k++)
			{
				byte next = (byte)s[i + k];
				if ((next & 0xC0) != 0x80)
				{
					valid = false;
				}
				ch = (ch << 6) + next;
			}
			if (valid)
			{
				dest[n++] = ch - offset;
				i += trailing + 1;
			}
			else
			{
				if (invalidChar != 0)
				{
					dest[n++] = invalidChar;
				}
				i++;
			}
		}
		dest[n] = 0;
		*(int*)((byte*)buffer + 4) = n;
	}

	// ---- Arena allocator ----

	/// <summary>
	/// len bytes from the arena starting at a multiple of alignment (a power of two).
	/// </summary>
	internal static sbyte* exr(Arenas.CMemAllocatorMT* a, int len, int alignment)
	{
		sbyte* block = eps(a, len + alignment - 1);
		if (block == null)
		{
			return null;
		}
		return block + ((alignment - ((int)block & (alignment - 1))) & (alignment - 1));
	}

	/// <summary>
	/// A new, empty block table.
	/// </summary>
	internal static MemAllocator.CAllocatedBlockTable* ezf(Arenas.CMemAllocatorMT* a)
	{
		return (MemAllocator.CAllocatedBlockTable*)epq((MemAllocator.CAllocatedBlockTable*)@new(140u));
	}

	// ---- DStringBuilder: a DStringTable at +0 keeps the written 1000-byte pieces, the DString at
	// +184 the text not yet written ----

	/// <summary>
	/// Writes 1000 bytes of s as the next piece: a copy in the table's arena (zero-terminated),
	/// appended to its string array at +56. False when the arena has no room.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool exu(DStringBuilder* a, sbyte* s)
	{
		sbyte* piece = eps((Arenas.CMemAllocatorMT*)a, 1001);
		if (piece == null)
		{
			return false;
		}
		memmove(piece, s, 1000u);
		piece[1000] = 0;
		StringArrayAppend((StringSegArray*)((byte*)a + 56), &piece);
		return true;
	}

	// ---- CXmlMaker: its DStringBuilder at +44, the name buffer at +332 ----

	/// <summary>
	/// Writes value as element text: '&amp;', '&lt;' and '&gt;' become entity references.
	/// </summary>
	internal static void eur(CXmlMaker* a, sbyte* value)
	{
		DStringBuilder* builder = (DStringBuilder*)((byte*)a + 44);
		if (value == null)
		{
			return;
		}
		for (sbyte* p = value; *p != 0; p++)
		{
			switch (*p)
			{
			case (sbyte)'&':
				BuilderAppend(builder, (sbyte)'&');
				BuilderAppend(builder, (sbyte)'a');
				BuilderAppend(builder, (sbyte)'m');
				BuilderAppend(builder, (sbyte)'p');
				BuilderAppend(builder, (sbyte)';');
				break;
			case (sbyte)'<':
				BuilderAppend(builder, (sbyte)'&');
				BuilderAppend(builder, (sbyte)'l');
				BuilderAppend(builder, (sbyte)'t');
				BuilderAppend(builder, (sbyte)';');
				break;
			case (sbyte)'>':
				BuilderAppend(builder, (sbyte)'&');
				BuilderAppend(builder, (sbyte)'g');
				BuilderAppend(builder, (sbyte)'t');
				BuilderAppend(builder, (sbyte)';');
				break;
			default:
				BuilderAppend(builder, *p);
				break;
			}
		}
	}

	/// <summary>
	/// Writes the end tag for fieldName, converted to an XML name as eun does for the start tag.
	/// </summary>
	internal static void euo(CXmlMaker* a, sbyte* fieldName)
	{
		DStringBuilder* builder = (DStringBuilder*)((byte*)a + 44);
		BuilderAppend(builder, (sbyte)'<');
		BuilderAppend(builder, (sbyte)'/');
		BuilderAppend(builder, eum(a, fieldName));
		BuilderAppend(builder, (sbyte)'>');
	}

	// ---- DString (crawler layout: length +24, capacity +28, text +32) ----

	/// <summary>
	/// Cuts the string to newLen characters; a longer or negative newLen changes nothing.
	/// </summary>
	internal static void fbl(DString* a, int newLen)
	{
		if (newLen >= 0 && newLen < a->fLen)
		{
			a->fLen = newLen;
			a->fStr[newLen] = 0;
		}
	}

	/// <summary>
	/// Inserts s before position pos (clamped to the string).
	/// </summary>
	internal static void fcb(DString* a, sbyte* s, int pos)
	{
		if (s == null || *s == 0)
		{
			return;
		}
		int len = sstrlen(s);
		int oldLen = a->fLen;
		if (pos < 0)
		{
			pos = 0;
		}
		if (pos > oldLen)
		{
			pos = oldLen;
		}
		if (!DStringReserve(a, oldLen + len))
		{
			return;
		}
		memmove(a->fStr + pos + len, a->fStr + pos, (uint)(oldLen - pos));
		memmove(a->fStr + pos, s, (uint)len);
		a->fLen = oldLen + len;
		a->fStr[a->fLen] = 0;
	}

	/// <summary>
	/// Removes count characters from position start, clamped to the string.
	/// </summary>
	internal static void fcc(DString* a, int start, int count)
	{
		int len = a->fLen;
		if (start < 0 || start >= len || count <= 0)
		{
			return;
		}
		if (count > len - start)
		{
			count = len - start;
		}
		memmove(a->fStr + start, a->fStr + start + count, (uint)(len - start - count + 1));
		a->fLen = len - count;
	}

	/// <summary>
	/// Removes trailing spaces and tab to carriage return.
	/// </summary>
	internal static void fcd(DString* a)
	{
		int len = a->fLen;
		while (len > 0 && Ascii_IsSpace(a->fStr[len - 1]))
		{
			len--;
		}
		if (len != a->fLen)
		{
			a->fLen = len;
			a->fStr[len] = 0;
		}
	}

	/// <summary>
	/// Appends v in decimal, padded with leading zeros to at least width digits.
	/// </summary>
	internal static void fdc(DString* a, int v, int width)
	{
		sbyte* digits = stackalloc sbyte[12];
		uint magnitude = v < 0 ? (uint)(-(long)v) : (uint)v;
		int n = 0;
		do
		{
			digits[n++] = (sbyte)('0' + (int)(magnitude % 10));
			magnitude /= 10;
		}
		while (magnitude != 0);
		if (v < 0)
		{
			dtp(a, (sbyte)'-');
		}
		for (int i = n; i < width; i++)
		{
			dtp(a, (sbyte)'0');
		}
		while (n > 0)
		{
			dtp(a, digits[--n]);
		}
	}

	// ---- DWString (crawler layout: buffer +0, text +20, length +24, capacity +28) ----

	/// <summary>
	/// After the buffer changed: the text pointer and the capacity (one slot kept for the
	/// terminator) follow it, and the text is terminated at its length again.
	/// </summary>
	internal static void WStringSyncBuffer(DWString* a)
	{
		a->fStr = *(char**)((byte*)a + 12);
		a->fChars = *(int*)((byte*)a + 8) - 1;
		if (a->fStr != null)
		{
			a->fStr[a->fLen] = '\0';
		}
	}

	/// <summary>
	/// Inserts s before position pos (clamped to the string).
	/// </summary>
	internal static void fec(DWString* a, char* s, int pos)
	{
		if (s == null || *s == 0)
		{
			return;
		}
		int len = swcslen(s);
		int oldLen = a->fLen;
		if (pos < 0)
		{
			pos = 0;
		}
		if (pos > oldLen)
		{
			pos = oldLen;
		}
		Reserve(a, oldLen + len);
		memmove(a->fStr + pos + len, a->fStr + pos, (uint)(oldLen - pos) * 2);
		memmove(a->fStr + pos, s, (uint)len * 2);
		a->fLen = oldLen + len;
		a->fStr[a->fLen] = '\0';
	}

	/// <summary>
	/// Removes count characters from position start, clamped to the string.
	/// </summary>
	internal static void fed(DWString* a, int start, int count)
	{
		int len = a->fLen;
		if (start < 0 || start >= len || count <= 0)
		{
			return;
		}
		if (count > len - start)
		{
			count = len - start;
		}
		memmove(a->fStr + start, a->fStr + start + count, (uint)(len - start - count + 1) * 2);
		a->fLen = len - count;
	}

	/// <summary>
	/// Removes leading spaces and tab to carriage return.
	/// </summary>
	internal static void fee(DWString* a)
	{
		int count = 0;
		while (count < a->fLen && Ascii_IsSpace(a->fStr[count]))
		{
			count++;
		}
		fed(a, 0, count);
	}

	/// <summary>
	/// Removes trailing spaces and tab to carriage return.
	/// </summary>
	internal static void fef(DWString* a)
	{
		int len = a->fLen;
		while (len > 0 && Ascii_IsSpace(a->fStr[len - 1]))
		{
			len--;
		}
		if (len != a->fLen)
		{
			a->fLen = len;
			a->fStr[len] = '\0';
		}
	}

	/// <summary>
	/// Appends i in decimal.
	/// </summary>
	internal static DWString* ehm(DWString* self, int i)
	{
		char* digits = stackalloc char[12];
		uint magnitude = i < 0 ? (uint)(-(long)i) : (uint)i;
		int n = 11;
		digits[n] = '\0';
		do
		{
			digits[--n] = (char)('0' + (int)(magnitude % 10));
			magnitude /= 10;
		}
		while (magnitude != 0);
		if (i < 0)
		{
			digits[--n] = '-';
		}
		eno(self, digits + n);
		return self;
	}

	// ---- DFilename ----

	/// <summary>
	/// The name becomes tail (SetPathAndName then puts the path in front).
	/// </summary>
	internal static void fex(DFilename* a, DString* tail)
	{
		AssignFrom((DString*)a, tail);
	}

	/// <summary>
	/// Replaces the folder part of the name (up to its last backslash or slash) with path, adding a
	/// separator when path does not end in one: a slash when path uses only slashes, else a
	/// backslash.
	/// </summary>
	internal static void ffg(DFilename* a, DString* path)
	{
		DString* name = (DString*)a;
		if (name->fStr != null)
		{
			int last = -1;
			for (int i = 0; i < name->fLen; i++)
			{
				if (name->fStr[i] == '\\' || name->fStr[i] == '/')
				{
					last = i;
				}
			}
			fcc(name, 0, last + 1);
		}
		sbyte* folder = path->fStr;
		int folderLength = folder != null ? path->fLen : 0;
		if (folderLength == 0)
		{
			return;
		}
		sbyte end = folder[folderLength - 1];
		if (end != '\\' && end != '/')
		{
			sbyte* separator = stackalloc sbyte[2];
			separator[0] = (sbyte)((strchr(folder, '/') != null && strchr(folder, '\\') == null) ? '/' : '\\');
			separator[1] = 0;
			fcb(name, separator, 0);
		}
		fcb(name, folder, 0);
	}
}
