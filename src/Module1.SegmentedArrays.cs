using System;
using System.Runtime.InteropServices;

// Growth, element access and cleanup of the crawler's native arrays (Module1.Zip to
// Module1.ArraysAndAtlCom): the slot arrays of block pointers (os, pp, pm, ml: capacity +4,
// count +8, data +12, default +16, default flag +20; HashNodeBlockPtrArray: capacity +0, count +4,
// data +8, default +12, default flag +16, owns flag +17), the segmented arrays built on them (oq,
// po, FilenameFilterSegArray, mk: first block +36, capacity +40, block size +44, count +48, block
// slots +52, block count +60; HashNodeSegArray: first block +40, capacity +44, block size +48,
// count +52, block slots +56, block count +60) and the vector deleting destructors of the
// blocks. Blocks of types with a destructor are allocated as new[] arrays: the item count in the 4
// bytes before the first item, so the vector deleting destructors can find it.
internal partial class Module1
{
	/// <summary>
	/// Grows a slot array with capacity +4, count +8 and data +12 to at least newSize slots (sizes
	/// as CalcReallocSize), copying the used slots and zeroing the rest. With noThrow a failed
	/// allocation returns false and changes nothing; otherwise it throws OutOfMemoryException.
	/// </summary>
	private unsafe static bool GrowSlotArray(byte* a, int newSize, bool noThrow)
	{
		int capacity = *(int*)(a + 4);
		if (newSize <= capacity)
		{
			return true;
		}
		int size = CalcReallocSize(capacity, newSize);
		int* data = (int*)(noThrow ? AllocateNoThrow((uint)size * 4u, null) : @new((uint)size * 4u));
		if (data == null)
		{
			return false;
		}
		int count = *(int*)(a + 8);
		int* old = *(int**)(a + 12);
		for (int i = 0; i < size; i++)
		{
			data[i] = (old != null && i < count) ? old[i] : 0;
		}
		if (old != null)
		{
			delete(old);
		}
		*(int**)(a + 12) = data;
		*(int*)(a + 4) = size;
		return true;
	}

	/// <summary>
	/// Sets the count of a slot array laid out as GrowSlotArray expects; new slots are null.
	/// </summary>
	private unsafe static void SetSlotCount(byte* a, int newCount)
	{
		GrowSlotArray(a, newCount, false);
		int* data = *(int**)(a + 12);
		for (int i = *(int*)(a + 8); i < newCount; i++)
		{
			data[i] = 0;
		}
		*(int*)(a + 8) = newCount;
	}

	/// <summary>
	/// Reports an index outside an array whose accessor has no default slot to fall back on.
	/// </summary>
	private static void ThrowBadArrayIndex(int i)
	{
		throw new IndexOutOfRangeException("native array index " + i + " is out of range");
	}

