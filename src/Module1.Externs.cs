/*
 * Declares Module1's shared static state and its native bindings: g.Progress values, counters, a
 * cancel flag and pointer fields held at fixed addresses, C runtime string and character functions
 * bound from libc, and one shell32 import. Several imports keep Windows C runtime names but bind
 * through EntryPoint to their POSIX libc equivalents. The file holds only declarations and defines
 * no behavior of its own.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each such static value-type field at one address for its
	/// lifetime, so raw pointers to it stay valid without pinning.
	/// </summary>
	[FixedAddressValueType]
	internal static g.Progress CurrentProgress;

	[FixedAddressValueType]
	internal static int ProgressCount;

	[FixedAddressValueType]
	internal static g.Progress PendingProgress;

	[FixedAddressValueType]
	internal static int WorkCount;

	[FixedAddressValueType]
	internal static g.Progress LastProgress;

	[FixedAddressValueType]
	internal static bool IsCancelled;

	[FixedAddressValueType]
	internal static g.Progress RecordedProgress;

	/// <summary>
	/// Typed as a pointer to parameterless unmanaged function pointers, so each entry can be
	/// invoked directly as a delegate*&lt;void&gt;.
	/// </summary>
	[FixedAddressValueType]
	internal static delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType]
	internal static void* AtExitLock;

	[FixedAddressValueType]
	internal static int AtExitLockRefCount;

	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Copies p2 bytes from p1 to p0 and, unlike memcpy, is correct when the ranges overlap;
	/// returns p0. SetLastError makes the runtime save errno after these libc calls.
	/// </summary>
	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void* memmove(void* p0, void* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int atol(sbyte* p0);

	/// <summary>
	/// The 64-bit atol.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("libc", EntryPoint = "atoll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern long _atoi64(sbyte* p0);

	/// <summary>
	/// Compares at most p2 bytes, stopping early at a NUL; returns zero on equality, otherwise a
	/// negative or positive value giving the order.
	/// </summary>
	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int strncmp(sbyte* p0, sbyte* p1, uint p2);

	/// <summary>
	/// Per the C standard the argument must be EOF or representable as unsigned char, so a negative
	/// sbyte should be converted through byte first.
	/// </summary>
	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int isalpha(int p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int atoi(sbyte* p0);

	/// <summary>
	/// Unlike atoi, reports where parsing stopped through p1 and takes a base in p2; "42x" in base
	/// 10 gives 42 with p1 pointing at the x.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int strtol(sbyte* p0, sbyte** p1, int p2);

	/// <summary>
	/// Bound to strstr: returns a pointer to the first occurrence of p1 inside p0, or null when
	/// there is none.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("libc", EntryPoint = "strstr", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte* FindNarrowSubstring(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("libc", EntryPoint = "strchr", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern sbyte* FindNarrowChar(sbyte* p0, int p1);

	/// <summary>
	/// Returns the length up to the first NUL but never more than p1, so an unterminated buffer is
	/// not read past p1 bytes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint strnlen(sbyte* p0, uint p1);

	/// <summary>
	/// Bound to strcasecmp, which ignores letter case but otherwise reports order as strncmp does.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("libc", EntryPoint = "strcasecmp", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _stricmp(sbyte* p0, sbyte* p1);

	[DllImport("libc", EntryPoint = "strncasecmp", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int _strnicmp(sbyte* p0, sbyte* p1, uint p2);

	/// <summary>
	/// Returns a pointer to the last occurrence of p1 in p0, or null.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern sbyte* strrchr(sbyte* p0, int p1);

	[DllImport("libc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int isspace(int p0);

	/// <summary>
	/// Registers a window for dropped files. There are no windows on Linux, so this has a target
	/// only on Windows; elsewhere the call fails with DllNotFoundException.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("shell32.dll", CallingConvention = CallingConvention.StdCall)]
	internal static extern void DragAcceptFiles(HWND__* hWnd, int fAccept);
}
