// Stand-in for the WinHttp API. The code calls only WinHttpCloseHandle (on the request and
// connect handles of a CWinHttpSession); WinHttp handles are entries of the stand-ins' handle
// table, like the other handles, and closing one disposes of what it holds.
internal unsafe partial class Module1
{
	/// <summary>
	/// Returns 0 with error 6 for a handle that is not open.
	/// </summary>
	internal static int WinHttpCloseHandle(uint hInternet)
	{
		return CloseHandle((void*)hInternet);
	}
}
