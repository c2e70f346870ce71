/*
 * Low-level helpers that read and write fixed byte offsets inside native structures. These cover
 * bill-of-materials components and their builder, growable and segmented arrays, an owning holder
 * for an allocated-block table, file-parser exceptions, gzip headers, HTTP connection and crawl
 * settings, a string hash, and a sitemap parser's range. Pointers are stored in 32-bit int fields,
 * so every offset here must match the layouts used elsewhere. Several arrays share one scheme:
 * capacity at offset 0, count at 4, data at 8, and a spare slot at 12 that indexers return for an
 * index outside the count. Copy helpers move string and string-set fields through AssignFrom and
 * StringSetAssign and plain fields by value. Larger copies reuse smaller ones: a crawl spec copy
 * runs the connect spec copy, which runs the auth info copy.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Fills a Component with defaults. The int at offset 0 becomes 100 and the version block at
	/// offsets 4 to 20 (four ints plus a flag byte) is zeroed. The ints at 76 and 80 become -1, and
	/// every other int up to offset 96 becomes 0. The same pointer is returned so the call can be
	/// chained.
	/// </summary>
	internal unsafe static Component* ComponentInit(Component* component)
	{
		*(int*)component = 100;
		*(int*)((byte*)component + 4) = 0;
		*(int*)((byte*)component + 4 + 4) = 0;
		*(int*)((byte*)component + 4 + 8) = 0;
		*(int*)((byte*)component + 4 + 12) = 0;
		*(sbyte*)((byte*)component + 4 + 16) = 0;
		*(int*)((byte*)component + 24) = 0;
		*(int*)((byte*)component + 28) = 0;
		*(int*)((byte*)component + 32) = 0;
		*(int*)((byte*)component + 36) = 0;
		*(int*)((byte*)component + 40) = 0;
		*(int*)((byte*)component + 44) = 0;
		*(int*)((byte*)component + 48) = 0;
		*(int*)((byte*)component + 52) = 0;
		*(int*)((byte*)component + 56) = 0;
		*(int*)((byte*)component + 60) = 0;
		*(int*)((byte*)component + 64) = 0;
		*(int*)((byte*)component + 68) = 0;
		*(int*)((byte*)component + 72) = 0;
		*(int*)((byte*)component + 76) = -1;
		*(int*)((byte*)component + 80) = -1;
		*(int*)((byte*)component + 84) = 0;
		*(int*)((byte*)component + 88) = 0;
		*(int*)((byte*)component + 92) = 0;
		*(int*)((byte*)component + 96) = 0;
		return component;
	}

	/// <summary>
	/// Sets the same defaults as the parameterless overload, then stores the name pointer at offset
	/// 28 and fills the version block: major at 4, minor at 8, sub at 12, zero at 16. The flag byte
	/// at 20 is set to 1, where the other overload leaves it 0. For example, (name, 2, 5, 1) yields
	/// ints 2, 5, 1, 0 and flag 1. Offset 28 is written only once, with aName.
	/// </summary>
	internal unsafe static Component* ComponentInit(Component* component, sbyte* aName, int majorVersion, int minorVersion, int sub)
	{
		*(int*)component = 100;
		byte* version = (byte*)component + 4;
		*(int*)version = 0;
		*(int*)(version + 4) = 0;
		*(int*)(version + 8) = 0;
		*(int*)(version + 12) = 0;
		*(sbyte*)(version + 16) = 0;
		*(int*)((byte*)component + 24) = 0;
		*(int*)((byte*)component + 32) = 0;
		*(int*)((byte*)component + 36) = 0;
		*(int*)((byte*)component + 40) = 0;
		*(int*)((byte*)component + 44) = 0;
		*(int*)((byte*)component + 48) = 0;
		*(int*)((byte*)component + 52) = 0;
		*(int*)((byte*)component + 56) = 0;
		*(int*)((byte*)component + 60) = 0;
		*(int*)((byte*)component + 64) = 0;
		*(int*)((byte*)component + 68) = 0;
		*(int*)((byte*)component + 72) = 0;
		*(int*)((byte*)component + 76) = -1;
		*(int*)((byte*)component + 80) = -1;
		*(int*)((byte*)component + 84) = 0;
		*(int*)((byte*)component + 88) = 0;
		*(int*)((byte*)component + 92) = 0;
		*(int*)((byte*)component + 96) = 0;
		*(int*)((byte*)component + 28) = (int)aName;
		byte* versionNumber = (byte*)component + 4;
		*(int*)versionNumber = majorVersion;
		*(int*)(versionNumber + 4) = minorVersion;
		*(int*)(versionNumber + 8) = sub;
		*(int*)(versionNumber + 12) = 0;
		*(sbyte*)(versionNumber + 16) = 1;
		return component;
	}

	/// <summary>
	/// Hands the version block at offset 4 and the text vvv to gha; the component's other fields
	/// are not touched here.
	/// </summary>
	internal unsafe static void ComponentSetVersion(Component* component, sbyte* vvv)
	{
		gha((ProgramVersionNumber*)((byte*)component + 4), vvv);
	}

	/// <summary>
	/// Pushes the component returned by gik onto the front of pParent's child list. The child's
	/// link at 84 takes the parent's current head at 88, the child's 80 copies the parent's 76, and
	/// the parent's head then points at the child. Adding A then B leaves head B with B linking to
	/// A, so children are walked newest first. No source data is copied in.
	/// </summary>
	internal unsafe static Component* SbomAddChild(SBOM_Builder* builder, Component* pParent)
	{
		Component* child = gik(builder);
		*(int*)((byte*)child + 84) = *(int*)((byte*)pParent + 88);
		*(int*)((byte*)child + 80) = *(int*)((byte*)pParent + 76);
		*(int*)((byte*)pParent + 88) = (int)child;
		return child;
	}

	/// <summary>
	/// Negative ordinals, -1 included, create a top-level component through gie and fill it from
	/// source with gig. Zero or above goes to the ordinal overload of SbomAddComponentUnder, where
	/// an ordinal past the end still resolves through the spare slot.
	/// </summary>
	internal unsafe static Component* SbomAddComponent(SBOM_Builder* builder, Component* source, int parentOrdinal)
	{
		Component* result;
		if (parentOrdinal > -1)
		{
			result = SbomAddComponentUnder(builder, source, parentOrdinal);
		}
		else
		{
			Component* component = gie(builder);
			gig(builder, component, source);
			result = component;
		}
		return result;
	}

	/// <summary>
	/// A null parent takes the same top-level path as SbomAddComponent with a negative ordinal.
	/// Otherwise the child is linked exactly as in SbomAddChild and only then filled from source by
	/// gig.
	/// </summary>
	internal unsafe static Component* SbomAddComponentUnder(SBOM_Builder* builder, Component* source, Component* pParent)
	{
		Component* result;
		if (pParent == null)
		{
			Component* component = gie(builder);
			gig(builder, component, source);
			result = component;
		}
		else
		{
			Component* child = gik(builder);
			*(int*)((byte*)child + 84) = *(int*)((byte*)pParent + 88);
			*(int*)((byte*)child + 80) = *(int*)((byte*)pParent + 76);
			*(int*)((byte*)pParent + 88) = (int)child;
			gig(builder, child, source);
			result = child;
		}
		return result;
	}

	/// <summary>
	/// Looks up the parent by ordinal in the builder's component array at offset 104. For an
	/// ordinal outside 0..count-1, the pointer held in that array's spare slot at offset 12 is
	/// used. The component then lands under whatever that slot holds, or at top level when it is
	/// null.
	/// </summary>
	internal unsafe static Component* SbomAddComponentUnder(SBOM_Builder* builder, Component* source, int parentOrdinal)
	{
		byte* components = (byte*)builder + 104;
		Component** slot;
		if (parentOrdinal >= 0 && parentOrdinal < *(int*)(components + 4))
		{
			slot = (Component**)(parentOrdinal * 4 + *(int*)(components + 8));
		}
		else
		{
			slot = (Component**)(components + 12);
		}
		Component* parent = (Component*)*(int*)slot;
		return SbomAddComponentUnder(builder, source, parent);
	}

	/// <summary>
	/// Uses the same lookup as SbomAddComponentUnder: an in-range i reads data + i*4. Any other i
	/// returns the pointer in the spare slot of the array at builder+104, not an error.
	/// </summary>
	internal unsafe static Component* SbomGetComponent(SBOM_Builder* builder, int i)
	{
		byte* components = (byte*)builder + 104;
		Component** slot;
		if (i >= 0 && i < *(int*)(components + 4))
		{
			slot = (Component**)(i * 4 + *(int*)(components + 8));
		}
		else
		{
			slot = (Component**)(components + 12);
		}
		return (Component*)*(int*)slot;
	}

	/// <summary>
	/// Returns true only when a positive limit is exceeded; a limit of zero or below means no
	/// limit. With limit 5, size 6 gives true and size 5 gives false; with limit 0, any size gives
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsOverLimit(int size, int limit)
	{
		int overLimit;
		if (size > limit && limit > 0)
		{
			overLimit = 1;
		}
		else
		{
			overLimit = 0;
		}
		return (byte)overLimit != 0;
	}

	/// <summary>
	/// Frees the data buffer at offset 8 when present and zeroes its pointer, then zeroes both
	/// capacity at 0 and count at 4. The result is an empty array that can be refilled;
	/// BlockPtrArrayCleanup calls this.
	/// </summary>
	internal unsafe static void StringArrayClear(AllocatedBlockArray* array)
	{
		uint data = (uint)(*(int*)((byte*)array + 8));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((byte*)array + 8) = 0;
		}
		*(int*)array = 0;
		*(int*)((byte*)array + 4) = 0;
	}

	/// <summary>
	/// The count lives at offset 4; capacity at 0 is set separately by ComponentArraySetData.
	/// </summary>
	internal unsafe static int ComponentArrayCount(pe* array)
	{
		return *(int*)((byte*)array + 4);
	}

	internal unsafe static Component** ComponentArrayData(pe* array)
	{
		return (Component**)*(int*)((byte*)array + 8);
	}

	/// <summary>
	/// Returns the address of element i when 0 &lt;= i &lt; count, otherwise the address of the
	/// spare slot at offset 12, so callers always get a writable pointer. A write through an
	/// out-of-range index changes that spare slot, not the data.
	/// </summary>
	internal unsafe static Component** ComponentArrayAt(pe* array, int i)
	{
		Component** result;
		if (i >= 0 && i < *(int*)((byte*)array + 4))
		{
			result = (Component**)(i * 4 + *(int*)((byte*)array + 8));
		}
		else
		{
			result = (Component**)((byte*)array + 12);
		}
		return result;
	}

	/// <summary>
	/// Reads the table pointer without creating anything. It stays null until BlockTableGetOrCreate
	/// or BlockTableAssign stores one.
	/// </summary>
	internal unsafe static MemAllocatorInternal.CAllocatedBlockTable* BlockTableGet(LazyBlockTableHolder* holder)
	{
		return (MemAllocatorInternal.CAllocatedBlockTable*)*(int*)holder;
	}

	internal unsafe static MemAllocatorInternal.CAllocatedBlockTable* BlockTableGetOrCreate(LazyBlockTableHolder* holder)
	{
		if (*(int*)holder == 0)
		{
			MemAllocatorInternal.CAllocatedBlockTable* block = (MemAllocatorInternal.CAllocatedBlockTable*)@new(56u);
			bool constructed = false;
			MemAllocatorInternal.CAllocatedBlockTable* table;
			try
			{
				if (block != null)
				{
					table = BlockTableConstruct(block);
					constructed = true;
				}
				else
				{
					table = null;
					constructed = true;
				}
			}
			finally
			{
				if (!constructed)
				{
					delete(block, 56u);
				}
			}
			// The holder pointer is zero here, so this only clears the owner flag byte before the
			// new pointer is stored.
			BlockTableReset(holder);
			*(int*)holder = (int)table;
			int owned;
			if (table == null)
			{
				owned = 0;
			}
			else
			{
				owned = 1;
			}
			int ownsTable = owned;
			*(sbyte*)((byte*)holder + 4) = (sbyte)ownsTable;
		}
		return (MemAllocatorInternal.CAllocatedBlockTable*)*(int*)holder;
	}

	/// <summary>
	/// Frees the table only when the owner byte at offset 4 is set and the pointer is non-null; the
	/// pointer is cleared before FreeAllocatedBlocks and delete run. A table the holder does not
	/// own is dropped without being freed. Both the pointer and the owner byte end up zero in every
	/// case.
	/// </summary>
	internal unsafe static void BlockTableReset(LazyBlockTableHolder* holder)
	{
		if (*(sbyte*)((byte*)holder + 4) != 0)
		{
			uint address = (uint)(*(int*)holder);
			if (address != 0)
			{
				MemAllocatorInternal.CAllocatedBlockTable* table = (MemAllocatorInternal.CAllocatedBlockTable*)address;
				*(int*)holder = 0;
				if (table != null)
				{
					FreeAllocatedBlocks(table);
					delete(table, 56u);
				}
			}
		}
		*(int*)holder = 0;
		*(sbyte*)((byte*)holder + 4) = 0;
	}

	/// <summary>
	/// Points at the last element: with count 3 it returns data + 8. With count 0 it returns the
	/// data pointer itself, which is null after a clear.
	/// </summary>
	internal unsafe static sbyte** BlockPtrArrayLast(AllocatedBlockArray* array)
	{
		int count = *(int*)((byte*)array + 4);
		sbyte** result;
		if (count > 0)
		{
			result = (sbyte**)(count * 4 + *(int*)((byte*)array + 8) - 4);
		}
		else
		{
			result = (sbyte**)*(int*)((byte*)array + 8);
		}
		return result;
	}

	internal unsafe static void BlockPtrArrayCleanup(AllocatedBlockArray* array)
	{
		StringArrayClear(array);
	}

	internal unsafe static int BlockPtrArrayCount(AllocatedBlockArray* array)
	{
		return *(int*)((byte*)array + 4);
	}

	/// <summary>
	/// BlockPtrArrayAt and StringArrayItem below do the same lookup; out-of-range indices yield the
	/// spare slot at offset 12.
	/// </summary>
	internal unsafe static sbyte** BlockPtrArrayAt(AllocatedBlockArray* array, int i)
	{
		sbyte** result;
		if (i >= 0 && i < *(int*)((byte*)array + 4))
		{
			result = (sbyte**)(i * 4 + *(int*)((byte*)array + 8));
		}
		else
		{
			result = (sbyte**)((byte*)array + 12);
		}
		return result;
	}

	internal unsafe static sbyte** StringArrayItem(AllocatedBlockArray* array, int i)
	{
		sbyte** result;
		if (i >= 0 && i < *(int*)((byte*)array + 4))
		{
			result = (sbyte**)(i * 4 + *(int*)((byte*)array + 8));
		}
		else
		{
			result = (sbyte**)((byte*)array + 12);
		}
		return result;
	}

	/// <summary>
	/// Applies the same bounds rule to int arrays: data + i*4 when 0 &lt;= i &lt; count, else the
	/// spare int at offset 12.
	/// </summary>
	internal unsafe static int* IntArrayAt(IntArray* array, int i)
	{
		int* result;
		if (i >= 0 && i < *(int*)((byte*)array + 4))
		{
			result = (int*)(i * 4 + *(int*)((byte*)array + 8));
		}
		else
		{
			result = (int*)((byte*)array + 12);
		}
		return result;
	}

	/// <summary>
	/// Always releases the blocks the table tracks; bit 1 of flags also deletes the 56-byte table
	/// itself. The given pointer is returned in both cases.
	/// </summary>
	internal unsafe static void* BlockTableDestroy(MemAllocatorInternal.CAllocatedBlockTable* table, uint flags)
	{
		FreeAllocatedBlocks(table);
		if ((flags & 1) != 0)
		{
			delete(table, 56u);
		}
		return table;
	}

	/// <summary>
	/// Unlike StringArrayClear, this leaves capacity and count as they were; only the buffer is
	/// freed and its pointer zeroed.
	/// </summary>
	internal unsafe static void BlockPtrArrayFreeData(AllocatedBlockArray* array)
	{
		uint data = (uint)(*(int*)((byte*)array + 8));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((byte*)array + 8) = 0;
		}
	}

	/// <summary>
	/// Frees any table the holder owns, then adopts p and marks the holder as owner whenever p is
	/// non-null. A later reset or reassign therefore frees p, and passing null empties the holder.
	/// </summary>
	internal unsafe static MemAllocatorInternal.CAllocatedBlockTable* BlockTableAssign(LazyBlockTableHolder* holder, MemAllocatorInternal.CAllocatedBlockTable* p)
	{
		BlockTableReset(holder);
		*(int*)holder = (int)p;
		int owned;
		if (p == null)
		{
			owned = 0;
		}
		else
		{
			owned = 1;
		}
		int ownsTable = owned;
		*(sbyte*)((byte*)holder + 4) = (sbyte)ownsTable;
		return p;
	}

	/// <summary>
	/// Deletes the old buffer before tempNewArray is stored. Capacity at 0 becomes aSize while the
	/// count at 4 is kept, so the count must stay within aSize. BlockPtrArraySetData below does the
	/// same.
	/// </summary>
	internal unsafe static void ComponentArraySetData(pe* array, int aSize, Component** tempNewArray)
	{
		uint data = (uint)(*(int*)((byte*)array + 8));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((byte*)array + 8) = 0;
		}
		*(int*)((byte*)array + 8) = (int)tempNewArray;
		*(int*)array = aSize;
	}

	internal unsafe static void BlockPtrArraySetData(AllocatedBlockArray* array, int aSize, sbyte** tempNewArray)
	{
		uint data = (uint)(*(int*)((byte*)array + 8));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((byte*)array + 8) = 0;
		}
		*(int*)((byte*)array + 8) = (int)tempNewArray;
		*(int*)array = aSize;
	}

	/// <summary>
	/// Does the same as BlockPtrArrayFreeData for the component array; capacity and count stay.
	/// </summary>
	internal unsafe static void ComponentArrayFreeData(pe* array)
	{
		uint data = (uint)(*(int*)((byte*)array + 8));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((byte*)array + 8) = 0;
		}
	}

	internal unsafe static int CharBufferCapacity(CCharBufferBase* buffer)
	{
		return *(int*)((byte*)buffer + 28);
	}

	/// <summary>
	/// fzt runs first, then the encrypted flag goes to byte 513. The message s is copied into the
	/// area at offset 256 and the file name f into the area at offset 0. Each is cut at 254
	/// characters and always terminated: the room counter starts at 255 and a character is copied
	/// only while it was above 1, so a 300-character path keeps its first 254. A null or empty
	/// string leaves an empty string.
	/// </summary>
	internal unsafe static CFileParserException* FileParserExceptionInit(CFileParserException* exception, sbyte* f, sbyte* s, [MarshalAs(UnmanagedType.U1)] bool bEncrypted)
	{
		fzt(exception);
		*(sbyte*)((byte*)exception + 513) = (bEncrypted ? ((sbyte)1) : ((sbyte)0));
		int messageRoom = 255;
		sbyte* messageEnd;
		sbyte* message = (messageEnd = (sbyte*)exception + 256);
		sbyte* messageSource = s;
		if (s != null)
		{
			if (message != null)
			{
				if (*s != 0)
				{
					do
					{
						// left is the room before the decrement; the loop stops once it reaches 1,
						// so one byte stays free for the terminator.
						int left = messageRoom;
						messageRoom += -1;
						if (left <= 1)
						{
							break;
						}
						*messageEnd = *messageSource;
						messageEnd++;
						messageSource++;
					}
					while (*messageSource != 0);
				}
				*messageEnd = 0;
			}
		}
		else if (message != null)
		{
			*messageEnd = 0;
		}
		int fileRoom = 255;
		sbyte* fileEnd = (sbyte*)exception;
		sbyte* fileSource = f;
		if (f != null)
		{
			if (*f != 0)
			{
				do
				{
					int left = fileRoom;
					fileRoom += -1;
					if (left <= 1)
					{
						break;
					}
					*fileEnd = *fileSource;
					fileEnd++;
					fileSource++;
				}
				while (*fileSource != 0);
			}
			*fileEnd = 0;
		}
		else
		{
			*(sbyte*)exception = 0;
		}
		return exception;
	}

	internal unsafe static void FileParserExceptionSetFlag(CFileParserException* exception)
	{
		*(sbyte*)((byte*)exception + 518) = 1;
	}

	internal unsafe static void ZipBombDetectorSetFlag(CZipBombDetector* detector)
	{
		*(sbyte*)((byte*)detector + 24) = 1;
	}

	internal unsafe static void ZlibEngineSetFlag(ZlibEngine* engine)
	{
		*(sbyte*)((byte*)engine + 104) = 1;
	}

	/// <summary>
	/// Byte 3 of a gzip header is its flag byte. These four helpers return the masked bit itself
	/// (2, 4, 8 or 16), not 1, so callers test for nonzero. The bits are the gzip header CRC, extra
	/// field, file name and comment flags.
	/// </summary>
	internal unsafe static int GzipHeaderHasCrc(GzipHeader* header)
	{
		return *(sbyte*)((byte*)header + 3) & 2;
	}

	internal unsafe static int GzipHeaderHasExtra(GzipHeader* header)
	{
		return *(sbyte*)((byte*)header + 3) & 0x4;
	}

	internal unsafe static int GzipHeaderHasName(GzipHeader* header)
	{
		return *(sbyte*)((byte*)header + 3) & 8;
	}

	internal unsafe static int GzipHeaderHasComment(GzipHeader* header)
	{
		return *(sbyte*)((byte*)header + 3) & 0x10;
	}

	/// <summary>
	/// Returns 1 when the first two bytes are the gzip magic 31 and 139, else 0; no other header
	/// field is checked.
	/// </summary>
	internal unsafe static int GzipHeaderIsValid(GzipHeader* header)
	{
		int result;
		if (*(byte*)header == 31 && *((byte*)header + 1) == 139)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Rejects buffers under 12 bytes before looking at the magic, so a short buffer that starts
	/// with 31, 139 still gives false. The second byte is compared as signed, where -117 is the
	/// same bit pattern as 139.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsGzipData(sbyte* pData, int size)
	{
		bool result;
		if (size < 12)
		{
			result = false;
		}
		else if (*(sbyte*)pData == 31 && (sbyte)(byte)(*(sbyte*)(pData + 1)) == -117)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Copies three strings at offsets 0, 36 and 72 with AssignFrom, then three single bytes at 108
	/// to 110 and two ints at 112 and 116 by value.
	/// </summary>
	internal unsafe static void HttpAuthInfoCopy(HttpReader.CHttpAuthInfo* info, HttpReader.CHttpAuthInfo* other)
	{
		AssignFrom((DString*)info, (DString*)other);
		AssignFrom((DString*)((byte*)info + 36), (DString*)((byte*)other + 36));
		AssignFrom((DString*)((byte*)info + 72), (DString*)((byte*)other + 72));
		*((byte*)info + 108) = *((byte*)other + 108);
		*((byte*)info + 109) = *((byte*)other + 109);
		*((byte*)info + 110) = *((byte*)other + 110);
		*(int*)((byte*)info + 112) = *(int*)((byte*)other + 112);
		*(int*)((byte*)info + 116) = *(int*)((byte*)other + 116);
	}

	/// <summary>
	/// HttpProxyInfoAssign below is the same copy but returns info. The string at offset 8 goes
	/// through AssignFrom and the ints at 0, 4 and 44 are copied by value.
	/// </summary>
	internal unsafe static void HttpProxyInfoCopy(HttpReader.CHttpProxyInfo* info, HttpReader.CHttpProxyInfo* other)
	{
		*(int*)info = *(int*)other;
		*(int*)((byte*)info + 4) = *(int*)((byte*)other + 4);
		AssignFrom((DString*)((byte*)info + 8), (DString*)((byte*)other + 8));
		*(int*)((byte*)info + 44) = *(int*)((byte*)other + 44);
	}

	internal unsafe static HttpReader.CHttpProxyInfo* HttpProxyInfoAssign(HttpReader.CHttpProxyInfo* info, HttpReader.CHttpProxyInfo* other)
	{
		*(int*)info = *(int*)other;
		*(int*)((byte*)info + 4) = *(int*)((byte*)other + 4);
		AssignFrom((DString*)((byte*)info + 8), (DString*)((byte*)other + 8));
		*(int*)((byte*)info + 44) = *(int*)((byte*)other + 44);
		return info;
	}

	/// <summary>
	/// Zeroes four ints. HttpTimeoutInfoClear does the same without returning, while the
	/// two-argument overload and HttpTimeoutInfoAssign copy all four from other.
	/// </summary>
	internal unsafe static HttpReader.CHttpTimeoutInfo* HttpTimeoutInfoInit(HttpReader.CHttpTimeoutInfo* info)
	{
		*(int*)info = 0;
		*(int*)((byte*)info + 4) = 0;
		*(int*)((byte*)info + 8) = 0;
		*(int*)((byte*)info + 12) = 0;
		return info;
	}

	[SpecialName]
	internal unsafe static HttpReader.CHttpTimeoutInfo* HttpTimeoutInfoInit(HttpReader.CHttpTimeoutInfo* info, HttpReader.CHttpTimeoutInfo* other)
	{
		*(int*)info = *(int*)other;
		*(int*)((byte*)info + 4) = *(int*)((byte*)other + 4);
		*(int*)((byte*)info + 8) = *(int*)((byte*)other + 8);
		*(int*)((byte*)info + 12) = *(int*)((byte*)other + 12);
		return info;
	}

	internal unsafe static void HttpTimeoutInfoClear(HttpReader.CHttpTimeoutInfo* info)
	{
		*(int*)info = 0;
		*(int*)((byte*)info + 4) = 0;
		*(int*)((byte*)info + 8) = 0;
		*(int*)((byte*)info + 12) = 0;
	}

	internal unsafe static HttpReader.CHttpTimeoutInfo* HttpTimeoutInfoAssign(HttpReader.CHttpTimeoutInfo* info, HttpReader.CHttpTimeoutInfo* other)
	{
		*(int*)info = *(int*)other;
		*(int*)((byte*)info + 4) = *(int*)((byte*)other + 4);
		*(int*)((byte*)info + 8) = *(int*)((byte*)other + 8);
		*(int*)((byte*)info + 12) = *(int*)((byte*)other + 12);
		return info;
	}

	internal unsafe static void HttpConnectSpecCopy(HttpReader.CHttpConnectSpec* spec, HttpReader.CHttpConnectSpec* other)
	{
		// Copies the string fields through AssignFrom and the plain fields by value. The proxy block at
		// offset 172 is copied field by field, in the same way as HttpProxyInfoCopy.
		AssignFrom((DString*)spec, (DString*)other);
		*(int*)((byte*)spec + 36) = *(int*)((byte*)other + 36);
		*(int*)((byte*)spec + 36 + 4) = *(int*)((byte*)other + 36 + 4);
		*(int*)((byte*)spec + 36 + 8) = *(int*)((byte*)other + 36 + 8);
		*(int*)((byte*)spec + 36 + 12) = *(int*)((byte*)other + 36 + 12);
		// The auth block fills offsets 52 to 171, ending where the proxy block starts.
		HttpAuthInfoCopy((HttpReader.CHttpAuthInfo*)((byte*)spec + 52), (HttpReader.CHttpAuthInfo*)((byte*)other + 52));
		byte* proxy;
		byte* otherProxy = (byte*)other + 172;
		proxy = (byte*)spec + 172;
		*(int*)proxy = *(int*)otherProxy;
		*(int*)(proxy + 4) = *(int*)(otherProxy + 4);
		AssignFrom((DString*)(proxy + 8), (DString*)(otherProxy + 8));
		*(int*)(proxy + 44) = *(int*)(otherProxy + 44);
		// The string at 224 is copied before the byte at 220; the two do not overlap, so the order
		// does not change the result.
		AssignFrom((DString*)((byte*)spec + 224), (DString*)((byte*)other + 224));
		*((byte*)spec + 220) = *((byte*)other + 220);
	}

	/// <summary>
	/// Destroys only the string at offset 8; the ints at 0, 4 and 44 are left as they are.
	/// </summary>
	internal unsafe static void HttpProxyInfoDispose(HttpReader.CHttpProxyInfo* info)
	{
		DStringDestroy((DString*)((byte*)info + 8));
	}

	/// <summary>
	/// Copies the string at 0, the int at 36, the string set at 40 and the int at 140, and returns
	/// settings for chaining.
	/// </summary>
	internal unsafe static HttpReader.CProxySettings* ProxySettingsAssign(HttpReader.CProxySettings* settings, HttpReader.CProxySettings* other)
	{
		AssignFrom((DString*)settings, (DString*)other);
		*(int*)((byte*)settings + 36) = *(int*)((byte*)other + 36);
		StringSetAssign((DStringSet*)((byte*)settings + 40), (DStringSet*)((byte*)other + 40));
		*(int*)((byte*)settings + 140) = *(int*)((byte*)other + 140);
		return settings;
	}

	/// <summary>
	/// The bucket index is HashName of s modulo the bucket count at offset 36, taken unsigned so
	/// the result lies in 0..count-1.
	/// </summary>
	internal unsafe static int StringHashTableBucket(CStringHashTable* table, sbyte* s)
	{
		return (int)(HashName((byte*)s) % (uint)(*(int*)((byte*)table + 36)));
	}

	/// <summary>
	/// Shifts the hash left four bits and adds each byte. When the top four bits become set, they
	/// are folded into bits 4 to 7 with XOR and then cleared, so the hash stays below 2^28. For
	/// "ab": 'a' gives 97, then 'b' gives 98 + 97*16 = 1650. An empty string hashes to 0.
	/// </summary>
	internal unsafe static uint HashName(byte* name)
	{
		uint hash = 0u;
		byte b = *name;
		if (b != 0)
		{
			while (true)
			{
				hash = b + hash * 16;
				name++;
				uint high = hash & 0xF0000000u;
				if (high != 0)
				{
					hash ^= high >> 24;
				}
				hash &= ~high;
				b = *name;
				if (b == 0)
				{
					break;
				}
			}
		}
		return hash;
	}

	/// <summary>
	/// The connect spec copy runs first and covers the leading fields. Afterwards come the
	/// crawl-specific ints, the 64-bit values at 272 and 280, three string sets at 296, 396 and
	/// 496, and the form auth info at 596.
	/// </summary>
	internal unsafe static void HttpCrawlSpecCopy(HttpReader.CHttpCrawlSpec* spec, HttpReader.CHttpCrawlSpec* other)
	{
		HttpConnectSpecCopy((HttpReader.CHttpConnectSpec*)spec, (HttpReader.CHttpConnectSpec*)other);
		*(int*)((byte*)spec + 264) = *(int*)((byte*)other + 264);
		StringSetAssign((DStringSet*)((byte*)spec + 396), (DStringSet*)((byte*)other + 396));
		StringSetAssign((DStringSet*)((byte*)spec + 496), (DStringSet*)((byte*)other + 496));
		*(long*)((byte*)spec + 280) = *(long*)((byte*)other + 280);
		*(long*)((byte*)spec + 272) = *(long*)((byte*)other + 272);
		StringSetAssign((DStringSet*)((byte*)spec + 296), (DStringSet*)((byte*)other + 296));
		*(int*)((byte*)spec + 288) = *(int*)((byte*)other + 288);
		HttpFormAuthInfoCopy((CHttpFormAuthInfo*)((byte*)spec + 596), (CHttpFormAuthInfo*)((byte*)other + 596));
		*(int*)((byte*)spec + 260) = *(int*)((byte*)other + 260);
		*(int*)((byte*)spec + 292) = *(int*)((byte*)other + 292);
	}

	/// <summary>
	/// Zeroes all eight ints. HtmlTagIteratorReset below clears only the five at 12 to 28 and keeps
	/// the three at 0, 4 and 8.
	/// </summary>
	internal unsafe static CHtmlTagIterator* HtmlTagIteratorInit(CHtmlTagIterator* iterator)
	{
		*(int*)iterator = 0;
		*(int*)((byte*)iterator + 4) = 0;
		*(int*)((byte*)iterator + 8) = 0;
		*(int*)((byte*)iterator + 12) = 0;
		*(int*)((byte*)iterator + 16) = 0;
		*(int*)((byte*)iterator + 24) = 0;
		*(int*)((byte*)iterator + 20) = 0;
		*(int*)((byte*)iterator + 28) = 0;
		return iterator;
	}

	internal unsafe static void HtmlTagIteratorReset(CHtmlTagIterator* iterator)
	{
		*(int*)((byte*)iterator + 12) = 0;
		*(int*)((byte*)iterator + 16) = 0;
		*(int*)((byte*)iterator + 24) = 0;
		*(int*)((byte*)iterator + 20) = 0;
		*(int*)((byte*)iterator + 28) = 0;
	}

	/// <summary>
	/// Initialises the embedded iterator at offset 20, then clears the two output pointers at 12
	/// and 16. SitemapParserSetData and the two output setters fill these fields afterwards.
	/// </summary>
	internal unsafe static CSitemapParser* SitemapParserInit(CSitemapParser* parser)
	{
		*(int*)parser = 0;
		*(int*)((byte*)parser + 4) = 0;
		*(int*)((byte*)parser + 8) = 0;
		HtmlTagIteratorInit((CHtmlTagIterator*)((byte*)parser + 20));
		*(int*)((byte*)parser + 12) = 0;
		*(int*)((byte*)parser + 16) = 0;
		return parser;
	}

	/// <summary>
	/// Both ints at 0 and 4 start at pData and the one at 8 holds pData + size, so a size of 0
	/// gives an empty range with start equal to end.
	/// </summary>
	internal unsafe static void SitemapParserSetData(CSitemapParser* parser, sbyte* pData, int size)
	{
		*(int*)parser = (int)pData;
		*(int*)((byte*)parser + 4) = (int)pData;
		*(int*)((byte*)parser + 8) = (int)(pData + size);
	}

	internal unsafe static void SitemapParserSetOutput(CSitemapParser* parser, CUrlOutputBase* aOutput)
	{
		*(int*)((byte*)parser + 12) = (int)aOutput;
	}

	internal unsafe static void SitemapParserSetSecondaryOutput(CSitemapParser* parser, CUrlOutputBase* aOutput)
	{
		*(int*)((byte*)parser + 16) = (int)aOutput;
	}

	/// <summary>
	/// The bounds check reads the count at urlTable + 112, the same field UrlTableCount returns. An
	/// index out of range yields null rather than a spare slot. In range, the first int of the
	/// element in the segmented array at urlTable + 60 is returned as the string.
	/// </summary>
	internal unsafe static sbyte* UrlTableGetUrl(CUrlTable* urlTable, int i)
	{
		sbyte* result;
		byte* strings = (byte*)urlTable + 4;
		if (i >= 0 && i < *(int*)(strings + 108))
		{
			result = (sbyte*)*(int*)HashNodeSegArraySlot((HashNodeSegArray*)(strings + 56), i);
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal unsafe static int UrlTableCount(CUrlTable* urlTable)
	{
		return *(int*)((byte*)urlTable + 112);
	}

	internal unsafe static void ZipZlibEngineRelease(ZipZlibEngine* engine)
	{
		ggk((ZlibEngine*)engine);
	}

	/// <summary>
	/// An index in range and inside the first segment reads the flat buffer at offset 40 directly;
	/// with segment size 16, index 5 gives buffer + 20. Later in-range indices go through
	/// HashNodeSegArraySlot. A non-negative index at or past the count first grows the count to i +
	/// 1, so touching index 9 of a 3-element array leaves 10 elements. A negative index goes
	/// straight to HashNodeSegArraySlot.
	/// </summary>
	internal unsafe static CStringHashTable.HashNode** HashNodeSegArrayAt(HashNodeSegArray* array, int i)
	{
		if (i >= 0 && i < *(int*)((byte*)array + 52))
		{
			if (i < *(int*)((byte*)array + 48))
			{
				return (CStringHashTable.HashNode**)(i * 4 + *(int*)((byte*)array + 40));
			}
			return HashNodeSegArraySlot(array, i);
		}
		if (i >= *(int*)((byte*)array + 52))
		{
			HashNodeSegArraySetCount(array, i + 1);
		}
		return HashNodeSegArraySlot(array, i);
	}

	/// <summary>
	/// Reserves room for count + 1, bumps the count, then stores the pointer v refers to in the new
	/// last slot.
	/// </summary>
	internal unsafe static void HashNodeSegArrayAppend(HashNodeSegArray* array, CStringHashTable.HashNode** v)
	{
		HashNodeSegArrayReserve(array, *(int*)((byte*)array + 52) + 1);
		*(int*)((byte*)array + 52) = *(int*)((byte*)array + 52) + 1;
		int count = *(int*)((byte*)array + 52);
		*(int*)HashNodeSegArraySlot(array, count - 1) = *(int*)v;
	}

	/// <summary>
	/// Follows the same pattern for file dates, with the count at offset 48; the value is copied
	/// with FileDateCopy into the slot gna returns.
	/// </summary>
	internal unsafe static void FileDateSegArrayAppend(po* array, DFileDate* v)
	{
		FileDateSegArrayReserve(array, *(int*)((byte*)array + 48) + 1);
		*(int*)((byte*)array + 48) = *(int*)((byte*)array + 48) + 1;
		int count = *(int*)((byte*)array + 48);
		FileDateCopy((dtsFileDate*)gna(array, count - 1), (dtsFileDate*)v);
	}

	internal unsafe static void FileDatePtrArraySetGrowBy(pp* array, int growBy)
	{
	}

	/// <summary>
	/// Raises requests below 2 to 2. Capacity is at offset 44, segment size at 48 and segments held
	/// at 60; new segments are the rounded-up quotient minus those held. For 40 elements, segment
	/// size 16 and 2 segments held, 3 - 2 = 1 segment is added. If HashNodeSegArrayTryAddBlocks
	/// fails, HashNodeSegArrayAddBlocks gets the element count for those segments instead.
	/// </summary>
	internal unsafe static void HashNodeSegArrayReserve(HashNodeSegArray* array, int newSize)
	{
		int size;
		if (newSize >= 2)
		{
			size = newSize;
		}
		else
		{
			size = 2;
		}
		newSize = size;
		if (newSize > *(int*)((byte*)array + 44))
		{
			int segmentSize = *(int*)((byte*)array + 48);
			int segmentsNeeded = (newSize + segmentSize - 1) / segmentSize - *(int*)((byte*)array + 60);
			if (!HashNodeSegArrayTryAddBlocks(array, segmentsNeeded))
			{
				HashNodeSegArrayAddBlocks(array, *(int*)((byte*)array + 48) * segmentsNeeded);
			}
		}
	}

	/// <summary>
	/// Uses the same computation with capacity at 40 and segment size at 44. gnq is tried first,
	/// and gnx receives the element count when it returns false.
	/// </summary>
	internal unsafe static void FileDateSegArrayReserve(po* array, int newSize)
	{
		int size;
		if (newSize >= 2)
		{
			size = newSize;
		}
		else
		{
			size = 2;
		}
		newSize = size;
		if (newSize > *(int*)((byte*)array + 40))
		{
			int segmentSize = *(int*)((byte*)array + 44);
			int segmentsNeeded = (newSize + segmentSize - 1) / segmentSize - *(int*)((byte*)array + 60);
			if (!gnq(array, segmentsNeeded))
			{
				gnx(array, *(int*)((byte*)array + 44) * segmentsNeeded);
			}
		}
	}

	/// <summary>
	/// Deletes each segment buffer listed in the pointer array at offset 52 and clears its entry.
	/// It then zeroes the fields at 36, 40, 48 and 60 so the array reads as empty with no segments.
	/// </summary>
	internal unsafe static void FileDateSegArrayFree(po* array)
	{
		int i = 0;
		if (0 < *(int*)((byte*)array + 60))
		{
			pp* segments = (pp*)((byte*)array + 52);
			do
			{
				delete((void*)(*(int*)FileDatePtrArrayAt(segments, i)));
				*(int*)FileDatePtrArrayAtGrow(segments, i) = 0;
				i++;
			}
			while (i < *(int*)((byte*)array + 60));
		}
		*(int*)((byte*)array + 36) = 0;
		*(int*)((byte*)array + 60) = 0;
		*(int*)((byte*)array + 40) = 0;
		*(int*)((byte*)array + 48) = 0;
	}

	/// <summary>
	/// In this array the buffer is at offset 12, not 8 as in the other pointer arrays.
	/// </summary>
	internal unsafe static void FileDatePtrArrayFreeData(pp* array)
	{
		uint data = (uint)(*(int*)((byte*)array + 12));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((byte*)array + 12) = 0;
		}
	}

	/// <summary>
	/// Stores the value v points to at offset 16 and sets the flag at 20, so FileDatePtrArrayAt
	/// returns it for out-of-range reads. It also sets the count at 8 to 0, which empties the
	/// array.
	/// </summary>
	internal unsafe static void FileDatePtrArraySetDefault(pp* array, DFileDate** v)
	{
		*(int*)((byte*)array + 16) = *(int*)v;
		*(int*)((byte*)array + 20) = 1;
		*(int*)((byte*)array + 8) = 0;
	}

	/// <summary>
	/// In range (0 &lt;= i &lt; count at 8), returns buffer + i*4. Otherwise it returns the default
	/// slot at 16 when the flag at 20 is set; failing that, it calls gnw with i and returns the
	/// buffer pointer itself.
	/// </summary>
	internal unsafe static DFileDate** FileDatePtrArrayAt(pp* array, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((byte*)array + 8))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		if ((byte)inRange != 0)
		{
			return (DFileDate**)(i * 4 + *(int*)((byte*)array + 12));
		}
		if (*(int*)((byte*)array + 20) != 0)
		{
			return (DFileDate**)((byte*)array + 16);
		}
		gnw(array, i);
		return (DFileDate**)*(int*)((byte*)array + 12);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FileDateSegArrayIsValidIndex(po* array, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((byte*)array + 48))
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
	/// HashNodePtrArrayItem below does the same lookup.
	/// </summary>
	internal unsafe static CStringHashTable.HashNode*** HashNodePtrArrayAt(HashNodeBlockPtrArray* array, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((byte*)array + 4))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		if ((byte)inRange != 0)
		{
			return (CStringHashTable.HashNode***)(i * 4 + *(int*)((byte*)array + 8));
		}
		return (CStringHashTable.HashNode***)((byte*)array + 12);
	}

	/// <summary>
	/// Tests against the capacity at offset 44, not the count, so a reserved but unused index still
	/// passes. HashNodeSegArrayIsValidIndex below tests the count at 52.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HashNodeSegArrayIsAllocated(HashNodeSegArray* array, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((byte*)array + 44))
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
	internal unsafe static bool HashNodeSegArrayIsValidIndex(HashNodeSegArray* array, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((byte*)array + 52))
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
	/// Shrinking from 5 to 3 passes indices 3 and 4; growing from 3 to 5 also passes 3 and 4.
	/// Capacity is reserved before the count is stored, so the new slots exist when the count
	/// changes.
	/// </summary>
	internal unsafe static void HashNodeSegArraySetCount(HashNodeSegArray* array, int newCount)
	{
		// When the flag at offset 121 is set, the elements between the old and new counts are
		// passed to HashNodeSegArrayDeleteRange before the count changes.
		if (*((byte*)array + 121) != 0)
		{
			int count = *(int*)((byte*)array + 52);
			if (count > newCount)
			{
				HashNodeSegArrayDeleteRange(array, newCount, count - 1);
			}
			else
			{
				int last = newCount - 1;
				HashNodeSegArrayDeleteRange(array, count, last);
			}
		}
		HashNodeSegArrayReserve(array, newCount);
		*(int*)((byte*)array + 52) = newCount;
	}

	/// <summary>
	/// Calls HashNodePtrArrayGrow only when HashNodePtrArrayTryGrow returns false.
	/// </summary>
	internal unsafe static void HashNodePtrArrayReserve(HashNodeBlockPtrArray* array, int newSize)
	{
		if (!HashNodePtrArrayTryGrow(array, newSize))
		{
			HashNodePtrArrayGrow(array, newSize);
		}
	}

	/// <summary>
	/// For a negative index, gnw is called and the buffer start returned. Otherwise, when i is at
	/// or past the capacity at 4, gok is tried with i + 1 and gom follows if it returns false. When
	/// i is at or past the count at 8, gol is called with i + 1 before the element address is
	/// formed.
	/// </summary>
	internal unsafe static DFileDate** FileDatePtrArrayAtGrow(pp* array, int i)
	{
		DFileDate** result;
		if (i < 0)
		{
			gnw(array, i);
			result = (DFileDate**)*(int*)((byte*)array + 12);
		}
		else
		{
			if (i >= *(int*)((byte*)array + 4))
			{
				int aSize = i + 1;
				if (!gok(array, aSize))
				{
					gom(array, aSize);
				}
			}
			if (i >= *(int*)((byte*)array + 8))
			{
				gol(array, i + 1);
			}
			result = (DFileDate**)(i * 4 + *(int*)((byte*)array + 12));
		}
		return result;
	}

	internal unsafe static void FileDatePtrArrayReserve(pp* array, int newSize)
	{
		if (!gok(array, newSize))
		{
			gom(array, newSize);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FileDatePtrArrayIsValidIndex(pp* array, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((byte*)array + 8))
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
	/// Resets only the count; the buffer and capacity are kept.
	/// </summary>
	internal unsafe static void FileDatePtrArrayClear(pp* array)
	{
		*(int*)((byte*)array + 8) = 0;
	}

	internal unsafe static int FileDatePtrArrayCount(pp* array)
	{
		return *(int*)((byte*)array + 8);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HashNodePtrArrayIsValidIndex(HashNodeBlockPtrArray* array, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((byte*)array + 4))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		return (byte)inRange != 0;
	}

	internal unsafe static int HashNodePtrArrayCount(HashNodeBlockPtrArray* array)
	{
		return *(int*)((byte*)array + 4);
	}

	internal unsafe static CStringHashTable.HashNode*** HashNodePtrArrayItem(HashNodeBlockPtrArray* array, int i)
	{
		int inRange;
		if (i >= 0 && i < *(int*)((byte*)array + 4))
		{
			inRange = 1;
		}
		else
		{
			inRange = 0;
		}
		if ((byte)inRange != 0)
		{
			return (CStringHashTable.HashNode***)(i * 4 + *(int*)((byte*)array + 8));
		}
		return (CStringHashTable.HashNode***)((byte*)array + 12);
	}

	/// <summary>
	/// Follows the same steps as FileDatePtrArrayAtGrow with this array's own fields: capacity at
	/// 0, count at 4, buffer at 8. A negative index goes to HashNodePtrArrayIndexError and the
	/// buffer start is returned.
	/// </summary>
	internal unsafe static CStringHashTable.HashNode*** HashNodePtrArrayAtGrow(HashNodeBlockPtrArray* array, int i)
	{
		CStringHashTable.HashNode*** result;
		if (i < 0)
		{
			HashNodePtrArrayIndexError(array, i);
			result = (CStringHashTable.HashNode***)*(int*)((byte*)array + 8);
		}
		else
		{
			if (i >= *(int*)array)
			{
				int aSize = i + 1;
				if (!HashNodePtrArrayTryGrow(array, aSize))
				{
					HashNodePtrArrayGrow(array, aSize);
				}
			}
			if (i >= *(int*)((byte*)array + 4))
			{
				HashNodePtrArraySetCount(array, i + 1);
			}
			result = (CStringHashTable.HashNode***)(i * 4 + *(int*)((byte*)array + 8));
		}
		return result;
	}

	/// <summary>
	/// Frees the old buffer at 12, stores the new one and sets the capacity at 4 to aSize; the
	/// count at 8 is unchanged.
	/// </summary>
	internal unsafe static void FileDatePtrArraySetData(pp* array, int aSize, DFileDate** tempNewArray)
	{
		uint data = (uint)(*(int*)((byte*)array + 12));
		if (data != 0)
		{
			delete((void*)data);
			*(int*)((byte*)array + 12) = 0;
		}
		*(int*)((byte*)array + 12) = (int)tempNewArray;
		*(int*)((byte*)array + 4) = aSize;
	}

	internal unsafe static CStringHashTable.HashNode*** HashNodePtrArrayAllocate(HashNodeBlockPtrArray* array, int aSize)
	{
		return HashNodePtrAllocatorAlloc((HashNodeBlockPtrAllocator*)((byte*)array + 56), aSize);
	}

	/// <summary>
	/// HashNodePtrArrayFreeData runs before the new buffer is stored. aShouldDelete is recorded at
	/// offset 17.
	/// </summary>
	internal unsafe static void HashNodePtrArraySetData(HashNodeBlockPtrArray* array, int aSize, CStringHashTable.HashNode*** tempNewArray, [MarshalAs(UnmanagedType.U1)] bool aShouldDelete)
	{
		// Capacity at offset 0 takes aSize; the count at 4 is left as it was.
		HashNodePtrArrayFreeData(array);
		*(int*)((byte*)array + 8) = (int)tempNewArray;
		*(int*)array = aSize;
		*(sbyte*)((byte*)array + 17) = (aShouldDelete ? ((sbyte)1) : ((sbyte)0));
	}

	/// <summary>
	/// Copies through FileDateCopy and returns date so assignments can chain.
	/// </summary>
	internal unsafe static DFileDate* FileDateAssign(DFileDate* date, DFileDate* other)
	{
		FileDateCopy((dtsFileDate*)date, (dtsFileDate*)other);
		return date;
	}

	/// <summary>
	/// Reads the int at offset 44 with no check or side effect.
	/// </summary>
	internal unsafe static int ReaderGetState(CReader* reader)
	{
		return *(int*)((byte*)reader + 44);
	}
}
