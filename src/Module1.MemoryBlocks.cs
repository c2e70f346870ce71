using System.Runtime.InteropServices;

// Functions that Module1.MemoryStreams to Module1.ArenaAndXml call: the memory stream and its block
// list, the byte buffers of the 64-bit readers and writers, the owning holders of the input
// streams, the block table of the arena allocator and the vector deleting destructors of the table
// items. No code installs an IAllocator and its interface is not in the code, so memory that could
// come from one comes from operator new.
internal unsafe partial class Module1
{
	// ---- Memory stream blocks ----

	/// <summary>
	/// A new node with aSize bytes of payload after its 12-byte header, nothing used yet.
	/// </summary>
	internal static MemoryStreamSuballocator.BlockAllocatorNode* dip(uint aSize, IAllocator* allocator)
	{
		MemoryStreamSuballocator.BlockAllocatorNode* node = (MemoryStreamSuballocator.BlockAllocatorNode*)@new(aSize + 12u);
		node->pNextNode = null;
		node->chunkSize = (int)aSize;
		node->bytesUsed = 0;
		return node;
	}

	/// <summary>
	/// Frees the whole node chain.
	/// </summary>
	internal static void dix(MemoryStreamSuballocator.LightSubAllocator* self)
	{
		MemoryStreamSuballocator.BlockAllocatorNode* node = self->pCurrent;
		while (node != null)
		{
			MemoryStreamSuballocator.BlockAllocatorNode* next = node->pNextNode;
			delete(node);
			node = next;
		}
		self->pCurrent = null;
	}

	/// <summary>
	/// Writes len bytes at *aPos and advances it, adding chunkSize blocks as the position needs
	/// them (maxSize counts the bytes the blocks hold). The size grows to the end of the write.
	/// Returns len, or -1 for a negative len or when the block list cannot be made.
	/// </summary>
	internal static int djn(CMemoryStream* self, long* aPos, void* vdata, long len)
	{
		MemoryStreamSuballocator.en* blocks = &self->blocks;
		if (len < 0 || !doh(blocks))
		{
			return -1;
		}
		sbyte* src = (sbyte*)vdata;
		long remaining = len;
		while (remaining > 0)
		{
			int chunkSize = self->chunkSize;
			long pos = *aPos;
			int block = (int)(pos / chunkSize);
			int offset = (int)(pos % chunkSize);
			int count = chunkSize - offset;
			if (remaining < count)
			{
				count = (int)remaining;
			}
			while (block >= dof(blocks))
			{
				sbyte* data = (sbyte*)@new((uint)chunkSize);
				dqn((fb*)blocks->pData, &data);
				self->maxSize += chunkSize;
			}
			memmove(doe(blocks, block) + offset, src, (uint)count);
			*aPos += count;
			src += count;
			remaining -= count;
		}
		if (*aPos > self->size)
		{
			self->size = *aPos;
		}
		return (int)len;
	}

	/// <summary>
	/// Block iBlock, or null while no block list exists.
	/// </summary>
	internal static sbyte* doe(MemoryStreamSuballocator.en* self, int iBlock)
	{
		if (self->pData == null)
		{
			return null;
		}
		return dpr(self->pData, iBlock);
	}

	internal static int dof(MemoryStreamSuballocator.en* self)
	{
		if (self->pData == null)
		{
			return 0;
		}
		return dps(self->pData);
	}

