using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Returned by GetInitializedFlag.
	/// </summary>
	internal static bool ModuleInitialized;

	/// <summary>
	/// Startup flags read by IsExecutingInheritedStartup; OnModuleExit clears ProcessInitialized
	/// and awb, and clears CallCexitOnExit once it has run _cexit.
	/// </summary>
	internal static bool ProcessInitialized;

	internal static bool awb;

	internal static bool CallCexitOnExit;

	/// <summary>
	/// Number of initialized modules in this app domain, changed with Interlocked. The decrement
	/// that reaches 0 does the last cleanup (DomainUnload, CleanupModule).
	/// </summary>
	internal static int InitializedModuleCount;

	/// <summary>
	/// Per-process exit list kept by _initatexit_m and _atexit_helper: ProcessExitListBegin and
	/// ProcessExitListEnd are the encoded begin and end pointers, ProcessExitListSize the capacity
	/// in entries.
	/// </summary>
	internal unsafe static delegate*<void>* ProcessExitListBegin;

	internal unsafe static delegate*<void>* ProcessExitListEnd;

	internal static uint ProcessExitListSize;

	/// <summary>
	/// The DllMain reason being processed (0 detach, 1 attach). No DllMain runs in this assembly,
	/// so it stays at a value outside those two and managed code is always allowed.
	/// </summary>
	internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

	internal static __scrt_native_startup_state __scrt_current_native_startup_state;

	/// <summary>
	/// Runs the app-domain exit list (__onexitbegin_app_domain to __onexitend_app_domain), last
	/// registered first, then frees it, so the functions run once.
	/// </summary>
	internal unsafe static void _app_exit_callback()
	{
		delegate*<void>* begin = (delegate*<void>*)DecodePointer((void*)__onexitbegin_app_domain);
		delegate*<void>* end = (delegate*<void>*)DecodePointer((void*)__onexitend_app_domain);
		__onexitbegin_app_domain = null;
		__onexitend_app_domain = null;
		__exit_list_size_app_domain = 0u;
		RunExitList(begin, end);
	}

	/// <summary>
	/// Runs the per-process exit list (ProcessExitListBegin to ProcessExitListEnd) the same way.
	/// </summary>
	internal unsafe static void _exit_callback()
	{
		delegate*<void>* begin = (delegate*<void>*)DecodePointer((void*)ProcessExitListBegin);
		delegate*<void>* end = (delegate*<void>*)DecodePointer((void*)ProcessExitListEnd);
		ProcessExitListBegin = null;
		ProcessExitListEnd = null;
		ProcessExitListSize = 0u;
		RunExitList(begin, end);
	}

	/// <summary>
	/// Calls the entries of an exit list block from the last to the first and frees the block,
	/// which _initatexit_m and _initatexit_app_domain allocate with AllocHGlobal.
	/// </summary>
	internal unsafe static void RunExitList(delegate*<void>* begin, delegate*<void>* end)
	{
		if (begin == null)
		{
			return;
		}
		while (end > begin)
		{
			end--;
			delegate*<void> func = *end;
			if (func != null)
			{
				func();
			}
		}
		Marshal.FreeHGlobal(new IntPtr((void*)begin));
	}

	/// <summary>
	/// Makes value the lock object: a GCHandle to it is kept in AtExitLock.
	/// </summary>
	internal unsafe static void StoreLockObject(object value)
	{
		AtExitLock = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	/// <summary>
	/// The lock object, or null when there is none.
	/// </summary>
	internal unsafe static object GetLockObject()
	{
		if (AtExitLock == null)
		{
			return null;
		}
		return GCHandle.FromIntPtr(new IntPtr(AtExitLock)).Target;
	}

	/// <summary>
	/// Frees the lock object's handle; IsLockInitialized is false afterwards.
	/// </summary>
	internal unsafe static void FreeLockObject()
	{
		if (AtExitLock != null)
		{
			GCHandle.FromIntPtr(new IntPtr(AtExitLock)).Free();
			AtExitLock = null;
		}
	}
}
