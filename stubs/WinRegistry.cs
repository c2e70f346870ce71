// Stand-in for the Windows registry functions (RegOpenKeyExW, RegQueryValueExW, RegCloseKey),
// read through Microsoft.Win32.Registry: the real registry on Windows; on Linux Mono's own store,
// where a key nobody wrote answers "not found" (error 2) as Windows does for a missing key. Also
// for the module functions: LoadLibraryW, GetModuleHandleW and FreeLibrary keep a table of the
// module files they were given, with reference counts (no code is loaded from them), and
// FindResourceW/FindResourceExW, which find no native resource in those modules.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using Microsoft.Win32;

internal unsafe partial class Module1
{
	/// <summary>
	/// The predefined keys HKEY_CLASSES_ROOT (0x80000000) to HKEY_CURRENT_CONFIG (0x80000005), or
	/// the key behind a handle RegOpenKeyExW returned; null for neither.
	/// </summary>
	private static RegistryKey RegistryKeyOf(HKEY__* key, uint access)
	{
		uint value = (uint)key;
		if (IsPredefinedKey(key))
		{
			RegistryHive hive = (RegistryHive)(int)value;
			RegistryView view = (access & 0x100) != 0 ? RegistryView.Registry64 : (access & 0x200) != 0 ? RegistryView.Registry32 : RegistryView.Default;
			return RegistryKey.OpenBaseKey(hive, view);
		}
		object target;
		lock (openHandles)
		{
			openHandles.TryGetValue((int)key, out target);
		}
		return target as RegistryKey;
	}

	/// <summary>
	/// A predefined key is opened afresh for each call, so the caller disposes of it after use.
	/// </summary>
	private static bool IsPredefinedKey(HKEY__* key)
	{
		uint value = (uint)key;
		return value >= 0x80000000 && value <= 0x80000005 && value != 0x80000004;
	}