	/// <summary>
	/// Deletes the owned block list (flag at +12); the pointer and flag are cleared either way.
	/// </summary>
	internal static void dpo(ez* self)
	{
		MemoryStreamSuballocator.el* list = self->pData;
		if (*((byte*)self + 12) != 0 && list != null)
		{
			self->pData = null;
			dox(list, 1u);
		}
		self->pData = null;
		*((byte*)self + 12) = 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool dpq(MemoryStreamSuballocator.el* self)
	{
		return self != null;
	}

	/// <summary>
	/// Constructs an empty block list in the 112 bytes at memory.
	/// </summary>
	internal static MemoryStreamSuballocator.el* dpu(MemoryStreamSuballocator.el* memory)
	{
		for (int i = 0; i < 112; i++)
		{
			((byte*)memory)[i] = 0;
		}
		return memory;
	}

	/// <summary>
	/// Destroys the block list: the blocks it holds are the stream's memory, so they are freed
	/// with their pages.
	/// </summary>
	internal static void dpt(MemoryStreamSuballocator.el* self)
	{
		for (int i = 0; i < self->size; i++)
		{
			delete(dpr(self, i));
		}
		dom(&self->array);
		self->size = 0;
	}

	internal static MemoryStreamSuballocator.el* dqh(ek* self)
	{
		MemoryStreamSuballocator.el* memory = (MemoryStreamSuballocator.el*)@new(112u);
		return dpu(memory);
	}

	// ---- Paged pointer array (ep): page pointers (an ey) at +0, page count at +60 ----

	/// <summary>
	/// Frees every page and the page pointers; the array is empty afterwards.
	/// </summary>
	internal static void dom(ep* self)
	{
		ey* pages = (ey*)self;
		for (int i = 0; i < pages->size; i++)
		{
			delete(pages->data[i]);
		}
		pages->size = 0;
		StringPtrArrayRelease((StringPtrArray*)pages);
		pages->allocatedSize = 0;
		self->pageCount = 0;
	}

	/// <summary>
	/// Item i, or null when its page does not exist.
	/// </summary>
	internal static sbyte* dqu(ep* self, int i)
	{
		if (i < 0)
		{
			return null;
		}
		sbyte** page = *dpx((ey*)self, drd(i));
		return page != null ? page[dre(i)] : null;
	}

	/// <summary>
	/// Stores item at index, adding the pages up to it first.
	/// </summary>
	internal static void dqv(ep* self, sbyte* item, int index)
	{
		if (index < 0 || !drn(self, index + 1))
		{
			return;
		}
		sbyte** page = *dpx((ey*)self, drd(index));
		page[dre(index)] = item;
	}

	/// <summary>
	/// Adds nPages empty pages of drl bytes. False when a page cannot be allocated; the pages
	/// added before it stay.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool drc(ep* self, long nPages)
	{
		ey* pages = (ey*)self;
		for (long n = 0; n < nPages; n++)
		{
			int pageBytes = drl(self);
			sbyte** page = (sbyte**)AllocateNoThrow((uint)pageBytes, null);
			if (page == null)
			{
				return false;
			}
			for (int i = 0; i < pageBytes / 4; i++)
			{
				page[i] = null;
			}
			int count = pages->size;
			dqe(pages, count + 1);
			pages->data[count] = page;
			pages->size = count + 1;
			self->pageCount = self->pageCount + 1;
		}
		return true;
	}

	// ---- Byte buffers of the 64-bit readers and writers ----

	/// <summary>
	/// Makes the buffer hold at least aSize bytes: a smaller or borrowed buffer is replaced by an
	/// owned one of aSize bytes, which keeps as many of the old bytes as fit.
	/// </summary>
	internal static void dsb(eu* self, int aSize, [MarshalAs(UnmanagedType.U1)] bool shouldDelete)
	{
		if (aSize <= self->byteCapacity && self->ownsData && self->pDataAlloc != null)
		{
			return;
		}
		sbyte* data = (sbyte*)@new((uint)aSize);
		int keep = self->byteCapacity < aSize ? self->byteCapacity : aSize;
		if (self->pDataAlloc != null && keep > 0)
		{
			memmove(data, self->pDataAlloc, (uint)keep);
		}
		dqb(self, data, aSize, shouldDelete);
	}

	/// <summary>
	/// Gives the buffer room for size bytes; a borrowed buffer is replaced by an owned one.
	/// </summary>
	internal static void djz(CCharBufferBase64* self, int size)
	{
		if (size > self->bytes || self->buffer == null || self->buffer != self->x_buffer.pDataAlloc)
		{
			dsb(&self->x_buffer, size, true);
			self->buffer = self->x_buffer.pDataAlloc;
			self->bytes = self->x_buffer.byteCapacity;
		}
	}

	/// <summary>
	/// Grows the buffer to size bytes keeping its contents (also when they were borrowed).
	/// </summary>
	internal static void dka(CCharBufferBase64* self, int size)
	{
		if (size <= self->bytes)
		{
			return;
		}
		sbyte* data = (sbyte*)@new((uint)size);
		if (self->buffer != null && self->bytes > 0)
		{
			memmove(data, self->buffer, (uint)self->bytes);
		}
		dqb(&self->x_buffer, data, size, true);
		self->buffer = data;
		self->bytes = size;
	}

	/// <summary>
	/// The next byte, or 0 at the end of the used bytes (the position then stays).
	/// </summary>
	internal static sbyte dkm(CReader64* self)
	{
		int pos = self->curPos;
		if (pos < self->bytesUsed)
		{
			self->curPos = pos + 1;
			return self->buffer[pos];
		}
		return 0;
	}

	/// <summary>
	/// Writes c at the write position and advances it; the buffer grows as hqu grows its 32-bit
	/// sibling.
	/// </summary>
	internal static void dla(CCharWriteBuffer64* self, sbyte c)
	{
		int pos = self->proxyPos;
		if (pos >= self->bytes)
		{
			dka((CCharBufferBase64*)self, WriteBufferGrowth(pos, 1));
		}
		self->buffer[pos] = c;
		self->proxyPos = pos + 1;
	}

	internal static void dnk(CCharWriteBuffer64* self, sbyte* s, int len)
	{
		if (len <= 0)
		{
			return;
		}
		int pos = self->proxyPos;
		if (pos + len >= self->bytes)
		{
			dka((CCharBufferBase64*)self, WriteBufferGrowth(pos, len));
		}
		memmove(self->buffer + pos, s, (uint)len);
		self->proxyPos = pos + len;
	}

	/// <summary>
	/// hqu's policy: at least double below 1 MiB, otherwise a quarter more plus the request.
	/// </summary>
	private static int WriteBufferGrowth(int position, int bytes)
	{
		if (position <= 1048576 && bytes <= 1048576)
		{
			int doubled = position << 1;
			int needed = bytes + position + 2;
			return needed <= doubled ? doubled : needed;
		}
		return position / 4 + position + bytes;
	}

	// ---- Owning holders of the input streams: pointer at +0, owns flag at +4 ----

	/// <summary>
	/// Frees the held stream when owned. DStreamBase has no members or destructor in the code,
	/// so its memory is all there is to give back.
	/// </summary>
	internal static void dpg(ef* self)
	{
		DStreamBase* stream = self->pointer;
		if (*((byte*)self + 4) != 0 && stream != null)
		{
			self->pointer = null;
			delete(stream);
		}
		self->pointer = null;
		*((byte*)self + 4) = 0;
	}

	/// <summary>
	/// Records bytes as the data length (+2012) and the file size in the stream's file info
	/// (+112), and rewinds the read position (+2008).
	/// </summary>
	internal static void ebg(DMemoryInputStream* a, long bytes)
	{
		*(int*)((byte*)a + 2012) = (int)bytes;
		*(int*)((byte*)a + 2008) = 0;
		eea((dtsFileInfo*)((byte*)a + 112), bytes);
	}

	/// <summary>
	/// Deletes the held DUtf8MemoryInputStream when owned. The code gives that class no layout of
	/// its own, so its DMemoryInputStream part is destroyed.
	/// </summary>
	internal static void eda(ka* a)
	{
		DMemoryInputStream* stream = *(DMemoryInputStream**)a;
		if (*((byte*)a + 4) != 0 && stream != null)
		{
			*(int*)a = 0;
			DestroyMemoryInputStream(stream);
			delete(stream);
		}
		*(int*)a = 0;
		*((byte*)a + 4) = 0;
	}

	internal static void edd(kb* a)
	{
		DMemoryInputStream* stream = *(DMemoryInputStream**)a;
		if (*((byte*)a + 4) != 0 && stream != null)
		{
			*(int*)a = 0;
			DestroyMemoryInputStream(stream);
			delete(stream, 2016u);
		}
		*(int*)a = 0;
		*((byte*)a + 4) = 0;
	}

	/// <summary>
	/// Deletes the held DFileInputStream when owned, closing its file (+2000) first.
	/// </summary>
	internal static void edg(kc* a)
	{
		DFileInputStream* stream = *(DFileInputStream**)a;
		if (*((byte*)a + 4) != 0 && stream != null)
		{
			*(int*)a = 0;
			DFile* file = (DFile*)((byte*)stream + 2000);
			DFileClose(file);
			DStringFree((DString*)((byte*)file + 120));
			DestroyInputStreamBase((DInputStreamBase*)stream);
			delete(stream, 2168u);
		}
		*(int*)a = 0;
		*((byte*)a + 4) = 0;
	}

	/// <summary>
	/// Constructs an empty DMemoryInputStream in the 2016 bytes at a: no data, no error, the
	/// stream marker at +108.
	/// </summary>
	internal static DMemoryInputStream* ebb(DMemoryInputStream* a)
	{
		for (int i = 0; i < 2016; i++)
		{
			((byte*)a)[i] = 0;
		}
		*(int*)((byte*)a + 108) = 2004313702;
		return a;
	}

	private static void DestroyMemoryInputStream(DMemoryInputStream* stream)
	{
		dtq((eu*)((byte*)stream + 1996));
		DestroyInputStreamBase((DInputStreamBase*)stream);
	}

	/// <summary>
	/// Frees the members of the stream base: the string set at +4 and the strings at +1876, +1916
	/// and +1960.
	/// </summary>
	private static void DestroyInputStreamBase(DInputStreamBase* a)
	{
		DestroyStringSet((DStringSet*)((byte*)a + 4));
		DStringFree((DString*)((byte*)a + 1876));
		DStringFree((DString*)((byte*)a + 1916));
		DStringFree((DString*)((byte*)a + 1960));
	}

	/// <summary>
	/// Frees a string set's buffer and its string table.
	/// </summary>
	private static void DestroyStringSet(DStringSet* a)
	{
		StringPtrArrayRelease((StringPtrArray*)((byte*)a + 28));
		StringSetFreeBuffer(a);
		*(int*)((byte*)a + 24) = 0;
		*(int*)((byte*)a + 96) = 0;
	}

	/// <summary>
	/// Frees a DWString's characters (the buffer at +0) and empties it.
	/// </summary>
	private static void DestroyWString(DWString* a)
	{
		WCharBufferRelease((WCharBuffer*)a);
		a->fStr = null;
		a->fLen = 0;
		a->fChars = 0;
	}

	// ---- Block table of the arena allocator (140 bytes): the blocks' pointers (capacity +0,
	// count +4, data +8), bytes handed out +124, block count +132 ----

	internal static MemAllocator.CAllocatedBlockTable* epq(MemAllocator.CAllocatedBlockTable* self)
	{
		for (int i = 0; i < 140; i++)
		{
			((byte*)self)[i] = 0;
		}
		return self;
	}

	/// <summary>
	/// A new block of size bytes that the table frees with the others; null when the memory is
	/// exhausted.
	/// </summary>
	internal static sbyte* eqj(MemAllocator.CAllocatedBlockTable* self, int size)
	{
		sbyte* block = (sbyte*)AllocateNoThrow((uint)size, null);
		if (block == null)
		{
			return null;
		}
		int count = *(int*)((byte*)self + 4);
		if (count >= *(int*)self)
		{
			int capacity = CalcReallocSize(*(int*)self, count + 1);
			sbyte** blocks = (sbyte**)AllocateNoThrow((uint)capacity * 4u, null);
			if (blocks == null)
			{
				delete(block);
				return null;
			}
			sbyte** old = *(sbyte***)((byte*)self + 8);
			for (int i = 0; i < count; i++)
			{
				blocks[i] = old[i];
			}
			delete(old);
			*(sbyte***)((byte*)self + 8) = blocks;
			*(int*)self = capacity;
		}
		(*(sbyte***)((byte*)self + 8))[count] = block;
		*(int*)((byte*)self + 4) = count + 1;
		*(int*)((byte*)self + 124) += size;
		*(int*)((byte*)self + 132) += 1;
		return block;
	}

	/// <summary>
	/// Frees every block the table handed out; the table stays usable.
	/// </summary>
	internal static void erx(MemAllocator.CAllocatedBlockTable* self)
	{
		sbyte** blocks = *(sbyte***)((byte*)self + 8);
		int count = *(int*)((byte*)self + 4);
		for (int i = 0; i < count; i++)
		{
			delete(blocks[i]);
		}
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 124) = 0;
		*(int*)((byte*)self + 132) = 0;
	}

