/*
 * Helpers over raw record layouts: they manage pointer slots that may own their target, copy
 * fixed-size records and length-limited strings, and forward search-results and filter calls to
 * the native dtsSR_ and dtsSF_ functions. Data-source, filter and results slots keep a 32-bit
 * pointer at offset 0 and an owns byte at offset 4. The initialising setters zero both fields
 * before releasing, the assigning setters release what is owned and then store the new pointer,
 * and borrowed stores leave the owns byte at 0 so a later release skips that object.
 * Search-results wrappers keep the native handle at offset 4 and cache their counts behind a flag
 * at offset 24. Input streams and container items pair a 64-bit size with a 32-bit copy that is
 * set to 0 when the value does not fit, and many job and output callbacks have empty bodies.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// The dtsCrashHandlerInfo overload copies the base fields first. Then the string properties at
    /// offsets 368 and 400 are set through SetPropertyValueAndRefresh, so each refresh runs with
    /// the new text.
    /// </summary>
    internal static unsafe void CopyCrashHandlerInfo(DCrashHandlerInfo* info, dtsCrashHandlerInfo* other)
    {
        CopyCrashHandlerInfo((dtsCrashHandlerInfo*)(info), other);
        // When the string pointer at other+348 is blank, the property takes the inline text at
        // other+92 instead. That value is the address of the text inside the record, not a pointer
        // read from it.
        if (strIsBlank(*(sbyte**)((nint)(other) + 348)))
        {
            SetPropertyValueAndRefresh((DStringProperty*)((nint)(info) + 368), ((sbyte*)((nint)(other) + 92)));
        }
        else
        {
            SetPropertyValueAndRefresh((DStringProperty*)((nint)(info) + 368), *(sbyte**)((nint)(other) + 348));
        }
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(info) + 400), *(sbyte**)((nint)(other) + 352));
    }


    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDataSourceHandleEmpty(DataSourceHandle* handle)
    {
        // The slot counts as empty when the 32-bit pointer at offset 0 is zero; the owns byte at
        // offset 4 is not read.
        return (*((int*)(handle)) == 0 ? (byte)1 : (byte)0) != 0;
    }


    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDataSourceHandleNull(DataSourceHandle* handle)
    {
        // Uses the same test as IsDataSourceHandleEmpty: only the pointer at offset 0 is checked.
        return (*((int*)(handle)) == 0 ? (byte)1 : (byte)0) != 0;
    }


    internal static unsafe void ReleaseDataSourceHandle(DataSourceHandle* handle)
    {
        ReleaseOwnedDataSource(handle);
    }


    /// <summary>
    /// Clears the slot first so ReleaseOwnedDataSource sees nothing to release, then stores p. The handle owns p only
    /// when p is non-null.
    /// </summary>
    internal static unsafe DataSourceHandle* SetDataSourceHandle(DataSourceHandle* handle, DDataSourceBase* p)
    {
        *(sbyte*)(((nint)handle) + 4) = 0;
        *(int*)handle = 0;
        ReleaseOwnedDataSource(handle);
        *(int*)handle = (int)p;
        int owns;
        if (((nint)(p) == 0))
        {
            owns = 0;
        }
        else
        {
            owns = 1;
        }
        int ownsFlag = owns;
        *(sbyte*)(((nint)handle) + 4) = (sbyte)(ownsFlag);
        // Returns the slot rather than p, so calls can be chained on the handle.
        return handle;
    }


    /// <summary>
    /// Whatever the slot owns is freed before p is stored, so the slot must already have been
    /// initialised by InitSearchFilterHandle or ClearSearchFilterHandle. Raw bytes in a fresh slot
    /// would otherwise be handed to FreeSearchFilterHandle.
    /// </summary>
    internal static unsafe dtsSearchFilter* AssignSearchFilterHandle(FilterSlot* slot, dtsSearchFilter* p)
    {
        FreeSearchFilterHandle(slot);
        *(int*)slot = (int)p;
        int owns;
        // A null p stores owns 0. Any other p stores owns 1, so a later FreeSearchFilterHandle
        // frees both the native handle and the wrapper.
        if (((nint)(p) == 0))
        {
            owns = 0;
        }
        else
        {
            owns = 1;
        }
        int ownsFlag = owns;
        *(sbyte*)(((nint)slot) + 4) = (sbyte)(ownsFlag);
        // Returns p itself, not the slot.
        return p;
    }


    internal static unsafe dtsSearchFilter* GetSearchFilterHandle(FilterSlot* slot)
    {
        // Reads the pointer without changing the owns byte, so ownership stays with the slot.
        return (dtsSearchFilter*)*(int*)(slot);
    }


    internal static unsafe void ReleaseSearchFilterHandle(FilterSlot* slot)
    {
        // Same as FreeSearchFilterHandle: afterwards the pointer and the owns byte are both zero.
        FreeSearchFilterHandle(slot);
    }


    /// <summary>
    /// Both fields are zeroed before FreeSearchFilterHandle runs, so nothing left in the raw memory
    /// is freed. The slot then stores p and takes ownership only when p is non-null.
    /// </summary>
    internal static unsafe FilterSlot* InitSearchFilterHandle(FilterSlot* slot, dtsSearchFilter* p)
    {
        *(sbyte*)(((nint)slot) + 4) = 0;
        *(int*)slot = 0;
        FreeSearchFilterHandle(slot);
        *(int*)slot = (int)p;
        int owns;
        if (((nint)(p) == 0))
        {
            owns = 0;
        }
        else
        {
            owns = 1;
        }
        int ownsFlag = owns;
        *(sbyte*)(((nint)slot) + 4) = (sbyte)(ownsFlag);
        return slot;
    }


    internal static unsafe DSearchResults* GetSearchResultsHandle(ResultsSlot* slot)
    {
        return (DSearchResults*)*(int*)(slot);
    }


    /// <summary>
    /// Identical to GetSearchResultsHandle; neither call changes the owns byte.
    /// </summary>
    internal static unsafe DSearchResults* PeekSearchResultsHandle(ResultsSlot* slot)
    {
        return (DSearchResults*)*(int*)(slot);
    }


    internal static unsafe ResultsSlot* AssignSearchResultsHandle(ResultsSlot* slot, DSearchResults* p)
    {
        // Storing the pointer the slot already holds skips the whole block and leaves ownership
        // unchanged. Only a different p releases the current contents.
        if (!((nint)(p) == *(int*)(slot)))
        {
            ReleaseOwnedResults(slot);
            ReleaseOwnedResults(slot);
            *(int*)slot = (int)p;
            int owns;
            if (((nint)(p) == 0))
            {
                owns = 0;
            }
            else
            {
                owns = 1;
            }
            int ownsFlag = owns;
            *(sbyte*)(((nint)slot) + 4) = (sbyte)(ownsFlag);
        }
        // Returns the slot so calls can be chained.
        return slot;
    }


    internal static unsafe void ReleaseSearchResultsHandle(ResultsSlot* slot)
    {
        ReleaseOwnedResults(slot);
    }


    /// <summary>
    /// Follows the same order as InitSearchFilterHandle. The fields are zeroed first so
    /// ReleaseOwnedResults finds nothing to release, then p is stored and owned when non-null.
    /// </summary>
    internal static unsafe ResultsSlot* InitSearchResultsHandle(ResultsSlot* slot, DSearchResults* p)
    {
        *(sbyte*)(((nint)slot) + 4) = 0;
        *(int*)slot = 0;
        ReleaseOwnedResults(slot);
        *(int*)slot = (int)p;
        int owns;
        if (((nint)(p) == 0))
        {
            owns = 0;
        }
        else
        {
            owns = 1;
        }
        int ownsFlag = owns;
        *(sbyte*)(((nint)slot) + 4) = (sbyte)(ownsFlag);
        return slot;
    }


    internal static unsafe int* GetIntBufferData(IntBuffer* buffer)
    {
        // Layout used by the buffer helpers: offset 0 receives the size in SetIntBufferArray,
        // offset 4 is read as the count, and offset 8 holds the array pointer. The returned
        // pointer stops being usable once FreeIntBuffer, ReleaseIntBufferArray or
        // SetIntBufferArray releases the array.
        return (int*)*(int*)((nint)(buffer) + 8);
    }


    /// <summary>
    /// Only zeroes the fields. An owned data source is not released here, so this suits fresh
    /// memory but not a slot that still owns an object.
    /// </summary>
    internal static unsafe void ClearDataSourceHandle(DataSourceHandle* handle)
    {
        *(sbyte*)(((nint)handle) + 4) = 0;
        *(int*)handle = 0;
    }


    /// <summary>
    /// Zeroes without freeing, like ClearDataSourceHandle.
    /// </summary>
    internal static unsafe void ClearSearchFilterHandle(FilterSlot* slot)
    {
        *(sbyte*)(((nint)slot) + 4) = 0;
        *(int*)slot = 0;
    }


    /// <summary>
    /// Frees only when the owns byte is set and the pointer is non-zero. The native handle inside
    /// the wrapper goes through dtsSF_Free, then the 4-byte wrapper is deleted. Both fields are
    /// cleared at the end in every case, so a borrowed pointer is dropped without being freed.
    /// </summary>
    internal static unsafe void FreeSearchFilterHandle(FilterSlot* slot)
    {
        if (*(byte*)(((nint)slot) + 4) != 0)
        {
            uint nativeHandle;
            dtsSearchFilter* filter;
            uint stored = (uint)(*(int*)(slot));
            if ((stored != (uint)0))
            {
                filter = (dtsSearchFilter*)stored;
                *(int*)slot = 0;
                if (!((nint)(filter) == 0))
                {
                    uint toFree;
                    // The wrapper's first 4 bytes hold the native handle. It is zeroed before
                    // dtsSF_Free so the wrapper never keeps a freed handle.
                    nativeHandle = (uint)(*(int*)(filter));
                    if ((nativeHandle != (uint)0))
                    {
                        toFree = nativeHandle;
                        *(int*)filter = 0;
                        dtsSF_Free((void*)toFree);
                    }
                    delete((void*)(filter), 4);
                }
            }
        }
        *(int*)slot = 0;
        *(sbyte*)(((nint)slot) + 4) = 0;
    }


    /// <summary>
    /// Zeroes without releasing, like the other Clear helpers.
    /// </summary>
    internal static unsafe void ClearSearchResultsHandle(ResultsSlot* slot)
    {
        *(sbyte*)(((nint)slot) + 4) = 0;
        *(int*)slot = 0;
    }


    /// <summary>
    /// Unlike AssignSearchResultsHandle there is no same-pointer check, so ReleaseOwnedResults runs
    /// on the current contents even when p is the pointer already held. Returns p.
    /// </summary>
    internal static unsafe DSearchResults* ReplaceSearchResultsHandle(ResultsSlot* slot, DSearchResults* p)
    {
        ReleaseOwnedResults(slot);
        *(int*)slot = (int)p;
        int owns;
        if (((nint)(p) == 0))
        {
            owns = 0;
        }
        else
        {
            owns = 1;
        }
        int ownsFlag = owns;
        *(sbyte*)(((nint)slot) + 4) = (sbyte)(ownsFlag);
        return p;
    }


    /// <summary>
    /// A non-zero native handle is always freed and zeroed. Bit 0 of flags also deletes the 4-byte
    /// wrapper: flags 1 frees both, flags 0 clears only the handle. The wrapper address is returned
    /// either way.
    /// </summary>
    internal static unsafe void* DestroySearchFilter(dtsSearchFilter* filter, uint flags)
    {
        uint nativeHandle = (uint)(*(int*)(filter));
        if ((nativeHandle != 0u))
        {
            uint toFree = nativeHandle;
            *(int*)filter = 0;
            dtsSF_Free((void*)toFree);
        }
        if (((flags & 1u) != 0u))
        {
            delete((void*)(filter), 4);
        }
        return ((void*)(filter));
    }


    /// <summary>
    /// Sets the value at offset 488, which GetSearchResultsFlags returns, to -1, then sorts through
    /// the native handle at offset 4.
    /// </summary>
    internal static unsafe void SortSearchResults(DSearchResults* results, int aflags, sbyte* userField)
    {
        *(int*)((nint)(results) + 488) = -1;
        dtsSR_Sort((void*)*(int*)((nint)(results) + 4), aflags, userField);
    }


    internal static unsafe void FreeNativeSearchFilter(dtsSearchFilter* filter)
    {
        // Frees only the native handle and leaves the wrapper allocated. A second call does
        // nothing because the handle was zeroed.
        uint nativeHandle = (uint)(*(int*)(filter));
        if ((nativeHandle != (uint)0))
        {
            uint toFree = nativeHandle;
            *(int*)filter = 0;
            dtsSF_Free((void*)toFree);
        }
    }


    internal static unsafe void FreeNativeSearchFilterStorage(dtsSearchFilter* filter)
    {
        // Same body as FreeNativeSearchFilter.
        uint nativeHandle = (uint)(*(int*)(filter));
        if ((nativeHandle != (uint)0))
        {
            uint toFree = nativeHandle;
            *(int*)filter = 0;
            dtsSF_Free((void*)toFree);
        }
    }


    internal static unsafe sbyte* GetHexFormatterBuffer(PadHexNum* buffer)
    {
        // The formatted text starts at the first byte of the buffer.
        return ((sbyte*)(buffer));
    }


    internal static unsafe PadHexNum* FormatHexNumber(PadHexNum* buffer, int v, int nChars, [MarshalAs(UnmanagedType.U1)] bool bCaps)
    {
        // Caps the requested width at 63: nChars 100 becomes 63, while 8 stays 8.
        int clamped;
        if (nChars <= 63)
        {
            clamped = nChars;
        }
        else
        {
            clamped = 63;
        }
        int width = clamped;
        // Passes 48, the ASCII code of '0', together with radix 16.
        strFormatNumI32(v, ((sbyte*)(buffer)), width, 48, 16);
        if (bCaps)
        {
            // Upper-cases the whole buffer in place after formatting.
            Ascii_strupr(((sbyte*)(buffer)));
        }
        return buffer;
    }


    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLoggerLevelEnabled(DOptionalLogger* logger)
    {
        int enabled;
        int level = *(int*)((nint)(logger) + 32);
        // Enabled only when level is from 1 through MaxLoggerLevel; zero and negative levels are
        // off.
        if (((level > 0)
                    && (level <= MaxLoggerLevel)))
        {
            enabled = 1;
        }
        else
        {
            enabled = 0;
        }
        return (((byte)(enabled)) != 0);
    }


    internal static unsafe NumImage* FormatNumberImage(NumImage* image, long v)
    {
        // Passes 64 and radix 10 to Int64ToAscii and returns image so the call can sit inside an
        // expression.
        Int64ToAscii(v, ((sbyte*)(image)), 64, 10);
        return image;
    }


    internal static unsafe void SetStringPropertyFromHandle(DStringProperty* property, void* hStr, int fReleaseHandle)
    {
        // The string is assigned before RefreshProperty runs, so the refresh sees the new text.
        // fReleaseHandle is passed through unchanged.
        AssignFromStringHandle((DString*)(property), hStr, fReleaseHandle);
        RefreshProperty(property);
    }


    internal static unsafe void MakeSearchReport(dtsSearchResults* results, dtsSearchReportJob* aJob)
    {
        // dtsSearchResults wrappers keep the native results handle at offset 4, and every dtsSR_
        // forwarder here reads it from there.
        dtsSR_MakeReport((void*)*(int*)((nint)(results) + 4), aJob);
    }


    internal static unsafe void ComputeBitPosition(DBitVector* vector, int iBit, int* iArrayElement, int* mask)
    {
        // Any iBit outside 0 up to the bit count at offset 4 is mapped to bit 0 rather than
        // rejected.
        if (((iBit >= *(int*)((nint)(vector) + 4))
                    || (iBit < 0)))
        {
            iBit = 0;
        }
        *iArrayElement = (iBit / 32);
        // Each element holds 32 bits. For iBit 37 the element is 1 and the bit is 5, so the mask
        // is 2 << 4 = 32. Bits 0 and 1 give masks 1 and 2, and in general the mask equals 1 <<
        // bit.
        int bitInElement = (iBit % 32);
        if ((bitInElement == 0))
        {
            *mask = 1;
        }
        else
        {
            if ((bitInElement == 1))
            {
                *mask = 2;
            }
            else
            {
                *mask = (2 << (bitInElement - 1));
            }
        }
    }


    internal static unsafe void SetJobError(DJobBase* job, int msgCode, sbyte* msg, sbyte* arg1, sbyte* arg2)
    {
        // The error is recorded in the dtsErrorInfo embedded at offset 8 of the job.
        AddErrorMessage((dtsErrorInfo*)((nint)(job) + 8), msgCode, msg, arg1, arg2);
    }


    internal static unsafe void ClearBitVector(DBitVector* vector)
    {
        // Releases the storage at offset 0 if present and nulls it. The bit count at offset 4 is
        // reset to 0 in every case.
        uint bits = (uint)(*(int*)(vector));
        if ((bits != (uint)0))
        {
            ReleaseMemory((void*)bits);
            *(int*)vector = 0;
        }
        *(int*)((nint)(vector) + 4) = 0;
    }


    /// <summary>
    /// Zeroes the pointer and count first so ResizeBitVector starts from an empty vector.
    /// </summary>
    internal static unsafe DBitVector* InitBitVector(DBitVector* vector, int ct)
    {
        *(int*)vector = 0;
        *(int*)((nint)(vector) + 4) = 0;
        // Returns vector so construction can be chained.
        ResizeBitVector(vector, ct);
        return vector;
    }


    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSearchResultsItemValidNew(dtsSearchResultsItem* item)
    {
        int valid;
        // The item is valid when the int at offset 87 is at least 8527 and the int at offset 174
        // is not -1.
        if (((*(int*)((nint)(item) + 87) >= 8527)
                    && (*(int*)((nint)(item) + 174) != -1)))
        {
            valid = 1;
        }
        else
        {
            valid = 0;
        }
        return (((byte)(valid)) != 0);
    }


    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSearchResultsItemValidOld(dtsSearchResultsItem* item)
    {
        int valid;
        // Uses the lower threshold 8431 and tests offset 170 instead of 174, so an item can pass
        // one variant and fail the other.
        if (((*(int*)((nint)(item) + 87) >= 8431)
                    && (*(int*)((nint)(item) + 170) != -1)))
        {
            valid = 1;
        }
        else
        {
            valid = 0;
        }
        return (((byte)(valid)) != 0);
    }


    internal static unsafe void SetFileConvertFlag(DFileConvertJob* job, int v, [MarshalAs(UnmanagedType.U1)] bool enable)
    {
        // v is a bit mask: enable ORs it into the flags at offset 760, otherwise those bits are
        // cleared. For example, flags 0101 with v 0100 and enable false give 0001. All other bits
        // are kept.
        if (enable)
        {
            *(int*)((nint)(job) + 760) = (*(int*)((nint)(job) + 760) | v);
        }
        else
        {
            *(int*)((nint)(job) + 760) = (*(int*)((nint)(job) + 760) & ~v);
        }
    }


    internal static unsafe void* UrlEncodeSearchResultItem(dtsSearchResults* results, int iItem, int maxLen, int aflags)
    {
        return dtsSR_UrlEncodeItem2((void*)*(int*)((nint)(results) + 4), iItem, maxLen, aflags);
    }


    internal static unsafe int GetSearchResultsFlags(DSearchResults* results)
    {
        // Returns the value that SortSearchResults sets to -1.
        return *(int*)((nint)(results) + 488);
    }


    internal static unsafe sbyte* GetStringPropertyText(DStringProperty* property)
    {
        // The text pointer sits at offset 12 of the property.
        return (sbyte*)*(int*)((nint)(property) + 12);
    }


    internal static unsafe int GetIntBufferCount(IntBuffer* buffer)
    {
        // Returns the count at offset 4, which FreeIntBuffer resets and SetIntBufferArray leaves
        // alone.
        return *(int*)((nint)(buffer) + 4);
    }


    internal static unsafe void FreeIntBuffer(IntBuffer* buffer)
    {
        // Releases the array, then resets both the size and the count to 0. ResetIntBuffer does
        // exactly this.
        uint data = (uint)(*(int*)((nint)(buffer) + 8));
        if ((data != (uint)0))
        {
            ReleaseMemory((void*)data);
            *(int*)((nint)(buffer) + 8) = 0;
        }
        *(int*)buffer = 0;
        *(int*)((nint)(buffer) + 4) = 0;
    }


    /// <summary>
    /// Stores the address of the caller's pointer, not a copy of the text.
    /// </summary>
    internal static unsafe void SetStringPropertyPointer(DStringProperty* property, sbyte** apValue)
    {
        *(int*)((nint)(property) + 20) = (int)apValue;
    }


    /// <summary>
    /// Empty hook: output start, end, message, text and code events all do nothing here.
    /// </summary>
    internal static unsafe void OnOutputStart(DOutputBase* output)
    {
    }


    internal static unsafe void OnOutputEnd(DOutputBase* output)
    {
    }


    internal static unsafe void OnOutputMessage(DOutputBase* output, int msgCode, sbyte* msg, sbyte* arg1, sbyte* arg2)
    {
    }


    internal static unsafe void OnOutputText(DOutputBase* output, sbyte* text, int length)
    {
    }


    internal static unsafe void OnOutputCode(DOutputBase* output, int code)
    {
    }


    /// <summary>
    /// Index progress reports are ignored.
    /// </summary>
    internal static unsafe void OnIndexProgress(DIndexJob* job, dtsIndexProgressInfo* info)
    {
    }


    /// <summary>
    /// Releases the source the slot owns, then stores p and owns it when non-null. The slot must
    /// already be initialised. Returns p.
    /// </summary>
    internal static unsafe DDataSourceBase* AssignDataSourceHandle(DataSourceHandle* handle, DDataSourceBase* p)
    {
        ReleaseOwnedDataSource(handle);
        *(int*)handle = (int)p;
        int owns;
        if (((nint)(p) == 0))
        {
            owns = 0;
        }
        else
        {
            owns = 1;
        }
        int ownsFlag = owns;
        *(sbyte*)(((nint)handle) + 4) = (sbyte)(ownsFlag);
        return p;
    }


    /// <summary>
    /// Releases the same way as AssignDataSourceHandle but stores p as borrowed, with the owns byte
    /// at 0. Later releases of this slot leave p alone, so the caller stays responsible for it.
    /// </summary>
    internal static unsafe DDataSourceBase* ReplaceDataSourceHandle(DataSourceHandle* handle, DDataSourceBase* p)
    {
        ReleaseOwnedDataSource(handle);
        *(sbyte*)(((nint)handle) + 4) = 0;
        *(int*)handle = (int)p;
        return p;
    }


    internal static unsafe DDataSourceBase* GetDataSourceHandle(DataSourceHandle* handle)
    {
        return (DDataSourceBase*)*(int*)(handle);
    }


    /// <summary>
    /// The slot at job+3336 is released, then given ds, owned when fShouldDelete is non-zero and ds
    /// is non-null, borrowed otherwise. Offset 3264 is then refreshed from the stored source, or
    /// set to 0 for a null ds, so the two fields change together.
    /// </summary>
    internal static unsafe void SetIndexJobDataSource(DIndexJob* job, DDataSourceBase* ds, int fShouldDelete)
    {
        DIndexJob* slotAddress;
        DataSourceHandle* owningHandle;
        DataSourceHandle* borrowedHandle;
        DDataSourceBase* source;
        if ((fShouldDelete != 0))
        {
            slotAddress = (DIndexJob*)((nint)(job) + 3336);
            owningHandle = ((DataSourceHandle*)(slotAddress));
            ReleaseOwnedDataSource(owningHandle);
            *(int*)owningHandle = (int)ds;
            int owns;
            if (((nint)(ds) == 0))
            {
                owns = 0;
            }
            else
            {
                owns = 1;
            }
            int ownsFlag = owns;
            *(sbyte*)(((nint)owningHandle) + 4) = (sbyte)(ownsFlag);
        }
        else
        {
            slotAddress = (DIndexJob*)((nint)(job) + 3336);
            borrowedHandle = ((DataSourceHandle*)(slotAddress));
            ReleaseOwnedDataSource(borrowedHandle);
            *(sbyte*)(((nint)borrowedHandle) + 4) = 0;
            *(int*)borrowedHandle = (int)ds;
        }
        if (!((nint)(ds) == 0))
        {
            // Reads back the pointer just stored in the slot, which equals ds.
            source = (DDataSourceBase*)*(int*)(slotAddress);
            *(int*)((nint)(job) + 3264) = ExportDataSourceRecord(source);
        }
        else
        {
            *(int*)((nint)(job) + 3264) = 0;
        }
    }


    /// <summary>
    /// Verify and merge status reports are ignored.
    /// </summary>
    internal static unsafe void OnVerifyStatus(DIndexVerifyJob* job, dtsVerifyStatusInfo* info)
    {
    }


    internal static unsafe void OnMergeStatus(DIndexMergeJob* job, dtsMergeStatusInfo* info)
    {
    }


    internal static unsafe void RefreshSearchResults2(DSearchResults* results)
    {
        // Forwards unchanged to RefreshSearchResults.
        RefreshSearchResults(results);
    }


    internal static unsafe int AddSearchFilterIndex(dtsSearchFilter* filter, sbyte* indexPath)
    {
        // The native filter is allocated on first use, so a zeroed wrapper can take indexes
        // directly; later calls reuse the same handle.
        if ((*(int*)(filter) == 0))
        {
            *(int*)filter = (int)dtsSF_Alloc();
        }
        // The dtsSF_AddIndex result is returned unchanged.
        return dtsSF_AddIndex((void*)*(int*)(filter), indexPath);
    }


    internal static unsafe void* GetNativeSearchFilterHandle(dtsSearchFilter* filter)
    {
        return (void*)*(int*)(filter);
    }


    /// <summary>
    /// Overwrites offset 0 with a fresh handle without freeing any existing one, so call it on a
    /// zeroed wrapper.
    /// </summary>
    internal static unsafe dtsSearchFilter* AllocateSearchFilter(dtsSearchFilter* filter)
    {
        *(int*)filter = (int)dtsSF_Alloc();
        return filter;
    }


    internal static unsafe void* GetNativeSearchResultsHandle(dtsSearchResults* results)
    {
        return (void*)*(int*)((nint)(results) + 4);
    }


    /// <summary>
    /// Search progress, file message, file name, hit and job-finished callbacks all have empty
    /// bodies.
    /// </summary>
    internal static unsafe void OnSearchProgress(DSearchJob* job, dtsSearchProgressInfo* info)
    {
    }


    internal static unsafe void OnSearchFileMessage(DSearchJob* job, sbyte* fileName, int msgCode, int value)
    {
    }


    internal static unsafe void OnSearchFileName(DSearchJob* job, sbyte* fileName)
    {
    }


    internal static unsafe void OnSearchHit(DSearchJob* job, int docId, int hitCount, sbyte* fileName, int score, dtsSearchResultsItem* item)
    {
    }


    internal static unsafe void OnJobFinished(DJobBase* job)
    {
    }


    internal static unsafe void CopyStringSetItem(DStringSetProperty* property, int i, DString* dest)
    {
        // Copies entry i of the set into dest through AssignString.
        AssignString(dest, GetStringAt((DStringSet*)(property), i));
    }


    /// <summary>
    /// Compares fn case-insensitively with _stricmp against the entries at indexes 0, 2, 4 and so
    /// on; odd entries are never compared. It returns the first matching index or -1. For the set
    /// a, x, b, y, searching for B returns 2 while searching for X returns -1.
    /// </summary>
    internal static unsafe int FindStringSetIndex(DStringSetProperty* property, sbyte* fn)
    {
        int index = 0;
        while ((index < GetCount((DStringSet*)(property))))
        {
            if ((_stricmp(fn, GetStringAt((DStringSet*)(property), index)) == 0))
            {
                return index;
            }
            index = (index + 2);
        }
        return -1;
    }


    internal static unsafe void ResetIntBuffer(IntBuffer* buffer)
    {
        // Same effect as FreeIntBuffer: the array is released and the size and count are reset.
        FreeIntBuffer(buffer);
    }


    internal static unsafe void ReleaseIntBufferArray(IntBuffer* buffer)
    {
        // Releases only the array; the size at offset 0 and the count at offset 4 are left as they
        // were.
        uint data = (uint)(*(int*)((nint)(buffer) + 8));
        if ((data != (uint)0))
        {
            ReleaseMemory((void*)data);
            *(int*)((nint)(buffer) + 8) = 0;
        }
    }


    /// <summary>
    /// Releases the previous array, takes tempNewArray as the new one and sets the size at offset 0
    /// to aSize. The count at offset 4 is not changed.
    /// </summary>
    internal static unsafe void SetIntBufferArray(IntBuffer* buffer, int aSize, int* tempNewArray)
    {
        uint data = (uint)(*(int*)((nint)(buffer) + 8));
        if ((data != (uint)0))
        {
            ReleaseMemory((void*)data);
            *(int*)((nint)(buffer) + 8) = 0;
        }
        *(int*)((nint)(buffer) + 8) = (int)tempNewArray;
        *(int*)buffer = aSize;
    }


    internal static unsafe void* GetSearchResultsSelections(dtsSearchResults* results)
    {
        return dtsSR_GetSelections((void*)*(int*)((nint)(results) + 4));
    }


    internal static unsafe sbyte* GetStringSetItem(DStringSetProperty* property, int i)
    {
        return GetStringAt((DStringSet*)(property), i);
    }


    internal static unsafe int GetSearchResultDocInfoStrings(dtsSearchResults* results, int iItem, sbyte* buf, int bufSize)
    {
        // buf and bufSize go straight to the native call, which fills buf.
        return dtsSR_GetDocInfoStrings((void*)*(int*)((nint)(results) + 4), iItem, buf, bufSize);
    }


    internal static unsafe int GetSearchResultDocInfo(dtsSearchResults* results, int iItem, dtsSearchResultsItem* item)
    {
        return dtsSR_GetDocInfo((void*)*(int*)((nint)(results) + 4), iItem, item);
    }


    internal static unsafe int GetSearchResultCount(dtsSearchResults* results)
    {
        // Loads the counts the first time only, then returns the cached first count at offset 12.
        // Later calls see the same value until RefreshSearchResultCounts runs with fForceUpdate
        // non-zero.
        RefreshSearchResultCounts(results, 0);
        return *(int*)((nint)(results) + 12);
    }


    internal static unsafe void* MakePdfWebHighlightFile(dtsSearchResults* results, int iItem, sbyte* tempFilename)
    {
        return dtsSR_MakePdfWebHighlightFile((void*)*(int*)((nint)(results) + 4), iItem, tempFilename);
    }


    internal static unsafe DStringProperty* AssignStringProperty(DStringProperty* property, DStringProperty* other)
    {
        // Assigns through AssignStringIfDifferent, refreshes the property, and returns it for
        // chaining.
        AssignStringIfDifferent((DString*)(property), (DString*)(other));
        RefreshProperty(property);
        return property;
    }


    internal static unsafe void RefreshSearchResultCounts(dtsSearchResults* results, int fForceUpdate)
    {
        // Counts at offsets 12, 16 and 20 and search flags at 36 and 40 are read from native code
        // only when forced or when the flag at offset 24 is 0. The flag is then set to 1 in every
        // case.
        if (((fForceUpdate != 0) 
                    || (*(int*)((nint)(results) + 24) == 0)))
        {
            dtsSR_GetCounts((void*)*(int*)((nint)(results) + 4), ((int*)((nint)(results) + 12)), ((int*)((nint)(results) + 16)), ((int*)((nint)(results) + 20)));
            dtsSR_GetSearchFlags((void*)*(int*)((nint)(results) + 4), ((int*)((nint)(results) + 36)), ((int*)((nint)(results) + 40)));
        }
        *(int*)((nint)(results) + 24) = 1;
    }


    internal static unsafe void GetSearchRequestText(dtsSearchResults* results, sbyte* dest, int maxLen)
    {
        dtsSR_GetSearchRequest((void*)*(int*)((nint)(results) + 4), dest, maxLen);
    }


    internal static unsafe void FreeSearchResults(dtsSearchResults* results)
    {
        // Calls dtsSR_Free only when the value at offset 8 is non-zero. Otherwise the native
        // handle is dropped without being freed.
        if ((*(int*)((nint)(results) + 8) != 0))
        {
            dtsSR_Free((void*)*(int*)((nint)(results) + 4));
        }
        *(int*)((nint)(results) + 4) = 0;
        *(int*)((nint)(results) + 8) = 0;
        // Zeroes every cached field as well, so a later GetSearchResultCount queries the native
        // side again.
        ClearSearchResultsFields(results);
    }


    internal static unsafe void SortNativeSearchResults(dtsSearchResults* results, int aflags, sbyte* userField)
    {
        // Unlike SortSearchResults, no field of the wrapper is changed.
        dtsSR_Sort((void*)*(int*)((nint)(results) + 4), aflags, userField);
    }


    /// <summary>
    /// Zeroes offsets 4 through 40 without freeing anything; offset 0 is not touched.
    /// </summary>
    internal static unsafe void ClearSearchResultsFields(dtsSearchResults* results)
    {
        *(int*)((nint)(results) + 4) = 0;
        *(int*)((nint)(results) + 8) = 0;
        *(int*)((nint)(results) + 12) = 0;
        *(int*)((nint)(results) + 16) = 0;
        *(int*)((nint)(results) + 20) = 0;
        *(int*)((nint)(results) + 24) = 0;
        *(int*)((nint)(results) + 28) = 0;
        *(int*)((nint)(results) + 32) = 0;
        *(int*)((nint)(results) + 36) = 0;
        *(int*)((nint)(results) + 40) = 0;
    }


    internal static unsafe int GetErrorMessageCount(dtsErrorInfo* error)
    {
        // The message count is stored at offset 36 of dtsErrorInfo.
        return *(int*)((nint)(error) + 36);
    }


    /// <summary>
    /// Job messages and errors are ignored.
    /// </summary>
    internal static unsafe void OnJobMessage(DJobBase* job, dtsMessage* message)
    {
    }


    internal static unsafe void OnJobError(DJobBase* job, int msgCode, sbyte* msg, sbyte* arg1, sbyte* arg2)
    {
    }


    internal static unsafe int ShouldJobContinue(DJobBase* job, int msgCode, sbyte* msg, sbyte* arg1, sbyte* arg2)
    {
        // Always returns 0, whatever the arguments.
        return 0;
    }


    internal static unsafe void CopySearchOptions(DOptions2* options, dtsOptions2* other)
    {
        // Copies the base options first, then sets 14 string properties spaced 32 bytes apart.
        // Each one goes through SetPropertyValueAndRefresh.
        CopyOptionsV2((dtsOptions2*)(options), other);
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 908), *(sbyte**)((nint)(other) + 268));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 940), *(sbyte**)((nint)(other) + 280));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 972), *(sbyte**)((nint)(other) + 276));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1004), *(sbyte**)((nint)(other) + 296));
        // Unlike the others, this source is the address of inline text at other+8, not a pointer
        // read from the record.
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1036), ((sbyte*)((nint)(other) + 8)));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1164), *(sbyte**)((nint)(other) + 320));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1196), *(sbyte**)((nint)(other) + 324));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1260), *(sbyte**)((nint)(other) + 332));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1228), *(sbyte**)((nint)(other) + 336));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1132), *(sbyte**)((nint)(other) + 312));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1068), *(sbyte**)((nint)(other) + 304));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1100), *(sbyte**)((nint)(other) + 308));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1292), *(sbyte**)((nint)(other) + 356));
        SetPropertyValueAndRefresh((DStringProperty*)((nint)(options) + 1324), *(sbyte**)((nint)(other) + 328));
    }


    internal static unsafe void FreeOptionsReaderBuffer(dtsOptionsReader* reader)
    {
        // Frees the buffer at offset 908 and zeroes both 908 and 912, but only when a buffer
        // exists. With no buffer, offset 912 is left as it was.
        uint data = (uint)(*(int*)((nint)(reader) + 908));
        if ((data != (uint)0))
        {
            ReleaseMemory((void*)data);
            *(int*)((nint)(reader) + 908) = 0;
            *(int*)((nint)(reader) + 912) = 0;
        }
    }


    internal static unsafe void ReleaseOptionsReaderBuffer(dtsOptionsReader* reader)
    {
        // Same body as FreeOptionsReaderBuffer.
        uint data = (uint)(*(int*)((nint)(reader) + 908));
        if ((data != (uint)0))
        {
            ReleaseMemory((void*)data);
            *(int*)((nint)(reader) + 908) = 0;
            *(int*)((nint)(reader) + 912) = 0;
        }
    }


    internal static unsafe dtsOptionsReader* InitOptionsReader(dtsOptionsReader* reader)
    {
        // Zeroes the buffer pointer and its companion after the base initialisation, so a later
        // release finds nothing to free.
        InitOptions2((dtsOptions2*)reader);
        *(int*)((nint)(reader) + 908) = 0;
        *(int*)((nint)(reader) + 912) = 0;
        return reader;
    }


    /// <summary>
    /// Copies at most len - 1 characters and always terminates when both pointers are non-null.
    /// With len 3 and t "abcd", s becomes "ab". A null t gives s an empty string when len is
    /// positive.
    /// </summary>
    internal static unsafe void CopyStringLimited(sbyte* s, sbyte* t, int len)
    {
        if ((t != null))
        {
            if ((s != null))
            {
                sbyte current = *t;
                if ((current != 0))
                {
                    sbyte next;
                    // Source and destination advance together, so the source byte is read at the
                    // destination address plus this fixed distance.
                    int offset = (((int)((nint)(t) - (nint)s)));
                    do
                    {
                        int remaining;
                        remaining = len;
                        len = (len - 1);
                        if ((remaining <= 1))
                        {
                            break;
                        }
                        *s = current;
                        s = (s + 1);
                        next = *((sbyte*)(offset + ((nint)(s))));
                        current = next;
                    }
                    while ((next != 0));
                }
                *s = 0;
            }
        }
        else
        {
            if (((s != null) 
                        && (len > 0)))
            {
                *s = 0;
            }
        }
    }


    internal static unsafe dtsBookMark* CopyBookmark(dtsBookMark* bookmark, dtsBookMark* other)
    {
        // Raw 21-byte copy; memmove also handles overlapping records.
        memmove(((void*)(bookmark)), ((void*)(other)), ((uint)(21)));
        return bookmark;
    }


    /// <summary>
    /// Copies min(source length, destination capacity) bytes into the destination's existing buffer
    /// and keeps the destination buffer pointer. With source length 100 and capacity 64, 64 bytes
    /// are copied and the length is set to 64.
    /// </summary>
    internal static unsafe void CopyTextBlock(dtsTextBlock* block, dtsTextBlock* other)
    {
        int copyLength;
        int sourceLength;
        int capacity = *(int*)((nint)(block) + 4);
        sourceLength = *(int*)(other);
        int smaller;
        if ((sourceLength <= capacity))
        {
            smaller = sourceLength;
        }
        else
        {
            smaller = capacity;
        }
        copyLength = smaller;
        if ((copyLength > 0))
        {
            memmove((void*)*(int*)((nint)(block) + 8), (void*)*(int*)((nint)(other) + 8), ((uint)(copyLength)));
        }
        *(int*)block = copyLength;
        *(int*)((nint)(block) + 33) = *(int*)((nint)(other) + 33);
        // The int at offset 33 and the 21 bytes at offset 12 are copied as is.
        memmove(((void*)((nint)(block) + 12)), ((void*)((nint)(other) + 12)), ((uint)(21)));
    }


    internal static unsafe dtsInputStream* CopyInputStream(dtsInputStream* stream, dtsInputStream* other)
    {
        // Copies 74 bytes of stream state through CopyInputStreamBuffer.
        CopyInputStreamBuffer(stream, other, 74);
        return stream;
    }


    internal static unsafe void SetInputStreamSize(dtsInputStream* stream, long s)
    {
        *(long*)((nint)(stream) + 86) = s;
        // The 64-bit size is always stored. The 32-bit copy at offset 8 gets the same value up to
        // 2147483647 and 0 above it: 3000000000 leaves the 32-bit field at 0.
        if ((s > 2147483647L))
        {
            *(int*)((nint)(stream) + 8) = 0;
        }
        else
        {
            *(int*)((nint)(stream) + 8) = (((int)((nint)(s))));
        }
    }


    internal static unsafe int IsInputStreamValid(dtsInputStream* stream)
    {
        int valid;
        // IsBadCodePtr returns non-zero for an address that cannot be executed, so both entries at
        // offsets 30 and 34 must pass. Returns 1 or 0 as an int.
        if (((IsBadCodePtr(*(int*)((nint)(stream) + 30)) == 0) 
                    && (IsBadCodePtr(*(int*)((nint)(stream) + 34)) == 0)))
        {
            valid = 1;
        }
        else
        {
            valid = 0;
        }
        return valid;
    }


    internal static unsafe dtsFileInfo* CopyFileInfo(dtsFileInfo* info, dtsFileInfo* other)
    {
        // Copies 1622 bytes through CopyFileInfoBuffer.
        CopyFileInfoBuffer(info, other, 1622);
        return info;
    }


    internal static unsafe void SetFileTypeName(dtsFileInfo* info, int aTypeId, sbyte* aTypeName)
    {
        // Does nothing when the 16-bit type id at offset 1554 already equals aTypeId, so the name
        // is rewritten only when the id changes.
        if ((*(ushort*)((nint)(info) + 1554) != aTypeId))
        {
            *(short*)((nint)(info) + 1554) = ((short)(aTypeId));
            sbyte* defaultDest;
            sbyte* dest;
            sbyte current;
            sbyte* defaultName;
            int defaultRemaining;
            int remaining;
            sbyte next;
            dtsFileInfo* defaultBuffer;
            // A non-empty caller name wins. Otherwise the name comes from GetFileTypeName(aTypeId), and when
            // that is null the buffer becomes an empty string.
            if (((aTypeName != null) 
                        && (*aTypeName != 0)))
            {
                // The name goes into the 40-byte field at offset 1558: at most 39 characters plus
                // a terminator.
                remaining = 40;
                int offset;
                dtsFileInfo* buffer = (dtsFileInfo*)((nint)(info) + 1558);
                dest = (sbyte*)(buffer);
                if ((dest != null))
                {
                    // Reads the source at a fixed distance from the destination, as in
                    // CopyStringLimited.
                    offset = (int)((nint)(aTypeName) - (nint)buffer);
                    do
                    {
                        int left;
                        left = remaining;
                        remaining = (remaining - 1);
                        if ((left <= 1))
                        {
                            break;
                        }
                        *dest = *((sbyte*)(offset + ((nint)(dest))));
                        dest = (dest + 1);
                    }
                    while ((*((sbyte*)(offset + ((nint)(dest)))) != 0));
                    *dest = 0;
                }
            }
            else
            {
                defaultRemaining = 40;
                defaultName = GetFileTypeName(aTypeId);
                defaultBuffer = (dtsFileInfo*)((nint)(info) + 1558);
                defaultDest = (sbyte*)(defaultBuffer);
                if ((defaultName != null))
                {
                    if ((defaultDest != null))
                    {
                        current = *defaultName;
                        if ((current != 0))
                        {
                            int defaultOffset;
                            defaultOffset = (((int)((nint)(defaultName) - (nint)defaultBuffer)));
                            do
                            {
                                int left;
                                left = defaultRemaining;
                                defaultRemaining = (defaultRemaining - 1);
                                if ((left <= 1))
                                {
                                    break;
                                }
                                *defaultDest = current;
                                defaultDest = (defaultDest + 1);
                                next = *((sbyte*)(defaultOffset + ((nint)(defaultDest))));
                                current = next;
                            }
                            while ((next != 0));
                        }
                        *defaultDest = 0;
                    }
                }
                else
                {
                    if ((defaultDest != null))
                    {
                        *defaultDest = 0;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Raw 14-byte copy.
    /// </summary>
    internal static unsafe dtsRecognitionSignature* CopyRecognitionSignature(dtsRecognitionSignature* signature, dtsRecognitionSignature* other)
    {
        memmove(((void*)(signature)), ((void*)(other)), ((uint)(14)));
        return signature;
    }


    internal static unsafe dtsViewerInfo* CopyViewerInfo(dtsViewerInfo* viewer, dtsViewerInfo* other)
    {
        // Raw 247-byte copy.
        memmove(((void*)(viewer)), ((void*)(other)), ((uint)(247)));
        return viewer;
    }


    /// <summary>
    /// Copies s into the 40-byte field at offset 46, keeping at most 39 characters. A null or empty
    /// s leaves an empty string.
    /// </summary>
    internal static unsafe void SetViewerFileName(dtsViewerInfo* viewer, sbyte* s)
    {
        int remaining;
        remaining = 40;
        sbyte* dest;
        int offset;
        dtsViewerInfo* buffer = (dtsViewerInfo*)((nint)(viewer) + 46);
        dest = (sbyte*)(buffer);
        if ((s != null))
        {
            if ((dest != null))
            {
                if ((*s != 0))
                {
                    offset = (((int)((nint)(s) - (nint)buffer)));
                    do
                    {
                        int left;
                        left = remaining;
                        remaining = (remaining - 1);
                        if ((left <= 1))
                        {
                            break;
                        }
                        *dest = *((sbyte*)(offset + ((nint)(dest))));
                        dest = (dest + 1);
                    }
                    while ((*((sbyte*)(offset + ((nint)(dest)))) != 0));
                }
                *dest = 0;
            }
        }
        else
        {
            if ((dest != null))
            {
                *dest = 0;
            }
        }
    }


    /// <summary>
    /// Same as SetViewerFileName, but the 40-byte field is at offset 4.
    /// </summary>
    internal static unsafe void SetViewerTitle(dtsViewerInfo* viewer, sbyte* s)
    {
        int remaining;
        remaining = 40;
        sbyte* dest;
        int offset;
        dtsViewerInfo* buffer = (dtsViewerInfo*)((nint)(viewer) + 4);
        dest = (sbyte*)(buffer);
        if ((s != null))
        {
            if ((dest != null))
            {
                if ((*s != 0))
                {
                    offset = (((int)((nint)(s) - (nint)buffer)));
                    do
                    {
                        int left;
                        left = remaining;
                        remaining = (remaining - 1);
                        if ((left <= 1))
                        {
                            break;
                        }
                        *dest = *((sbyte*)(offset + ((nint)(dest))));
                        dest = (dest + 1);
                    }
                    while ((*((sbyte*)(offset + ((nint)(dest)))) != 0));
                }
                *dest = 0;
            }
        }
        else
        {
            if ((dest != null))
            {
                *dest = 0;
            }
        }
    }


    internal static unsafe dtsContainerItemInfo* CopyContainerItemInfo(dtsContainerItemInfo* item, dtsContainerItemInfo* other)
    {
        // After the 2162-byte copy, the size is rebuilt from the source. If the source's value at
        // offset 1602 is below 2162, only the 32-bit size at 2134 is used; otherwise a non-zero
        // 64-bit size at 2154 wins.
        CopyContainerItemBuffer(item, other, 2162);
        long size;
        if (((uint)(*(int*)((nint)(other) + 1602)) < (uint)2162))
        {
            size = *(int*)((nint)(other) + 2134);
        }
        else
        {
            long size64;
            size64 = *(long*)((nint)(other) + 2154);
            if ((size64 != 0))
            {
                size = size64;
            }
            else
            {
                size = *(int*)((nint)(other) + 2134);
            }
        }
        // The 64-bit field is written only when the destination's value at offset 1602 is at least
        // 2162.
        if (((uint)(*(int*)((nint)(item) + 1602)) >= (uint)2162))
        {
            *(long*)((nint)(item) + 2154) = size;
        }
        // The 32-bit field gets size only when it is below 2147483647. For example, 5000000000
        // stores 0 there.
        if ((size < 2147483647L))
        {
            *(int*)((nint)(item) + 2134) = (((int)((nint)(size))));
        }
        else
        {
            *(int*)((nint)(item) + 2134) = 0;
        }
        return item;
    }


    internal static unsafe void AttachInputStream(dtsInputStreamReader* reader, dtsInputStream* aStream)
    {
        // A stream whose entry at offset 30 or 34 fails IsBadCodePtr is not copied; the embedded
        // stream is passed to ResetInputStream instead. Either way the read position is reset to 0.
        if (((IsBadCodePtr(*(int*)((nint)(aStream) + 30)) == 0) 
                    && (IsBadCodePtr(*(int*)((nint)(aStream) + 34)) == 0)))
        {
            CopyInputStreamBuffer((dtsInputStream*)((nint)(reader) + 4), aStream, 74);
        }
        else
        {
            ResetInputStream((dtsInputStream*)((nint)(reader) + 4));
        }
        *(long*)((nint)(reader) + 146) = 0;
    }


    /// <summary>
    /// The reader embeds its stream at offset 4, so stream offsets appear 4 bytes later in the
    /// reader.
    /// </summary>
    internal static unsafe dtsInputStream* GetReaderStream(dtsInputStreamReader* reader)
    {
        return (dtsInputStream*)((nint)(reader) + 4);
    }


    internal static unsafe long GetReaderLength(dtsInputStreamReader* reader)
    {
        // A positive 64-bit size wins; otherwise the 32-bit size is used. Size 0 with a 32-bit
        // value of 500 returns 500.
        long size64 = *(long*)((nint)(reader) + 4 + 86);
        long length;
        if ((size64 > 0))
        {
            length = size64;
        }
        else
        {
            length = *(int*)(((nint)(reader) + 4 + 8));
        }
        return length;
    }


    internal static unsafe int GetReaderLengthInt(dtsInputStreamReader* reader)
    {
        long size64 = *(long*)((nint)(reader) + 4 + 86);
        long length;
        if ((size64 > 0))
        {
            length = size64;
        }
        else
        {
            length = *(int*)(((nint)(reader) + 4 + 8));
        }
        // Casts the same length to int, so lengths above 2147483647 do not keep their value.
        return (((int)((nint)(length))));
    }


    internal static unsafe sbyte* GetReaderBufferPointer(dtsInputStreamReader* reader)
    {
        // Returns the first field of the embedded stream, read as a pointer.
        return (sbyte*)*(int*)(((nint)(reader) + 4));
    }


    internal static unsafe dtsFileDate* GetReaderCreateDate(dtsInputStreamReader* reader)
    {
        // Both dates are addresses inside the reader, not copies, so they change when a new stream
        // is attached.
        return (dtsFileDate*)((nint)(reader) + 16);
    }


    internal static unsafe dtsFileDate* GetReaderModifyDate(dtsInputStreamReader* reader)
    {
        return (dtsFileDate*)((nint)(reader) + 23);
    }


    internal static unsafe long GetReaderPosition(dtsInputStreamReader* reader)
    {
        // Reads the position at offset 146, which AttachInputStream resets to 0.
        return *(long*)((nint)(reader) + 146);
    }
}