	/// <summary>
	/// Returns the error code directly, 0 on success, and does not set the last error. A key opened
	/// here must be closed with RegCloseKey. Access with a write bit (0x20006) opens it writable.
	/// </summary>
	internal static int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4)
	{
		if (p4 == null)
		{
			return 87;
		}
		*p4 = null;
		RegistryKey parent = RegistryKeyOf(p0, p3);
		if (parent == null)
		{
			return 6;
		}
		try
		{
			RegistryKey key = parent.OpenSubKey(p1 == null ? "" : new string(p1), (p3 & 0x20006) != 0);
			if (key == null)
			{
				return 2;
			}
			*p4 = (HKEY__*)AddHandle(key);
			return 0;
		}
		catch (Exception e) when (e is SecurityException || e is UnauthorizedAccessException)
		{
			return 5;
		}
		catch (Exception e) when (e is IOException || e is ArgumentException || e is ObjectDisposedException)
		{
			return 1009;
		}
		finally
		{
			if (IsPredefinedKey(p0))
			{
				parent.Dispose();
			}
		}
	}

	/// <summary>
	/// p5 holds the buffer size in bytes on entry and the data size on return. A buffer too small
	/// gives ERROR_MORE_DATA (234); a null p4 only measures. Strings are UTF-16 with their
	/// terminator (multi-strings end with an extra one), numbers little-endian.
	/// </summary>
	internal static int RegQueryValueExW(HKEY__* p0, char* p1, uint* p2, uint* p3, byte* p4, uint* p5)
	{
		if (p4 != null && p5 == null)
		{
			return 87;
		}
		RegistryKey key = RegistryKeyOf(p0, 0);
		if (key == null)
		{
			return 6;
		}
		string name = p1 == null ? "" : new string(p1);
		object value;
		RegistryValueKind kind;
		try
		{
			value = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
			if (value == null)
			{
				return 2;
			}
			kind = key.GetValueKind(name);
		}
		catch (Exception e) when (e is SecurityException || e is UnauthorizedAccessException)
		{
			return 5;
		}
		catch (Exception e) when (e is IOException || e is ObjectDisposedException)
		{
			return 1009;
		}
		finally
		{
			if (IsPredefinedKey(p0))
			{
				key.Dispose();
			}
		}
		byte[] data;
		switch (kind)
		{
			case RegistryValueKind.String:
			case RegistryValueKind.ExpandString:
				data = System.Text.Encoding.Unicode.GetBytes((string)value + "\0");
				break;
			case RegistryValueKind.MultiString:
				data = System.Text.Encoding.Unicode.GetBytes(string.Concat(((string[])value).Select(s => s + "\0")) + "\0");
				break;
			case RegistryValueKind.DWord:
				data = BitConverter.GetBytes((int)value);
				break;
			case RegistryValueKind.QWord:
				data = BitConverter.GetBytes((long)value);
				break;
			default:
				data = value as byte[] ?? new byte[0];
				break;
		}
		if (p3 != null)
		{
			*p3 = kind == RegistryValueKind.None ? 0u : (uint)kind;
		}
		if (p5 == null)
		{
			return 0;
		}
		uint room = *p5;
		*p5 = (uint)data.Length;
		if (p4 == null)
		{
			return 0;
		}
		if (room < data.Length)
		{
			return 234;
		}
		System.Runtime.InteropServices.Marshal.Copy(data, 0, (IntPtr)p4, data.Length);
		return 0;
	}

	internal static int RegCloseKey(HKEY__* p0)
	{
		if (IsPredefinedKey(p0))
		{
			return 0;
		}
		return HandleTarget<RegistryKey>(p0) != null && CloseHandle(p0) != 0 ? 0 : 6;
	}

	/// <summary>
	/// A module file known to the module functions, with its LoadLibraryW count.
	/// </summary>
	private sealed class ModuleEntry
	{
		internal string FileName;
		internal int LoadCount;
		internal void* Handle;
	}

	private static readonly List<ModuleEntry> modules = new List<ModuleEntry>();

	/// <summary>
	/// The entry for a module file, made (with its handle) on first use.
	/// </summary>
	private static ModuleEntry ModuleOf(string fileName)
	{
		lock (modules)
		{
			ModuleEntry entry = modules.FirstOrDefault(m => string.Equals(m.FileName, fileName, StringComparison.OrdinalIgnoreCase));
			if (entry == null)
			{
				entry = new ModuleEntry { FileName = fileName };
				entry.Handle = AddHandle(entry);
				modules.Add(entry);
			}
			return entry;
		}
	}

	/// <summary>
	/// Whether a module name (with or without its extension) names the file.
	/// </summary>
	private static bool ModuleNameMatches(string fileName, string name)
	{
		string file = Path.GetFileName(fileName);
		return string.Equals(file, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// A null name gives the process's executable. Otherwise the module must be one loaded
	/// through LoadLibraryW, this library, or a module mapped into the process; the handle adds no
	/// reference, so its result must never be passed to FreeLibrary.
	/// </summary>
	internal static HINSTANCE__* GetModuleHandleW(char* p0)
	{
		using (Process process = Process.GetCurrentProcess())
		{
			if (p0 == null)
			{
				return (HINSTANCE__*)ModuleOf(process.MainModule.FileName).Handle;
			}
			string name = Path.GetFileName(PathOf(p0));
			ModuleEntry known;
			lock (modules)
			{
				known = modules.FirstOrDefault(m => ModuleNameMatches(m.FileName, name));
			}
			if (known != null)
			{
				return (HINSTANCE__*)known.Handle;
			}
			string library = typeof(Module1).Assembly.Location;
			if (ModuleNameMatches(library, name))
			{
				return (HINSTANCE__*)ModuleOf(library).Handle;
			}
			foreach (ProcessModule module in process.Modules)
			{
				if (ModuleNameMatches(module.ModuleName, name))
				{
					// Mono on Linux gives the executable as every module's FileName; the module
					// name is right, so it stands for the file then.
					string file = ModuleNameMatches(module.FileName, module.ModuleName) ? module.FileName : module.ModuleName;
					return (HINSTANCE__*)ModuleOf(file).Handle;
				}
			}
		}
		lastErrorCode = 126;
		return null;
	}

	/// <summary>
	/// Finds the module file (as given, then beside this library, then in the current directory,
	/// then on PATH; ".dll" is added to a name without extension). Each successful load adds one
	/// reference, and one FreeLibrary call removes it. A missing file gives error 126.
	/// </summary>
	internal static HINSTANCE__* LoadLibraryW(char* p0)
	{
		string name = PathOf(p0);
		if (!Path.HasExtension(name))
		{
			name += ".dll";
		}
		var places = new List<string> { name };
		if (!Path.IsPathRooted(name))
		{
			places.Add(Path.Combine(Path.GetDirectoryName(typeof(Module1).Assembly.Location) ?? "", name));
			places.Add(Path.Combine(Directory.GetCurrentDirectory(), name));
			places.AddRange((Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator).Where(d => d.Length != 0).Select(d => Path.Combine(d, name)));
		}
		string found = places.FirstOrDefault(File.Exists);
		if (found == null)
		{
			lastErrorCode = 126;
			return null;
		}
		ModuleEntry entry = ModuleOf(Path.GetFullPath(found));
		lock (modules)
		{
			entry.LoadCount++;
		}
		return (HINSTANCE__*)entry.Handle;
	}

	/// <summary>
	/// Drops one LoadLibraryW reference; the module is forgotten when none is left.
	/// </summary>
	internal static int FreeLibrary(HINSTANCE__* p0)
	{
		ModuleEntry entry = HandleTarget<ModuleEntry>(p0);
		if (entry == null)
		{
			return 0;
		}
		lock (modules)
		{
			if (entry.LoadCount > 0 && --entry.LoadCount == 0)
			{
				modules.Remove(entry);
				CloseHandle(entry.Handle);
			}
		}
		return 1;
	}

	/// <summary>
	/// Resource of type lpType (6 = string table block) and id lpName in hModule (null: the
	/// executable). The modules here carry no native resources, so the answer is null with error
	/// 1813 (resource type not found), or 6 for a handle that is not a module.
	/// </summary>
	internal static HRSRC__* FindResourceW(HINSTANCE__* hModule, ushort lpName, ushort lpType)
	{
		if (hModule == null || HandleTarget<ModuleEntry>(hModule) != null)
		{
			lastErrorCode = 1813;
		}
		return null;
	}

	/// <summary>
	/// FindResourceW for one language; the same answer.
	/// </summary>
	internal static HRSRC__* FindResourceExW(HINSTANCE__* hModule, ushort lpType, ushort lpName, ushort wLanguage)
	{
		return FindResourceW(hModule, lpName, lpType);
	}

	/// <summary>
	/// FindResourceW gives no resource handle, so any hResInfo is invalid: null with error 6.
	/// </summary>
	internal static void* LoadResource(HINSTANCE__* hModule, HRSRC__* hResInfo)
	{
		lastErrorCode = 6;
		return null;
	}

	/// <summary>
	/// As in Win32, the data pointer is the handle LoadResource returned.
	/// </summary>
	internal static void* LockResource(void* hResData)
	{
		return hResData;
	}

	/// <summary>
	/// As LoadResource: no resource handle is valid here, so 0 with error 6.
	/// </summary>
	internal static uint SizeofResource(HINSTANCE__* hModule, HRSRC__* hResInfo)
	{
		lastErrorCode = 6;
		return 0;
	}
}