	/// <summary>
	/// Scalar deleting destructor: frees the blocks and their pointers; bit 0 of flags also frees
	/// the table.
	/// </summary>
	internal static void* erb(MemAllocator.CAllocatedBlockTable* self, uint flags)
	{
		erx(self);
		delete(*(void**)((byte*)self + 8));
		*(int*)((byte*)self + 8) = 0;
		*(int*)self = 0;
		if ((flags & 1u) != 0u)
		{
			delete(self, 140u);
		}
		return self;
	}

	// ---- Item arrays ----

	/// <summary>
	/// Slot i of the segmented int array, its blocks added first when i lies past the capacity;
	/// a slot whose block does not exist gives the fallback int at +116.
	/// </summary>
	internal static int* evp(mk* self, int i)
	{
		if (i >= *(int*)((byte*)self + 40))
		{
			hdi(self, i + 1);
		}
		return (int*)SegmentItem((byte*)self, i, 4, 116);
	}

	/// <summary>
	/// Appends a copy of e to the index library entries (capacity +0, count +4, entries +8),
	/// moving them to a larger new[] array (sizes as CalcReallocSize) when full.
	/// </summary>
	internal static void enn(ls* self, IndexLibraryEntry* e)
	{
		int count = *(int*)((byte*)self + 4);
		if (count >= *(int*)self)
		{
			int capacity = CalcReallocSize(*(int*)self, count + 1);
			byte* block = (byte*)@new((uint)capacity * 160u + 4u);
			for (int i = 0; i < capacity * 160 + 4; i++)
			{
				block[i] = 0;
			}
			*(int*)block = capacity;
			IndexLibraryEntry* entries = (IndexLibraryEntry*)(block + 4);
			IndexLibraryEntry* old = *(IndexLibraryEntry**)((byte*)self + 8);
			for (int i = 0; i < count; i++)
			{
				esq((IndexLibraryEntry*)((byte*)entries + i * 160), (IndexLibraryEntry*)((byte*)old + i * 160));
			}
			esi(self, capacity, entries);
		}
		esq((IndexLibraryEntry*)(*(int*)((byte*)self + 8) + count * 160), e);
		*(int*)((byte*)self + 4) = count + 1;
	}

