using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using g;
using std;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

unsafe partial class Module1
{
    /// <summary>
    /// Forwards to the engine with the handle at offset 4. The int at offset 24 is cleared on every
    /// call, before the item is added.
    /// </summary>
    internal static unsafe int AddSearchResultsItem(dtsSearchResults* a, sbyte* indexRetrievedFrom, int docId, int hitCount, int* hits)
    {
        *(int*) ((nint)a + 24) = 0;
        return dtsSR_AddItem((void*)*(int*)((nint)a + 4), indexRetrievedFrom, docId, hitCount, hits);
    }

    internal static unsafe void debugLog(sbyte* s)
    {
        // Messages are written only while logging is on, and blank strings are always dropped.
        if (gfLoggingEnabled != 0)
        {
            if (!strIsBlank(s))
            {
                dtssAddToLog(s);
            }
        }
    }

    /// <summary>
    /// Bit 512 wins over 256, and bit 128 counts only if neither is set. Examples: 0x300 gives 3,
    /// 0x180 gives 2, 0x80 gives 1, 0 gives 0.
    /// </summary>
    internal static void SetFontChanged(int iFlags)
    {
        if ((iFlags & 512) != 0)
        {
            fontchanged = 3;
        }
        else
        {
            if ((iFlags & 256) != 0)
            {
                fontchanged = 2;
            }
            else
            {
                fontchanged = (iFlags >> 7) & 1;
            }
        }
    }

    internal static unsafe void* PlacementNew(uint size, void* _Where, ao.__clr_placement_new_t placement)
    {
        // Return the storage pointer without doing any initialization.
        return _Where;
    }

    /// <summary>
    /// The handle slot is cleared before CopyJobOptionsHandle runs, so the copy starts with no
    /// handle of its own.
    /// </summary>
    [SpecialName]
    internal static unsafe dtsJobOptions* CopyConstructJobOptions(dtsJobOptions* a, dtsJobOptions* other)
    {
        *(int*)a = 0;
        CopyJobOptionsHandle(a, other);
        return a;
    }

    /// <summary>
    /// A zero handle means nothing is held, so this is a no-op. After freeing, the slot is reset to
    /// zero so a second call also does nothing.
    /// </summary>
    internal static unsafe void FreeJobOptions(dtsJobOptions* a)
    {
        uint handle = (uint)(*(int*)a);
        if (handle != 0u)
        {
            dtsJO_Free((void*)handle);
            *(int*)a = 0;
        }
    }

    internal static unsafe void CreateJobOptions(dtsJobOptions* a, dtsOptions* options)
    {
        uint handle = (uint)(*(int*)a);
        // Any handle already held is freed before it is replaced, so the old engine object is not
        // left without an owner.
        if (handle != 0u)
        {
            dtsJO_Free((void*)handle);
            *(int*)a = 0;
        }
        *(int*)a = (int)dtsJO_Create(options);
    }

