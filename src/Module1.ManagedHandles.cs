/*
 * Links native records, read and written at fixed byte offsets, to managed objects held through
 * GCHandles. The raw records rely on two patterns. Copy helpers copy only the smaller of two
 * record sizes and keep the destination's own size field. Wrappers pair an owned-flag byte with a
 * 32-bit pointer, and only an owned pointer is released. Each managed object lives behind a slot
 * whose first int holds a GCHandle: Alloc must run before Get, Set or Assign, and Free must run
 * once, after which the slot reads zero. Status notifications first check for a handler, then
 * refresh one shared progress object, then pass it to OnProgressUpdate.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using evveVan.Engine;

internal partial class Module1
{
	/// <summary>
	/// Copies the reader's name into the first 512 bytes of fi. A display name, or the name again
	/// when there is none, goes into bytes 512 to 1023. Two dates are copied, and the size is
	/// stored both as a long at 1606 and as an int at 1024.
	/// </summary>
	internal unsafe static void FillFileInfo(dtsInputStreamReader* a, dtsFileInfo* fi)
	{
		// remaining counts free bytes including the terminator, so each copy writes at most 511
		// characters plus a zero. With a 600-character source, 511 characters are copied, the loop
		// breaks, and byte 511 gets the terminator.
		int remaining = 512;
		// The int at offset 4 is read as a pointer to a zero-terminated string.
		sbyte* source = (sbyte*)(*(int*)((byte*)a + 4));
		sbyte* target = (sbyte*)fi;
		// With no source, fi still gets an empty string in its first byte.
		if (source != null)
		{
			if (fi != null)
			{
				sbyte ch = *source;
				while (ch != 0)
				{
					int before = remaining;
					remaining--;
					// A value of one or less means only the terminator slot is left.
					if (before <= 1)
					{
						break;
					}
					*target = ch;
					target++;
					source++;
					ch = *source;
				}
				*target = 0;
			}
		}
		else if (fi != null)
		{
			*(sbyte*)fi = 0;
		}
		// The optional display name sits at offset 46; when it is null, the else branch copies the
		// name from offset 4 into the second field instead.
		sbyte* displayName = (sbyte*)(*(int*)((byte*)a + 46));
		if (displayName != null)
		{
			remaining = 512;
			source = displayName;
			target = (sbyte*)((byte*)fi + 512);
			if (target != null)
			{
				sbyte ch = *source;
				while (ch != 0)
				{
					int before = remaining;
					remaining--;
					if (before <= 1)
					{
						break;
					}
					*target = ch;
					target++;
					source++;
					ch = *source;
				}
				*target = 0;
			}
		}
		else
		{
			remaining = 512;
			source = (sbyte*)(*(int*)((byte*)a + 4));
			target = (sbyte*)((byte*)fi + 512);
			if (source != null)
			{
				if (fi != null)
				{
					sbyte ch = *source;
					while (ch != 0)
					{
						int before = remaining;
						remaining--;
						if (before <= 1)
						{
							break;
						}
						*target = ch;
						target++;
						source++;
						ch = *source;
					}
					*target = 0;
				}
			}
			else if (fi != null)
			{
				*(sbyte*)((byte*)fi + 512) = 0;
			}
		}
		// Two seven-byte date fields are copied, from source offsets 16 and 23 to fi offsets 1028
		// and 1035.
		CopyDate((dtsFileDate*)((byte*)fi + 1028), (dtsFileDate*)((byte*)a + 16));
		CopyDate((dtsFileDate*)((byte*)fi + 1035), (dtsFileDate*)((byte*)a + 23));
		dtsInputStream* stream = (dtsInputStream*)((byte*)a + 4);
		// The 64-bit size at offset 86 is preferred; a zero or negative value falls back to the
		// 32-bit size at offset 8.
		long num = *(long*)((byte*)stream + 86);
		long num2;
		if (num <= 0L)
		{
			num2 = (long)(*(int*)((byte*)stream + 8));
		}
		else
		{
			num2 = num;
		}
		*(long*)((byte*)fi + 1606) = num2;
		// Sizes above int.MaxValue store 0 in the int field. For example, 3,000,000,000 gives
		// 3,000,000,000 at 1606 and 0 at 1024.
		if (num2 > 2147483647L)
		{
			*(int*)((byte*)fi + 1024) = 0;
		}
		else
		{
			*(int*)((byte*)fi + 1024) = (int)num2;
		}
		*(sbyte*)((byte*)fi + 1042) = 0;
	}

	/// <summary>
	/// Uses 52 as the size of any header whose size field is zero.
	/// </summary>
	internal unsafe static void CopyDataSourceHeader(dtsDataSource* a, dtsDataSource* other)
	{
		CopyDataSourceBuffer(a, other, 52);
	}

	/// <summary>
	/// Copies exactly 528 bytes, with no size field consulted.
	/// </summary>
	internal unsafe static void CopyEngineFunctions(dtsEngineFunctions* a, dtsEngineFunctions* other)
	{
		memmove((void*)a, (void*)other, 528u);
	}

	internal unsafe static void CopyDataSourceFileInfo(dtsDataSourceFileInfo* a, dtsDataSourceFileInfo* other)
	{
		CopyDataSourceFileInfoBuffer(a, other, 74);
	}

	/// <summary>
	/// Returns p as a read/write stream only when its first int equals the fixed tag value; any
	/// other value, or a null p, gives null.
	/// </summary>
	internal unsafe static dtsReadWriteStreamInterface* AsReadWriteStream(void* p)
	{
		if (p != null && *(int*)p == 1920234351)
		{
			return (dtsReadWriteStreamInterface*)p;
		}
		return null;
	}

	/// <summary>
	/// The size field is the int at offset 54, and zero means defaultSize. Only the smaller of the
	/// two sizes is copied. For example, a dest of 60 and a source of 0 with default 80 copies 60
	/// bytes.
	/// </summary>
	internal unsafe static void CopyInputStreamBuffer(dtsInputStream* dest, dtsInputStream* source, int defaultSize)
	{
		int val = *(int*)((byte*)dest + 54);
		int val2 = ((val == 0) ? defaultSize : val);
		int val3 = *(int*)((byte*)source + 54);
		int val4 = ((val3 == 0) ? defaultSize : val3);
		int num = ((val2 <= val4) ? val2 : val4);
		int num2 = val;
		// memmove overwrites dest's size field with the source's, so the original raw value, zero
		// included, is written back on the next line.
		memmove((void*)dest, (void*)source, (uint)num);
		*(int*)((byte*)dest + 54) = num2;
	}

	/// <summary>
	/// Same smaller-size copy as CopyInputStreamBuffer, with the size field at offset 1602.
	/// </summary>
	internal unsafe static void CopyFileInfoBuffer(dtsFileInfo* dest, dtsFileInfo* source, int defaultSize)
	{
		int val = *(int*)((byte*)dest + 1602);
		int val2 = ((val == 0) ? defaultSize : val);
		int val3 = *(int*)((byte*)source + 1602);
		int val4 = ((val3 == 0) ? defaultSize : val3);
		int num = ((val2 <= val4) ? val2 : val4);
		int num2 = val;
		memmove((void*)dest, (void*)source, (uint)num);
		*(int*)((byte*)dest + 1602) = num2;
	}

	/// <summary>
	/// Same smaller-size copy, with the container item's size field at offset 1602.
	/// </summary>
	internal unsafe static void CopyContainerItemBuffer(dtsContainerItemInfo* dest, dtsContainerItemInfo* source, int defaultSize)
	{
		int val = *(int*)((byte*)dest + 1602);
		int val2 = ((val == 0) ? defaultSize : val);
		int val3 = *(int*)((byte*)source + 1602);
		int val4 = ((val3 == 0) ? defaultSize : val3);
		int num = ((val2 <= val4) ? val2 : val4);
		int num2 = val;
		memmove((void*)dest, (void*)source, (uint)num);
		*(int*)((byte*)dest + 1602) = num2;
	}

	/// <summary>
	/// Same smaller-size copy, with the size field as the record's first int.
	/// </summary>
	internal unsafe static void CopyDataSourceBuffer(dtsDataSource* dest, dtsDataSource* source, int defaultSize)
	{
		int val = *(int*)dest;
		int val2 = ((val == 0) ? defaultSize : val);
		int val3 = *(int*)source;
		int val4 = ((val3 == 0) ? defaultSize : val3);
		int num = ((val2 <= val4) ? val2 : val4);
		int num2 = val;
		memmove((void*)dest, (void*)source, (uint)num);
		*(int*)dest = num2;
	}

	/// <summary>
	/// Same smaller-size copy, with the size field as the first int of the record.
	/// </summary>
	internal unsafe static void CopyDataSourceFileInfoBuffer(dtsDataSourceFileInfo* dest, dtsDataSourceFileInfo* source, int defaultSize)
	{
		int val = *(int*)dest;
		int val2 = ((val == 0) ? defaultSize : val);
		int val3 = *(int*)source;
		int val4 = ((val3 == 0) ? defaultSize : val3);
		int num = ((val2 <= val4) ? val2 : val4);
		int num2 = val;
		memmove((void*)dest, (void*)source, (uint)num);
		*(int*)dest = num2;
	}

	/// <summary>
	/// Returns the 64-bit size at 2154 when the record holds it and it is non-zero; otherwise
	/// returns the 32-bit size at 2134.
	/// </summary>
	internal unsafe static long GetItemSize(dtsContainerItemInfo* a)
	{
		// The 64-bit field at 2154 ends at byte 2162, so records declaring fewer than 2162 bytes
		// do not contain it. A negative size field becomes a large unsigned value here.
		if ((uint)(*(int*)((byte*)a + 1602)) < 2162u)
		{
			return (long)(*(int*)((byte*)a + 2134));
		}
		long num = *(long*)((byte*)a + 2154);
		if (num != 0L)
		{
			return num;
		}
		return (long)(*(int*)((byte*)a + 2134));
	}

	/// <summary>
	/// The 64-bit field is written only when the record is large enough. The 32-bit field gets v
	/// only when v is below int.MaxValue and 0 otherwise; for example, v = 5,000,000,000 stores
	/// that value at 2154 and 0 at 2134.
	/// </summary>
	internal unsafe static void SetItemSize(dtsContainerItemInfo* a, long v)
	{
		if ((uint)(*(int*)((byte*)a + 1602)) >= 2162u)
		{
			*(long*)((byte*)a + 2154) = v;
		}
		if (v < 2147483647L)
		{
			*(int*)((byte*)a + 2134) = (int)v;
		}
		else
		{
			*(int*)((byte*)a + 2134) = 0;
		}
	}

	/// <summary>
	/// Releases the contents; when bit 0 of flags is set it also frees the 7436-byte block. Either
	/// way it returns a.
	/// </summary>
	internal unsafe static void* DestroyOptions(DOptions* a, uint flags)
	{
		ReleaseOptions(a);
		if ((flags & 1) != 0)
		{
			delete((void*)a, 7436u);
		}
		return (void*)a;
	}

	/// <summary>
	/// Same pattern for error info: free the contents, then delete the 84 bytes only when bit 0 of
	/// flags is set.
	/// </summary>
	internal unsafe static void* DestroyErrorInfo(dtsErrorInfo* a, uint flags)
	{
		FreeErrorInfo(a);
		if ((flags & 1) != 0)
		{
			delete((void*)a, 84u);
		}
		return (void*)a;
	}

	/// <summary>
	/// Returns the native cache handle stored at offset 4.
	/// </summary>
	internal unsafe static void* GetCacheHandle(dtsIndexCache* a)
	{
		return (void*)(*(int*)((byte*)a + 4));
	}

	internal unsafe static dtsInputStream* GetInputStream(InternalApiIndexJob.CInputStreamMaker* a)
	{
		return ResolveInputStream(*(int*)((byte*)a + 1780));
	}

	/// <summary>
	/// Retargets a's existing GCHandle to r's array rather than allocating, so a must already hold
	/// a live handle; a and r then reach one array through two handles.
	/// </summary>
	internal unsafe static ByteArrayHandle* AssignByteArrayHandle(ByteArrayHandle* a, ByteArrayHandle* r)
	{
		byte[] t = GetByteArray(r);
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeByteArrayHandle(ByteArrayHandle* a)
	{
		// After Free, the slot is zeroed so it no longer holds a freed handle value.
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// Allocates a normal GCHandle and stores its value in the slot as a 32-bit int;
	/// FreeByteArrayHandle must release it later.
	/// </summary>
	internal unsafe static ByteArrayHandle* AllocByteArrayHandle(ByteArrayHandle* a, byte[] t)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	/// <summary>
	/// Stream version of the retargeting assign; slot a must already hold a live handle.
	/// </summary>
	internal unsafe static NativeSlot* AssignStreamHandle(NativeSlot* a, NativeSlot* r)
	{
		Stream t = GetStream(r);
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeStreamHandle(NativeSlot* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// Allocates a second handle to r's target, so a and r must each be freed separately.
	/// </summary>
	[SpecialName]
	internal unsafe static NativeSlot* CloneStreamHandle(NativeSlot* a, NativeSlot* r)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)r);
		IntPtr intPtr2 = (IntPtr)GCHandle.Alloc(gCHandle.Target);
		*(int*)a = (int)intPtr2.ToPointer();
		return a;
	}

	/// <summary>
	/// Allocates the stream's handle; FreeStreamHandle must release it.
	/// </summary>
	internal unsafe static NativeSlot* AllocStreamHandle(NativeSlot* a, Stream t)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	internal unsafe static void ResetBufferHandle(BufferHandle* a)
	{
		ReleaseStream(a);
	}

	/// <summary>
	/// Clears the owned pointer and flag before releasing, so ReleaseStream sees nothing to free.
	/// Then it takes p, and sets the ownership flag only when p is non-null.
	/// </summary>
	internal unsafe static BufferHandle* AssignInputStreamBase(BufferHandle* a, DInputStreamBase* p)
	{
		*(sbyte*)((byte*)a + 4) = 0;
		*(int*)a = 0;
		ReleaseStream(a);
		*(int*)a = (int)p;
		*(sbyte*)((byte*)a + 4) = (sbyte)((p != null) ? 1 : 0);
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static byte[] GetByteArray(ByteArrayHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		return (byte[])gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static Stream GetStream(NativeSlot* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		return (Stream)gCHandle.Target;
	}

	/// <summary>
	/// Detaches the pointer and the owned flag without releasing anything.
	/// </summary>
	internal unsafe static void ClearHandleFlag(BufferHandle* a)
	{
		*(sbyte*)((byte*)a + 4) = 0;
		*(int*)a = 0;
	}

	internal unsafe static TypeId GetConvertTypeId(DFileConvertJob* a)
	{
		return (TypeId)(*(int*)((byte*)a + 780));
	}

	internal unsafe static dtsErrorInfo* GetJobErrorInfo(DJobBase* a)
	{
		return (dtsErrorInfo*)((byte*)a + 8);
	}

	internal unsafe static void SetJobCache(DFileConvertJob* a, void* hCache)
	{
		*(int*)((byte*)a + 800) = (int)hCache;
	}

	internal unsafe static void CopyExtractionOptions(DExtractionOptions* a, DExtractionOptions* other)
	{
		// Copies only the option block embedded at offset 264 of each wrapper.
		CopyExtractionOptions((dtsExtractionOptions*)((byte*)a + 264), (dtsExtractionOptions*)((byte*)other + 264));
	}

	internal unsafe static dtsExtractionOptions* GetExtractionOptions(DExtractionOptions* a)
	{
		return (dtsExtractionOptions*)((byte*)a + 264);
	}

	internal unsafe static void CopyConvertJobOptions(DFileConvertJob* a, DExtractionOptions* opts)
	{
		// After the options are copied into the embedded copy at 844, the pointer at 792 is set to
		// offset 1108, which is 844 + 264, the option block inside that copy.
		CopyExtractionOptions((DExtractionOptions*)((byte*)a + 844), opts);
		*(int*)((byte*)a + 792) = (int)((byte*)a + 1108);
	}

	internal unsafe static void SetExtractionFlags(DExtractionOptions* a, int f)
	{
		*(int*)((byte*)a + 268) = f;
	}

	internal unsafe static void SetConvertJobCode(DFileConvertJob* a, int v)
	{
		*(int*)((byte*)a + 760) = v;
	}

	internal unsafe static void SetConvertDocId(DFileConvertJob* a, int docId)
	{
		*(int*)((byte*)a + 772) = docId;
	}

	internal unsafe static void SetConvertJobType(DFileConvertJob* a, int t)
	{
		*(int*)((byte*)a + 768) = t;
	}

	/// <summary>
	/// Placement delete does nothing, because PlacementNew allocates nothing and just returns
	/// place.
	/// </summary>
	internal unsafe static void delete(void* memory, void* place, o.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* PlacementNew(uint size, void* place, o.__clr_placement_new_t tag)
	{
		return place;
	}

	internal unsafe static int GetConvertJobType(DFileConvertJob* a)
	{
		return *(int*)((byte*)a + 768);
	}

	internal unsafe static int GetConvertDocId(DFileConvertJob* a)
	{
		return *(int*)((byte*)a + 772);
	}

	/// <summary>
	/// Counts are refreshed before the int at offset 36 is read.
	/// </summary>
	internal unsafe static int GetSearchResultFlags(dtsSearchResults* a)
	{
		RefreshSearchResultCounts(a, 0);
		return *(int*)((byte*)a + 36);
	}

	internal unsafe static int* GetSearchHitsPointer(DSearchResults* a)
	{
		// The pointer at 239 is returned only when the int at 488 is -1 or above; anything lower
		// gives null.
		if (*(int*)((byte*)a + 488) > -1)
		{
			return (int*)(*(int*)((byte*)a + 239));
		}
		return null;
	}

	internal unsafe static int* GetSearchHits(DSearchResults* a)
	{
		// Same rule as GetSearchHitsPointer, written as one expression.
		return (*(int*)((byte*)a + 488) > -1) ? ((int*)(*(int*)((byte*)a + 239))) : null;
	}

	internal unsafe static int GetSearchResultTotal(dtsSearchResults* a)
	{
		// Counts are refreshed before the total at offset 20 is read.
		RefreshSearchResultCounts(a, 0);
		return *(int*)((byte*)a + 20);
	}

	internal unsafe static DStringProperty* GetSearchProperty(DSearchResults* a)
	{
		// Document details are loaded before the embedded property at offset 596 is returned.
		LoadDocDetails(a);
		return (DStringProperty*)((byte*)a + 596);
	}

	internal unsafe static string GetPropertyText(DStringProperty* a)
	{
		return MakeManagedString((DString*)a);
	}

	/// <summary>
	/// The flag and the handle are zeroed before OpenIndexCache runs, so opening starts from an
	/// empty wrapper.
	/// </summary>
	internal unsafe static dtsIndexCache* InitIndexCache(dtsIndexCache* a, int maxCount, int flags)
	{
		*(sbyte*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		OpenIndexCache(a, maxCount, flags);
		return a;
	}

	/// <summary>
	/// The native cache is freed only when the owned-flag byte is set. Handle and flag are cleared
	/// either way, so a second call sees handle 0 and does nothing.
	/// </summary>
	internal unsafe static void DisposeIndexCache(dtsIndexCache* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0)
		{
			if (*(byte*)a != 0)
			{
				dtsIndexCache_Free((void*)num);
			}
			*(int*)((byte*)a + 4) = 0;
			*(sbyte*)a = 0;
		}
	}

	/// <summary>
	/// Without a handle, the call is skipped and status is left unchanged.
	/// </summary>
	internal unsafe static void GetIndexCacheStatus(dtsIndexCache* a, dtsIndexCacheStatus* status)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0)
		{
			dtsIndexCache_GetStatus((void*)num, status);
		}
	}

	/// <summary>
	/// Without a handle, the options are ignored.
	/// </summary>
	internal unsafe static void SetIndexCacheOptions(dtsIndexCache* a, dtsIndexCacheOptions* options)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0)
		{
			dtsIndexCache_SetOptions((void*)num, options);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CloseIndexCacheIndex(dtsIndexCache* a, sbyte* filenamePattern)
	{
		// Returns false when there is no cache; otherwise true when the native close returns
		// non-zero.
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0)
		{
			bool result = dtsIndexCache_CloseIndex((void*)num, filenamePattern) != 0;
			return result;
		}
		return false;
	}

	internal unsafe static void* GetOpenIndexes(dtsIndexCache* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		// Gives null when no cache is open.
		return (num != 0) ? ((void*)dtsIndexCache_GetOpenIndexes((void*)num)) : null;
	}

	/// <summary>
	/// Forgets the handle and the flag without freeing the native cache.
	/// </summary>
	internal unsafe static void ResetIndexCache(dtsIndexCache* a)
	{
		*(sbyte*)a = 0;
		*(int*)((byte*)a + 4) = 0;
	}

	/// <summary>
	/// Same release rule as DisposeIndexCache.
	/// </summary>
	internal unsafe static void FreeIndexCache(dtsIndexCache* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0)
		{
			if (*(byte*)a != 0)
			{
				dtsIndexCache_Free((void*)num);
			}
			*(int*)((byte*)a + 4) = 0;
			*(sbyte*)a = 0;
		}
	}

	/// <summary>
	/// Releases like DisposeIndexCache, then deletes the 8-byte wrapper itself when bit 0 of flags
	/// is set.
	/// </summary>
	internal unsafe static void* DestroyIndexCache(dtsIndexCache* a, uint flags)
	{
		uint num = (uint)(*(int*)((byte*)a + 4));
		if (num != 0)
		{
			if (*(byte*)a != 0)
			{
				dtsIndexCache_Free((void*)num);
			}
			*(int*)((byte*)a + 4) = 0;
			*(sbyte*)a = 0;
		}
		if ((flags & 1) != 0)
		{
			delete((void*)a, 8u);
		}
		return (void*)a;
	}

	/// <summary>
	/// Resets the three embedded sub-statuses at offsets 0, 428 and 560, then zeroes the ints at
	/// 692 to 708.
	/// </summary>
	internal unsafe static void ResetJobStatus(InternalApiIndexJob.CJobStatus* a)
	{
		ResetIndexProgress((InternalApiIndexJob.CIndexProgressWithBuffers*)a);
		ResetMergeStatus((InternalApiIndexJob.CMergeStatusWithBuffers*)((byte*)a + 428));
		ResetVerifyStatus((InternalApiIndexJob.CVerifyStatusWithBuffers*)((byte*)a + 560));
		*(int*)((byte*)a + 696) = 0;
		*(int*)((byte*)a + 700) = 0;
		*(int*)((byte*)a + 692) = 0;
		*(int*)((byte*)a + 708) = 0;
		*(int*)((byte*)a + 704) = 0;
	}

	/// <summary>
	/// When fLazy is non-zero, the copy is skipped if both records hold the same int at 704.
	/// Otherwise the three presence flags and the int at 708 are copied, and each sub-status is
	/// copied only when its flag is set.
	/// </summary>
	internal unsafe static void UpdateJobStatus(InternalApiIndexJob.CJobStatus* a, InternalApiIndexJob.CJobStatus* other, int fLazy)
	{
		if (fLazy == 0 || *(int*)((byte*)a + 704) != *(int*)((byte*)other + 704))
		{
			*(int*)((byte*)a + 692) = *(int*)((byte*)other + 692);
			*(int*)((byte*)a + 696) = *(int*)((byte*)other + 696);
			*(int*)((byte*)a + 700) = *(int*)((byte*)other + 700);
			*(int*)((byte*)a + 708) = *(int*)((byte*)other + 708);
			if (*(int*)((byte*)a + 692) != 0)
			{
				CopyFrom((InternalApiIndexJob.CIndexProgressWithBuffers*)a, (dtsIndexProgressInfo*)other);
			}
			if (*(int*)((byte*)a + 696) != 0)
			{
				CopyFrom((InternalApiIndexJob.CMergeStatusWithBuffers*)((byte*)a + 428), (dtsMergeStatusInfo*)((byte*)other + 428));
			}
			if (*(int*)((byte*)a + 700) != 0)
			{
				CopyFrom((InternalApiIndexJob.CVerifyStatusWithBuffers*)((byte*)a + 560), (dtsVerifyStatusInfo*)((byte*)other + 560));
			}
			*(int*)((byte*)a + 704) = *(int*)((byte*)other + 704);
		}
	}

	/// <summary>
	/// Index, merge, verify and finish callbacks have empty bodies here.
	/// </summary>
	internal unsafe static void OnIndexProgress(InternalApiIndexJob.CApiIndexJob* a, dtsIndexProgressInfo* info)
	{
	}

	internal unsafe static void OnMergeStatus(InternalApiIndexJob.CApiIndexJob* a, dtsMergeStatusInfo* info)
	{
	}

	internal unsafe static void OnVerifyStatus(InternalApiIndexJob.CApiIndexJob* a, dtsVerifyStatusInfo* info)
	{
	}

	internal unsafe static void OnIndexJobFinished(InternalApiIndexJob.CApiIndexJob* a)
	{
	}

	internal unsafe static void* GetStreamMakerPointer(InternalApiIndexJob.CInputStreamMaker* a)
	{
		// Returns the pointer stored at offset 1776.
		return (void*)(*(int*)((byte*)a + 1776));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNetStreamAtEnd(CNetInputStream* a)
	{
		// The stream counts as at end when byte 1924 is non-zero.
		return *(byte*)((byte*)a + 1924) != 0;
	}

	internal unsafe static sbyte* GetNetStreamBuffer(CNetInputStream* a)
	{
		return (sbyte*)(*(int*)((byte*)a + 1896));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetNetDataSourceText(CNetDataSource* a, DString* dest)
	{
		// When byte 230 is set, dest takes the string at 232 (characters pointer at +12, length at
		// +4). When it is clear, dest is left untouched and false is returned.
		if (*(byte*)((byte*)a + 230) != 0)
		{
			AssignString(dest, *(sbyte**)((byte*)a + 232 + 12), *(int*)((byte*)a + 232 + 4));
		}
		return *(byte*)((byte*)a + 230) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetNetJobText(CApiIndexJobForNet* a, DString* dest)
	{
		// Same check as TryGetNetDataSourceText, applied to the data source embedded at offset
		// 4840 of the job.
		if (*(byte*)((byte*)a + 4840 + 230) != 0)
		{
			AssignString(dest, *(sbyte**)((byte*)a + 4840 + 232 + 12), *(int*)((byte*)a + 4840 + 232 + 4));
		}
		return *(byte*)((byte*)a + 4840 + 230) != 0;
	}

	internal unsafe static void NotifyIndexProgress(CApiIndexJobForNet* a, dtsIndexProgressInfo* info)
	{
		// The handler slot is at 4824 and the shared progress-info slot at 4832. Nothing happens
		// when there is no handler.
		CApiIndexJobForNet* ptr = (CApiIndexJobForNet*)((byte*)a + 4824);
		if (GetStatusHandlerChecked((StatusHandlerHandle*)ptr) != null)
		{
			// The native progress is copied into the managed object first, so the handler sees
			// current values.
			CopyIndexProgressToNet(a, info);
			GetStatusHandler((StatusHandlerHandle*)ptr).OnProgressUpdate(GetProgressInfoChecked((ProgressInfoHandle*)((byte*)a + 4832)));
		}
	}

	internal unsafe static void NotifyMergeStatus(CApiIndexJobForNet* a, dtsMergeStatusInfo* info)
	{
		CApiIndexJobForNet* ptr = (CApiIndexJobForNet*)((byte*)a + 4824);
		if (GetStatusHandlerChecked((StatusHandlerHandle*)ptr) != null)
		{
			// Merge status is copied into the same shared progress object before the handler is
			// called.
			CApiIndexJobForNet* ptr2 = (CApiIndexJobForNet*)((byte*)a + 4832);
			InternalIndexJobUtil.CopyInfo(GetProgressInfoChecked((ProgressInfoHandle*)ptr2), info);
			GetStatusHandler((StatusHandlerHandle*)ptr).OnProgressUpdate(GetProgressInfoChecked((ProgressInfoHandle*)ptr2));
		}
	}

	internal unsafe static void NotifyVerifyStatus(CApiIndexJobForNet* a, dtsVerifyStatusInfo* info)
	{
		CApiIndexJobForNet* ptr = (CApiIndexJobForNet*)((byte*)a + 4824);
		if (GetStatusHandlerChecked((StatusHandlerHandle*)ptr) != null)
		{
			// Verify status reuses the shared progress object in the same way.
			CApiIndexJobForNet* ptr2 = (CApiIndexJobForNet*)((byte*)a + 4832);
			InternalIndexJobUtil.CopyInfo(GetProgressInfoChecked((ProgressInfoHandle*)ptr2), info);
			GetStatusHandler((StatusHandlerHandle*)ptr).OnProgressUpdate(GetProgressInfoChecked((ProgressInfoHandle*)ptr2));
		}
	}

	internal unsafe static void ReleaseNativeHandle(JobArrayHolder* a)
	{
		// Memory at offset 8 is released only when that pointer is set; the ints at 0 and 4 are
		// zeroed in every case.
		uint num = (uint)(*(int*)((byte*)a + 8));
		if (num != 0)
		{
			ReleaseMemory((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
	}

	internal unsafe static InternalApiIndexJob.CJobStatus* GetJobStatus(JobStatusHandle* a)
	{
		// The handle's first int is used as the status pointer; GetJobStatusRaw reads it the same
		// way.
		return (InternalApiIndexJob.CJobStatus*)(*(int*)a);
	}

	internal unsafe static InternalApiIndexJob.CJobStatus* GetJobStatusRaw(JobStatusHandle* a)
	{
		return (InternalApiIndexJob.CJobStatus*)(*(int*)a);
	}

	internal unsafe static void ResetJobStatusHandle(JobStatusHandle* a)
	{
		ReleaseJobStatus(a);
	}

	/// <summary>
	/// As in AssignInputStreamBase, pointer and flag are cleared before ReleaseJobStatus, so the
	/// old status is not freed. p is then stored and marked owned only when non-null.
	/// </summary>
	internal unsafe static JobStatusHandle* AssignJobStatusHandle(JobStatusHandle* a, InternalApiIndexJob.CJobStatus* p)
	{
		*(sbyte*)((byte*)a + 4) = 0;
		*(int*)a = 0;
		ReleaseJobStatus(a);
		*(int*)a = (int)p;
		*(sbyte*)((byte*)a + 4) = (sbyte)((p != null) ? 1 : 0);
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static IndexFileInfo GetIndexFileInfo(IndexFileInfoHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		return (IndexFileInfo)gCHandle.Target;
	}

	internal unsafe static IndexFileInfoHandle* AssignIndexFileInfoHandle(IndexFileInfoHandle* a, IndexFileInfoHandle* r)
	{
		// Retargets a's existing handle to r's object; a must already hold a live handle.
		IndexFileInfo t = GetIndexFileInfo(r);
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Target = t;
		return a;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static IndexFileInfoHandle* SetIndexFileInfoHandle(IndexFileInfoHandle* a, IndexFileInfo t)
	{
		// Retargets the existing handle to t without allocating.
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Target = t;
		return a;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeIndexFileInfoHandle(IndexFileInfoHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Free();
		*(int*)a = 0;
	}

	internal unsafe static IndexFileInfoHandle* AllocIndexFileInfoHandle(IndexFileInfoHandle* a, IndexFileInfo t)
	{
		// Allocates the handle; FreeIndexFileInfoHandle must release it.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static IndexFileInfoHandle* AllocNullIndexFileInfoHandle(IndexFileInfoHandle* a)
	{
		// Allocates a handle with no target, so a later Set can retarget it without allocating.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static IndexProgressInfo GetProgressInfo(ProgressInfoHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		return (IndexProgressInfo)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static IndexProgressInfo GetProgressInfoChecked(ProgressInfoHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		return (IndexProgressInfo)gCHandle.Target;
	}

	internal unsafe static ProgressInfoHandle* AssignProgressInfoHandle(ProgressInfoHandle* a, ProgressInfoHandle* r)
	{
		// Retargets a's existing handle to r's progress object.
		IndexProgressInfo t = GetProgressInfoChecked(r);
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ProgressInfoHandle* SetProgressInfoHandle(ProgressInfoHandle* a, IndexProgressInfo t)
	{
		// Replaces the target of the existing handle with t.
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Target = t;
		return a;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeProgressInfoHandle(ProgressInfoHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Free();
		*(int*)a = 0;
	}

	internal unsafe static ProgressInfoHandle* AllocProgressInfoHandle(ProgressInfoHandle* a, IndexProgressInfo t)
	{
		// Allocates the progress handle; FreeProgressInfoHandle must release it.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ProgressInfoHandle* AllocNullProgressInfoHandle(ProgressInfoHandle* a)
	{
		// Allocates an empty handle for a later SetProgressInfoHandle.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static IIndexStatusHandler GetStatusHandler(StatusHandlerHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		return (IIndexStatusHandler)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static IIndexStatusHandler GetStatusHandlerChecked(StatusHandlerHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		return (IIndexStatusHandler)gCHandle.Target;
	}

	internal unsafe static StatusHandlerHandle* AssignStatusHandlerHandle(StatusHandlerHandle* a, StatusHandlerHandle* r)
	{
		// Retargets a's existing handle to r's handler.
		IIndexStatusHandler t = GetStatusHandlerChecked(r);
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeStatusHandlerHandle(StatusHandlerHandle* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Free();
		*(int*)a = 0;
	}

	[SpecialName]
	internal unsafe static StatusHandlerHandle* CloneStatusHandlerHandle(StatusHandlerHandle* a, StatusHandlerHandle* r)
	{
		// Allocates an independent handle to r's handler, so both slots must be freed.
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)r);
		IntPtr intPtr2 = (IntPtr)GCHandle.Alloc(gCHandle.Target);
		*(int*)a = (int)intPtr2.ToPointer();
		return a;
	}

	internal unsafe static StatusHandlerHandle* AllocStatusHandlerHandle(StatusHandlerHandle* a, IIndexStatusHandler t)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static StatusHandlerHandle* AllocNullStatusHandlerHandle(StatusHandlerHandle* a)
	{
		// An empty handle here makes GetStatusHandlerChecked return null, so the Notify methods do
		// nothing.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)a = (int)intPtr.ToPointer();
		return a;
	}

	[SecuritySafeCritical]
	internal unsafe static DataSource GetDataSource(NativeCursor* a)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		return (DataSource)gCHandle.Target;
	}

	internal unsafe static NativeCursor* AssignDataSourceHandle(NativeCursor* a, NativeCursor* r)
	{
		// r is read through GetDataSourceFromHandle, and a's existing handle is retargeted to that
		// data source.
		DataSource t = GetDataSourceFromHandle(r);
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Target = t;
		return a;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeDataSourceHandle(NativeCursor* a)
	{
		// Frees the data-source handle and zeroes the slot.
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)a);
		gCHandle.Free();
		*(int*)a = 0;
	}
}
