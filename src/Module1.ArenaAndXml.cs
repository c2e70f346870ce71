/*
 * Offset-based helpers over raw 32-bit layouts, where pointers are kept in int fields. They cover
 * array containers that hand back a built-in default slot for out-of-range indexes, copy routines
 * for item structs made of string fields, a bump allocator over memory blocks with an owning
 * holder for its block table, and XML reading and writing. Reader lookups work on a Selection
 * (first, last, inclusive) built by ety or etz. eud scans the name table at offset 260's sibling
 * (offset 76) for a case-insensitive match, and enq reads the slot with the same index from the
 * parallel value table at offset 260.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	/// <summary>
	/// When the flag at offset 84 is set, resets each slot from the index at offset 4 up to the
	/// bound at offset 0 by copying the two default strings at offsets 12 and 48 into it; when the
	/// two counters are equal nothing is touched.
	/// </summary>
	internal static void enh(lq* self)
	{
		if (*(int*)((nint)self + 84) != 0)
		{
			int index = *(int*)((nint)self + 4);
			if (index < *(int*)self)
			{
				CMacroTableItem* target;
				CMacroTableItem* defaultName = (CMacroTableItem*)((nint)self + 12);
				CMacroTableItem* defaultValue;
				defaultValue = (CMacroTableItem*)((nint)defaultName + 36);
				// Element stride is 72 bytes, with the second string at +36 to match the defaults'
				// spacing; e.g. index 3 starts 216 bytes into the buffer whose address is at
				// offset 8.
				int offset = index * 72;
				do
				{
					target = (CMacroTableItem*)(offset + *(int*)((nint)self + 8));
					AssignFrom((DString*)target, (DString*)defaultName);
					AssignFrom((DString*)((nint)target + 36), (DString*)defaultValue);
					index++;
					offset += 72;
				}
				while (index < *(int*)self);
			}
		}
	}

	/// <summary>
	/// Copies the string at +0 and the string set at +36, returning self so assignments can chain.
	/// </summary>
	internal static CUserThesaurusItem* enk(CUserThesaurusItem* self, CUserThesaurusItem* other)
	{
		AssignFrom((DString*)self, (DString*)other);
		StringSetAssign((DStringSet*)((nint)self + 36), (DStringSet*)((nint)other + 36));
		return self;
	}

	/// <summary>
	/// Copies the strings at +4 and +40 and the set at +76, then the leading int, and returns self.
	/// </summary>
	internal static CSplitRulesTableItem* enl(CSplitRulesTableItem* self, CSplitRulesTableItem* other)
	{
		AssignFrom((DString*)((nint)self + 4), (DString*)((nint)other + 4));
		AssignFrom((DString*)((nint)self + 40), (DString*)((nint)other + 40));
		StringSetAssign((DStringSet*)((nint)self + 76), (DStringSet*)((nint)other + 76));
		*(int*)self = *(int*)other;
		return self;
	}

	/// <summary>
	/// Copies the wide text whose pointer sits at offset 20 into dest, counting 16-bit units up to
	/// the terminator; a null or empty buffer passes length 0.
	/// </summary>
	internal static void enm(DWString* self, DString* dest)
	{
		char* text = (char*)(*(int*)((nint)self + 20));
		int len;
		if (text != null)
		{
			char* ptr = text;
			if (*(short*)text != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			// The byte distance halved is the character count; e.g. "abc" leaves ptr 6 bytes past
			// text, so len is 3.
			len = (int)((nint)ptr - (nint)text) >> 1;
		}
		else
		{
			len = 0;
		}
		DStringAssignWide(dest, text, len);
	}

	/// <summary>
	/// When fCheckIfUnique is nonzero, rejects the entry with -1 if its name (text at +20) or its
	/// path (text at +52) is already present; either match alone blocks it. Otherwise appends
	/// through enn and returns 0.
	/// </summary>
	internal static int elb(CIndexLibrary* self, IndexLibraryEntry* e, int fCheckIfUnique)
	{
		if (fCheckIfUnique != 0)
		{
			char* name = (char*)(*(int*)((nint)e + 20));
			char* path = (char*)(*(int*)((nint)e + 52));
			if (FindIndexByName(self, name) != -1 || FindIndexByPath(self, path) != -1)
			{
				return -1;
			}
		}
		enn((ls*)self, e);
		return 0;
	}

	/// <summary>
	/// Does nothing for null or empty input; otherwise measures the wide string and passes it with
	/// its character count to fdu.
	/// </summary>
	internal static void eno(DWString* self, char* s)
	{
		if (s != null && *(ushort*)s != 0)
		{
			char* ptr = s;
			do
			{
				ptr++;
			}
			while (*(short*)ptr != 0);
			int size = (int)((nint)ptr - (nint)s) >> 1;
			fdu(self, s, size);
		}
	}

	/// <summary>
	/// Same as eno but returns self so calls can chain.
	/// </summary>
	internal static DWString* ehm(DWString* self, char* ws)
	{
		eno(self, ws);
		return self;
	}

	/// <summary>
	/// Looks up fieldName within subset and, when found, hands the narrow value to dyu for value
	/// and returns 0; returns -1 and leaves value unchanged when no field matches.
	/// </summary>
	internal static int enq(CXmlReader* self, CXmlReader.Selection* subset, sbyte* fieldName, DWString* value)
	{
		sbyte* text = enq(self, subset, fieldName);
		if (text != null)
		{
			dyu(value, text, -1);
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// Element count of the array, the same field IntArrayFree zeroes and etz uses as the bound for
	/// length lookups.
	/// </summary>
	internal static int enr(IntArray* self)
	{
		return *(int*)((nint)self + 4);
	}

	/// <summary>
	/// Item count of the set, which etz compares iItem against.
	/// </summary>
	internal static int ens(CXmlReader.FieldSet* self)
	{
		return *(int*)((nint)self + 4);
	}

	internal static void ent(CXmlReader* self, sbyte* s)
	{
		DStringAssignText((DString*)((nint)self + 444), s);
	}

	/// <summary>
	/// Nonzero when the selection is empty, i.e. its first index exceeds its last; ety on a reader
	/// with no fields gives 0..-1, so this reports 1.
	/// </summary>
	internal static int enu(CXmlReader.Selection* self)
	{
		return (*(int*)self > *(int*)((nint)self + 4)) ? 1 : 0;
	}

	/// <summary>
	/// Same test as enu: 1 only when first is greater than last.
	/// </summary>
	internal static int enw(CXmlReader.Selection* self)
	{
		return (*(int*)self > *(int*)((nint)self + 4)) ? 1 : 0;
	}

	/// <summary>
	/// Frees the buffer and clears its pointer but leaves the size fields at 0 and 4 as they were.
	/// </summary>
	internal static void enx(IntArray* self)
	{
		uint data = (uint)(*(int*)((nint)self + 8));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((nint)self + 8) = 0;
		}
	}

	/// <summary>
	/// Like enx, but also zeroes the fields at 0 and 4 so the array reads as empty afterwards.
	/// </summary>
	internal static void IntArrayFree(IntArray* self)
	{
		uint data = (uint)(*(int*)((nint)self + 8));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((nint)self + 8) = 0;
		}
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
	}

	/// <summary>
	/// Sets the count at offset 4 to 0 and, when the flag at 172 is set, overwrites every 160-byte
	/// entry up to the bound at offset 0 with the default entry at offset 12 through esq.
	/// </summary>
	internal static void eob(ls* self)
	{
		*(int*)((nint)self + 4) = 0;
		if (*(int*)((nint)self + 172) != 0)
		{
			int index = 0;
			if (0 < *(int*)self)
			{
				ls* defaultEntry = (ls*)((nint)self + 12);
				ls* data = (ls*)((nint)self + 8);
				int offset = 0;
				do
				{
					esq((IndexLibraryEntry*)(*(int*)data + offset), (IndexLibraryEntry*)defaultEntry);
					index++;
					offset += 160;
				}
				while (index < *(int*)self);
			}
		}
	}

	internal static void eoc(ls* self)
	{
		eob(self);
	}

	internal static int eon(ly* self)
	{
		return *(int*)((nint)self + 4);
	}

	/// <summary>
	/// Takes storage for aSize pointers from the allocator embedded at offset 56.
	/// </summary>
	internal static sbyte*** eop(ly* self, int aSize)
	{
		return (sbyte***)StringPtrAllocate((StringPtrAllocator*)((nint)self + 56), aSize);
	}

	/// <summary>
	/// Releases the current array first, then adopts tempNewArray with aSize and records
	/// aShouldDelete in the byte at 17.
	/// </summary>
	internal static void eos(ly* self, int aSize, sbyte*** tempNewArray, [MarshalAs(UnmanagedType.U1)] bool aShouldDelete)
	{
		StringPtrArrayRelease((StringPtrArray*)self);
		*(int*)((nint)self + 8) = (int)tempNewArray;
		*(int*)self = aSize;
		*(bool*)((nint)self + 17) = aShouldDelete;
	}

	/// <summary>
	/// Tries to reserve in place and grows only when that fails.
	/// </summary>
	internal static void eov(ly* self, int newSize)
	{
		if (!StringPtrArrayTryReserve((StringPtrArray*)self, newSize))
		{
			StringPtrArrayGrow((StringPtrArray*)self, newSize);
		}
	}

	internal static void eoz(lz* self, sbyte** pData, int aCount)
	{
	}

	/// <summary>
	/// Clears the count but keeps the buffer and its size.
	/// </summary>
	internal static void epb(ly* self)
	{
		*(int*)((nint)self + 4) = 0;
	}

	/// <summary>
	/// Zeroes the fields at 124 and 132; eqk reads the one at 132.
	/// </summary>
	internal static void epf(MemAllocator.CAllocatedBlockTable* self)
	{
		*(int*)((nint)self + 124) = 0;
		*(int*)((nint)self + 132) = 0;
	}

	/// <summary>
	/// Resets the allocator: clears the same two fields of the table referenced at offset 40,
	/// releases the held table at 48 through erc, then zeroes the counters, including the byte
	/// total at 12 that eps adds to.
	/// </summary>
	internal static void epg(Arenas.CMemAllocatorMT* self)
	{
		MemAllocator.CAllocatedBlockTable* table = (MemAllocator.CAllocatedBlockTable*)(*(int*)((nint)self + 40));
		*(int*)((nint)table + 124) = 0;
		*(int*)((nint)table + 132) = 0;
		erc((mc*)((nint)self + 48));
		*(int*)((nint)self + 20) = 0;
		*(int*)((nint)self + 24) = 0;
		*(int*)((nint)self + 28) = 0;
		*(int*)((nint)self + 32) = 0;
		*(int*)((nint)self + 12) = 0;
		*(sbyte*)((nint)self + 4) = 0;
	}

	/// <summary>
	/// Replaces the held table with p after releasing the old one through erc; the owned byte at +4
	/// is set exactly when p is non-null, so a later erc deletes it.
	/// </summary>
	internal static MemAllocator.CAllocatedBlockTable* epl(mc* self, MemAllocator.CAllocatedBlockTable* p)
	{
		erc((mc*)self);
		*(int*)self = (int)p;
		int hasValue;
		if ((int)((nint)p) == 0)
		{
			hasValue = 0;
		}
		else
		{
			hasValue = 1;
		}
		int owned = hasValue;
		*(sbyte*)((nint)self + 4) = (sbyte)owned;
		return p;
	}

	internal static void epo(md* self, sbyte** v)
	{
		*(int*)((nint)self + 16) = *(int*)v;
		*(int*)((nint)self + 20) = 1;
		*(int*)((nint)self + 8) = 0;
	}

	internal static void epp(me* self, int* v)
	{
		*(int*)((nint)self + 16) = *v;
		*(int*)((nint)self + 20) = 1;
		*(int*)((nint)self + 8) = 0;
	}

	/// <summary>
	/// Returns the held table, creating one on first use; an existing pointer is returned
	/// untouched.
	/// </summary>
	internal static MemAllocator.CAllocatedBlockTable* epr(mc* self)
	{
		if (*(int*)self == 0)
		{
			// Allocates 140 bytes and constructs them with epq; if construction throws, the
			// finally block deletes the raw memory before the exception propagates.
			MemAllocator.CAllocatedBlockTable* memory = (MemAllocator.CAllocatedBlockTable*)@new(140u);
			bool constructed = false;
			MemAllocator.CAllocatedBlockTable* table;
			try
			{
				if (memory != null)
				{
					table = (MemAllocator.CAllocatedBlockTable*)epq((MemAllocator.CAllocatedBlockTable*)memory);
				}
				else
				{
					table = null;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)memory, 140u);
				}
			}
			// Installs the new table the same way epl does: release any previous one, store the
			// pointer, and mark it owned when non-null.
			erc((mc*)self);
			*(int*)self = (int)table;
			int hasValue;
			if ((int)((nint)table) == 0)
			{
				hasValue = 0;
			}
			else
			{
				hasValue = 1;
			}
			int owned = hasValue;
			*(sbyte*)((nint)self + 4) = (sbyte)owned;
		}
		return (MemAllocator.CAllocatedBlockTable*)(*(int*)self);
	}

	/// <summary>
	/// Allocates size bytes through eqj from the table held at offset 48, creating that table first
	/// through epr. It adds size to the running total at offset 12 only when a block came back.
	/// </summary>
	internal static sbyte* eps(Arenas.CMemAllocatorMT* self, int size)
	{
		Arenas.CMemAllocatorMT* tableHolder = (Arenas.CMemAllocatorMT*)((nint)self + 48);
		epr((mc*)tableHolder);
		sbyte* block = eqj((MemAllocator.CAllocatedBlockTable*)(*(int*)tableHolder), size);
		if (block != null)
		{
			*(int*)((nint)self + 12) += size;
		}
		return block;
	}

	internal static sbyte** ept(md* self, int i)
	{
		return erj((md*)self, i);
	}

	/// <summary>
	/// True only for 0 &lt;= i &lt; count, where the count is the field at offset 8.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool epu(me* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 8))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		return (byte)inRange != 0;
	}

	/// <summary>
	/// Returns the slot for i when it is in range. Otherwise returns the spare int at offset 16 if
	/// the flag at 20 is set (epp sets both), else calls gdz and returns the start of the buffer.
	/// </summary>
	internal static int* epw(me* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 8))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		if ((byte)inRange != 0)
		{
			return (int*)(i * 4 + *(int*)((nint)self + 12));
		}
		if (*(int*)((nint)self + 20) != 0)
		{
			return (int*)((nint)self + 16);
		}
		gdz((os*)self, i);
		return (int*)(*(int*)((nint)self + 12));
	}

	internal static int* epx(me* self, int i)
	{
		return epw((me*)self, i);
	}

	/// <summary>
	/// Deletes the old buffer before adopting tempNewArray and aSize; the count at offset 8 is left
	/// as it was.
	/// </summary>
	internal static void eqa(me* self, int aSize, int* tempNewArray)
	{
		uint data = (uint)(*(int*)((nint)self + 12));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((nint)self + 12) = 0;
		}
		*(int*)((nint)self + 12) = (int)tempNewArray;
		*(int*)((nint)self + 4) = aSize;
	}

	/// <summary>
	/// Tries to reserve in place through gee and grows through geg only when that fails.
	/// </summary>
	internal static void eqd(me* self, int newSize)
	{
		if (!gee((os*)self, newSize))
		{
			geg((os*)self, newSize);
		}
	}

	/// <summary>
	/// Points at the last element, e.g. count 3 gives buffer + 8; with count 0 it returns the
	/// buffer start itself.
	/// </summary>
	internal static sbyte** eqi(md* self)
	{
		int count = *(int*)((nint)self + 8);
		if (count > 0)
		{
			return (sbyte**)(count * 4 + *(int*)((nint)self + 12) - 4);
		}
		return (sbyte**)(*(int*)((nint)self + 12));
	}

	internal static int eqk(MemAllocator.CAllocatedBlockTable* self)
	{
		return *(int*)((nint)self + 132);
	}

	/// <summary>
	/// Skips ct bytes of the block by advancing the cursor at 0 and shrinking the remaining size at
	/// 4; returns false and changes neither when ct exceeds what is left.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eqo(Arenas.CMemAllocatorMT.MemBlock* self, int ct)
	{
		int available = *(int*)((nint)self + 4);
		if (ct <= available)
		{
			*(int*)self += ct;
			*(int*)((nint)self + 4) = available - ct;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Bump allocation without alignment: returns the current cursor and moves it past bytes, or
	/// null when fewer than bytes remain. A request of zero returns the cursor without moving it.
	/// </summary>
	internal static sbyte* eqp(Arenas.CMemAllocatorMT.MemBlock* self, int bytes)
	{
		int available;
		int start = *(int*)self;
		sbyte* block = (sbyte*)start;
		available = *(int*)((nint)self + 4);
		if (bytes <= available)
		{
			*(int*)self = start + bytes;
			*(int*)((nint)self + 4) = available - bytes;
			return block;
		}
		return null;
	}

	/// <summary>
	/// Like eqp, but first aligns the cursor to 4 bytes and charges the padding to the block.
	/// </summary>
	internal static sbyte* eqq(Arenas.CMemAllocatorMT.MemBlock* self, int bytes)
	{
		uint padding;
		uint start = (uint)(*(int*)self);
		// Padding is the distance to the next multiple of 4; e.g. cursor 0x1002 gives padding 2,
		// so a 10-byte request consumes 12 and returns 0x1004.
		padding = start & 3;
		if (padding != 0)
		{
			padding = 4u - padding;
		}
		int needed = (int)padding + bytes;
		sbyte* block;
		int available = *(int*)((nint)self + 4);
		if (needed <= available)
		{
			*(int*)self = (int)start + needed;
			*(int*)((nint)self + 4) = available - needed;
			block = (sbyte*)start;
		}
		else
		{
			block = null;
		}
		sbyte* result = block;
		if (block != null)
		{
			result = block + (int)padding;
		}
		return result;
	}

	/// <summary>
	/// Both eqs and eqt simply forward to eps.
	/// </summary>
	internal static sbyte* eqs(Arenas.CMemAllocatorMT* self, int size)
	{
		return eps(self, size);
	}

	internal static sbyte* eqt(Arenas.CMemAllocatorMT* self, int size)
	{
		return eps(self, size);
	}

	internal static void eqx(me* self, int index)
	{
	}

	internal static void eqy(me* self)
	{
		uint data = (uint)(*(int*)((nint)self + 12));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((nint)self + 12) = 0;
		}
	}

	/// <summary>
	/// Releases the held table through erb only when the owned byte at +4 is set. In every case the
	/// pointer and the flag both end zeroed, so a table that is not owned is merely forgotten.
	/// </summary>
	internal static void erc(mc* self)
	{
		if (*(byte*)((nint)self + 4) != 0)
		{
			uint address = (uint)(*(int*)self);
			MemAllocator.CAllocatedBlockTable* table;
			if (address != 0)
			{
				table = (MemAllocator.CAllocatedBlockTable*)address;
				*(int*)self = 0;
				if (table != null)
				{
					erb((MemAllocator.CAllocatedBlockTable*)table, 1u);
				}
			}
		}
		*(int*)self = 0;
		*(sbyte*)((nint)self + 4) = 0;
	}

	internal static void erd(mc* self)
	{
		erc((mc*)self);
	}

	/// <summary>
	/// True when a table pointer is held, whether owned or not.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ere(mc* self)
	{
		int hasValue;
		if (*(int*)self == 0)
		{
			hasValue = 0;
		}
		else
		{
			hasValue = 1;
		}
		return (byte)hasValue != 0;
	}

	internal static void erf(Arenas.CMemAllocatorMT.MemBlock* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
	}

	/// <summary>
	/// Inverse of ere: true when no table is held.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool erg(mc* self)
	{
		return (byte)((*(int*)self == 0) ? 1 : 0) != 0;
	}

	internal static int erh(md* self)
	{
		return *(int*)((nint)self + 8);
	}

	/// <summary>
	/// True only for 0 &lt;= i &lt; count at offset 8.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eri(md* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 8))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		return (byte)inRange != 0;
	}

	/// <summary>
	/// Same fallback rules as epw, but for pointer elements: spare slot at 16 when the flag at 20
	/// is set, otherwise gdz and the buffer start.
	/// </summary>
	internal static sbyte** erj(md* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 8))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		if ((byte)inRange != 0)
		{
			return (sbyte**)(i * 4 + *(int*)((nint)self + 12));
		}
		if (*(int*)((nint)self + 20) != 0)
		{
			return (sbyte**)((nint)self + 16);
		}
		gdz((os*)self, i);
		return (sbyte**)(*(int*)((nint)self + 12));
	}

	internal static void erk(md* self, int index)
	{
	}

	internal static void erl(md* self)
	{
		uint data = (uint)(*(int*)((nint)self + 12));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((nint)self + 12) = 0;
		}
	}

	/// <summary>
	/// Deletes the old buffer before adopting tempNewArray and aSize; the count is untouched.
	/// </summary>
	internal static void erm(md* self, int aSize, sbyte** tempNewArray)
	{
		uint data = (uint)(*(int*)((nint)self + 12));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((nint)self + 12) = 0;
		}
		*(int*)((nint)self + 12) = (int)tempNewArray;
		*(int*)((nint)self + 4) = aSize;
	}

	internal static void erp(md* self, int newSize)
	{
		if (!gee((os*)self, newSize))
		{
			geg((os*)self, newSize);
		}
	}

	/// <summary>
	/// Clears the count only; the buffer stays allocated for reuse.
	/// </summary>
	internal static void erv(md* self)
	{
		*(int*)((nint)self + 8) = 0;
	}

	internal static void erw(me* self)
	{
		*(int*)((nint)self + 8) = 0;
	}

	/// <summary>
	/// Returns the held table without creating one, so unlike epr the result may be null.
	/// </summary>
	internal static MemAllocator.CAllocatedBlockTable* ery(mc* self)
	{
		return (MemAllocator.CAllocatedBlockTable*)(*(int*)self);
	}

	/// <summary>
	/// Zeroes the counters and passes each non-null table, the one referenced at 40 and the held
	/// one at 48, to erx. Unlike epg it keeps the held pointer and its ownership flag.
	/// </summary>
	internal static void erz(Arenas.CMemAllocatorMT* self)
	{
		*(int*)((nint)self + 12) = 0;
		*(int*)((nint)self + 16) = 0;
		*(sbyte*)((nint)self + 4) = 0;
		uint table = (uint)(*(int*)((nint)self + 40));
		int hasTable;
		if (table == 0)
		{
			hasTable = 0;
		}
		else
		{
			hasTable = 1;
		}
		if ((byte)hasTable != 0)
		{
			erx((MemAllocator.CAllocatedBlockTable*)table);
		}
		*(int*)((nint)self + 20) = 0;
		*(int*)((nint)self + 24) = 0;
		*(int*)((nint)self + 28) = 0;
		*(int*)((nint)self + 32) = 0;
		uint ownedTable = (uint)(*(int*)((nint)self + 48));
		uint isEmpty = ((ownedTable == 0) ? 1u : 0u);
		if ((isEmpty & 1u) == 0)
		{
			erx((MemAllocator.CAllocatedBlockTable*)ownedTable);
		}
	}

	internal static IndexLibraryEntry* esd(CIndexLibrary* self, int i)
	{
		return eso((ls*)self, i);
	}

	internal static void ese(CXmlMaker* self, sbyte* fn)
	{
		DStringAssignText((DString*)((nint)self + 372), fn);
	}

	/// <summary>
	/// Releases the entry buffer through esg with flag 3 and clears the pointer; the size fields
	/// are left as they were.
	/// </summary>
	internal static void esh(ls* self)
	{
		uint data = (uint)(*(int*)((nint)self + 8));
		if (data != 0)
		{
			esg((IndexLibraryEntry*)data, 3u);
			*(int*)((nint)self + 8) = 0;
		}
	}

	/// <summary>
	/// Releases the old entries through esh, then adopts tempNewArray and stores aSize at offset 0.
	/// </summary>
	internal static void esi(ls* self, int aSize, IndexLibraryEntry* tempNewArray)
	{
		esh((ls*)self);
		*(int*)((nint)self + 8) = (int)tempNewArray;
		*(int*)((nint)self + 0) = aSize;
	}

	/// <summary>
	/// Like eob, but starts at the count in offset 4 and does not reset it, so only slots past the
	/// count are refilled with the default entry.
	/// </summary>
	internal static void esj(ls* self)
	{
		if (*(int*)((nint)self + 172) != 0)
		{
			int index = *(int*)((nint)self + 4);
			if (index < *(int*)((nint)self + 0))
			{
				ls* defaultEntry = (ls*)((nint)self + 12);
				ls* data = (ls*)((nint)self + 8);
				int offset = index * 160;
				do
				{
					esq((IndexLibraryEntry*)(offset + *(int*)data), (IndexLibraryEntry*)defaultEntry);
					index++;
					offset += 160;
				}
				while (index < *(int*)((nint)self + 0));
			}
		}
	}

	/// <summary>
	/// Returns the 160-byte entry i when it is below the count at offset 4. Otherwise it returns
	/// the default entry at offset 12, the same entry eob and esj copy in.
	/// </summary>
	internal static IndexLibraryEntry* eso(ls* self, int i)
	{
		if (i >= 0 && i < *(int*)((nint)self + 4))
		{
			return (IndexLibraryEntry*)(i * 160 + *(int*)((nint)self + 8));
		}
		return (IndexLibraryEntry*)((nint)self + 12);
	}

	/// <summary>
	/// Same lookup as eso, but the fallback entry lies at offset 212 of the library.
	/// </summary>
	internal static IndexLibraryEntry* ikm(CIndexLibrary* self, int i)
	{
		if (i >= 0 && i < *(int*)((nint)self + 4))
		{
			return (IndexLibraryEntry*)(i * 160 + *(int*)((nint)self + 8));
		}
		return (IndexLibraryEntry*)((nint)self + 212);
	}

	internal static DWString* eki(DWString* self, DWString* other)
	{
		esp((DWString*)self, (DWString*)other);
		return self;
	}

	/// <summary>
	/// Copies the five 32-byte wide-string fields of an entry. Each DWString keeps its text pointer
	/// at +20 (see enm), which is why elb reads the name at +20 and the path at +52.
	/// </summary>
	internal static IndexLibraryEntry* esq(IndexLibraryEntry* self, IndexLibraryEntry* other)
	{
		esp((DWString*)self, (DWString*)other);
		esp((DWString*)((nint)self + 32), (DWString*)((nint)other + 32));
		esp((DWString*)((nint)self + 64), (DWString*)((nint)other + 64));
		esp((DWString*)((nint)self + 128), (DWString*)((nint)other + 128));
		esp((DWString*)((nint)self + 96), (DWString*)((nint)other + 96));
		return self;
	}

	internal static int esr(ls* self)
	{
		return *(int*)((nint)self + 4);
	}

	internal static int ess(CIndexLibrary* self)
	{
		return *(int*)((nint)self + 4);
	}

	internal unsafe static sbyte* strstr(sbyte* _String, sbyte* _SubString)
	{
		return FindNarrowSubstring(_String, _SubString);
	}

	internal static jg* egz(jg* self, sbyte* s)
	{
		DStringAssignText((DString*)self, s);
		return self;
	}

	internal static void StringSetTokenize(DStringSet* self, sbyte* s, sbyte* sepChars, sbyte quoteChar, int fAllowEmptyTokens)
	{
		StringSetAddTokens(self, s, sepChars, quoteChar, fAllowEmptyTokens);
	}

	/// <summary>
	/// Decodes bits 1 to 3 of the flags word at 452 into the bools at 456 to 458. The bool at 459
	/// is set only when neither bit 1 nor bit 2 is set; e.g. flags 8 yields false, false, true,
	/// true.
	/// </summary>
	internal static void eta(CTextFieldTableItem* self)
	{
		int flags = *(int*)((nint)self + 452);
		bool bit1 = ((flags >> 1) & 1) != 0;
		*(bool*)((nint)self + 456) = bit1;
		bool bit2 = ((flags >> 2) & 1) != 0;
		*(bool*)((nint)self + 457) = bit2;
		bool bit3 = ((flags >> 3) & 1) != 0;
		*(bool*)((nint)self + 458) = bit3;
		*(bool*)((nint)self + 459) = !bit1 && !bit2;
	}

	/// <summary>
	/// Integer form of the field lookup: parses the found text with XmlIntVal and returns 0, or
	/// returns -1 and leaves value untouched.
	/// </summary>
	internal static int enq(CXmlReader* self, CXmlReader.Selection* subset, sbyte* name, int* value)
	{
		sbyte* text = enq(self, subset, name);
		if (text != null)
		{
			*value = XmlIntVal(text);
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// Text starting with '0' then lowercase 'x' is parsed as hexadecimal by strtol and anything
	/// else as decimal by atoi; e.g. "0x1F" gives 31, while "0X1F" goes to atoi and gives 0.
	/// </summary>
	internal static int XmlIntVal(sbyte* s)
	{
		if (*s == 48 && *(sbyte*)((nint)s + 1) == 120)
		{
			return strtol((sbyte*)((nint)s + 2), null, 16);
		}
		return atoi(s);
	}

	/// <summary>
	/// Same behaviour as the integer overload of enq.
	/// </summary>
	internal static int iko(CXmlReader* self, CXmlReader.Selection* subset, sbyte* fieldName, int* value)
	{
		sbyte* text = enq(self, subset, fieldName);
		if (text != null)
		{
			*value = XmlIntVal(text);
			return 0;
		}
		return -1;
	}

	internal static int etc(StringSegArray* self)
	{
		return *(int*)((nint)self + 52);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool etd(StringSegArray* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 44))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		return (byte)inRange != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ete(ly* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 4))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		return (byte)inRange != 0;
	}

	/// <summary>
	/// Returns the slot for i when it is in range, else the default slot at offset 12.
	/// </summary>
	internal static sbyte*** etf(ly* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 4))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		if ((byte)inRange != 0)
		{
			return (sbyte***)(i * 4 + *(int*)((nint)self + 8));
		}
		return (sbyte***)((nint)self + 12);
	}

	/// <summary>
	/// Returns the string stored for i in the table's segmented node array, or null when i is
	/// negative or not below the count at 108.
	/// </summary>
	internal unsafe static sbyte* eth(DStringTable* self, int i)
	{
		if (i >= 0 && i < *(int*)((nint)self + 108))
		{
			return (sbyte*)(*(int*)HashNodeSegArraySlot((HashNodeSegArray*)((nint)self + 56), i));
		}
		return null;
	}

	internal static sbyte* eti(DStringTable* self, int i)
	{
		sbyte* result;
		if (i >= 0 && i < *(int*)((nint)self + 108))
		{
			result = (sbyte*)(*(int*)HashNodeSegArraySlot((HashNodeSegArray*)((nint)self + 56), i));
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Returns the value whose index matches the first name equal to fieldName within subset. Names
	/// and values are parallel tables, so one index serves both. The result is null when no name
	/// matches or the index is past the value table's count.
	/// </summary>
	internal static sbyte* enq(CXmlReader* self, CXmlReader.Selection* subset, sbyte* fieldName)
	{
		int index = eud((CXmlReader*)self, fieldName, (CXmlReader.Selection*)subset);
		if (index < 0)
		{
			return null;
		}
		DStringTable* values = (DStringTable*)((nint)self + 260);
		int value;
		if (index < *(int*)((nint)values + 108))
		{
			value = *(int*)HashNodeSegArraySlot((HashNodeSegArray*)((nint)values + 56), index);
		}
		else
		{
			value = 0;
		}
		return (sbyte*)value;
	}

	internal static void esc(CXmlMaker* self, sbyte* name, int value)
	{
		ikp(self, name, value);
	}

	/// <summary>
	/// On a tie it returns right.
	/// </summary>
	internal static int Min(int left, int right)
	{
		int result;
		if (left >= right)
		{
			result = right;
		}
		else
		{
			result = left;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 when pattern is a case-sensitive prefix of text, else 0; e.g. "ab" against "abc"
	/// gives 1 and against "a" gives 0. An empty pattern always gives 1.
	/// </summary>
	internal static int ets(sbyte* pattern, sbyte* text)
	{
		sbyte patternChar = *pattern;
		if (patternChar != 0)
		{
			int distance = (int)((nint)text - (nint)pattern);
			do
			{
				sbyte textChar = *(sbyte*)(distance + (nint)pattern);
				if (textChar == 0)
				{
					// patternChar is known to be nonzero here, so text ending first always yields
					// 0.
					return (*pattern != 0) ? 0 : 1;
				}
				if (patternChar != textChar)
				{
					return 0;
				}
				pattern++;
				patternChar = *pattern;
			}
			while (patternChar != 0);
		}
		return 1;
	}

	/// <summary>
	/// A selection spanning every field, from 0 to the count at offset 184 minus one.
	/// </summary>
	internal static CXmlReader.Selection* ety(CXmlReader* self, CXmlReader.Selection* selection)
	{
		*(int*)selection = 0;
		*(int*)((nint)selection + 4) = *(int*)((nint)self + 184) - 1;
		return selection;
	}

	/// <summary>
	/// Builds the selection for item iItem: the set's entry gives the first field index, and the
	/// length array at offset 56 gives how many fields follow. For example, first 10 with length 4
	/// yields 10..13. When iItem is not below the set count, the result stays at the empty 0..-1.
	/// </summary>
	internal static CXmlReader.Selection* etz(CXmlReader* self, CXmlReader.Selection* selection, CXmlReader.FieldSet* set, int iItem)
	{
		*(int*)selection = 0;
		*(int*)((nint)selection + 4) = -1;
		int count = *(int*)((nint)set + 4);
		if (count > iItem)
		{
			int* itemPtr;
			if (iItem >= 0 && iItem < count)
			{
				itemPtr = (int*)(iItem * 4 + *(int*)((nint)set + 8));
			}
			else
			{
				// A negative iItem passes the first test and lands here, reading the set's default
				// slot.
				itemPtr = (int*)((nint)set + 12);
			}
			int first = *itemPtr;
			*(int*)selection = first;
			IntArray* lengths = (IntArray*)((nint)self + 56);
			int* lengthPtr;
			if (first >= 0 && first < *(int*)((nint)lengths + 4))
			{
				lengthPtr = (int*)(first * 4 + *(int*)((nint)lengths + 8));
			}
			else
			{
				lengthPtr = (int*)((nint)lengths + 12);
			}
			*(int*)((nint)selection + 4) = first + *lengthPtr - 1;
		}
		return (CXmlReader.Selection*)selection;
	}

	/// <summary>
	/// For each index in the inclusive range where both name and value are non-blank, appends the
	/// name followed by its value. dest therefore alternates name and value, the pairing eus
	/// expects.
	/// </summary>
	internal static void eua(CXmlReader* self, CXmlReader.Selection* subset, DStringSet* dest)
	{
		int index = *(int*)subset;
		if (index <= *(int*)((nint)subset + 4))
		{
			DStringTable* names = (DStringTable*)((nint)self + 76);
			DStringTable* values = (DStringTable*)((nint)self + 260);
			do
			{
				sbyte* name;
				if (index >= 0 && index < *(int*)((nint)names + 108))
				{
					name = (sbyte*)(*(int*)HashNodeSegArraySlot((HashNodeSegArray*)((nint)names + 56), index));
				}
				else
				{
					name = null;
				}
				sbyte* value;
				if (index >= 0 && index < *(int*)((nint)values + 108))
				{
					value = (sbyte*)(*(int*)HashNodeSegArraySlot((HashNodeSegArray*)((nint)values + 56), index));
				}
				else
				{
					value = null;
				}
				if (!strIsBlank(name) && !strIsBlank(value))
				{
					StringSetAdd((DStringSet*)dest, name, -1);
					StringSetAdd((DStringSet*)dest, value, -1);
				}
				index++;
			}
			while (index <= *(int*)((nint)subset + 4));
		}
	}

	/// <summary>
	/// Collects every non-blank value whose name equals fieldName ignoring case, in index order, so
	/// a repeated field yields all its values.
	/// </summary>
	internal static void eub(CXmlReader* self, CXmlReader.Selection* subset, sbyte* fieldName, DStringSet* dest)
	{
		int index = *(int*)subset;
		if (index <= *(int*)((nint)subset + 4))
		{
			DStringTable* names = (DStringTable*)((nint)self + 76);
			DStringTable* values = (DStringTable*)((nint)self + 260);
			do
			{
				sbyte* name;
				if (index >= 0 && index < *(int*)((nint)names + 108))
				{
					name = (sbyte*)(*(int*)HashNodeSegArraySlot((HashNodeSegArray*)((nint)names + 56), index));
				}
				else
				{
					name = null;
				}
				sbyte* value;
				if (index >= 0 && index < *(int*)((nint)values + 108))
				{
					value = (sbyte*)(*(int*)HashNodeSegArraySlot((HashNodeSegArray*)((nint)values + 56), index));
				}
				else
				{
					value = null;
				}
				if (!strIsBlank(value) && _stricmp(fieldName, name) == 0)
				{
					StringSetAdd((DStringSet*)dest, value, -1);
				}
				index++;
			}
			while (index <= *(int*)((nint)subset + 4));
		}
	}

	/// <summary>
	/// Returns the first index in the inclusive range whose name equals fieldName ignoring case, or
	/// -1 when none matches or the range is empty.
	/// </summary>
	internal static int eud(CXmlReader* self, sbyte* fieldName, CXmlReader.Selection* subset)
	{
		int index = *(int*)subset;
		if (index <= *(int*)((nint)subset + 4))
		{
			DStringTable* names = (DStringTable*)((nint)self + 76);
			sbyte* name;
			do
			{
				if (index >= 0 && index < *(int*)((nint)names + 108))
				{
					name = (sbyte*)(*(int*)HashNodeSegArraySlot((HashNodeSegArray*)((nint)names + 56), index));
				}
				else
				{
					name = null;
				}
				if (_stricmp((sbyte*)fieldName, name) == 0)
				{
					return index;
				}
				index++;
			}
			while (index <= *(int*)((nint)subset + 4));
		}
		return -1;
	}

	internal static Char32String* euf(Char32String* self)
	{
		exp((lw*)self);
		return self;
	}

	/// <summary>
	/// Clears the builder at offset 44 and the tag counter at 368 that eun increments.
	/// </summary>
	internal static void euh(CXmlMaker* self)
	{
		exc((DStringBuilder*)((nint)self + 44));
		*(int*)((nint)self + 368) = 0;
	}

	/// <summary>
	/// Accepts whatever euk accepts plus ASCII digits, '-', '.', U+00B7, U+0300 to U+036F and
	/// U+203F to U+2040.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eul([MarshalAs(UnmanagedType.U2)] char ch)
	{
		if (euk(ch))
		{
			return true;
		}
		int isDigit;
		// The unsigned subtraction makes one range test: '5' gives 5, while a character below '0'
		// wraps to a huge value and fails.
		if ((uint)(ch - 48) > 9u)
		{
			isDigit = 0;
		}
		else
		{
			isDigit = 1;
		}
		if ((byte)isDigit != 0)
		{
			return true;
		}
		switch (ch)
		{
		case '-':
		case '.':
		case '·':
			return true;
		default:
			if (ch < 768 || ch > 879)
			{
				if (ch < 8255 || ch > 8256)
				{
					return false;
				}
				return true;
			}
			return true;
		}
	}

	/// <summary>
	/// Converts the name through eum, using the string at offset 332 as scratch storage.
	/// </summary>
	internal static sbyte* eum(CXmlMaker* self, sbyte* originalName)
	{
		return eum((sbyte*)originalName, (DString*)((nint)self + 332));
	}

	/// <summary>
	/// Writes an opening tag after calling eui: '&lt;' (60), the name converted by eum, then '&gt;'
	/// (62), flushing the builder after each bracket. It then increments the counter at 368, which
	/// euh resets.
	/// </summary>
	internal static void eun(CXmlMaker* self, sbyte* fieldName)
	{
		eui(self);
		DStringBuilder* builder = (DStringBuilder*)((nint)self + 44);
		DStringBuilder* result;
		dtp((DString*)((nint)builder + 184), 60);
		BuilderFlush(builder);
		sbyte* xmlName = eum(fieldName, (DString*)((nint)self + 332));
		result = BuilderAppend(builder, xmlName);
		dtp((DString*)((nint)result + 184), 62);
		BuilderFlush(result);
		*(int*)((nint)self + 368) = *(int*)((nint)self + 368) + 1;
		// When the text pointed to from offset 40 is blank, fieldName is also stored in the string
		// at offset 8.
		if (strIsBlank((sbyte*)(*(int*)((nint)self + 40))))
		{
			DStringAssignText((DString*)((nint)self + 8), (sbyte*)fieldName);
		}
	}

	/// <summary>
	/// Treats the set as name/value pairs and passes items 0 and 1, 2 and 3, and so on to
	/// XmlMakerAddField. With an odd count the last item is ignored, and fewer than two items write
	/// nothing.
	/// </summary>
	internal static void eus(CXmlMaker* self, DStringSet* fieldSet)
	{
		if (1 < StringSetItemCount(fieldSet))
		{
			int index = 1;
			do
			{
				XmlMakerAddField(self, StringSetItem(fieldSet, index - 1), StringSetItem(fieldSet, index));
				index += 2;
			}
			while (index < StringSetItemCount(fieldSet));
		}
	}

	/// <summary>
	/// Fixed table of 100 ints at offsets 4 to 400. Any i outside 0..99, checked as unsigned so
	/// negatives fail too, gets the spare slot at 404.
	/// </summary>
	internal static int* evc(mj* self, int i)
	{
		int inRange;
		if ((uint)i > 99u)
		{
			inRange = 0;
		}
		else
		{
			inRange = 1;
		}
		if ((byte)inRange != 0)
		{
			return (int*)(i * 4 + (nint)self + 4);
		}
		return (int*)((nint)self + 404);
	}

	/// <summary>
	/// Fills all 100 table slots with *v; the spare slot at 404 is not touched.
	/// </summary>
	internal static void evd(mj* self, int* v)
	{
		uint remaining = 100u;
		mj* ptr = (mj*)((nint)self + 4);
		do
		{
			*(int*)ptr = *v;
			ptr = (mj*)((nint)ptr + 4);
			remaining--;
		}
		while (remaining > 0);
	}

	internal static int evf(mk* self)
	{
		return *(int*)((nint)self + 48);
	}

	internal static int* evg(mk* self, int i)
	{
		return evp((mk*)self, i);
	}

	/// <summary>
	/// Same unsigned 0..99 test as evc.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool evj(mj* self, int i)
	{
		int inRange;
		if ((uint)i > 99u)
		{
			inRange = 0;
		}
		else
		{
			inRange = 1;
		}
		return (byte)inRange != 0;
	}

	/// <summary>
	/// True only for 0 &lt;= i &lt; the count at offset 40.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool evk(mk* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 40))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		return (byte)inRange != 0;
	}

	/// <summary>
	/// True only for 0 &lt;= i &lt; the count at offset 8.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool evl(ml* self, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((nint)self + 8))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		return (byte)inRange != 0;
	}
}