    internal static unsafe void GetJobOptions(dtsJobOptions* a, dtsOptions* options)
    {
        uint handle = (uint)(*(int*)a);
        // With no handle, options is left untouched.
        if (handle != 0u)
        {
            dtsJO_GetOptions((void*)handle, options);
        }
    }

    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* a)
    {
        __ExceptionPtrDestroy((void*)a);
    }

    [SpecialName]
    internal static unsafe std.exception_ptr* CopyConstructExceptionPtr(std.exception_ptr* a, std.exception_ptr* _Rhs)
    {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        // Both words were zeroed first, so the copy starts from an empty exception pointer.
        __ExceptionPtrCopy((void*)a, (void*)_Rhs);
        return a;
    }

    [SpecialName]
    internal static unsafe DBitVector* InitBitVector(DBitVector* a, DBitVector* other)
    {
        // The target is sized from the source's count at offset 4. A count of zero skips the byte
        // copy.
        ResizeBitVector(a, *(int*)((nint)other + 4));
        int num = *(int*)((nint)other + 4);
        if (num != 0)
        {
            memmove((void*)*(int*)a, (void*)*(int*)other, (uint)((num / 32 + 1) * 4));
        }
        return a;
    }

    internal static unsafe void AssignBitVector(DBitVector* a, DBitVector* other)
    {
        // Same sequence as InitBitVector: resize to the source's count first, then copy only when
        // that count is non-zero.
        ResizeBitVector(a, *(int*)((nint)other + 4));
        int num = *(int*)((nint)other + 4);
        if (num != 0)
        {
            memmove((void*)*(int*)a, (void*)*(int*)other, (uint)((num / 32 + 1) * 4));
        }
    }

    internal static unsafe void InitContainerBase(std._Container_base0* a)
    {
    }

    internal static unsafe void CopyContainerBase(std._Container_base0* a, std._Container_base0* A_0)
    {
    }

    internal static unsafe void InitContainerBaseWithAllocator(std._Container_base0* a, std._Fake_allocator* A_0)
    {
    }

    [SpecialName]
    internal static unsafe std._Iterator_base12* CopyConstructIteratorBase(std._Iterator_base12* a, std._Iterator_base12* _Right)
    {
        *(int*)((nint)a + 4) = 0;
        *(int*)a = *(int*)_Right;
        // Only the first word comes from _Right. The second word of a new copy always starts at
        // zero.
        return a;
    }

    internal static unsafe std._Iterator_base12* AssignIteratorBase(std._Iterator_base12* a, std._Iterator_base12* _Right)
    {
        *(int*)a = *(int*)_Right;
        // Unlike the copy constructor, assignment leaves the second word as it was.
        return a;
    }

    internal static unsafe DFileDate* AssignFileDate(DFileDate* a, DFileDate* A_0)
    {
        CopyDate((dtsFileDate*)a, (dtsFileDate*)A_0);
        return a;
    }

    internal static unsafe void AssignIndexInfo(DIndexInfo* a, DIndexInfo* other)
    {
        *(int*) ((nint)a + 4) = 452;
        *(int*) ((nint)a + 8) = *(int*) ((nint)other + 8);
        *(int*) ((nint)a + 12) = *(int*) ((nint)other + 12);
        *(int*) ((nint)a + 16) = *(int*) ((nint)other + 16);
        *(int*) ((nint)a + 20) = *(int*) ((nint)other + 20);
        *(int*) ((nint)a + 24) = *(int*) ((nint)other + 24);
        // The 40-byte string at 28 ends at 68, where three 7-byte date records follow at 68, 75
        // and 82, ending at 89.
        strCopy((sbyte*)((nint)a + 28), (sbyte*)((nint)other + 28), 40);
        CopyDate((dtsFileDate*) ((nint)a + 68), (dtsFileDate*) ((nint)other + 68));
        CopyDate((dtsFileDate*) ((nint)a + 75), (dtsFileDate*) ((nint)other + 75));
        CopyDate((dtsFileDate*) ((nint)a + 82), (dtsFileDate*) ((nint)other + 82));
        *(sbyte*) ((nint)a + 89) = *(sbyte*) ((nint)other + 89);
        *(sbyte*) ((nint)a + 90) = *(sbyte*) ((nint)other + 90);
        *(int*) ((nint)a + 92) = *(int*) ((nint)other + 92);
        *(long*) ((nint)a + 128) = *(long*) ((nint)other + 128);
        // The 32-byte string at 96 fills up to 128, where the 64-bit field was copied just above.
        // Offset 4 is always set to 452 rather than copied.
        strCopy((sbyte*) ((nint)a + 96), (sbyte*) ((nint)other + 96), 32);
        DStringProperty* dest = (DStringProperty *) ((nint)a + 460);
        AssignStringIfDifferent((DString *)dest, (DString *)((nint)other + 460));
        // RefreshProperty runs on the destination after the string assignment, so it sees the new value.
        RefreshProperty((DStringProperty *)dest);
        *(sbyte*) ((nint)a + 456) = *(sbyte*) ((nint)other + 456);
    }

    internal static unsafe std.ha* IdentityHa(std.ha* _Arg)
    {
        return _Arg;
    }

    [SpecialName]
    internal static unsafe std.ha* AssignHa(std.ha* a, std.ha* A_0)
    {
        return a;
    }

    internal static unsafe std.gy* IdentityGy(std.gy* _Val)
    {
        return _Val;
    }

    internal static unsafe void CopyCharPointer(sbyte** _Obj, sbyte** a)
    {
        *(int*)_Obj = *(int*)a;
    }

    internal static unsafe void InitBxty(std.gy._Bxty* a)
    {
    }

    internal static unsafe void DestroyGy(std.gy* a)
    {
    }

    internal static unsafe void CopyNativeBuffer24(NativeBuffer24* a, NativeBuffer24* _Right)
    {
    }

    internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    internal static unsafe sbyte** IdentityCharPointer(sbyte** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void DestroyCharPointer(sbyte** _Obj)
    {
    }

    internal static unsafe DWFilename* InitFilename(DWFilename* a)
    {
        ConstructWideString((DWString*)a);
        return a;
    }

    internal static unsafe void DestroyFilename(DWFilename* a)
    {
        ReleaseBuffer((DWString *)a);
    }

    internal static unsafe void DestroyStringSetSlot(StringSetSlot* a)
    {
        ClearStringSet(a);
    }

    internal static unsafe NumImage* FormatNumber(NumImage* a, uint v)
    {
        // Base 10 into a 64-byte buffer. Even 4294967295 needs only 10 digits.
        UInt32ToAscii(v, (sbyte*)a, 64, 10);
        return a;
    }

    internal static unsafe DWString* AssignWideString(DWString* a, char* other)
    {
        SetWideStringText(a, other);
        return a;
    }

    internal static unsafe void* DeleteWordListBuilder(dtsWordListBuilder* a, uint _DelCore)
    {
        // The engine handle is always released. The 8-byte block (4-byte handle, flag byte at
        // offset 4, padding) is freed only when bit 0 of _DelCore is set.
        dtsWLB_Free((void*)*(int*)a);
        if ((_DelCore & 1) != 0)
        {
            delete((void*)a, 8u);
        }
        // The pointer is returned even when its memory was just freed, so callers must not use it
        // afterwards.
        return (void*)a;
    }

    internal static unsafe void SetWordListFlags(dtsWordListBuilder* a, int wordListBuilderFlags)
    {
        dtsWLB_SetFlags((void*)*(int*)a, wordListBuilderFlags);
    }

    internal static unsafe void GetWordListField(dtsWordListBuilder* a, int iWord, sbyte* buf, int bufSize)
    {
        dtsWLB_GetField((void*)*(int*)a, iWord, buf, bufSize);
    }

    internal static unsafe void GetWordListWord(dtsWordListBuilder* a, int iWord, sbyte* buf, int bufSize, int* count, int* docCount)
    {
        dtsWLB_GetWord2((void*)*(int*)a, iWord, buf, bufSize, count, docCount);
    }

    internal static unsafe void FreeWordListBuilder(dtsWordListBuilder* a)
    {
        dtsWLB_Free((void*)*(int*)a);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SortWordList(dtsWordListBuilder* a, int sortFlags)
    {
        return dtsWLB_Sort((void*)*(int*)a, sortFlags);
    }

    internal static unsafe void ListWordListFields(dtsWordListBuilder* a, int maxCount)
    {
        dtsWLB_ListFields((void*)*(int*)a, maxCount);
    }

    internal static unsafe void SetWordListSearchFilter(dtsWordListBuilder* a, void* hFilter)
    {
        dtsWLB_SetSearchFilter((void*)*(int*)a, hFilter);
    }

    internal static unsafe void ListWordListFieldValues(dtsWordListBuilder* a, sbyte* fieldName, sbyte* toMatch, int maxWords)
    {
        dtsWLB_ListFieldValues((void*)*(int*)a, fieldName, toMatch, maxWords);
    }

    internal static unsafe void ListMatchingWords(dtsWordListBuilder* a, sbyte* toMatch, int maxWords, int searchFlags, int fuzziness)
    {
        dtsWLB_ListMatchingWords((void*)*(int*)a, toMatch, maxWords, searchFlags, fuzziness);
    }

    internal static unsafe int GetWordListCount(dtsWordListBuilder* a)
    {
        return dtsWLB_GetCount((void*)*(int*)a);
    }

    internal static unsafe void ListWords(dtsWordListBuilder* a, sbyte* cursorWord, int aRange)
    {
        dtsWLB_ListWords((void*)*(int*)a, cursorWord, aRange);
    }

    internal static unsafe void CloseWordListIndex(dtsWordListBuilder* a)
    {
        // The open flag at offset 4 is cleared whatever the close does.
        dtsWLB_CloseIndex((void*)*(int*)a);
        *(sbyte*) ((nint)a + 4) = 0;
    }

    internal static unsafe int GetWordListLastError(dtsWordListBuilder* a)
    {
        return dtsWLB_GetLastError((void*)*(int*)a);
    }

    internal static unsafe int OpenWordListIndex(dtsWordListBuilder* a, sbyte* indexPath)
    {
        int result = dtsWLB_OpenIndex((void*)*(int*)a, indexPath);
        // The engine returns 0 on success, so the flag at offset 4 is 1 only for a successful
        // open.
        byte succeeded = result == 0 ? (byte)1 : (byte)0;
        *(sbyte*) ((nint)a + 4) = (sbyte)succeeded;
        return result;
    }

    /// <summary>
    /// A new builder always starts with the open flag cleared.
    /// </summary>
    internal static unsafe dtsWordListBuilder* InitWordListBuilder(dtsWordListBuilder* a)
    {
        *(int*)a = (int)dtsWLB_Alloc();
        *(sbyte*) ((nint)a + 4) = 0;
        return a;
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityPermission(System.Security.Permissions.SecurityAction.Assert, UnmanagedCode = true)]
    internal static unsafe int TerminateOnCppException(_EXCEPTION_POINTERS* pExPtrs)
    {
        // EXCEPTION_POINTERS holds the exception record at offset 0 and the context record at
        // offset 4 (32-bit layout).
        void* exception_record = *(EHExceptionRecord**)pExPtrs;

        if (*(int*)exception_record != -529697949) // EH_EXCEPTION_NUMBER
        {
            // Returning 0 (EXCEPTION_CONTINUE_SEARCH) lets any non-C++ exception pass on to other
            // handlers.
            return 0;
        }
        *(int*)__current_exception() = (int)exception_record;
        void* context_record = *(void**)((nint)pExPtrs + 4);
        *(int*)__current_exception_context() = (int)context_record;
        // The record and context are published as the current exception first, so terminate
        // handlers can inspect them. Control is not expected to reach the return below.
        terminate();
        return 0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void __ehvec_dtor(void* ptr, uint size, int count, delegate*<void*, void> destructor)
    {
        __ehvec_dtor(ptr, size, (uint)count, destructor);
    }

    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    internal static unsafe Guid ToGuid(_GUID* guid)
    {
        // Native GUID layout: Data1 in 4 bytes at 0, Data2 at 4, Data3 at 6, and the eight Data4
        // bytes at 8 to 15.
        var result = new Guid(
            (uint)(*(int*)guid),
            (ushort)(*(ushort*)((nint)guid + 4)),
            (ushort)(*(ushort*)((nint)guid + 6)),
            (byte)(*(byte*)((nint)guid + 8)),
            (byte)(*(byte*)((nint)guid + 9)),
            (byte)(*(byte*)((nint)guid + 10)),
            (byte)(*(byte*)((nint)guid + 11)),
            (byte)(*(byte*)((nint)guid + 12)),
            (byte)(*(byte*)((nint)guid + 13)),
            (byte)(*(byte*)((nint)guid + 14)),
            (byte)(*(byte*)((nint)guid + 15)));

        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // DllMain reasons 0 and 1 are process detach and attach. These run under the loader lock,
        // where managed code must not run.
        switch (__scrt_native_dllmain_reason)
        {
            case 0:
            case 1:
                {
                    return false;
                }
            default:
                {
                    return true;
                }
        }
    }

    [SecuritySafeCritical]
    internal static unsafe int ManagedModuleMarker(void* cookie)
    {
        GC.KeepAlive(0x7fffffff);

        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsExecutingInheritedStartup()
    {
        bool MayBeExecutingInheritedStartup;
        if (((IsAnyModuleInitialized() && !ProcessInitialized) || (IsProcessAttaching() && !awb && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)))
        {
            MayBeExecutingInheritedStartup = true;
        }
        else
        {
            MayBeExecutingInheritedStartup = false;
        }

        return MayBeExecutingInheritedStartup;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetInitializedFlag()
    {
        return ModuleInitialized;
    }

    internal static void ResetWorkCount()
    {
        WorkCount = 0;
    }
    internal static void ResetProgressCount()
    {
        ProgressCount = 0;
    }
    internal static void ResetCancelled()
    {
        IsCancelled = false;
    }
    internal static void ResetRecordedProgress()
    {
        RecordedProgress = default(Progress);
    }
    internal static void ResetLastProgress()
    {
        LastProgress = default(Progress);
    }
    internal static void ResetCurrentProgress()
    {
        CurrentProgress = default(Progress);
    }
    internal static void ResetPendingProgress()
    {
        PendingProgress = default(Progress);
    }

    [SecuritySafeCritical]
    internal static unsafe void InitializeDefaultAppDomain(g.LanguageSupport* a)
    {
        // The stored string is the error message InitializeModule reports if a later step throws.
        // It is set before InitializePerProcess so a failure there names this stage.
        SetHandleString((StringHandleSlot*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializePerProcess();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void RegisterUnloadEvents(g.LanguageSupport* a)
    {
        // Names this stage before registering, so a failure while adding DomainUnload is reported
        // with this message.
        SetHandleString((StringHandleSlot*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }

    [SecurityCritical]
    internal static void AppExitCallback()
    {
        _app_exit_callback();
    }

    [SecurityCritical]
    internal static unsafe int OnModuleExit(void* cookie)
    {
        _exit_callback();
        ProcessInitialized = false;
        if (CallCexitOnExit)
        {
            // _cexit runs only when CallCexitOnExit is set. The state then goes back to uninitialized, which
            // IsExecutingInheritedStartup reads.
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            CallCexitOnExit = false;
        }

        awb = false;
        return 0;
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void DomainUnload(object sender, EventArgs e)
    {
        // Exchange sets ProgressCount to 1 and returns the old value. Only the first caller sees
        // 0, so exit callbacks run at most once, and only when WorkCount is non-zero.
        if (((WorkCount != 0) && (Interlocked.Exchange(ref ProgressCount, 1) == 0)))
        {
            // InitializedModuleCount counts loaded modules. Only the decrement that reaches zero
            // runs UninitializePerProcess.
            Boolean IsLastModuleInDomain = Interlocked.Decrement(ref InitializedModuleCount) == 0;
            AppExitCallback();
            if (IsLastModuleInDomain)
            {
                UninitializePerProcess();
            }
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void CleanupModule(g.LanguageSupport* _This, Exception innerException)
    {
        try
        {
            Boolean IsLastModuleInDomain = Interlocked.Decrement(ref InitializedModuleCount) == 0;
            AppExitCallback();
            if (IsLastModuleInDomain)
            {
                UninitializePerProcess();
            }
        }
        catch (Exception x)
        {
            // A cleanup failure is wrapped together with the load failure that triggered it, so
            // neither is lost. Non-CLS exceptions pass null.
            ThrowNestedModuleLoadException(innerException, x);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    [SecurityCritical]
    internal static unsafe g.LanguageSupport* InitLanguageSupport(g.LanguageSupport* a)
    {
        AllocHandle((StringHandleSlot*)a);
        return a;
    }

    [SecurityCritical]
    internal static unsafe void DestroyLanguageSupport(g.LanguageSupport* a)
    {
        FreeHandle((StringHandleSlot*)a);
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void InitializeModule(g.LanguageSupport* _This)
    {
        bool CleanupUninitFlag = false;
        RuntimeHelpers.PrepareConstrainedRegions();

        try
        {
            SetHandleString((StringHandleSlot*)_This, "The C++ module failed to load.\n");
            // The increment and flag are set in a finally block of a constrained region. A thread
            // abort then cannot split them, so cleanup decrements InitializedModuleCount only if it was incremented.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref InitializedModuleCount);
                CleanupUninitFlag = true;
            }
            RunModuleInitStages(_This);
        }
        catch (System.Exception x)
        {
            if (CleanupUninitFlag)
            {
                CleanupModule(_This, x);
            }
            // The handle string holds the message for the last stage that started, so the error
            // names where loading stopped.
            ThrowModuleLoadException(GetHandleString((StringHandleSlot*)_This), x);
        }
        catch
        {
            if (CleanupUninitFlag)
            {
                CleanupModule(_This, null);
            }
            ThrowModuleLoadException(GetHandleString((StringHandleSlot*)_This), null);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe string GetHandleString(StringHandleSlot* a)
    {
        // The slot keeps the GCHandle as a 32-bit int. This layout assumes a 32-bit process.
        var value = new IntPtr((void*)(*(int*)a));
        var item = (GCHandle)value;
        return (string)item.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe StringHandleSlot* SetHandleString(StringHandleSlot* a, string t)
    {
        var value = new IntPtr((void*)(*(int*)a));
        var item = (GCHandle)value;
        item.Target = t;
        return a;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHandle(StringHandleSlot* a)
    {
        var value = new IntPtr((void*)(*(int*)a));
        var item = (GCHandle)value;
        // The slot is zeroed once the handle is freed, so it no longer refers to a released
        // handle.
        item.Free();
        *(int*)a = 0;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe StringHandleSlot* AllocHandle(StringHandleSlot* a)
    {
        // Allocated with a null target. SetHandleString fills it in later, and the handle keeps
        // that string alive.
        var result = (IntPtr)GCHandle.Alloc(default(string));
        *(int*)a = (int)result.ToPointer();
        return a;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ValueType GetLockHandle()
    {
        // Returns a boxed GCHandle, or null when AtExitLock is null.
        if (AtExitLock != null)
        {
            var value = new IntPtr(AtExitLock);
            return (ValueType)GCHandle.FromIntPtr(value);
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void SetLockObject(object value)
    {
        AtExitLock = null;
        StoreLockObject(value);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean IsLockInitialized()
    {
        return GetLockObject() != null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void AddLockRef()
    {
        if (!IsLockInitialized())
        {
            // The first reference creates the lock object and resets the count, so the count is 1
            // after the first call.
            SetLockObject(new object());
            AtExitLockRefCount = 0;
        }
        AtExitLockRefCount = AtExitLockRefCount + 1;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseLockRef()
    {
        AtExitLockRefCount = AtExitLockRefCount - 1;
        if (AtExitLockRefCount == 0)
        {
            // FreeLockObject runs when the count drops to zero.
            FreeLockObject();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        Monitor.Enter(GetLockObject());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitLock()
    {
        Monitor.Exit(GetLockObject());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean TryEnterLock()
    {
        // Returns false without blocking when there is no lock object. A true result must be
        // paired with TryExitLock.
        Boolean result = false;
        if (IsLockInitialized())
        {
            EnterLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean TryExitLock()
    {
        Boolean result = false;
        if (IsLockInitialized())
        {
            ExitLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean InitLock()
    {
        AddLockRef();
        return IsLockInitialized();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseLock()
    {
        ReleaseLockRef();
    }

    [SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        bool flag = true;
        delegate*<void> result = null;
        // A null callback is refused with -1 before any lock is taken.
        if (func == null)
        {
            return -1;
        }
        if (TryEnterLock() == flag)
        {
            try
            {
                try
                {
                    // Both ends are kept encoded, decoded here for use, and re-encoded before
                    // leaving.
                    delegate*<void>* begin = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitbegin_e);
                    delegate*<void>* end = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitend_e);
                    int usedBytes = (int)((nint)end - (nint)begin);
                    // Grows once every slot is used. With 32 slots and 128 bytes used, 31 < 32, so
                    // the list grows.
                    if ((uint)(*(int*)__pexit_list_size - 1) < (uint)(usedBytes >> 2))
                    {
                        try
                        {
                            uint listBytes = (uint)(*(int*)__pexit_list_size * 4);
                            int growBytes;
                            // Growth doubles the list, capped at 2048 bytes (512 entries). 32
                            // entries grow to 64. 600 entries (2400 bytes) grow by 2048 bytes to
                            // 1112 entries.
                            if (listBytes >= 2048u)
                            {
                                growBytes = 2048;
                            }
                            else
                            {
                                growBytes = (int)listBytes;
                            }
                            IntPtr newSize = new IntPtr((int)(listBytes + (uint)growBytes));
                            IntPtr oldBlock = new IntPtr((void*)begin);
                            IntPtr newBlock = Marshal.ReAllocHGlobal(oldBlock, newSize);
                            end = (delegate*<void>*)((nint)newBlock.ToPointer() + usedBytes);
                            begin = (delegate*<void>*)newBlock.ToPointer();
                            uint listSize = (uint)(*(int*)__pexit_list_size);
                            uint growCount;
                            if (512u < listSize)
                            {
                                growCount = 512u;
                            }
                            else
                            {
                                growCount = listSize;
                            }
                            *(int*)__pexit_list_size = (int)(listSize + growCount);
                        }
                        catch (OutOfMemoryException)
                        {
                            // If the larger block cannot be allocated, a smaller reallocation is
                            // tried. If that also fails, the outer catch leaves begin, end and the
                            // size as they were, and -1 is returned.
                            IntPtr newSize = new IntPtr(*(int*)__pexit_list_size * 4 + 8);
                            IntPtr oldBlock = new IntPtr((void*)begin);
                            IntPtr newBlock = Marshal.ReAllocHGlobal(oldBlock, newSize);
                            end = (delegate*<void>*)((nint)newBlock.ToPointer() - (nint)begin + (nint)end);
                            begin = (delegate*<void>*)newBlock.ToPointer();
                            *(int*)__pexit_list_size = *(int*)__pexit_list_size + 2;
                        }
                    }
                    *(int*)end = (int)(void*)func;
                    end = (delegate*<void>*)((nint)end + 4);
                    result = func;
                    *(int*)__ponexitbegin_e = (int)EncodePointer((void*)begin);
                    *(int*)__ponexitend_e = (int)EncodePointer((void*)end);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                TryExitLock();
            }
        }
        // 0 only when func was stored. -1 on a null callback, no lock, or out of memory.
        return result != null ? 0 : -1;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        if (InitLock() == flag)
        {
            // 128 bytes hold 32 four-byte entries, matching the initial size of 32.
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            ProcessExitListBegin = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            ProcessExitListEnd = ProcessExitListBegin;
            ProcessExitListSize = 32u;
            result = 1;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool flag = true;
        if (InitLock() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodToken(delegate*<void*> methodToken)
    {
        // The token is resolved in this module and turned into a callable native function pointer.
        var function = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer();
        return (delegate*<void*>)function.ToPointer();
    }
}