	// Vector deleting destructors of the table items: bit 2 of flags destroys the whole new[] array
	// (its count in the 4 bytes before it), otherwise one item; bit 1 frees the memory.

	internal static void* emm(void* items, uint flags)
	{
		return DeleteItems((byte*)items, flags, 176, &DestroySplitRulesItem);
	}

	internal static void* emn(void* items, uint flags)
	{
		return DeleteItems((byte*)items, flags, 460, &DestroyTextFieldItem);
	}

	internal static void* emo(void* items, uint flags)
	{
		return DeleteItems((byte*)items, flags, 136, &DestroyThesaurusItem);
	}

	internal static void* emp(void* items, uint flags)
	{
		return DeleteItems((byte*)items, flags, 76, &DestroyStringPair);
	}

	internal static void* end(void* items, uint flags)
	{
		return DeleteItems((byte*)items, flags, 72, &DestroyStringPair);
	}

	internal static void* esg(IndexLibraryEntry* items, uint flags)
	{
		return DeleteItems((byte*)items, flags, 160, &DestroyIndexLibraryEntry);
	}

	private static void* DeleteItems(byte* items, uint flags, int itemSize, delegate*<byte*, void> destroy)
	{
		if ((flags & 2u) != 0u)
		{
			int* header = (int*)items - 1;
			for (int i = *header - 1; i >= 0; i--)
			{
				destroy(items + i * itemSize);
			}
			if ((flags & 1u) != 0u)
			{
				delete(header);
			}
			return header;
		}
		destroy(items);
		if ((flags & 1u) != 0u)
		{
			delete(items, (uint)itemSize);
		}
		return items;
	}

