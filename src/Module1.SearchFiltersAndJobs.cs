/*
 * Bridges managed objects and native search-engine structures for index, search and report jobs.
 * Managed objects such as status handlers, result items, streams and data sources sit behind
 * GCHandles stored as 32-bit values in the first four bytes of small native slots; the Alloc, Set,
 * Copy, Clone and Free helpers create, retarget and release those handles, and Get/Read turn them
 * back into typed objects. Native objects owned by slots (job status, options, filters, results)
 * are kept as a pointer plus a flag byte at offset 4. Release frees only when that flag is set,
 * and Take hands the pointer out and clears the slot. The rest are thin wrappers that write fields
 * at fixed offsets or pass native handles to the dtsSF_/dtsSR_ filter and results functions.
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
	/// Allocates a new GCHandle pointing at the same target as the handle in r and stores it in a,
	/// so both slots reach one object but each has its own handle to free.
	/// </summary>
	[SpecialName]
	internal static unsafe NativeCursor* CopyHandle(NativeCursor* a, NativeCursor* r)
	{
		NativeCursor* result = a;
		IntPtr intPtr = new IntPtr(*(int*)r);
		GCHandle gchandle = (GCHandle)intPtr;
		*(int*)result = (int)((IntPtr)GCHandle.Alloc(gchandle.Target)).ToPointer();
		return result;
	}

	/// <summary>
	/// Creates a handle for the data source and stores its value in the slot; the handle keeps the
	/// object alive until it is freed, and GetDataSourceFromHandle reads it back.
	/// </summary>
	internal static unsafe NativeCursor* AllocDataSourceHandle(NativeCursor* a, DataSource t)
	{
		NativeCursor* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(t)).ToPointer();
		*(int*)result = num;
		return result;
	}

	/// <summary>
	/// Creates a handle whose target is null, so the slot holds a valid handle that can be given a
	/// target later without being allocated again.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe NativeCursor* AllocNullHandle(NativeCursor* a)
	{
		NativeCursor* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		*(int*)result = num;
		return result;
	}

	/// <summary>
	/// Changes the target of the handle already stored in the slot, so the slot must have been set
	/// up by an Alloc call first.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ByteArrayHandle* SetBytesHandleTarget(ByteArrayHandle* a, byte[] t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ByteArrayHandle* AllocEmptyBytesHandle(ByteArrayHandle* a)
	{
		ByteArrayHandle* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		*(int*)result = num;
		return result;
	}

	/// <summary>
	/// Returns the Stream behind the slot's handle; a null target gives null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Stream GetStreamFromHandle(NativeSlot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		return (Stream)gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe NativeSlot* AllocEmptyStreamHandle(NativeSlot* a)
	{
		NativeSlot* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		*(int*)result = num;
		return result;
	}

	/// <summary>
	/// Clears the pointer and the flag byte without releasing anything, so the slot forgets any
	/// object it held.
	/// </summary>
	internal static unsafe void ResetJobStatusSlot(JobStatusHandle* a)
	{
		*(sbyte*)((byte*)a + 4) = 0;
		*(int*)a = 0;
	}

	/// <summary>
	/// Frees any status object the slot owns, then stores p and sets the flag to 1 only for a
	/// non-null p; a null p leaves the slot empty and unowned.
	/// </summary>
	internal static unsafe InternalApiIndexJob.CJobStatus* AssignJobStatus(JobStatusHandle* a, InternalApiIndexJob.CJobStatus* p)
	{
		ReleaseJobStatus(a);
		*(int*)a = (int)p;
		int num;
		if (p == null) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(sbyte*)((byte*)a + 4) = (sbyte)num2;
		return p;
	}

	/// <summary>
	/// Frees the status object only when the flag byte is set and the pointer is non-zero. The
	/// slot's pointer is zeroed before cleanup runs, and both fields end up zero on every path,
	/// including slots that never owned anything.
	/// </summary>
	internal static unsafe void ReleaseJobStatus(JobStatusHandle* a)
	{
		if (*(byte*)((byte*)a + 4) != 0) {
			uint num = (uint)(*(int*)a);
			if (num != 0U) {
				InternalApiIndexJob.CJobStatus* ptr = (InternalApiIndexJob.CJobStatus*)num;
				*(int*)a = 0;
				if (ptr != null) {
					ReleaseJobStatusText(ptr);
					delete((void*)ptr, 712U);
				}
			}
		}
		*(int*)a = 0;
		*(sbyte*)((byte*)a + 4) = 0;
	}

	[SecuritySafeCritical]
	internal static unsafe DataSource GetDataSourceFromHandle(NativeCursor* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		return (DataSource)gchandle.Target;
	}

	/// <summary>
	/// Runs the status text cleanup in place and frees the memory only when bit 0 of flags is set,
	/// so flags 0 destroys without freeing and flags 1 does both.
	/// </summary>
	internal static unsafe void* DestroyJobStatus(InternalApiIndexJob.CJobStatus* a, uint flags)
	{
		ReleaseJobStatusText(a);
		if (((ulong)flags & 1UL) != 0UL) {
			delete((void*)a, 712U);
		}
		return a;
	}

	/// <summary>
	/// Finds the first entry equal to s by comparing byte by byte up to the terminating zero, and
	/// returns its index or -1. For a set {"a", "bc"} and s = "bc" the result is 1; an empty set
	/// returns -1 at once.
	/// </summary>
	internal static unsafe int FindStringInSet(DStringSetProperty* a, sbyte* s)
	{
		int num = 0;
		while (num < GetCount((DStringSet*)a)) {
			sbyte* ptr = GetStringAt((DStringSet*)a, num);
			byte* left = (byte*)s;
			byte* right = (byte*)ptr;
			while (*left == *right) {
				if (*left == 0) {
					return num;
				}
				left++;
				right++;
			}
			num++;
		}
		return -1;
	}

	internal static unsafe void SetMergeJobSlot(DIndexMergeJob* a, int f)
	{
		*(int*)((byte*)a + 240) = f;
	}

	internal static unsafe void SetIndexJobField3284(DIndexJob* a, int v)
	{
		*(int*)((byte*)a + 3284) = v;
	}

	/// <summary>
	/// Stores any non-zero v as the 16-bit value 1 and zero as 0, so v = 5 is written as 1; the
	/// other lettered flag setters below do the same at their own offsets.
	/// </summary>
	internal static unsafe void SetIndexFlagA(DIndexJob* a, int v)
	{
		int num;
		if (v == 0) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(short*)((byte*)a + 1170) = (short)num2;
	}

	internal static unsafe void SetIndexFlagB(DIndexJob* a, int v)
	{
		int num;
		if (v == 0) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(short*)((byte*)a + 1172) = (short)num2;
	}

	internal static unsafe void SetIndexFlagC(DIndexJob* a, int v)
	{
		int num;
		if (v == 0) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(short*)((byte*)a + 1168) = (short)num2;
	}

	internal static unsafe void SetIndexFlagD(DIndexJob* a, int v)
	{
		int num;
		if (v == 0) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(short*)((byte*)a + 1162) = (short)num2;
	}

	internal static unsafe void SetIndexFlagE(DIndexJob* a, int v)
	{
		int num;
		if (v == 0) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(short*)((byte*)a + 1166) = (short)num2;
	}

	internal static unsafe void SetIndexFlagF(DIndexJob* a, int v)
	{
		int num;
		if (v == 0) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(short*)((byte*)a + 1164) = (short)num2;
	}

	internal static unsafe void SetIndexFlagG(DIndexJob* a, int v)
	{
		int num;
		if (v == 0) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(short*)((byte*)a + 1160) = (short)num2;
	}

	internal static unsafe void SetIndexFlagH(DIndexJob* a, int v)
	{
		int num;
		if (v == 0) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(short*)((byte*)a + 1158) = (short)num2;
	}

	internal static unsafe void SetIndexJobCounter(DIndexJob* a, int v)
	{
		*(int*)((byte*)a + 3272) = v;
	}

	/// <summary>
	/// Sets the path property at offset 460 from a UTF-8 string, then refreshes the index info so
	/// it sees the new path, and returns that refresh result; the ANSI and wide versions below
	/// follow the same order.
	/// </summary>
	internal static unsafe int SetIndexPathUtf8(DIndexInfo* a, sbyte* utf8Path)
	{
		SetPropertyValueAndRefresh((DStringProperty*)((byte*)a + 460), utf8Path);
		return RefreshIndexInfo(a);
	}

	internal static unsafe int SetIndexPathAnsi(DIndexInfo* a, sbyte* ansiPath)
	{
		SetPropertyFromAnsi((DStringProperty*)((byte*)a + 460), ansiPath);
		return RefreshIndexInfo(a);
	}

	internal static unsafe void AssignWideText(DStringProperty* a, char* s)
	{
		SetPropertyFromWide(a, s);
	}

	internal static unsafe int SetIndexPathWide(DIndexInfo* a, char* indexPath)
	{
		SetPropertyFromWide((DStringProperty*)((byte*)a + 460), indexPath);
		return RefreshIndexInfo(a);
	}

	internal static unsafe void AssignWidePath(DStringProperty* a, char* ws)
	{
		SetPropertyFromWide(a, ws);
	}

	internal static unsafe int SetIndexUnicodePath(DIndexInfo* a, char* wPath)
	{
		SetPropertyFromWide((DStringProperty*)((byte*)a + 460), wPath);
		return RefreshIndexInfo(a);
	}

	/// <summary>
	/// Placement delete that does nothing, paired with PlacementNew below, which returns the given
	/// storage address unchanged instead of allocating.
	/// </summary>
	internal static unsafe void delete(void* pointer, void* where, PlacementTags.__clr_placement_new_t tag)
	{
	}

	internal static unsafe void* PlacementNew(uint size, void* _Where, PlacementTags.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal static unsafe int GetStringPropertyLength(DStringProperty* a)
	{
		return *(int*)((byte*)a + 4);
	}

	/// <summary>
	/// Writes v in base 10 as ASCII into the buffer at a, allowing at most 64 bytes, and returns
	/// that same buffer.
	/// </summary>
	internal static unsafe NumImage* FormatNumber(NumImage* a, int v)
	{
		NumImage* result = a;
		Int32ToAscii(v, (sbyte*)a, 64, 10);
		return result;
	}

	/// <summary>
	/// Stores the level at offset 32 and clears the first byte; no other fields are set.
	/// </summary>
	internal static unsafe DOptionalLogger* InitOptionalLogger(DOptionalLogger* a, int aLevel)
	{
		*(int*)((byte*)a + 32) = aLevel;
		*(sbyte*)a = 0;
		return a;
	}

	/// <summary>
	/// Reads the count from offset 140 when the int at offset 4 equals 7, and otherwise from offset
	/// 20.
	/// </summary>
	internal static unsafe int GetIndexProgressCount(dtsIndexProgressInfo* a)
	{
		if (*(int*)((byte*)a + 4) == 7) {
			return *(int*)((byte*)a + 140);
		}
		return *(int*)((byte*)a + 20);
	}

	internal static unsafe void DestroyCriticalSection(DCriticalSection* a)
	{
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)a);
	}

	/// <summary>
	/// Must run before the critical section is used, and DestroyCriticalSection must run only once
	/// afterwards.
	/// </summary>
	internal static unsafe DCriticalSection* InitCriticalSection(DCriticalSection* a)
	{
		DCriticalSection* result = a;
		InitializeCriticalSection((_RTL_CRITICAL_SECTION*)a);
		return result;
	}

	internal static unsafe void SetListIndexJobFieldA(DListIndexJob* a, int v)
	{
		*(int*)((byte*)a + 308) = v;
	}

	internal static unsafe void SetListIndexJobFieldB(DListIndexJob* a, int v)
	{
		*(int*)((byte*)a + 312) = v;
	}

	/// <summary>
	/// Returns the address of the structure embedded at offset 8 of the job, not a copy, so writes
	/// through it change the job.
	/// </summary>
	internal static unsafe dtsErrorInfo* GetJobErrorInfo2(DJobBase* a)
	{
		return (dtsErrorInfo*)((byte*)a + 8);
	}

	/// <summary>
	/// Reads the stored pointer without changing ownership or the flag.
	/// </summary>
	internal static unsafe DOptions2* GetOptions(OptionsSlot* a)
	{
		return (DOptions2*)(*(int*)a);
	}

	internal static unsafe void ReleaseOptions(OptionsSlot* a)
	{
		ReleaseOptionsHandle(a);
	}

	/// <summary>
	/// Clears pointer and flag before the release call, so that call frees nothing and treats
	/// whatever the slot held before as uninitialized. It then stores p with the flag set only when
	/// p is non-null, and returns the slot rather than p.
	/// </summary>
	internal static unsafe OptionsSlot* AssignOptions(OptionsSlot* a, DOptions2* p)
	{
		*(sbyte*)((byte*)a + 4) = 0;
		*(int*)a = 0;
		ReleaseOptionsHandle(a);
		*(int*)a = (int)p;
		int num;
		if (p == null) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(sbyte*)((byte*)a + 4) = (sbyte)num2;
		return a;
	}

	internal static unsafe void ResetOptionsSlot(OptionsSlot* a)
	{
		*(sbyte*)((byte*)a + 4) = 0;
		*(int*)a = 0;
	}

	/// <summary>
	/// Unlike AssignOptions, frees the options object the slot currently owns before storing p, and
	/// returns p.
	/// </summary>
	internal static unsafe DOptions2* ReplaceOptions(OptionsSlot* a, DOptions2* p)
	{
		ReleaseOptionsHandle(a);
		*(int*)a = (int)p;
		int num;
		if (p == null) {
			num = 0;
		} else {
			num = 1;
		}
		int num2 = num;
		*(sbyte*)((byte*)a + 4) = (sbyte)num2;
		return p;
	}

	/// <summary>
	/// Same release rule as ReleaseJobStatus: frees only when the flag byte is set and the pointer
	/// is non-zero, then zeroes both fields on every path.
	/// </summary>
	internal static unsafe void ReleaseOptionsHandle(OptionsSlot* a)
	{
		if (*(byte*)((byte*)a + 4) != 0) {
			uint num = (uint)(*(int*)a);
			if (num != 0U) {
				DOptions2* ptr = (DOptions2*)num;
				*(int*)a = 0;
				if (ptr != null) {
					ReleaseOptions2(ptr);
					delete((void*)ptr, 1356U);
				}
			}
		}
		*(int*)a = 0;
		*(sbyte*)((byte*)a + 4) = 0;
	}

	/// <summary>
	/// Releases the options contents and frees the memory only when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* DestroyOptions(DOptions2* a, uint flags)
	{
		ReleaseOptions2(a);
		if (((ulong)flags & 1UL) != 0UL) {
			delete((void*)a, 1356U);
		}
		return a;
	}

	/// <summary>
	/// Layout used by the string-set helpers: the int at 0 is the size, the int at 4 is the count,
	/// and the int at 8 points to the data. Clearing frees the data and zeroes size and count.
	/// </summary>
	internal static unsafe void ClearStringSet(StringSetSlot* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 8));
		if (num != 0U) {
			ReleaseMemory((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
	}

	internal static unsafe int GetStringSetCount(StringSetSlot* a)
	{
		return *(int*)((byte*)a + 4);
	}

	internal static unsafe uint* GetStringSetData(StringSetSlot* a)
	{
		return (uint*)(*(int*)((byte*)a + 8));
	}

	internal static unsafe void FreeStringSetData(StringSetSlot* a)
	{
		uint num = (uint)(*(int*)((byte*)a + 8));
		if (num != 0U) {
			ReleaseMemory((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
	}

	/// <summary>
	/// Frees any existing data, then stores the new array pointer and size; the count at offset 4
	/// is left unchanged.
	/// </summary>
	internal static unsafe void SetStringSetData(StringSetSlot* a, int aSize, uint* tempNewArray)
	{
		uint num = (uint)(*(int*)((byte*)a + 8));
		if (num != 0U) {
			ReleaseMemory((void*)num);
			*(int*)((byte*)a + 8) = 0;
		}
		*(int*)((byte*)a + 8) = (int)tempNewArray;
		*(int*)a = aSize;
	}

	/// <summary>
	/// Passes the native filter handle from the first field and returns what the native call gives
	/// for iIndex.
	/// </summary>
	internal static unsafe void* GetFilterIndexPath(dtsSearchFilter* a, int iIndex)
	{
		return dtsSF_GetIndexPath((void*)*(int*)a, iIndex);
	}

	internal static unsafe void* GetFilterItems(dtsSearchFilter* a, int iIndex)
	{
		return dtsSF_GetItems((void*)*(int*)a, iIndex);
	}

	/// <summary>
	/// Returns -1 without calling native code when no filter handle is stored; otherwise returns
	/// the native write result.
	/// </summary>
	internal static unsafe int WriteFilter(dtsSearchFilter* a, sbyte* name)
	{
		uint num = (uint)(*(int*)a);
		int result;
		if (num != 0U) {
			result = dtsSF_Write((void*)num, name);
		} else {
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// Frees any current filter, clearing the field first, then stores whatever dtsSF_Read returns.
	/// The return is flipped from -1 to 0 by ~ when a filter was read, so the method returns 0 on
	/// success and -1 when the read gave no handle.
	/// </summary>
	internal static unsafe int ReadFilter(dtsSearchFilter* a, sbyte* name)
	{
		uint num = (uint)(*(int*)a);
		if (num != 0U) {
			uint num2 = num;
			*(int*)a = 0;
			dtsSF_Free((void*)num2);
		}
		int num3 = (int)dtsSF_Read(name);
		*(int*)a = num3;
		int num5 = -1;
		if (num3 != 0) {
			num5 = ~num5;
		}
		return num5;
	}

	/// <summary>
	/// Passes both stored handles to the native comparison without checking either for zero.
	/// </summary>
	internal static unsafe int FilterEquals(dtsSearchFilter* a, dtsSearchFilter* other)
	{
		return dtsSF_Equals((void*)*(int*)a, (void*)*(int*)other);
	}

	/// <summary>
	/// Combines other into a in place through the native call; FilterAndNot and FilterAnd below
	/// work the same way.
	/// </summary>
	internal static unsafe void FilterOr(dtsSearchFilter* a, dtsSearchFilter* other)
	{
		dtsSF_Or((void*)*(int*)a, (void*)*(int*)other);
	}

	internal static unsafe void FilterAndNot(dtsSearchFilter* a, dtsSearchFilter* other)
	{
		dtsSF_AndNot((void*)*(int*)a, (void*)*(int*)other);
	}

	internal static unsafe void FilterAnd(dtsSearchFilter* a, dtsSearchFilter* other)
	{
		dtsSF_And((void*)*(int*)a, (void*)*(int*)other);
	}

	/// <summary>
	/// Returns the address of the search job structure embedded at offset 464 of the search job.
	/// </summary>
	internal static unsafe dtsSearchJob* GetSearchJobBase(DSearchJob* a)
	{
		return (dtsSearchJob*)((byte*)a + 464);
	}

	/// <summary>
	/// The selection helpers from here on do nothing when no filter handle is stored.
	/// </summary>
	internal static unsafe void SelectFilterItemsBySearch(dtsSearchFilter* a, int iIndex, dtsSearchJob* searchJob, int fSelected)
	{
		uint num = (uint)(*(int*)a);
		if (num != 0U) {
			dtsSF_SelectItemsBySearch((void*)num, iIndex, searchJob, fSelected);
		}
	}

	internal static unsafe void SetSearchJobField3720(DSearchJob* a, int v)
	{
		*(int*)((byte*)a + 3720) = v;
	}

	internal static unsafe void SetFilterSelections(dtsSearchFilter* a, int iIndex, uint* idList, uint idCount, int fSelected)
	{
		uint num = (uint)(*(int*)a);
		if (num != 0U) {
			dtsSF_SetSelections((void*)num, iIndex, idList, idCount, fSelected);
		}
	}

	internal static unsafe void SelectFilterItemRange(dtsSearchFilter* a, int iIndex, uint firstId, uint lastId, int fSelected)
	{
		uint num = (uint)(*(int*)a);
		if (num != 0U) {
			dtsSF_SelectItems((void*)num, iIndex, firstId, lastId, fSelected);
		}
	}

	internal static unsafe void SelectNoFilterItems(dtsSearchFilter* a, int iIndex)
	{
		uint num = (uint)(*(int*)a);
		if (num != 0U) {
			dtsSF_SelectNone((void*)num, iIndex);
		}
	}

	internal static unsafe void SelectAllFilterItems(dtsSearchFilter* a, int iIndex)
	{
		uint num = (uint)(*(int*)a);
		if (num != 0U) {
			dtsSF_SelectAll((void*)num, iIndex);
		}
	}

	/// <summary>
	/// Frees any existing filter and zeroes the field before storing a native copy of other's
	/// filter, so a keeps its own handle apart from other.
	/// </summary>
	internal static unsafe void CopyFilterFrom(dtsSearchFilter* a, dtsSearchFilter* other)
	{
		uint num = (uint)(*(int*)a);
		if (num != 0U) {
			uint num2 = num;
			*(int*)a = 0;
			dtsSF_Free((void*)num2);
		}
		*(int*)a = (int)dtsSF_Copy((void*)*(int*)other);
	}

	/// <summary>
	/// Stores a native copy of other's filter into a and ignores whatever a held before.
	/// </summary>
	[SpecialName]
	internal static unsafe dtsSearchFilter* AssignFilterCopy(dtsSearchFilter* a, dtsSearchFilter* other)
	{
		*(int*)a = 0;
		*(int*)a = (int)dtsSF_Copy((void*)*(int*)other);
		return a;
	}

	internal static unsafe int GetFilterIndexCount(dtsSearchFilter* a)
	{
		return dtsSF_GetIndexCount((void*)*(int*)a);
	}

	internal static unsafe void DestroySearchJobStatus(SearchJobStatus* a)
	{
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)a);
	}

	/// <summary>
	/// Passes the message on, reading the NetSearchJob pointer as a DSearchJob.
	/// </summary>
	internal static unsafe void ForwardSearchMessage(NetSearchJob* a, dtsMessage* msg)
	{
		DispatchSearchJobMessage((DSearchJob*)a, msg);
	}

	/// <summary>
	/// Stores the running totals first, then does nothing more unless a status handler is set. The
	/// native item is wrapped in a managed results object that is kept in the reusable handle slot
	/// at offset 4056. VetoThisItem is cleared before OnFound so an earlier item's veto does not
	/// carry over. A veto sets the flag at 3756 and wins over a score change; otherwise a changed
	/// score is written back into the native item at offset 39 and the flag at 3757 is set.
	/// </summary>
	internal static unsafe void RaiseItemFound(NetSearchJob* a, int totalFiles, int totalHits, sbyte* name, int hitsInFile, dtsSearchResultsItem* item)
	{
		*(int*)((byte*)a + 3784) = totalFiles;
		*(int*)((byte*)a + 3788) = totalHits;
		NetSearchJob* ptr = (NetSearchJob*)((byte*)a + 4052);
		if (ReadStatusHandler((StatusHandlerSlot*)ptr) != null) {
			NetSearchJob* ptr2 = (NetSearchJob*)((byte*)a + 4056);
			SetResultsItem((ResultsItemSlot*)ptr2, Converters.MakeResultsItem(item));
			GetResultsItem((ResultsItemSlot*)ptr2).VetoThisItem = false;
			GetStatusHandler((StatusHandlerSlot*)ptr).OnFound(ReadResultsItem((ResultsItemSlot*)ptr2));
			SearchResultsItem searchResultsItem = GetResultsItem((ResultsItemSlot*)ptr2);
			if (searchResultsItem.VetoThisItem) {
				*(sbyte*)((byte*)a + 3756) = 1;
			} else if (searchResultsItem.ChangedItemScore) {
				*(int*)((byte*)item + 39) = searchResultsItem.Score;
				*(sbyte*)((byte*)a + 3757) = 1;
			}
		}
	}

	/// <summary>
	/// Converts the file name to a managed string only when a handler is set; toSearch and searched
	/// are not passed on.
	/// </summary>
	internal static unsafe void RaiseSearchingFile(NetSearchJob* a, sbyte* @file, int toSearch, int searched)
	{
		NetSearchJob* ptr = (NetSearchJob*)((byte*)a + 4052);
		if (ReadStatusHandler((StatusHandlerSlot*)ptr) != null) {
			GetStatusHandler((StatusHandlerSlot*)ptr).OnSearchingFile(MakeManagedString(@file));
		}
	}

	internal static unsafe void RaiseSearchingIndex(NetSearchJob* a, sbyte* indexPath)
	{
		NetSearchJob* ptr = (NetSearchJob*)((byte*)a + 4052);
		if (ReadStatusHandler((StatusHandlerSlot*)ptr) != null) {
			GetStatusHandler((StatusHandlerSlot*)ptr).OnSearchingIndex(MakeManagedString(indexPath));
		}
	}

	/// <summary>
	/// GetResultsItem and ReadResultsItem perform the same read of the handle target.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe SearchResultsItem GetResultsItem(ResultsItemSlot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		return (SearchResultsItem)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe SearchResultsItem ReadResultsItem(ResultsItemSlot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		return (SearchResultsItem)gchandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ResultsItemSlot* SetResultsItem(ResultsItemSlot* a, SearchResultsItem t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return a;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot, so the slot must be allocated again before it is used.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeResultsItemHandle(ResultsItemSlot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(int*)a = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ResultsItemSlot* AllocEmptyResultsItemHandle(ResultsItemSlot* a)
	{
		ResultsItemSlot* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		*(int*)result = num;
		return result;
	}

	[SecuritySafeCritical]
	internal static unsafe ISearchStatusHandler2 GetStatusHandler2(StatusHandler2Slot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		return (ISearchStatusHandler2)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ISearchStatusHandler2 ReadStatusHandler2(StatusHandler2Slot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		return (ISearchStatusHandler2)gchandle.Target;
	}

	/// <summary>
	/// Unlike CloneStatusHandler2, retargets the handle already in a to r's handler instead of
	/// creating a new handle, so a must already hold an allocated handle.
	/// </summary>
	internal static unsafe StatusHandler2Slot* CopyStatusHandler2(StatusHandler2Slot* a, StatusHandler2Slot* r)
	{
		StatusHandler2Slot* result = a;
		ISearchStatusHandler2 val = ReadStatusHandler2(r);
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = val;
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe StatusHandler2Slot* SetStatusHandler2(StatusHandler2Slot* a, ISearchStatusHandler2 t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeStatusHandler2(StatusHandler2Slot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// Allocates a new handle in a to r's target and overwrites a's previous value without freeing
	/// it.
	/// </summary>
	[SpecialName]
	internal static unsafe StatusHandler2Slot* CloneStatusHandler2(StatusHandler2Slot* a, StatusHandler2Slot* r)
	{
		IntPtr intPtr = new IntPtr(*(int*)r);
		GCHandle gchandle = (GCHandle)intPtr;
		IntPtr intPtr2 = (IntPtr)GCHandle.Alloc(gchandle.Target);
		*(int*)a = (int)intPtr2.ToPointer();
		return a;
	}

	internal static unsafe StatusHandler2Slot* AllocStatusHandler2(StatusHandler2Slot* a, ISearchStatusHandler2 t)
	{
		StatusHandler2Slot* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(t)).ToPointer();
		*(int*)result = num;
		return result;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe StatusHandler2Slot* AllocEmptyStatusHandler2(StatusHandler2Slot* a)
	{
		StatusHandler2Slot* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		*(int*)result = num;
		return result;
	}

	[SecuritySafeCritical]
	internal static unsafe ISearchStatusHandler GetStatusHandler(StatusHandlerSlot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		return (ISearchStatusHandler)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ISearchStatusHandler ReadStatusHandler(StatusHandlerSlot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		return (ISearchStatusHandler)gchandle.Target;
	}

	/// <summary>
	/// Retargets a's existing handle to the handler read from r; no new handle is created.
	/// </summary>
	internal static unsafe StatusHandlerSlot* CopyStatusHandler(StatusHandlerSlot* a, StatusHandlerSlot* r)
	{
		StatusHandlerSlot* result = a;
		ISearchStatusHandler val = ReadStatusHandler(r);
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = val;
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe StatusHandlerSlot* SetStatusHandler(StatusHandlerSlot* a, ISearchStatusHandler t)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return a;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeStatusHandler(StatusHandlerSlot* a)
	{
		IntPtr intPtr = new IntPtr(*(int*)a);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(int*)a = 0;
	}

	/// <summary>
	/// Writes a freshly allocated handle for r's target into a, overwriting the old value.
	/// </summary>
	[SpecialName]
	internal static unsafe StatusHandlerSlot* CloneStatusHandler(StatusHandlerSlot* a, StatusHandlerSlot* r)
	{
		IntPtr intPtr = new IntPtr(*(int*)r);
		GCHandle gchandle = (GCHandle)intPtr;
		IntPtr intPtr2 = (IntPtr)GCHandle.Alloc(gchandle.Target);
		*(int*)a = (int)intPtr2.ToPointer();
		return a;
	}

	internal static unsafe StatusHandlerSlot* AllocStatusHandler(StatusHandlerSlot* a, ISearchStatusHandler t)
	{
		StatusHandlerSlot* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(t)).ToPointer();
		*(int*)result = num;
		return result;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe StatusHandlerSlot* AllocEmptyStatusHandler(StatusHandlerSlot* a)
	{
		StatusHandlerSlot* result = a;
		int num = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		*(int*)result = num;
		return result;
	}

	internal static unsafe void delete(void* pointer, void* where, PlacementTagsAlt.__clr_placement_new_t tag)
	{
	}

	internal static unsafe void* PlacementNew(uint size, void* _Where, PlacementTagsAlt.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// Stores the native cache handle as a 32-bit value at offset 3706 of the job.
	/// </summary>
	internal static unsafe void SetSearchJobCache(DSearchJob* a, void* hCache)
	{
		*(int*)((byte*)a + 3706) = (int)hCache;
	}

	internal static unsafe void SetSearchJobFilterHandle(DSearchJob* a, void* hFilter)
	{
		*(int*)((byte*)a + 3674) = (int)hFilter;
	}

	internal static unsafe void SetSearchJobField3744(DSearchJob* a, int v)
	{
		*(int*)((byte*)a + 3744) = v;
	}

	internal static unsafe void SetSearchJobField3666(DSearchJob* a, int v)
	{
		*(int*)((byte*)a + 3666) = v;
	}

	internal static unsafe void SetSearchJobShortField(DSearchJob* a, short v)
	{
		*(short*)((byte*)a + 3660) = v;
	}

	/// <summary>
	/// Hands the filter pointer to the caller and clears pointer and flag, so the slot will no
	/// longer free it.
	/// </summary>
	internal static unsafe dtsSearchFilter* TakeFilterHandle(FilterSlot* a)
	{
		int num = *(int*)a;
		*(int*)a = 0;
		*(sbyte*)((byte*)a + 4) = 0;
		return (dtsSearchFilter*)num;
	}

	/// <summary>
	/// Same take as TakeFilterHandle, applied to the filter slot embedded at offset 3748 of the
	/// search job.
	/// </summary>
	internal static unsafe dtsSearchFilter* TakeSearchJobFilter(DSearchJob* a)
	{
		int num = *(int*)((byte*)a + 3748);
		*(int*)((byte*)a + 3748) = 0;
		*(sbyte*)((byte*)a + 3748 + 4) = 0;
		return (dtsSearchFilter*)num;
	}

	/// <summary>
	/// Refreshes counts with argument 0 before reading the count at offset 16, so the value
	/// reflects the current native results.
	/// </summary>
	internal static unsafe int GetResultsCount(dtsSearchResults* a)
	{
		RefreshSearchResultCounts(a, 0);
		return *(int*)((byte*)a + 16);
	}

	internal static unsafe DSearchResults* TakeSearchResultsHandle(ResultsSlot* a)
	{
		int num = *(int*)a;
		*(int*)a = 0;
		*(sbyte*)((byte*)a + 4) = 0;
		return (DSearchResults*)num;
	}

	/// <summary>
	/// Takes the results slot at offset 3732: returns the pointer and clears pointer and flag so
	/// the job no longer owns it. ReleaseSearchJobResults below does the same.
	/// </summary>
	internal static unsafe DSearchResults* TakeSearchJobResults(DSearchJob* a)
	{
		int num = *(int*)((byte*)a + 3732);
		*(int*)((byte*)a + 3732) = 0;
		*(sbyte*)((byte*)a + 3732 + 4) = 0;
		return (DSearchResults*)num;
	}

	internal static unsafe DSearchResults* ReleaseSearchJobResults(DSearchJob* a)
	{
		int num = *(int*)((byte*)a + 3732);
		*(int*)((byte*)a + 3732) = 0;
		*(sbyte*)((byte*)a + 3732 + 4) = 0;
		return (DSearchResults*)num;
	}

	/// <summary>
	/// Returns true when the native index count is zero or more and false when it is negative.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasFilterIndexes(dtsSearchFilter* a)
	{
		return (byte)((dtsSF_GetIndexCount((void*)*(int*)a) < 0) ? 0 : 1) != 0;
	}

	internal static unsafe int IsFilterAllocated(dtsSearchFilter* a)
	{
		int result;
		if (*(int*)a == 0) {
			result = 0;
		} else {
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Writes the new score into the native item at offset 39 and sets the flag at 3757, the same
	/// writes RaiseItemFound makes for a changed score.
	/// </summary>
	internal static unsafe void SetResultsItemScore(DSearchJob* a, dtsSearchResultsItem* item, int newVal)
	{
		*(int*)((byte*)item + 39) = newVal;
		*(sbyte*)((byte*)a + 3757) = 1;
	}

	internal static unsafe void MarkSearchJobVetoed(DSearchJob* a)
	{
		*(sbyte*)((byte*)a + 3756) = 1;
	}

	internal static unsafe void SetSearchReportFlags(DSearchReportJob* a, int v)
	{
		*(int*)((byte*)a + 768) = v;
	}

	internal static unsafe int GetSearchReportFlags(DSearchReportJob* a)
	{
		return *(int*)((byte*)a + 768);
	}

	internal static unsafe void SetReportJobField804(DSearchReportJob* a, int n)
	{
		*(int*)((byte*)a + 804) = n;
	}

	internal static unsafe void SetReportJobField800(DSearchReportJob* a, int n)
	{
		*(int*)((byte*)a + 800) = n;
	}

	/// <summary>
	/// The native results handle is the int at offset 4; the counts are refreshed with argument 1
	/// after the change so later reads see the merged set.
	/// </summary>
	internal static unsafe void UnionResults(dtsSearchResults* a, dtsSearchResults* other)
	{
		dtsSR_UnionWith((void*)*(int*)((byte*)a + 4), (void*)*(int*)((byte*)other + 4));
		RefreshSearchResultCounts(a, 1);
	}

	/// <summary>
	/// Stores the intersection of A and B into a, then refreshes a's counts.
	/// </summary>
	internal static unsafe void IntersectResults(dtsSearchResults* a, dtsSearchResults* A, dtsSearchResults* B)
	{
		dtsSR_IntersectionOf((void*)*(int*)((byte*)a + 4), (void*)*(int*)((byte*)A + 4), (void*)*(int*)((byte*)B + 4));
		RefreshSearchResultCounts(a, 1);
	}

	/// <summary>
	/// Appends bytes up to the terminating zero, widening each one through byte so 0xE9 becomes
	/// U+00E9 rather than a negative value; a null s leaves the string unchanged.
	/// </summary>
	internal static unsafe DWString* AppendAnsiString(DWString* a, sbyte* s)
	{
		if (s != null) {
			for (;;) {
				sbyte b = *s;
				if (b == 0) {
					break;
				}
				PutChar(a, (char)(byte)b);
				s += 1;
				if (s == null) {
					break;
				}
			}
		}
		return a;
	}

	internal static unsafe int GetSearchResultsItemId(DSearchResults* a, int i)
	{
		return GetSearchResultDocId(a, i);
	}

	internal static unsafe void MakePdfHighlightFile(dtsSearchResults* a, int iItem, sbyte* fn, sbyte* tempFilename)
	{
		dtsSR_MakePdfHighlightFile((void*)*(int*)((byte*)a + 4), iItem, fn, tempFilename);
	}

	/// <summary>
	/// Writes at most maxLen into dest and returns the native result; no count refresh is needed
	/// since the results are only read.
	/// </summary>
	internal static unsafe int UrlEncodeResultsItem(dtsSearchResults* a, int iItem, sbyte* dest, int maxLen)
	{
		return dtsSR_UrlEncodeItem((void*)*(int*)((byte*)a + 4), iItem, dest, maxLen);
	}

	/// <summary>
	/// Refreshes counts after decoding because decoding can change the result set.
	/// </summary>
	internal static unsafe int UrlDecodeResultsItem(dtsSearchResults* a, sbyte* str)
	{
		int result = dtsSR_UrlDecodeItem((void*)*(int*)((byte*)a + 4), str);
		RefreshSearchResultCounts(a, 1);
		return result;
	}

	internal static unsafe void* SerializeResultsItemXml(dtsSearchResults* a, int iItem)
	{
		return dtsSR_SerializeAsXml((void*)*(int*)((byte*)a + 4), iItem);
	}

	/// <summary>
	/// Clears the int at offset 24 after loading from XML. The DSearchResults version below also
	/// calls RefreshSearchResults afterwards.
	/// </summary>
	internal static unsafe void DeserializeResultsFromXml(dtsSearchResults* a, sbyte* s)
	{
		dtsSR_SerializeFromXml((void*)*(int*)((byte*)a + 4), s);
		*(int*)((byte*)a + 24) = 0;
	}

	internal static unsafe void DeserializeSearchResultsFromXml(DSearchResults* a, sbyte* s)
	{
		dtsSR_SerializeFromXml((void*)*(int*)((byte*)a + 4), s);
		*(int*)((byte*)a + 24) = 0;
		RefreshSearchResults(a);
	}

	internal static unsafe void SetResultsSortKey(dtsSearchResults* a, int iItem, sbyte* key)
	{
		dtsSR_SetSortKey((void*)*(int*)((byte*)a + 4), iItem, key);
	}

	/// <summary>
	/// Clears the int at offset 24 before adding count ids from docIds, tagged with the index they
	/// came from, and returns the native result.
	/// </summary>
	internal static unsafe int AddResultsItems(dtsSearchResults* a, sbyte* indexRetrievedFrom, int count, int* docIds)
	{
		*(int*)((byte*)a + 24) = 0;
		return dtsSR_AddItems((void*)*(int*)((byte*)a + 4), indexRetrievedFrom, count, docIds);
	}
}
