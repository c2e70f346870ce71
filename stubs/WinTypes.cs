// Stand-in declarations of the Windows, C runtime and C++ library structures the code uses, in
// their 32-bit layouts (4-byte pointers), for the replacements in stubs/ and the transpiled code
// that reads them at raw offsets. Handle types (HWND__, HINSTANCE__, HKEY__, HRSRC__) are only
// ever used through pointers, as opaque handle values.
using System.Runtime.InteropServices;

internal unsafe struct HWND__
{
}

internal unsafe struct HINSTANCE__
{
}

internal unsafe struct HKEY__
{
}

internal unsafe struct HRSRC__
{
}

internal unsafe struct _Container_base0
{
}

internal unsafe struct _Fake_allocator
{
}

/// <summary>
/// Proxy pointer at +0, next iterator at +4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct _Iterator_base12
{
}

internal unsafe struct random_device
{
}

/// <summary>
/// Length, security descriptor and inherit flag; the replacements ignore it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct _SECURITY_ATTRIBUTES
{
}

/// <summary>
/// 100-nanosecond intervals since 1601-01-01, low half at +0, high half at +4.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct _FILETIME
{
	[FieldOffset(0)]
	internal uint dwLowDateTime;

	[FieldOffset(4)]
	internal uint dwHighDateTime;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct _SYSTEMTIME
{
	[FieldOffset(0)]
	internal ushort wYear;

	[FieldOffset(2)]
	internal ushort wMonth;

	[FieldOffset(4)]
	internal ushort wDayOfWeek;

	[FieldOffset(6)]
	internal ushort wDay;

	[FieldOffset(8)]
	internal ushort wHour;

	[FieldOffset(10)]
	internal ushort wMinute;

	[FieldOffset(12)]
	internal ushort wSecond;

	[FieldOffset(14)]
	internal ushort wMilliseconds;
}

/// <summary>
/// Creation time at +4, last access at +12 and last write at +20, as the file-time copies read
/// them.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 52)]
internal unsafe struct _BY_HANDLE_FILE_INFORMATION
{
	[FieldOffset(0)]
	internal uint dwFileAttributes;

	[FieldOffset(4)]
	internal _FILETIME ftCreationTime;

	[FieldOffset(12)]
	internal _FILETIME ftLastAccessTime;

	[FieldOffset(20)]
	internal _FILETIME ftLastWriteTime;

	[FieldOffset(28)]
	internal uint dwVolumeSerialNumber;

	[FieldOffset(32)]
	internal uint nFileSizeHigh;

	[FieldOffset(36)]
	internal uint nFileSizeLow;

	[FieldOffset(40)]
	internal uint nNumberOfLinks;

	[FieldOffset(44)]
	internal uint nFileIndexHigh;

	[FieldOffset(48)]
	internal uint nFileIndexLow;
}

/// <summary>
/// The replacement keeps the lock of each section in a table keyed by the section's address,
/// so the 24 bytes are not read.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct _RTL_CRITICAL_SECTION
{
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct _LARGE_INTEGER
{
	[FieldOffset(0)]
	internal long QuadPart;
}

/// <summary>
/// For a synchronous handle, Offset and OffsetHigh give the file position of the transfer.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 20)]
internal unsafe struct _OVERLAPPED
{
	[FieldOffset(8)]
	internal uint Offset;

	[FieldOffset(12)]
	internal uint OffsetHigh;
}

/// <summary>
/// Biases in minutes, with local time = UTC - bias. The names are 32 UTF-16 characters.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 172)]
internal unsafe struct _TIME_ZONE_INFORMATION
{
	[FieldOffset(0)]
	internal int Bias;

	[FieldOffset(68)]
	internal _SYSTEMTIME StandardDate;

	[FieldOffset(84)]
	internal int StandardBias;

	[FieldOffset(152)]
	internal _SYSTEMTIME DaylightDate;

	[FieldOffset(168)]
	internal int DaylightBias;
}

/// <summary>
/// The Microsoft C tm: nine ints, no zone fields. Year since 1900, month from 0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct tm
{
	internal int tm_sec;
	internal int tm_min;
	internal int tm_hour;
	internal int tm_mday;
	internal int tm_mon;
	internal int tm_year;
	internal int tm_wday;
	internal int tm_yday;
	internal int tm_isdst;
}

/// <summary>
/// The Microsoft C _stat64, times in seconds since 1970.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 56)]
internal unsafe struct _stat64
{
	[FieldOffset(0)]
	internal uint st_dev;

	[FieldOffset(4)]
	internal ushort st_ino;

	[FieldOffset(6)]
	internal ushort st_mode;

	[FieldOffset(8)]
	internal short st_nlink;

	[FieldOffset(10)]
	internal short st_uid;

	[FieldOffset(12)]
	internal short st_gid;

	[FieldOffset(16)]
	internal uint st_rdev;

	[FieldOffset(24)]
	internal long st_size;

	[FieldOffset(32)]
	internal long st_atime;

	[FieldOffset(40)]
	internal long st_mtime;

	[FieldOffset(48)]
	internal long st_ctime;
}

/// <summary>
/// Type at +0, value at +8 (an error variant keeps its HRESULT there).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct tagVARIANT
{
	[FieldOffset(0)]
	internal ushort vt;

	[FieldOffset(8)]
	internal void* pointer;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct _GUID
{
	[FieldOffset(0)]
	internal uint Data1;

	[FieldOffset(4)]
	internal ushort Data2;

	[FieldOffset(6)]
	internal ushort Data3;

	[FieldOffset(8)]
	internal fixed byte Data4[8];
}

/// <summary>
/// Exception record at +0, context record at +4.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct _EXCEPTION_POINTERS
{
	[FieldOffset(0)]
	internal EHExceptionRecord* ExceptionRecord;

	[FieldOffset(4)]
	internal void* ContextRecord;
}

/// <summary>
/// Only the exception code at +0 is read.
/// </summary>
internal unsafe struct EHExceptionRecord
{
	internal int ExceptionCode;
}
