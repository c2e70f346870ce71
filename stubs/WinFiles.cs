// Stand-in for the Windows file API (CreateFileW, ReadFile, WriteFile, SetFilePointerEx,
// SetEndOfFile, FlushFileBuffers, GetFileTime, SetFileTime, GetFileInformationByHandle,
// CloseHandle, GetFileAttributesW, SetFileAttributesW, DeleteFileW, CopyFileW, MoveFileW,
// CreateDirectoryW, RemoveDirectoryW, GetTempPathW, GetCurrentDirectoryW, GetShortPathNameA,
// GetLastError) and the C runtime's _wstat64, fread and fwrite. Files are opened, read, written
// and stamped through System.IO; a handle (and a FILE*) is a number standing for an entry in a
// table of open objects. Backslashes in paths are taken as the platform's separator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal unsafe partial class Module1
{
	/// <summary>
	/// Open handles: FileStreams, and whatever else the stand-ins hand out as handles.
	/// </summary>
	private static readonly Dictionary<int, object> openHandles = new Dictionary<int, object>();

	private static int lastHandle = 0x100;

	[ThreadStatic]
	private static uint lastErrorCode;

	internal static uint GetLastError()
	{
		return lastErrorCode;
	}

	private static void SetLastErrorCode(uint code)
	{
		lastErrorCode = code;
	}

	/// <summary>
	/// The Windows error code for a failed System.IO call.
	/// </summary>
	private static void SetLastErrorFrom(Exception e)
	{
		uint code;
		if (e is FileNotFoundException)
		{
			code = 2;
		}
		else if (e is DirectoryNotFoundException)
		{
			code = 3;
		}
		else if (e is PathTooLongException)
		{
			code = 206;
		}
		else if (e is UnauthorizedAccessException)
		{
			code = 5;
		}
		else if (e is ArgumentException || e is NotSupportedException)
		{
			code = 123;
		}
		else if ((e.HResult & 0xFFFF0000) == 0x80070000)
		{
			code = (uint)e.HResult & 0xFFFF;
		}
		else
		{
			code = 31;
		}
		lastErrorCode = code;
	}

	private static void* AddHandle(object target)
	{
		lock (openHandles)
		{
			lastHandle += 4;
			openHandles[lastHandle] = target;
			return (void*)lastHandle;
		}
	}

	/// <summary>
	/// The object behind a handle, or null (error 6, invalid handle) when it is not open.
	/// </summary>
	private static T HandleTarget<T>(void* handle) where T : class
	{
		object target;
		lock (openHandles)
		{
			openHandles.TryGetValue((int)handle, out target);
		}
		T result = target as T;
		if (result == null)
		{
			lastErrorCode = 6;
		}
		return result;
	}

	private static string PathOf(char* path)
	{
		string text = new string(path);
		return Path.DirectorySeparatorChar == '/' ? text.Replace('\\', '/') : text;
	}

	private static string PathOf(sbyte* path)
	{
		string text = new string(path, 0, (int)StrLen(path), Encoding.Default);
		return Path.DirectorySeparatorChar == '/' ? text.Replace('\\', '/') : text;
	}

	private static void ToFileTime(DateTime time, _FILETIME* target)
	{
		long value = time.ToFileTimeUtc();
		target->dwLowDateTime = (uint)value;
		target->dwHighDateTime = (uint)(value >> 32);
	}

	private static DateTime FromFileTime(_FILETIME* source)
	{
		return DateTime.FromFileTimeUtc((long)((ulong)source->dwHighDateTime << 32 | source->dwLowDateTime));
	}

	/// <summary>
	/// p1: GENERIC_READ/WRITE/ALL or FILE_READ/WRITE/APPEND_DATA; p2: share bits as FileShare;
	/// p4: 1 create new, 2 create always, 3 open existing, 4 open always, 5 truncate existing;
	/// p5: the flags for delete on close, write through, sequential scan and random access are
	/// honoured. Returns INVALID_HANDLE_VALUE (-1) on failure. Opening an existing file with
	/// disposition 2 or 4 sets error 183, as Windows does.
	/// </summary>
	internal static void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6)
	{
		string path = PathOf(p0);
		bool canRead = (p1 & 0x90000001) != 0;
		bool canWrite = (p1 & 0x50000006) != 0;
		FileMode mode;
		switch (p4)
		{
			case 1: mode = FileMode.CreateNew; break;
			case 2: mode = FileMode.Create; break;
			case 3: mode = FileMode.Open; break;
			case 4: mode = FileMode.OpenOrCreate; break;
			case 5: mode = FileMode.Truncate; break;
			default:
				lastErrorCode = 87;
				return (void*)(-1);
		}
		FileOptions options = FileOptions.None;
		if ((p5 & 0x04000000) != 0) options |= FileOptions.DeleteOnClose;
		if ((p5 & 0x80000000) != 0) options |= FileOptions.WriteThrough;
		if ((p5 & 0x08000000) != 0) options |= FileOptions.SequentialScan;
		if ((p5 & 0x10000000) != 0) options |= FileOptions.RandomAccess;
		FileAccess access = canWrite ? (canRead ? FileAccess.ReadWrite : FileAccess.Write) : FileAccess.Read;
		try
		{
			if (Directory.Exists(path))
			{
				lastErrorCode = 5;
				return (void*)(-1);
			}
			bool existed = File.Exists(path);
			if (!canWrite && (mode == FileMode.Create || mode == FileMode.CreateNew || mode == FileMode.Truncate))
			{
				// System.IO wants write access to create or cut; do that first, then open to read.
				using (new FileStream(path, mode, FileAccess.Write, (FileShare)(p2 & 7)))
				{
				}
				mode = FileMode.Open;
			}
			var stream = new FileStream(path, mode, access, (FileShare)(p2 & 7), 4096, options);
			lastErrorCode = existed && (p4 == 2 || p4 == 4) ? 183u : 0u;
			return AddHandle(stream);
		}
		catch (IOException) when (mode == FileMode.CreateNew && File.Exists(path))
		{
			lastErrorCode = 80;
			return (void*)(-1);
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return (void*)(-1);
		}
	}

	/// <summary>
	/// Closes a handle of any kind the stand-ins hand out.
	/// </summary>
	internal static int CloseHandle(void* p0)
	{
		object target;
		lock (openHandles)
		{
			if (openHandles.TryGetValue((int)p0, out target))
			{
				openHandles.Remove((int)p0);
			}
		}
		if (target == null)
		{
			lastErrorCode = 6;
			return 0;
		}
		(target as IDisposable)?.Dispose();
		return 1;
	}

	/// <summary>
	/// Moves the stream to the OVERLAPPED offset, when one is given, for a positioned transfer.
	/// </summary>
	private static void SeekToOverlapped(FileStream stream, _OVERLAPPED* overlapped)
	{
		if (overlapped != null)
		{
			stream.Position = (long)((ulong)overlapped->OffsetHigh << 32 | overlapped->Offset);
		}
	}

	/// <summary>
	/// Reads until p2 bytes or the end of the file.
	/// </summary>
	internal static int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4)
	{
		if (p3 != null)
		{
			*p3 = 0;
		}
		FileStream stream = HandleTarget<FileStream>(p0);
		if (stream == null)
		{
			return 0;
		}
		try
		{
			SeekToOverlapped(stream, p4);
			uint total = ReadStream(stream, (byte*)p1, p2);
			if (p3 != null)
			{
				*p3 = total;
			}
			return 1;
		}
		catch (Exception e) when (e is IOException || e is NotSupportedException || e is ObjectDisposedException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	private static uint ReadStream(Stream stream, byte* target, uint count)
	{
		if (!stream.CanRead)
		{
			throw new UnauthorizedAccessException();
		}
		var chunk = new byte[Math.Min(count, 65536u)];
		uint total = 0;
		while (total < count)
		{
			int got = stream.Read(chunk, 0, (int)Math.Min((uint)chunk.Length, count - total));
			if (got == 0)
			{
				break;
			}
			System.Runtime.InteropServices.Marshal.Copy(chunk, 0, (IntPtr)(target + total), got);
			total += (uint)got;
		}
		return total;
	}

	private static void WriteStream(Stream stream, byte* source, uint count)
	{
		if (!stream.CanWrite)
		{
			throw new UnauthorizedAccessException();
		}
		var chunk = new byte[Math.Min(count, 65536u)];
		for (uint done = 0; done < count;)
		{
			int n = (int)Math.Min((uint)chunk.Length, count - done);
			System.Runtime.InteropServices.Marshal.Copy((IntPtr)(source + done), chunk, 0, n);
			stream.Write(chunk, 0, n);
			done += (uint)n;
		}
	}

	internal static int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4)
	{
		if (p3 != null)
		{
			*p3 = 0;
		}
		FileStream stream = HandleTarget<FileStream>(p0);
		if (stream == null)
		{
			return 0;
		}
		try
		{
			SeekToOverlapped(stream, p4);
			WriteStream(stream, (byte*)p1, p2);
			if (p3 != null)
			{
				*p3 = p2;
			}
			return 1;
		}
		catch (Exception e) when (e is IOException || e is NotSupportedException || e is ObjectDisposedException || e is UnauthorizedAccessException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// A position before the start fails with error 131 (negative seek).
	/// </summary>
	internal static int SetFilePointerEx(void* p0, _LARGE_INTEGER p1, _LARGE_INTEGER* p2, uint p3)
	{
		FileStream stream = HandleTarget<FileStream>(p0);
		if (stream == null)
		{
			return 0;
		}
		if (p3 > 2)
		{
			lastErrorCode = 87;
			return 0;
		}
		try
		{
			long origin = p3 == 0 ? 0 : p3 == 1 ? stream.Position : stream.Length;
			if (origin + p1.QuadPart < 0)
			{
				lastErrorCode = 131;
				return 0;
			}
			long position = stream.Seek(origin + p1.QuadPart, SeekOrigin.Begin);
			if (p2 != null)
			{
				p2->QuadPart = position;
			}
			return 1;
		}
		catch (IOException e)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	internal static int SetEndOfFile(void* p0)
	{
		FileStream stream = HandleTarget<FileStream>(p0);
		if (stream == null)
		{
			return 0;
		}
		try
		{
			stream.SetLength(stream.Position);
			return 1;
		}
		catch (Exception e) when (e is IOException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	internal static int FlushFileBuffers(void* p0)
	{
		FileStream stream = HandleTarget<FileStream>(p0);
		if (stream == null)
		{
			return 0;
		}
		if (!stream.CanWrite)
		{
			lastErrorCode = 5;
			return 0;
		}
		try
		{
			stream.Flush(true);
			return 1;
		}
		catch (IOException e)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// Buffered writes are flushed first, so the times are those the file has on disk.
	/// </summary>
	internal static int GetFileTime(void* p0, _FILETIME* p1, _FILETIME* p2, _FILETIME* p3)
	{
		FileStream stream = HandleTarget<FileStream>(p0);
		if (stream == null)
		{
			return 0;
		}
		try
		{
			stream.Flush();
			var info = new FileInfo(stream.Name);
			if (p1 != null)
			{
				ToFileTime(info.CreationTimeUtc, p1);
			}
			if (p2 != null)
			{
				ToFileTime(info.LastAccessTimeUtc, p2);
			}
			if (p3 != null)
			{
				ToFileTime(info.LastWriteTimeUtc, p3);
			}
			return 1;
		}
		catch (IOException e)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// A null time, or one with both halves 0 or both 0xFFFFFFFF, leaves that time unchanged.
	/// Buffered writes are flushed first, so they do not change the stamp afterwards.
	/// </summary>
	internal static int SetFileTime(void* p0, _FILETIME* p1, _FILETIME* p2, _FILETIME* p3)
	{
		FileStream stream = HandleTarget<FileStream>(p0);
		if (stream == null)
		{
			return 0;
		}
		try
		{
			stream.Flush(true);
			if (IsFileTimeGiven(p1))
			{
				File.SetCreationTimeUtc(stream.Name, FromFileTime(p1));
			}
			if (IsFileTimeGiven(p2))
			{
				File.SetLastAccessTimeUtc(stream.Name, FromFileTime(p2));
			}
			if (IsFileTimeGiven(p3))
			{
				File.SetLastWriteTimeUtc(stream.Name, FromFileTime(p3));
			}
			return 1;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	private static bool IsFileTimeGiven(_FILETIME* time)
	{
		return time != null && !(time->dwLowDateTime == 0 && time->dwHighDateTime == 0) && !(time->dwLowDateTime == uint.MaxValue && time->dwHighDateTime == uint.MaxValue);
	}

	/// <summary>
	/// Attributes, times, size and one link. The volume serial number and the file index are not
	/// known through System.IO and are left 0.
	/// </summary>
	internal static int GetFileInformationByHandle(void* p0, _BY_HANDLE_FILE_INFORMATION* p1)
	{
		FileStream stream = HandleTarget<FileStream>(p0);
		if (stream == null)
		{
			return 0;
		}
		try
		{
			stream.Flush();
			var info = new FileInfo(stream.Name);
			*p1 = default(_BY_HANDLE_FILE_INFORMATION);
			p1->dwFileAttributes = (uint)info.Attributes;
			ToFileTime(info.CreationTimeUtc, &p1->ftCreationTime);
			ToFileTime(info.LastAccessTimeUtc, &p1->ftLastAccessTime);
			ToFileTime(info.LastWriteTimeUtc, &p1->ftLastWriteTime);
			long length = stream.Length;
			p1->nFileSizeHigh = (uint)(length >> 32);
			p1->nFileSizeLow = (uint)length;
			p1->nNumberOfLinks = 1;
			return 1;
		}
		catch (IOException e)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// Sets error 2 (file not found) or 3 (path not found) for a missing path.
	/// </summary>
	private static bool PathExists(string path)
	{
		if (File.Exists(path) || Directory.Exists(path))
		{
			return true;
		}
		string parent = Path.GetDirectoryName(path);
		lastErrorCode = string.IsNullOrEmpty(parent) || Directory.Exists(parent) ? 2u : 3u;
		return false;
	}

	/// <summary>
	/// FileAttributes has the Windows bit values (read-only 1, hidden 2, directory 16, normal 128).
	/// </summary>
	internal static uint GetFileAttributesW(char* p0)
	{
		string path = PathOf(p0);
		try
		{
			if (!PathExists(path))
			{
				return uint.MaxValue;
			}
			return (uint)File.GetAttributes(path);
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return uint.MaxValue;
		}
	}

	internal static int SetFileAttributesW(char* p0, uint p1)
	{
		string path = PathOf(p0);
		try
		{
			if (!PathExists(path))
			{
				return 0;
			}
			FileAttributes kept = File.GetAttributes(path) & FileAttributes.Directory;
			File.SetAttributes(path, (FileAttributes)(p1 & ~0x10u) | kept);
			return 1;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// Refuses a read-only file and a directory with error 5, as Windows does.
	/// </summary>
	internal static int DeleteFileW(char* p0)
	{
		string path = PathOf(p0);
		try
		{
			if (!PathExists(path))
			{
				return 0;
			}
			if (Directory.Exists(path) || (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
			{
				lastErrorCode = 5;
				return 0;
			}
			File.Delete(path);
			return 1;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// With p2 nonzero an existing destination fails with error 80.
	/// </summary>
	internal static int CopyFileW(char* p0, char* p1, int p2)
	{
		string source = PathOf(p0);
		string target = PathOf(p1);
		try
		{
			if (p2 != 0 && File.Exists(target))
			{
				lastErrorCode = 80;
				return 0;
			}
			File.Copy(source, target, p2 == 0);
			File.SetLastWriteTimeUtc(target, File.GetLastWriteTimeUtc(source));
			return 1;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// Moves or renames a file or a directory; an existing destination fails with error 183.
	/// </summary>
	internal static int MoveFileW(char* lpExistingFileName, char* lpNewFileName)
	{
		string source = PathOf(lpExistingFileName);
		string target = PathOf(lpNewFileName);
		try
		{
			if (!PathExists(source))
			{
				return 0;
			}
			if (File.Exists(target) || Directory.Exists(target))
			{
				lastErrorCode = 183;
				return 0;
			}
			if (Directory.Exists(source))
			{
				Directory.Move(source, target);
			}
			else
			{
				File.Move(source, target);
			}
			return 1;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	internal static int CreateDirectoryW(char* p0, _SECURITY_ATTRIBUTES* p1)
	{
		string path = PathOf(p0).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		try
		{
			if (File.Exists(path) || Directory.Exists(path))
			{
				lastErrorCode = 183;
				return 0;
			}
			string parent = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(parent) && !Directory.Exists(parent))
			{
				lastErrorCode = 3;
				return 0;
			}
			Directory.CreateDirectory(path);
			return 1;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// A directory that is not empty fails with error 145.
	/// </summary>
	internal static int RemoveDirectoryW(char* p0)
	{
		string path = PathOf(p0);
		try
		{
			if (!Directory.Exists(path))
			{
				lastErrorCode = File.Exists(path) ? 267u : 2u;
				return 0;
			}
			if (Directory.EnumerateFileSystemEntries(path).Any())
			{
				lastErrorCode = 145;
				return 0;
			}
			Directory.Delete(path, false);
			return 1;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			SetLastErrorFrom(e);
			return 0;
		}
	}

	/// <summary>
	/// Copies text into a buffer of p0 characters: returns its length, or, when it does not fit
	/// with its terminator, the size needed with the terminator (nothing copied).
	/// </summary>
	private static uint CopyToBuffer(string text, uint p0, char* p1)
	{
		if ((uint)text.Length + 1 > p0)
		{
			return (uint)text.Length + 1;
		}
		for (int i = 0; i < text.Length; i++)
		{
			p1[i] = text[i];
		}
		p1[text.Length] = '\0';
		return (uint)text.Length;
	}

	internal static uint GetTempPathW(uint p0, char* p1)
	{
		return CopyToBuffer(Path.GetTempPath(), p0, p1);
	}

	internal static uint GetCurrentDirectoryW(uint p0, char* p1)
	{
		return CopyToBuffer(Directory.GetCurrentDirectory(), p0, p1);
	}

	/// <summary>
	/// There are no 8.3 names here, so the short form of an existing path is the path itself.
	/// </summary>
	internal static uint GetShortPathNameA(sbyte* p0, sbyte* p1, uint p2)
	{
		if (!PathExists(PathOf(p0)))
		{
			return 0;
		}
		uint length = StrLen(p0);
		if (length + 1 > p2)
		{
			return length + 1;
		}
		if (p1 != p0)
		{
			Buffer.MemoryCopy(p0, p1, p2, length + 1);
		}
		return length;
	}

	/// <summary>
	/// The Microsoft _stat64: mode 0x4000 directory or 0x8000 file, read (0x124) always, write
	/// (0x92) unless read-only, execute (0x49) for directories and .exe, .com, .bat and .cmd
	/// files; ctime is the creation time. Returns -1 with errno ENOENT (2) for a missing path.
	/// </summary>
	internal static int _wstat64(char* p0, _stat64* p1)
	{
		string path = PathOf(p0);
		FileSystemInfo info = Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
		if (!info.Exists)
		{
			*_errno() = 2;
			return -1;
		}
		bool directory = info is DirectoryInfo;
		int mode = directory ? 0x4000 : 0x8000;
		mode |= 0x124;
		if ((info.Attributes & FileAttributes.ReadOnly) == 0)
		{
			mode |= 0x92;
		}
		string extension = info.Extension.ToLowerInvariant();
		if (directory || extension == ".exe" || extension == ".com" || extension == ".bat" || extension == ".cmd")
		{
			mode |= 0x49;
		}
		*p1 = default(_stat64);
		p1->st_mode = (ushort)mode;
		p1->st_nlink = 1;
		p1->st_size = directory ? 0 : ((FileInfo)info).Length;
		p1->st_atime = new DateTimeOffset(info.LastAccessTimeUtc).ToUnixTimeSeconds();
		p1->st_mtime = new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeSeconds();
		p1->st_ctime = new DateTimeOffset(info.CreationTimeUtc).ToUnixTimeSeconds();
		return 0;
	}

	/// <summary>
	/// Reads up to count items of size bytes from the stream p3 and returns the number of whole
	/// items read.
	/// </summary>
	internal static uint fread(void* buffer, uint size, uint count, int stream)
	{
		FileStream file = HandleTarget<FileStream>((void*)stream);
		if (file == null || size == 0 || count == 0)
		{
			return 0;
		}
		try
		{
			return ReadStream(file, (byte*)buffer, checked(size * count)) / size;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ObjectDisposedException)
		{
			*_errno() = 5;
			return 0;
		}
	}

	/// <summary>
	/// Returns count when all items were written, 0 when the write failed.
	/// </summary>
	internal static uint fwrite(void* buffer, uint size, uint count, int stream)
	{
		FileStream file = HandleTarget<FileStream>((void*)stream);
		if (file == null || size == 0 || count == 0)
		{
			return 0;
		}
		try
		{
			WriteStream(file, (byte*)buffer, checked(size * count));
			return count;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ObjectDisposedException)
		{
			*_errno() = 5;
			return 0;
		}
	}
}