	/// <summary>
	/// CSplitRulesTableItem: strings at +4 and +40, string set at +76.
	/// </summary>
	private static void DestroySplitRulesItem(byte* item)
	{
		DStringFree((DString*)(item + 4));
		DStringFree((DString*)(item + 40));
		DestroyStringSet((DStringSet*)(item + 76));
	}

	/// <summary>
	/// CTextFieldTableItem: strings at +0, +116 and +232, string set at +348.
	/// </summary>
	private static void DestroyTextFieldItem(byte* item)
	{
		DStringFree((DString*)item);
		DStringFree((DString*)(item + 116));
		DStringFree((DString*)(item + 232));
		DestroyStringSet((DStringSet*)(item + 348));
	}

	/// <summary>
	/// CUserThesaurusItem: string at +0, string set at +36.
	/// </summary>
	private static void DestroyThesaurusItem(byte* item)
	{
		DStringFree((DString*)item);
		DestroyStringSet((DStringSet*)(item + 36));
	}

	/// <summary>
	/// CStemmingRule and CMacroTableItem: strings at +0 and +36.
	/// </summary>
	private static void DestroyStringPair(byte* item)
	{
		DStringFree((DString*)item);
		DStringFree((DString*)(item + 36));
	}

	/// <summary>
	/// IndexLibraryEntry: five DWStrings, 32 bytes apart.
	/// </summary>
	private static void DestroyIndexLibraryEntry(byte* item)
	{
		for (int i = 0; i < 5; i++)
		{
			DestroyWString((DWString*)(item + i * 32));
		}
	}
}