	internal unsafe static void gdz(os* a, int i)
	{
		ThrowBadArrayIndex(i);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gee(os* a, int newSize)
	{
		return GrowSlotArray((byte*)a, newSize, true);
	}

	internal unsafe static void geg(os* a, int newSize)
	{
		GrowSlotArray((byte*)a, newSize, false);
	}

	internal unsafe static void gef(os* a, int newCount)
	{
		SetSlotCount((byte*)a, newCount);
	}

	internal unsafe static void gnw(pp* a, int i)
	{
		ThrowBadArrayIndex(i);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gok(pp* a, int newSize)
	{
		return GrowSlotArray((byte*)a, newSize, true);
	}

	internal unsafe static void gom(pp* a, int newSize)
	{
		GrowSlotArray((byte*)a, newSize, false);
	}

	internal unsafe static void gol(pp* a, int newCount)
	{
		SetSlotCount((byte*)a, newCount);
	}

	internal unsafe static void hbe(pm* a, int i)
	{
		ThrowBadArrayIndex(i);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool haz(pm* a, int newSize)
	{
		return GrowSlotArray((byte*)a, newSize, true);
	}

	internal unsafe static void hbd(pm* a, int newSize)
	{
		GrowSlotArray((byte*)a, newSize, false);
	}

	internal unsafe static void hbb(pm* a, int newCount)
	{
		SetSlotCount((byte*)a, newCount);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hdb(ml* a, int newSize)
	{
		return GrowSlotArray((byte*)a, newSize, true);
	}

	internal unsafe static void hdc(ml* a, int newSize)
	{
		GrowSlotArray((byte*)a, newSize, false);
	}

	internal unsafe static void hde(ml* a, int newCount)
	{
		SetSlotCount((byte*)a, newCount);
	}

	/// <summary>
	/// Grows the segment pointer array of a HashNodeSegArray (capacity +0, count +4, data +8) to at
	/// least newSize. With noThrow a failed allocation returns false; otherwise it throws.
	/// </summary>
	private unsafe static bool GrowSegmentSlots(HashNodeBlockPtrArray* a, int newSize, bool noThrow)
	{
		int capacity = *(int*)a;
		if (newSize <= capacity)
		{
			return true;
		}
		int size = CalcReallocSize(capacity, newSize);
		CStringHashTable.HashNode*** data = noThrow
			? (CStringHashTable.HashNode***)AllocateNoThrow((uint)size * 4u, null)
			: HashNodePtrArrayAllocate(a, size);
		if (data == null)
		{
			return false;
		}
		int count = *(int*)((byte*)a + 4);
		CStringHashTable.HashNode*** old = *(CStringHashTable.HashNode****)((byte*)a + 8);
		for (int i = 0; i < size; i++)
		{
			data[i] = (old != null && i < count) ? old[i] : null;
		}
		HashNodePtrArraySetData(a, size, data, true);
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HashNodePtrArrayTryGrow(HashNodeBlockPtrArray* a, int newSize)
	{
		return GrowSegmentSlots(a, newSize, true);
	}

	internal unsafe static void HashNodePtrArrayGrow(HashNodeBlockPtrArray* a, int newSize)
	{
		GrowSegmentSlots(a, newSize, false);
	}

	internal unsafe static void HashNodePtrArraySetCount(HashNodeBlockPtrArray* a, int newCount)
	{
		GrowSegmentSlots(a, newCount, false);
		CStringHashTable.HashNode*** data = *(CStringHashTable.HashNode****)((byte*)a + 8);
		for (int i = *(int*)((byte*)a + 4); i < newCount; i++)
		{
			data[i] = null;
		}
		*(int*)((byte*)a + 4) = newCount;
	}

	internal unsafe static void HashNodePtrArrayIndexError(HashNodeBlockPtrArray* a, int i)
	{
		ThrowBadArrayIndex(i);
	}

	/// <summary>
	/// Allocates aSize segment pointers. The IAllocator the holder names has no interface in the
	/// code, so the memory comes from operator new, which HashNodePtrArrayFreeData gives back.
	/// </summary>
	internal unsafe static CStringHashTable.HashNode*** HashNodePtrAllocatorAlloc(HashNodeBlockPtrAllocator* allocator, int aSize)
	{
		return (CStringHashTable.HashNode***)@new((uint)aSize * 4u);
	}

	/// <summary>
	/// Frees the segment pointers when the array owns them (+17) and forgets them.
	/// </summary>
	internal unsafe static void HashNodePtrArrayFreeData(HashNodeBlockPtrArray* a)
	{
		void* data = *(void**)((byte*)a + 8);
		if (data != null && *((byte*)a + 17) != 0)
		{
			delete(data);
		}
		*(int*)((byte*)a + 8) = 0;
	}

	/// <summary>
	/// Allocates one block of itemCount zeroed items of itemSize bytes. A counted block is a new[]
	/// array: the count sits in the 4 bytes before the returned pointer.
	/// </summary>
	private unsafe static byte* AllocateBlock(int itemCount, int itemSize, bool counted, bool noThrow)
	{
		uint bytes = (uint)itemCount * (uint)itemSize + (counted ? 4u : 0u);
		byte* block = (byte*)(noThrow ? AllocateNoThrow(bytes, null) : @new(bytes));
		if (block == null)
		{
			return null;
		}
		for (uint i = 0; i < bytes; i++)
		{
			block[i] = 0;
		}
		if (counted)
		{
			*(int*)block = itemCount;
			block += 4;
		}
		return block;
	}

	/// <summary>
	/// Adds blocks of (block size) zeroed items to a segmented array laid out as oq, po,
	/// FilenameFilterSegArray and mk (first block +36, capacity +40, block size +44, block slots
	/// +52). With noThrow it stops and returns false at the first failed allocation; otherwise a
	/// failure throws.
	/// </summary>
	private unsafe static bool AddSegments(byte* a, int blocks, int itemSize, bool counted, bool noThrow)
	{
		int blockSize = *(int*)(a + 44);
		for (int n = 0; n < blocks; n++)
		{
			byte* block = AllocateBlock(blockSize, itemSize, counted, noThrow);
			if (block == null)
			{
				return false;
			}
			byte* slots = a + 52;
			int blockCount = *(int*)(slots + 8);
			if (!GrowSlotArray(slots, blockCount + 1, noThrow))
			{
				FreeBlock(block, counted);
				return false;
			}
			SetSlotCount(slots, blockCount + 1);
			(*(byte***)(slots + 12))[blockCount] = block;
			if (blockCount == 0)
			{
				*(byte**)(a + 36) = block;
			}
			*(int*)(a + 40) = *(int*)(a + 40) + blockSize;
		}
		return true;
	}

	private unsafe static void FreeBlock(byte* block, bool counted)
	{
		delete(counted ? block - 4 : block);
	}

	/// <summary>
	/// Address of item i of a segmented array laid out as AddSegments expects: the first block
	/// serves indexes below the block size, the others come through the block slots. A block that
	/// does not exist gives the fallback item.
	/// </summary>
	private unsafe static byte* SegmentItem(byte* a, int i, int itemSize, int fallbackOffset)
	{
		int blockSize = *(int*)(a + 44);
		if (i >= 0 && i < blockSize && *(int*)(a + 36) != 0)
		{
			return *(byte**)(a + 36) + i * itemSize;
		}
		if (i >= 0 && blockSize > 0)
		{
			int block = i / blockSize;
			byte* slots = a + 52;
			if (block < *(int*)(slots + 8))
			{
				byte* p = (*(byte***)(slots + 12))[block];
				if (p != null)
				{
					return p + i % blockSize * itemSize;
				}
			}
		}
		return a + fallbackOffset;
	}

	/// <summary>
	/// Frees the blocks beyond those needed for aSize items (all of them for 0) of a segmented
	/// array laid out as AddSegments expects; the count is cut to aSize.
	/// </summary>
	private unsafe static void TrimSegments(byte* a, int aSize, bool counted, delegate*<byte*, uint, void*> destroyBlock)
	{
		int blockSize = *(int*)(a + 44);
		int keep = (aSize <= 0 || blockSize <= 0) ? 0 : (aSize + blockSize - 1) / blockSize;
		byte* slots = a + 52;
		int blockCount = *(int*)(slots + 8);
		for (int n = blockCount - 1; n >= keep; n--)
		{
			byte* block = (*(byte***)(slots + 12))[n];
			if (block != null)
			{
				if (destroyBlock != null)
				{
					destroyBlock(block, 3u);
				}
				else
				{
					FreeBlock(block, counted);
				}
			}
			(*(byte***)(slots + 12))[n] = null;
		}
		if (keep < blockCount)
		{
			*(int*)(slots + 8) = keep;
		}
		if (keep == 0)
		{
			*(int*)(a + 36) = 0;
		}
		*(int*)(a + 40) = keep * blockSize;
		if (*(int*)(a + 48) > aSize)
		{
			*(int*)(a + 48) = (aSize > 0) ? aSize : 0;
		}
	}

	/// <summary>
	/// Vector deleting destructor of ZipDirEntry blocks: bit 2 of flags destroys the whole new[]
	/// array (its count precedes it), otherwise one entry; bit 1 frees the memory.
	/// </summary>
	internal unsafe static void* gds(ZipDirEntry* p, uint flags)
	{
		if ((flags & 2u) != 0u)
		{
			int* header = (int*)p - 1;
			for (int i = *header - 1; i >= 0; i--)
			{
				DestroyZipDirEntry((ZipDirEntry*)((byte*)p + i * 96));
			}
			if ((flags & 1u) != 0u)
			{
				delete(header);
			}
			return header;
		}
		DestroyZipDirEntry(p);
		if ((flags & 1u) != 0u)
		{
			delete(p, 96u);
		}
		return p;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gdt(oq* a, int blocks)
	{
		return AddSegments((byte*)a, blocks, 96, true, true);
	}

	/// <summary>
	/// Adds the blocks for itemCount more entries where gdt could not; a failure throws.
	/// </summary>
	internal unsafe static void gea(oq* a, int itemCount)
	{
		int blockSize = *(int*)((byte*)a + 44);
		AddSegments((byte*)a, (itemCount + blockSize - 1) / blockSize, 96, true, false);
	}

	/// <summary>
	/// Entry i, with the blocks for it added first when i lies past the capacity.
	/// </summary>
	internal unsafe static ZipDirEntry* gdi(oq* a, int i)
	{
		if (i >= *(int*)((byte*)a + 40))
		{
			EnsureDirEntryCapacity(a, i + 1);
		}
		return (ZipDirEntry*)SegmentItem((byte*)a, i, 96, 120);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gnq(po* a, int blocks)
	{
		return AddSegments((byte*)a, blocks, 8, false, true);
	}

	internal unsafe static void gnx(po* a, int itemCount)
	{
		int blockSize = *(int*)((byte*)a + 44);
		AddSegments((byte*)a, (itemCount + blockSize - 1) / blockSize, 8, false, false);
	}

	/// <summary>
	/// Date i (8 bytes apart: a 7-byte DFileDate padded to its 2-byte alignment).
	/// </summary>
	internal unsafe static DFileDate* gna(po* a, int i)
	{
		if (i >= *(int*)((byte*)a + 40))
		{
			FileDateSegArrayReserve(a, i + 1);
		}
		return (DFileDate*)SegmentItem((byte*)a, i, 8, 116);
	}

	/// <summary>
	/// Vector deleting destructor of CFilenameFilter blocks (see gds); hek empties each filter.
	/// </summary>
	internal unsafe static void* hag(CFilenameFilter* p, uint flags)
	{
		if ((flags & 2u) != 0u)
		{
			int* header = (int*)p - 1;
			for (int i = *header - 1; i >= 0; i--)
			{
				hek((CFilenameFilter*)((byte*)p + i * 304));
			}
			if ((flags & 1u) != 0u)
			{
				delete(header);
			}
			return header;
		}
		hek(p);
		if ((flags & 1u) != 0u)
		{
			delete(p, 304u);
		}
		return p;
	}

	private unsafe static void* DeleteFilenameFilterBlock(byte* p, uint flags)
	{
		return hag((CFilenameFilter*)p, flags);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FilterSegArrayTryAddBlocks(FilenameFilterSegArray* a, int blocks)
	{
		return AddSegments((byte*)a, blocks, 304, true, true);
	}

	internal unsafe static void FilterSegArrayAddBlocks(FilenameFilterSegArray* a, int itemCount)
	{
		int blockSize = *(int*)((byte*)a + 44);
		AddSegments((byte*)a, (itemCount + blockSize - 1) / blockSize, 304, true, false);
	}

	internal unsafe static CFilenameFilter* FilterSegArrayAtGrow(FilenameFilterSegArray* a, int i)
	{
		if (i >= *(int*)((byte*)a + 40))
		{
			FilterSegArrayReserve(a, i + 1);
		}
		return (CFilenameFilter*)SegmentItem((byte*)a, i, 304, 116);
	}

	/// <summary>
	/// Shrinks the storage to aSize filters (0 frees every block, destroying the filters).
	/// </summary>
	internal unsafe static void haj(FilenameFilterSegArray* a, int aSize)
	{
		TrimSegments((byte*)a, aSize, true, &DeleteFilenameFilterBlock);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hdg(mk* a, int blocks)
	{
		return AddSegments((byte*)a, blocks, 4, false, true);
	}

	internal unsafe static void hdh(mk* a, int itemCount)
	{
		int blockSize = *(int*)((byte*)a + 44);
		AddSegments((byte*)a, (itemCount + blockSize - 1) / blockSize, 4, false, false);
	}

	/// <summary>
	/// Shrinks the storage to aSize ints (0 frees every block).
	/// </summary>
	internal unsafe static void hcr(mk* a, int aSize)
	{
		TrimSegments((byte*)a, aSize, false, null);
	}

	/// <summary>
	/// Adds blocks of (block size) null node pointers to a HashNodeSegArray (first block +40,
	/// capacity +44, block size +48, segment pointers +56). With noThrow it returns false at the
	/// first failure.
	/// </summary>
	private unsafe static bool AddNodeSegments(HashNodeSegArray* a, int blocks, bool noThrow)
	{
		int blockSize = *(int*)((byte*)a + 48);
		HashNodeBlockPtrArray* slots = (HashNodeBlockPtrArray*)((byte*)a + 56);
		for (int n = 0; n < blocks; n++)
		{
			byte* block = AllocateBlock(blockSize, 4, false, noThrow);
			if (block == null)
			{
				return false;
			}
			int blockCount = *(int*)((byte*)slots + 4);
			if (!GrowSegmentSlots(slots, blockCount + 1, noThrow))
			{
				delete(block);
				return false;
			}
			*HashNodePtrArrayAtGrow(slots, blockCount) = (CStringHashTable.HashNode**)block;
			if (blockCount == 0)
			{
				*(byte**)((byte*)a + 40) = block;
			}
			*(int*)((byte*)a + 44) = *(int*)((byte*)a + 44) + blockSize;
		}
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HashNodeSegArrayTryAddBlocks(HashNodeSegArray* a, int blocks)
	{
		return AddNodeSegments(a, blocks, true);
	}

	internal unsafe static void HashNodeSegArrayAddBlocks(HashNodeSegArray* a, int itemCount)
	{
		int blockSize = *(int*)((byte*)a + 48);
		AddNodeSegments(a, (itemCount + blockSize - 1) / blockSize, false);
	}

	/// <summary>
	/// Slot i of a HashNodeSegArray outside the first block; a slot whose block does not exist
	/// gives the fallback slot at +124.
	/// </summary>
	internal unsafe static CStringHashTable.HashNode** HashNodeSegArraySlot(HashNodeSegArray* a, int i)
	{
		int blockSize = *(int*)((byte*)a + 48);
		if (i >= 0 && i < blockSize && *(int*)((byte*)a + 40) != 0)
		{
			return (CStringHashTable.HashNode**)(*(int*)((byte*)a + 40) + i * 4);
		}
		HashNodeBlockPtrArray* slots = (HashNodeBlockPtrArray*)((byte*)a + 56);
		if (i >= 0 && blockSize > 0 && i / blockSize < *(int*)((byte*)slots + 4))
		{
			CStringHashTable.HashNode** block = *HashNodePtrArrayItem(slots, i / blockSize);
			if (block != null)
			{
				return block + i % blockSize;
			}
		}
		return (CStringHashTable.HashNode**)((byte*)a + 124);
	}

	/// <summary>
	/// Slot iItem without growing: outside the count it gives the fallback slot at +124, which
	/// holds no node.
	/// </summary>
	internal unsafe static CStringHashTable.HashNode** HashNodeSegArrayItem(HashNodeSegArray* a, int iItem)
	{
		if (iItem >= 0 && iItem < *(int*)((byte*)a + 52))
		{
			return HashNodeSegArraySlot(a, iItem);
		}
		*(int*)((byte*)a + 124) = 0;
		return (CStringHashTable.HashNode**)((byte*)a + 124);
	}

	/// <summary>
	/// Deletes the nodes in slots first..last (a node owns its key) and nulls those slots.
	/// </summary>
	internal unsafe static void HashNodeSegArrayDeleteRange(HashNodeSegArray* a, int first, int last)
	{
		for (int i = first; i <= last; i++)
		{
			CStringHashTable.HashNode** slot = HashNodeSegArraySlot(a, i);
			if (slot != (CStringHashTable.HashNode**)((byte*)a + 124))
			{
				DeleteHashNode(*slot);
				*slot = null;
			}
		}
	}

	/// <summary>
	/// Shrinks the storage to aSize node pointers (0 frees every block); the nodes themselves are
	/// not deleted (HashNodeSegArrayDeleteRange does that).
	/// </summary>
	internal unsafe static void HashNodeSegArrayTrim(HashNodeSegArray* a, int aSize)
	{
		int blockSize = *(int*)((byte*)a + 48);
		int keep = (aSize <= 0 || blockSize <= 0) ? 0 : (aSize + blockSize - 1) / blockSize;
		HashNodeBlockPtrArray* slots = (HashNodeBlockPtrArray*)((byte*)a + 56);
		int blockCount = *(int*)((byte*)slots + 4);
		for (int n = blockCount - 1; n >= keep; n--)
		{
			CStringHashTable.HashNode*** slot = HashNodePtrArrayItem(slots, n);
			if (*slot != null)
			{
				delete(*slot);
			}
			*slot = null;
		}
		if (keep < blockCount)
		{
			*(int*)((byte*)slots + 4) = keep;
		}
		if (keep == 0)
		{
			*(int*)((byte*)a + 40) = 0;
		}
		*(int*)((byte*)a + 44) = keep * blockSize;
		if (*(int*)((byte*)a + 52) > aSize)
		{
			*(int*)((byte*)a + 52) = (aSize > 0) ? aSize : 0;
		}
	}
}
