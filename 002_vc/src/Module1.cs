using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps this static at one address for the whole app domain, so native
	/// code may hold a pointer to it across calls. Turning it into an instance member or a property
	/// would leave such pointers dangling.
	/// </summary>
	[FixedAddressValueType]
	internal static g.Progress CurrentProgress;

	/// <summary>
	/// This is fixed for the same reason as CurrentProgress. As a static there is one copy per app
	/// domain, shared by every caller.
	/// </summary>
	[FixedAddressValueType]
	internal static int ProgressCount;

	[FixedAddressValueType]
	internal static g.Progress PendingProgress;

	[FixedAddressValueType]
	internal static int WorkCount;

	[FixedAddressValueType]
	internal static g.Progress LastProgress;

	/// <summary>
	/// Declared without volatile, so a thread polling this flag relies on its callers' own
	/// synchronization to see a change made by another thread.
	/// </summary>
	[FixedAddressValueType]
	internal static bool IsCancelled;

	[FixedAddressValueType]
	internal static g.Progress RecordedProgress;

	/// <summary>
	/// Holds a pointer to parameterless function pointers. Like __onexitbegin_app_domain, it is a
	/// fixed-address static so native code can update it in place.
	/// </summary>
	[FixedAddressValueType]
	internal static delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType]
	internal static void* AtExitLock;

	[FixedAddressValueType]
	internal static int AtExitLockRefCount;

	/// <summary>
	/// Unsigned, so a decrement below zero wraps instead of going negative: 0 minus 1 gives
	/// 4294967295.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Reverses EncodePointer. A stored encoded value is not a usable address until it passes
	/// through here, so decode before calling or comparing it. Cer.Success marks it as never
	/// failing, so it may run inside constrained regions such as finally blocks.
	/// SuppressUnmanagedCodeSecurity, used on every declaration here, skips the runtime permission
	/// stack walk on each call.
	/// </summary>
	[DllImport("KERNEL32.dll")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// The encoded value depends on a per-process secret, so it means something only inside this
	/// process and must never be persisted or handed to another process.
	/// </summary>
	[SecurityCritical]
	[DllImport("KERNEL32.dll")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// Takes a nothrow_t, so on failure it returns null instead of throwing, and every result must
	/// be checked before use. There is no DllImport, so it binds to native code inside this module.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* AllocateNoThrow(uint p0, std.nothrow_t* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __std_exception_destroy(__std_exception_data* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	/// <summary>
	/// Raises a native C++ exception and never returns. It is StdCall, unlike the Cdecl runtime
	/// helpers around it.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	/// <summary>
	/// Unlike memcpy, source and destination may overlap. The count is in bytes.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* memmove(void* p0, void* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	internal static extern void* AllocateMemory(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	internal static extern void ReleaseSized(void* p0, uint p1);

	/// <summary>
	/// Sized form: the size passed must equal the size requested when the block was allocated.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void delete(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void ReleaseMemory(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int __CxxDetectRethrow(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* Allocate(uint p0);

	/// <summary>
	/// Must pair with an EnterCriticalSection on the same thread. The section is recursive, so each
	/// nested entry needs its own leave.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// The section must be set up by InitializeCriticalSection first. Entering blocks until the
	/// owner has left as many times as it entered.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Returns nonzero on success. It creates only the last path component, so every parent must
	/// already exist. An existing directory counts as failure, with ERROR_ALREADY_EXISTS.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern int CreateDirectoryW(char* p0, _SECURITY_ATTRIBUTES* p1);

	/// <summary>
	/// Returns 0 on success and -1 on failure. The reason is in errno, not in the Win32 last error.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _wstat64(char* p0, _stat64* p1);

	/// <summary>
	/// Removes only an empty directory, so its files must be deleted first.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int RemoveDirectoryW(char* p0);

	/// <summary>
	/// Fails on a read-only file, so clear that attribute with SetFileAttributesW first where a
	/// delete must succeed.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern int DeleteFileW(char* p0);

	/// <summary>
	/// The distance is passed by value as a signed 64-bit offset. p3 picks the origin (0 start, 1
	/// current, 2 end). p2 may be null when the new position is not needed.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern int SetFilePointerEx(void* p0, _LARGE_INTEGER p1, _LARGE_INTEGER* p2, uint p3);

	/// <summary>
	/// A nonzero p2 makes the copy fail if the destination already exists; zero overwrites it.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern int CopyFileW(char* p0, char* p1, int p2);

	/// <summary>
	/// Replaces the whole attribute set. To add or remove one flag, read GetFileAttributesW and
	/// change only that bit.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern int SetFileAttributesW(char* p0, uint p1);

	/// <summary>
	/// Returns 0xFFFFFFFF when the attributes cannot be read. That value has every bit set, so test
	/// for it before testing any single flag.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetFileAttributesW(char* p0);

	/// <summary>
	/// Failure returns INVALID_HANDLE_VALUE, which is -1 rather than null, so a null check alone
	/// misses it. A valid handle stays open until CloseHandle.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int wcsncmp(char* p0, char* p1, uint p2);

	/// <summary>
	/// Cuts or extends the file at the current file pointer, so position it with SetFilePointerEx
	/// first.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int SetEndOfFile(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int CloseHandle(void* p0);

	/// <summary>
	/// With a null p4 the read is synchronous, and success with zero bytes in p3 means end of file.
	/// p3 can be less than p2 on success, so use p3 as the count.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

	/// <summary>
	/// Milliseconds. Zero only gives up the rest of the current time slice.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// Compare p3 with p2: only p3 bytes reached the file.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

	/// <summary>
	/// Any of the three outputs may be null when that time is not wanted.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int GetFileTime(void* p0, _FILETIME* p1, _FILETIME* p2, _FILETIME* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int GetFileInformationByHandle(void* p0, _BY_HANDLE_FILE_INFORMATION* p1);

	/// <summary>
	/// A null pointer leaves that time unchanged on the file.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int SetFileTime(void* p0, _FILETIME* p1, _FILETIME* p2, _FILETIME* p3);

	/// <summary>
	/// The runtime may run its own code between two calls and overwrite the thread's error value.
	/// After an import marked SetLastError, read the code through Marshal.GetLastWin32Error rather
	/// than through a later call here.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetLastError();

	/// <summary>
	/// Counts ticks of CLOCKS_PER_SEC, which is 1000 in the Microsoft runtime. Readings of 1200 and
	/// 3700 are 2.5 seconds apart.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int clock();

	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetCurrentProcessId();

	/// <summary>
	/// The handle needs write access.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern int FlushFileBuffers(void* p0);

	/// <summary>
	/// Returns 0 when the text plus its terminator does not fit in p1 bytes; the buffer contents
	/// are then unspecified.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint strftime(sbyte* p0, uint p1, sbyte* p2, tm* p3);

	/// <summary>
	/// Seconds since the Unix epoch, in UTC. p0 may be null when only the return value is needed.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern long _time64(long* p0);

	/// <summary>
	/// The output tm comes first and the time second. It returns 0 on success or an errno value, so
	/// check the result, not the tm.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _localtime64_s(tm* p0, long* p1);

	/// <summary>
	/// Same argument order and result rule as _localtime64_s, with no time-zone shift.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _gmtime64_s(tm* p0, long* p1);

	/// <summary>
	/// Reads p0 as UTC, the inverse of _gmtime64_s, and returns -1 when the time cannot be
	/// represented. Fields out of range are normalized in p0: a minute of 75 becomes one more hour
	/// and minute 15.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern long _mkgmtime64(tm* p0);

	/// <summary>
	/// Reports no errors: text without leading digits gives 0, the same as the text "0".
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int atol(sbyte* p0);

	/// <summary>
	/// With 0 in p5 it returns the buffer size needed, terminator included. Otherwise it returns
	/// the count written, or 0 on failure.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int GetDateFormatW(uint p0, uint p1, _SYSTEMTIME* p2, char* p3, char* p4, int p5);

	/// <summary>
	/// FILETIME counts 100-nanosecond intervals, so one second is 10,000,000 units. The conversion
	/// keeps the zone of its input; it does not turn UTC into local time.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1);

	/// <summary>
	/// Input is UTC. A null p0 uses the machine's current time zone.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int SystemTimeToTzSpecificLocalTime(_TIME_ZONE_INFORMATION* p0, _SYSTEMTIME* p1, _SYSTEMTIME* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int strncmp(sbyte* p0, sbyte* p1, uint p2);

	/// <summary>
	/// ThisCall means p0 is the object the member function runs on, and it must point to a live
	/// instance. ThisCall and StdCall differ from Cdecl only in 32-bit x86 code.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal static extern std.StreamBase* WriteNarrowBuffer(std.StreamBase* p0, sbyte* p1, long p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal static extern std.go* WriteNarrowStream(std.go* p0, sbyte* p1, long p2);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern std.go* WriteNarrowString(std.go* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal static extern long WriteCharBlock(std.gt* p0, sbyte* p1, long p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte ReadCharValue(std.gu* p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.gt* GetStreamBuffer(std.gu* p0);

	/// <summary>
	/// U1 passes p2 as a one-byte native bool, matching the callee. The default four-byte form
	/// would not match.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void SetStreamState(std.gu* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern std.StreamBase* ImbueStreamBuffer(std.StreamBase* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal static extern void ResetStreamBuffer(std.StreamBase* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal static extern std.StreamBase* GetStreamLocale(std.gu* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void FreeNarrowString(sbyte* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invoke_watson(char* p0, char* p1, char* p2, uint p3, uint p4);

	/// <summary>
	/// U1 marshals the native one-byte bool. The default four-byte BOOL marshaling would also read
	/// the three bytes after it.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool IsWatsonEnabled();

	/// <summary>
	/// ThisCall, so p0 is the instance, as with the other stream calls.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal static extern long SetStreamPosition(std.ios_base* p0, long p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int PutCharacter(std.gt* p0, sbyte p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal static extern int GetStreamFlags(std.ios_base* p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern long GetStreamPosition(std.ios_base* p0);

	/// <summary>
	/// p0 receives the size needed including the terminator, or 0 when the variable is not set. A
	/// buffer that is too small gives ERANGE.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int getenv_s(uint* p0, sbyte* p1, uint p2, sbyte* p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _wcsicmp(char* p0, char* p1);

	/// <summary>
	/// Returns the length copied without the terminator, or, when p2 is too small, the size needed
	/// with it. So a result of p2 or more means retry with a larger buffer, and 0 means failure.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern uint GetShortPathNameA(sbyte* p0, sbyte* p1, uint p2);

	/// <summary>
	/// The argument must be EOF or a value from 0 to 255. An sbyte from a byte above 127 is
	/// negative and must pass through (byte) first, or the result is undefined.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int isalpha(int p0);

	/// <summary>
	/// Same size rule as GetShortPathNameA, counted in characters. The returned path ends with a
	/// backslash.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetTempPathW(uint p0, char* p1);

	/// <summary>
	/// Same size rule as GetTempPathW. The current directory is per process, so another thread can
	/// change it between two calls.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetCurrentDirectoryW(uint p0, char* p1);

	/// <summary>
	/// U2 passes the character as two bytes to match the native wide char. The terminator counts as
	/// part of the string, so searching for it returns the string's end rather than null.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern char* wcschr(char* p0, [MarshalAs(UnmanagedType.U2)] char p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern char* FindWideSubstring(char* p0, char* p1);

	/// <summary>
	/// p1 is the buffer size in characters including the terminator. Text not terminated within
	/// that size is an error. The change is made in place.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _wcsupr_s(char* p0, uint p1);

	/// <summary>
	/// Same size and in-place rule as _wcsupr_s.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _wcslwr_s(char* p0, uint p1);

	/// <summary>
	/// With -1 in p3 the input is read up to its terminator, and the result counts that terminator.
	/// With 0 in p5 nothing is written and the needed size in characters is returned. A result of 0
	/// means failure.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _wcsnicmp(char* p0, char* p1, uint p2);

	/// <summary>
	/// Allocates p1 characters plus a terminator and copies p1 characters from p0. A null p0 leaves
	/// the contents uninitialized. The result is a BSTR and must be freed with SysFreeString.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern char* SysAllocStringLen(char* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int atoi(sbyte* p0);

	/// <summary>
	/// Returned as a one-byte bool, as with IsWatsonEnabled.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool IsStreamGood(std.ios_base* p0);

	/// <summary>
	/// Returned as a one-byte bool, as with IsWatsonEnabled.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool IsStreamFailed(std.ios_base* p0);

	/// <summary>
	/// Unlike atoi, it reports through p1 where parsing stopped. Out-of-range input gives LONG_MAX
	/// or LONG_MIN with errno set to ERANGE. In p2, base 0 means detect from a 0x or 0 prefix.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int strtol(sbyte* p0, sbyte** p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte* FindNarrowSubstring(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern sbyte* FindNarrowChar(sbyte* p0, int p1);

	/// <summary>
	/// Same size and in-place rule as _wcsupr_s, counted in bytes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int _strlwr_s(sbyte* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int _strupr_s(sbyte* p0, uint p1);

	/// <summary>
	/// Returns p1 when no terminator occurs within the first p1 bytes, so that result means the
	/// text is not terminated inside the range.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint strnlen(sbyte* p0, uint p1);

	/// <summary>
	/// For the UTF-8 code page 65001, p6 and p7 must both be null or the call fails. One UTF-16
	/// unit needs at most 3 bytes, so 10 characters need at most 30 bytes plus a terminator.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _stricmp(sbyte* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int dtssUtf8Decode2(char* p0, int p1, sbyte* p2, int p3, int* p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int dtssUtf8Encode2(sbyte* p0, int p1, char* p2, int p3, long* p4);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _strnicmp(sbyte* p0, sbyte* p1, uint p2);

	/// <summary>
	/// p2 is the buffer size including the terminator, and p3 is the radix from 2 to 36. In base 10
	/// the longest value, -9223372036854775808, needs 20 characters plus the terminator, so 21
	/// bytes.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _i64toa_s(long p0, sbyte* p1, uint p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _ui64toa_s(ulong p0, sbyte* p1, uint p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _ultoa_s(uint p0, sbyte* p1, uint p2, int p3);

	/// <summary>
	/// In base 10 the longest int, -2147483648, is 11 characters, so the buffer needs 12 bytes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int _itoa_s(int p0, sbyte* p1, uint p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte* strrchr(sbyte* p0, int p1);

	/// <summary>
	/// Same argument range as isalpha: convert an sbyte through (byte) before passing it.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int isspace(int p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsSF_Free(void* p0);

	/// <summary>
	/// Returns the suspend count before the call, or 0xFFFFFFFF on failure. The thread runs only
	/// once the count reaches 0, so a result of 2 means it is still suspended.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern uint ResumeThread(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int SetThreadPriority(void* p0, int p1);

	/// <summary>
	/// Ends the calling thread and does not return. The thread's handle stays open until its owner
	/// closes it with CloseHandle.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void _endthreadex(uint p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtssListIndex(dtsListIndexJob* p0, short* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtssConvertPath2(dtsConvertPathRequest* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsSR_MakeReport(void* p0, dtsSearchReportJob* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* dtsSR_UrlEncodeItem2(void* p0, int p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtssConvertFile2(dtsFileConvertJob2* p0, short* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtssDoIndexJob(dtsIndexJob* p0, short* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtssVerifyIndex(dtsIndexVerifyJob* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtssMergeIndexes(dtsIndexMergeJob* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtssDoSearchJob(dtsSearchJob* p0, short* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtsSF_AddIndex(void* p0, sbyte* p1);

	/// <summary>
	/// dtsSF_Free is the only release call declared here for dtsSF_ handles.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void* dtsSF_Alloc();

	/// <summary>
	/// dtssIntArrayDelete is the only release call declared here for these array handles.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtssIntArrayGetLength(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtssIntArrayGetItems(void* p0, int* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtssIntArrayDelete(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* dtsSR_GetSelections(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtsSR_GetDocInfoStrings(void* p0, int p1, sbyte* p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtsSR_GetDocInfo(void* p0, int p1, dtsSearchResultsItem* p2);

	/// <summary>
	/// dtssStringDelete is the only release call declared here for these string handles.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtssStringGetLength(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtssStringGetText(void* p0, sbyte* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtssStringDelete(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* dtsSR_MakePdfWebHighlightFile(void* p0, int p1, sbyte* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* dtsSR_Copy(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsSR_GetCounts(void* p0, int* p1, int* p2, int* p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtsSR_GetSearchFlags(void* p0, int* p1, int* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsSR_GetSearchRequest(void* p0, sbyte* p1, int p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsSR_Free(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	internal static extern void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsSR_Sort(void* p0, int p1, sbyte* p2);

	/// <summary>
	/// dtsSR_Free is the only release call declared here for dtsSR_ handles.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* dtsSR_Alloc(int p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtssGetOptions2(dtsOptions2* p0, sbyte* p1, int p2, int* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtssSetOptions2(dtsOptions2* p0, short* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtssSetOptions(dtsOptions* p0, short* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtssGetOptions(dtsOptions* p0, short* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsIndexCache_Free(void* p0);

	/// <summary>
	/// dtsIndexCache_Free is the only release call declared here for these cache handles.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* dtsIndexCache_Alloc(int p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* dtsIndexCache_GetOpenIndexes(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int dtsIndexCache_CloseIndex(void* p0, sbyte* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsIndexCache_SetOptions(void* p0, dtsIndexCacheOptions* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsIndexCache_GetStatus(void* p0, dtsIndexCacheStatus* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtssGetIndexInfo(sbyte* p0, dtsIndexInfo* p1, short* p2);

	/// <summary>
	/// Call this only when no thread owns or waits on the section. It must be initialized again
	/// before any further use.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Returned as a one-byte bool, as with IsWatsonEnabled.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool dtssCheckConfiguration(int p0, dtsErrorInfo* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* dtsSF_GetIndexPath(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtssIntArrayGetItemRange(void* p0, int p1, int p2, int* p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* dtsSF_GetItems(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtsSF_Write(void* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* dtsSF_Read(sbyte* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtsSF_Equals(void* p0, void* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsSF_Or(void* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsSF_AndNot(void* p0, void* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsSF_And(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsSF_SelectItemsBySearch(void* p0, int p1, dtsSearchJob* p2, int p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsSF_SetSelections(void* p0, int p1, uint* p2, uint p3, int p4);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsSF_SelectItems(void* p0, int p1, uint p2, uint p3, int p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsSF_SelectNone(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsSF_SelectAll(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* dtsSF_Copy(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtsSF_GetIndexCount(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsSR_UnionWith(void* p0, void* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsSR_IntersectionOf(void* p0, void* p1, void* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtssMapHitsInFile(dtsMapHitsJob* p0, dtsSearchResultsItem* p1, short* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsSR_MakePdfHighlightFile(void* p0, int p1, sbyte* p2, sbyte* p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtsSR_UrlEncodeItem(void* p0, int p1, sbyte* p2, int p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtsSR_UrlDecodeItem(void* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* dtsSR_SerializeAsXml(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsSR_SerializeFromXml(void* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsSR_SetSortKey(void* p0, int p1, sbyte* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtsSR_AddItems(void* p0, sbyte* p1, int p2, int* p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtsSR_AddItem(void* p0, sbyte* p1, int p2, int p3, int* p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtssDebugLogEx(sbyte* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtssInstallCrashDiagnostics(dtsCrashHandlerInfo* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtssVersionEx(dtsVersionInfo* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtssAddToLog(sbyte* p0);

	/// <summary>
	/// dtsJO_Free is the only release call declared here for dtsJO_ handles.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* dtsJO_Create(dtsOptions* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsJO_GetOptions(void* p0, dtsOptions* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsJO_Free(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __ExceptionPtrDestroy(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void __ExceptionPtrCopy(void* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int RegCloseKey(HKEY__* p0);

	/// <summary>
	/// p5 holds the buffer size in bytes on entry and the data size on return. A buffer too small
	/// gives ERROR_MORE_DATA (234). String data may lack a terminator, so bound reads by p5.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern int RegQueryValueExW(HKEY__* p0, char* p1, uint* p2, uint* p3, byte* p4, uint* p5);

	/// <summary>
	/// Returns the error code directly, 0 on success, and does not set the last error. A key opened
	/// here must be closed with RegCloseKey.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4);

	/// <summary>
	/// Adds no reference to the module, so its result must never be passed to FreeLibrary.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HINSTANCE__* GetModuleHandleW(char* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern int FreeLibrary(HINSTANCE__* p0);

	/// <summary>
	/// Each successful load adds one reference, and one FreeLibrary call removes it.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HINSTANCE__* LoadLibraryW(char* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern void OutputDebugStringW(char* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsWLB_SetFlags(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsWLB_GetField(void* p0, int p1, sbyte* p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void dtsWLB_GetWord2(void* p0, int p1, sbyte* p2, int p3, int* p4, int* p5);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsWLB_Free(void* p0);

	/// <summary>
	/// Returned as a one-byte bool, as with IsWatsonEnabled.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool dtsWLB_Sort(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsWLB_ListFields(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsWLB_SetSearchFilter(void* p0, void* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsWLB_ListFieldValues(void* p0, sbyte* p1, sbyte* p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void dtsWLB_ListMatchingWords(void* p0, sbyte* p1, int p2, int p3, int p4);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtsWLB_GetCount(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsWLB_ListWords(void* p0, sbyte* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void dtsWLB_CloseIndex(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int dtsWLB_GetLastError(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int dtsWLB_OpenIndex(void* p0, sbyte* p1);

	/// <summary>
	/// dtsWLB_Free is the only release call declared here for dtsWLB_ handles.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* dtsWLB_Alloc();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void** __current_exception_context();

	/// <summary>
	/// Does not return.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void** __current_exception();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	internal static extern void* _getFiberPtrId();

	/// <summary>
	/// Runs the exit-time cleanup but leaves the process running.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	/// <summary>
	/// Does not return.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void abort();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged|MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();
}
