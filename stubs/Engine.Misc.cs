// Stand-in for the rest of the search engine's interface: version, log, UTF-8 conversion, index
// cache, options and job options, search filters, word lists, and the jobs that need an index
// (indexing, searching, merging, verifying, listing, path conversion, hit maps, index info). The
// engine itself is not rebuilt. It keeps what it is handed; it has no index, so an index cache
// holds only the index paths conversions name (dtssConvertFile2) and a word list stays empty; a
// job it cannot do fails with a message in the job's error info.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

internal unsafe partial class Module1
{
	/// <summary>
	/// The stand-in's own version, 1.0 build 1.
	/// </summary>
	private const int EngineMajorVersion = 1;
	private const int EngineMinorVersion = 0;
	private const int EngineBuild = 1;

	/// <summary>
	/// The log file set by dtssDebugLogEx; null while none is set.
	/// </summary>
	private static string engineLogFile;

	private static readonly object engineLogLock = new object();

	/// <summary>
	/// Appends a time-stamped line to the log file, if one is set. A log that cannot be written
	/// drops the line.
	/// </summary>
	private static void EngineLog(string text)
	{
		lock (engineLogLock)
		{
			if (engineLogFile == null)
			{
				return;
			}
			try
			{
				File.AppendAllText(engineLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine, Encoding.UTF8);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{
			}
		}
	}

	internal static void dtssVersionEx(dtsVersionInfo* p0)
	{
		p0->majorVersion = EngineMajorVersion;
		p0->minorVersion = EngineMinorVersion;
		p0->build = EngineBuild;
	}

	/// <summary>
	/// Sets the log file (a blank name ends logging); p1 is not used by the stand-in.
	/// </summary>
	internal static void dtssDebugLogEx(sbyte* p0, int p1)
	{
		string file = EngineString(p0);
		lock (engineLogLock)
		{
			engineLogFile = string.IsNullOrWhiteSpace(file) ? null : file;
		}
		EngineLog("Log started by the search engine stand-in " + EngineMajorVersion + "." + EngineMinorVersion + " build " + EngineBuild);
	}

	internal static void dtssAddToLog(sbyte* p0)
	{
		EngineLog(EngineString(p0) ?? "");
	}

	/// <summary>
	/// The stand-in installs no crash handler; the log (if set) records the request.
	/// </summary>
	internal static void dtssInstallCrashDiagnostics(dtsCrashHandlerInfo* p0)
	{
		EngineLog("Crash diagnostics requested; the search engine stand-in installs no crash handler");
	}

	/// <summary>
	/// Encodes p3 UTF-16 units of p2 (p3 below 0: up to a zero) as UTF-8 into p0, p1 bytes with a
	/// terminator, never cutting a character. Returns the bytes written; p4 (if not null) gets the
	/// bytes the whole text needs.
	/// </summary>
	internal static int dtssUtf8Encode2(sbyte* p0, int p1, char* p2, int p3, long* p4)
	{
		int length = p3;
		if (length < 0)
		{
			length = 0;
			while (p2[length] != 0)
			{
				length++;
			}
		}
		byte[] bytes = Encoding.UTF8.GetBytes(new string(p2, 0, length));
		if (p4 != null)
		{
			*p4 = bytes.Length;
		}
		if (p0 == null || p1 <= 0)
		{
			return 0;
		}
		int n = Math.Min(bytes.Length, p1 - 1);
		while (n > 0 && n < bytes.Length && (bytes[n] & 0xC0) == 0x80)
		{
			n--;
		}
		Marshal.Copy(bytes, 0, (IntPtr)p0, n);
		p0[n] = 0;
		return n;
	}

	/// <summary>
	/// Decodes p3 bytes of UTF-8 at p2 (p3 below 0: up to a zero) into p0, p1 UTF-16 units with a
	/// terminator, never splitting a surrogate pair. Returns the units written; p4 (if not null)
	/// gets the units the whole text needs.
	/// </summary>
	internal static int dtssUtf8Decode2(char* p0, int p1, sbyte* p2, int p3, int* p4)
	{
		int length = p3;
		if (length < 0)
		{
			length = 0;
			while (p2[length] != 0)
			{
				length++;
			}
		}
		string text = new string(p2, 0, length, Encoding.UTF8);
		if (p4 != null)
		{
			*p4 = text.Length;
		}
		if (p0 == null || p1 <= 0)
		{
			return 0;
		}
		int n = Math.Min(text.Length, p1 - 1);
		if (n > 0 && n < text.Length && char.IsHighSurrogate(text[n - 1]))
		{
			n--;
		}
		for (int i = 0; i < n; i++)
		{
			p0[i] = text[i];
		}
		p0[n] = '\0';
		return n;
	}

	/// <summary>
	/// dtssUtf8Encode2 without the needed size; the flags are not used by the stand-in.
	/// </summary>
	internal static int dtssUtf8Encode(sbyte* target, int targetLen, ushort* source, int sourceLen, int flags)
	{
		return dtssUtf8Encode2(target, targetLen, (char*)source, sourceLen, null);
	}

	/// <summary>
	/// dtssUtf8Decode2 without the needed size; the flags are not used by the stand-in.
	/// </summary>
	internal static int dtssUtf8Decode(ushort* target, int targetLen, sbyte* source, int sourceLen, int flags)
	{
		return dtssUtf8Decode2((char*)target, targetLen, source, sourceLen, null);
	}

	/// <summary>
	/// Reads a stream given to the engine to its end: seeks to 0 through the callback at +30,
	/// then reads through the callback at +34 (object at +26) until it returns 0 or less. Null
	/// when the stream has no read callback.
	/// </summary>
	private static byte[] EngineReadStream(dtsInputStream* stream)
	{
		void* obj = *(void**)((byte*)stream + 26);
		int seek = *(int*)((byte*)stream + 30);
		int read = *(int*)((byte*)stream + 34);
		if (read == 0)
		{
			return null;
		}
		if (seek != 0)
		{
			((delegate*<void*, long, void>)seek)(obj, 0);
		}
		MemoryStream data = new MemoryStream();
		byte[] buffer = new byte[65536];
		fixed (byte* p = buffer)
		{
			int n;
			while ((n = ((delegate*<void*, void*, int, int>)read)(obj, p, buffer.Length)) > 0)
			{
				data.Write(buffer, 0, n);
			}
		}
		return data.ToArray();
	}

	private sealed class EngineIndexCache
	{
		internal int MaxCount;
		internal int AutoReopenTime;
		internal int AutoCloseTime;
		internal readonly List<string> OpenIndexes = new List<string>();
		internal int InUseCount;
		internal int HitCount;
	}

	/// <summary>
	/// Opens index path in the cache of handle for a job: a hit when it is open already, else it is
	/// added, closing the one opened first when MaxCount are open; the cache then counts one more
	/// index in use. Null (nothing done) for an unknown handle or a blank path.
	/// </summary>
	private static EngineIndexCache EngineOpenCachedIndex(int handle, string path)
	{
		EngineIndexCache cache = EngineGetHandle<EngineIndexCache>(handle);
		if (cache == null || string.IsNullOrWhiteSpace(path))
		{
			return null;
		}
		lock (cache)
		{
			if (cache.OpenIndexes.Contains(path))
			{
				cache.HitCount++;
			}
			else
			{
				if (cache.OpenIndexes.Count >= cache.MaxCount && cache.OpenIndexes.Count > 0)
				{
					cache.OpenIndexes.RemoveAt(0);
				}
				cache.OpenIndexes.Add(path);
			}
			cache.InUseCount++;
		}
		return cache;
	}

	/// <summary>
	/// Ends a job's use of the index EngineOpenCachedIndex opened in cache (null: nothing).
	/// </summary>
	private static void EngineReleaseCachedIndex(EngineIndexCache cache)
	{
		if (cache != null)
		{
			lock (cache)
			{
				cache.InUseCount--;
			}
		}
	}

	/// <summary>
	/// A new cache for up to p0 open indexes; p1 is not used by the stand-in.
	/// </summary>
	internal static void* dtsIndexCache_Alloc(int p0, int p1)
	{
		EngineIndexCache cache = new EngineIndexCache();
		cache.MaxCount = p0;
		return (void*)EngineAddHandle(cache);
	}

	internal static void dtsIndexCache_Free(void* p0)
	{
		EngineRemoveHandle<EngineIndexCache>((int)p0);
	}

	internal static void dtsIndexCache_SetOptions(void* p0, dtsIndexCacheOptions* p1)
	{
		EngineIndexCache cache = EngineGetHandle<EngineIndexCache>((int)p0);
		if (cache != null)
		{
			cache.AutoReopenTime = p1->autoReopenTime;
			cache.AutoCloseTime = p1->autoCloseTime;
		}
	}

	internal static void dtsIndexCache_GetStatus(void* p0, dtsIndexCacheStatus* p1)
	{
		EngineIndexCache cache = EngineGetHandle<EngineIndexCache>((int)p0);
		p1->openIndexCount = cache != null ? cache.OpenIndexes.Count : 0;
		p1->inUseCount = cache != null ? cache.InUseCount : 0;
		p1->hitCount = cache != null ? cache.HitCount : 0;
	}

	/// <summary>
	/// The paths of the open indexes, one per line, as a string handle; null for an unknown
	/// handle.
	/// </summary>
	internal static void* dtsIndexCache_GetOpenIndexes(void* p0)
	{
		EngineIndexCache cache = EngineGetHandle<EngineIndexCache>((int)p0);
		return cache != null ? (void*)EngineNewString(string.Join("\n", cache.OpenIndexes)) : null;
	}

	/// <summary>
	/// Closes the open indexes whose path matches p1 (* and ? as wildcards, case ignored); returns
	/// how many were closed.
	/// </summary>
	internal static int dtsIndexCache_CloseIndex(void* p0, sbyte* p1)
	{
		EngineIndexCache cache = EngineGetHandle<EngineIndexCache>((int)p0);
		string pattern = EngineString(p1);
		if (cache == null || pattern == null)
		{
			return 0;
		}
		Regex match = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
		return cache.OpenIndexes.RemoveAll(path => match.IsMatch(path));
	}

	/// <summary>
	/// The options last set with dtssSetOptions; null until then.
	/// </summary>
	private static IntPtr engineOptions;

	/// <summary>
	/// The options last set with dtssSetOptions2: the record, and its strings by offset.
	/// </summary>
	private static IntPtr engineOptions2;

	private static readonly Dictionary<int, string> engineOptions2Strings = new Dictionary<int, string>();

	private static readonly object engineOptionsLock = new object();

	/// <summary>
	/// Offsets of the string pointers in dtsOptions2, as OptionsV2Equals compares them.
	/// </summary>
	private static readonly int[] engineOptions2StringOffsets = { 268, 276, 280, 296, 304, 308, 312, 320, 324, 328, 332, 336, 356 };

	/// <summary>
	/// Keeps a copy of the options; p1 gets 0.
	/// </summary>
	internal static void dtssSetOptions(dtsOptions* p0, short* p1)
	{
		lock (engineOptionsLock)
		{
			if (engineOptions == IntPtr.Zero)
			{
				engineOptions = Marshal.AllocHGlobal(sizeof(dtsOptions));
				*(int*)engineOptions = 0;
			}
			CopyOptions((dtsOptions*)engineOptions, p0);
		}
		if (p1 != null)
		{
			*p1 = 0;
		}
	}

	/// <summary>
	/// Copies the options kept by dtssSetOptions into p0; with none kept, p0 stays as it is. p1
	/// gets 0.
	/// </summary>
	internal static void dtssGetOptions(dtsOptions* p0, short* p1)
	{
		lock (engineOptionsLock)
		{
			if (engineOptions != IntPtr.Zero)
			{
				CopyOptions(p0, (dtsOptions*)engineOptions);
			}
		}
		if (p1 != null)
		{
			*p1 = 0;
		}
	}

	/// <summary>
	/// Keeps a copy of the record and of its strings; p1 gets 0.
	/// </summary>
	internal static void dtssSetOptions2(dtsOptions2* p0, short* p1)
	{
		lock (engineOptionsLock)
		{
			if (engineOptions2 == IntPtr.Zero)
			{
				engineOptions2 = Marshal.AllocHGlobal(sizeof(dtsOptions2));
				*(int*)engineOptions2 = 0;
			}
			CopyOptionsV2((dtsOptions2*)engineOptions2, p0);
			engineOptions2Strings.Clear();
			foreach (int offset in engineOptions2StringOffsets)
			{
				if (offset + 4 <= *(int*)engineOptions2)
				{
					engineOptions2Strings[offset] = EngineString(*(sbyte**)((byte*)p0 + offset));
					*(sbyte**)((byte*)engineOptions2 + offset) = null;
				}
			}
		}
		if (p1 != null)
		{
			*p1 = 0;
		}
	}

	/// <summary>
	/// Copies the record kept by dtssSetOptions2 into p0, its strings into p1 (p2 bytes) with
	/// p0's pointers aimed at them; a string that does not fit gets a null pointer. p3 (if not
	/// null) gets the bytes all strings need. With nothing kept, p0 stays as it is and p3 gets 0.
	/// </summary>
	internal static void dtssGetOptions2(dtsOptions2* p0, sbyte* p1, int p2, int* p3)
	{
		int needed = 0;
		lock (engineOptionsLock)
		{
			if (engineOptions2 != IntPtr.Zero)
			{
				CopyOptionsV2(p0, (dtsOptions2*)engineOptions2);
				int used = 0;
				foreach (KeyValuePair<int, string> s in engineOptions2Strings)
				{
					if (s.Key + 4 > *(int*)p0)
					{
						continue;
					}
					sbyte* target = null;
					if (s.Value != null)
					{
						int size = Encoding.UTF8.GetByteCount(s.Value) + 1;
						if (p1 != null && used + size <= p2)
						{
							target = p1 + used;
							EngineCopyString(s.Value, target, size);
							used += size;
						}
						needed += size;
					}
					*(sbyte**)((byte*)p0 + s.Key) = target;
				}
			}
		}
		if (p3 != null)
		{
			*p3 = needed;
		}
	}

	private sealed class EngineJobOptions
	{
		internal IntPtr Options;
	}

	/// <summary>
	/// A job-options object holding a copy of p0.
	/// </summary>
	internal static void* dtsJO_Create(dtsOptions* p0)
	{
		EngineJobOptions jobOptions = new EngineJobOptions();
		jobOptions.Options = Marshal.AllocHGlobal(sizeof(dtsOptions));
		*(int*)jobOptions.Options = 0;
		CopyOptions((dtsOptions*)jobOptions.Options, p0);
		return (void*)EngineAddHandle(jobOptions);
	}

	internal static void dtsJO_GetOptions(void* p0, dtsOptions* p1)
	{
		EngineJobOptions jobOptions = EngineGetHandle<EngineJobOptions>((int)p0);
		if (jobOptions != null)
		{
			CopyOptions(p1, (dtsOptions*)jobOptions.Options);
		}
	}

	internal static void dtsJO_Free(void* p0)
	{
		EngineJobOptions jobOptions = EngineRemoveHandle<EngineJobOptions>((int)p0);
		if (jobOptions != null)
		{
			Marshal.FreeHGlobal(jobOptions.Options);
		}
	}

	/// <summary>
	/// The selection of one index in a search filter: the doc ids in Ids, or every doc id except
	/// those when AllBut is set.
	/// </summary>
	private sealed class EngineFilterIndex
	{
		internal string Path;
		internal bool AllBut;
		internal SortedSet<int> Ids = new SortedSet<int>();

		internal EngineFilterIndex Clone()
		{
			EngineFilterIndex copy = new EngineFilterIndex();
			copy.Path = Path;
			copy.AllBut = AllBut;
			copy.Ids = new SortedSet<int>(Ids);
			return copy;
		}

		internal void Select(int id, bool selected)
		{
			if (selected != AllBut)
			{
				Ids.Add(id);
			}
			else
			{
				Ids.Remove(id);
			}
		}
	}

	private sealed class EngineFilter
	{
		internal List<EngineFilterIndex> Indexes = new List<EngineFilterIndex>();

		internal EngineFilterIndex At(int i)
		{
			return i >= 0 && i < Indexes.Count ? Indexes[i] : null;
		}

		internal EngineFilterIndex Find(string path)
		{
			return Indexes.Find(x => string.Equals(x.Path, path, StringComparison.OrdinalIgnoreCase));
		}
	}

	private static EngineFilterIndex EngineFilterIndexAt(void* filter, int index)
	{
		EngineFilter f = EngineGetHandle<EngineFilter>((int)filter);
		return f != null ? f.At(index) : null;
	}

	internal static void* dtsSF_Alloc()
	{
		return (void*)EngineAddHandle(new EngineFilter());
	}

	internal static void dtsSF_Free(void* p0)
	{
		EngineRemoveHandle<EngineFilter>((int)p0);
	}

	internal static void* dtsSF_Copy(void* p0)
	{
		EngineFilter f = EngineGetHandle<EngineFilter>((int)p0);
		if (f == null)
		{
			return null;
		}
		EngineFilter copy = new EngineFilter();
		copy.Indexes = f.Indexes.ConvertAll(x => x.Clone());
		return (void*)EngineAddHandle(copy);
	}

	/// <summary>
	/// Adds an index with nothing selected; returns its number (the existing number when the
	/// filter has it already), or -1 for an unknown handle.
	/// </summary>
	internal static int dtsSF_AddIndex(void* p0, sbyte* p1)
	{
		EngineFilter f = EngineGetHandle<EngineFilter>((int)p0);
		string path = EngineString(p1);
		if (f == null || path == null)
		{
			return -1;
		}
		EngineFilterIndex existing = f.Find(path);
		if (existing != null)
		{
			return f.Indexes.IndexOf(existing);
		}
		EngineFilterIndex index = new EngineFilterIndex();
		index.Path = path;
		f.Indexes.Add(index);
		return f.Indexes.Count - 1;
	}

	internal static int dtsSF_GetIndexCount(void* p0)
	{
		EngineFilter f = EngineGetHandle<EngineFilter>((int)p0);
		return f != null ? f.Indexes.Count : -1;
	}

	internal static void* dtsSF_GetIndexPath(void* p0, int p1)
	{
		EngineFilterIndex index = EngineFilterIndexAt(p0, p1);
		return index != null ? (void*)EngineNewString(index.Path) : null;
	}

	/// <summary>
	/// The selected doc ids of index p1 as an int array. Null when the selection is "all but
	/// some": without the index, the stand-in cannot list all its doc ids.
	/// </summary>
	internal static void* dtsSF_GetItems(void* p0, int p1)
	{
		EngineFilterIndex index = EngineFilterIndexAt(p0, p1);
		if (index == null || index.AllBut)
		{
			return null;
		}
		int[] ids = new int[index.Ids.Count];
		index.Ids.CopyTo(ids);
		return (void*)EngineNewIntArray(ids);
	}

	internal static void dtsSF_SelectAll(void* p0, int p1)
	{
		EngineFilterIndex index = EngineFilterIndexAt(p0, p1);
		if (index != null)
		{
			index.AllBut = true;
			index.Ids.Clear();
		}
	}

	internal static void dtsSF_SelectNone(void* p0, int p1)
	{
		EngineFilterIndex index = EngineFilterIndexAt(p0, p1);
		if (index != null)
		{
			index.AllBut = false;
			index.Ids.Clear();
		}
	}

	/// <summary>
	/// Selects (p4 nonzero) or deselects doc ids p2 to p3 of index p1.
	/// </summary>
	internal static void dtsSF_SelectItems(void* p0, int p1, uint p2, uint p3, int p4)
	{
		EngineFilterIndex index = EngineFilterIndexAt(p0, p1);
		for (long id = p2; index != null && id <= p3; id++)
		{
			index.Select((int)id, p4 != 0);
		}
	}

	/// <summary>
	/// Selects (p4 nonzero) or deselects the p3 doc ids listed at p2 in index p1.
	/// </summary>
	internal static void dtsSF_SetSelections(void* p0, int p1, uint* p2, uint p3, int p4)
	{
		EngineFilterIndex index = EngineFilterIndexAt(p0, p1);
		for (uint i = 0; index != null && p2 != null && i < p3; i++)
		{
			index.Select((int)p2[i], p4 != 0);
		}
	}

	/// <summary>
	/// Selecting by search needs an index search, which the stand-in cannot do: the search job's
	/// error info says so and the selection stays as it was.
	/// </summary>
	internal static void dtsSF_SelectItemsBySearch(void* p0, int p1, dtsSearchJob* p2, int p3)
	{
		EngineError(p2 != null ? p2->errorInfo : null, "Searching an index is not available in the search engine stand-in", null);
	}

	/// <summary>
	/// Combines the selections of p0 and p1 index by index (same path); an index a filter lacks
	/// selects nothing there. op: 0 or, 1 and, 2 and-not.
	/// </summary>
	private static void EngineCombineFilters(void* p0, void* p1, int op)
	{
		EngineFilter a = EngineGetHandle<EngineFilter>((int)p0);
		EngineFilter b = EngineGetHandle<EngineFilter>((int)p1);
		if (a == null || b == null)
		{
			return;
		}
		foreach (EngineFilterIndex y in b.Indexes)
		{
			EngineFilterIndex x = a.Find(y.Path);
			if (x == null)
			{
				if (op == 0)
				{
					a.Indexes.Add(y.Clone());
				}
				continue;
			}
			// A selection is Ids, or its complement when AllBut; the three operations follow from
			// set algebra on that form. For and-not, y's complement is used with "and".
			bool yAllBut = op == 2 ? !y.AllBut : y.AllBut;
			SortedSet<int> ids = new SortedSet<int>(x.Ids);
			bool allBut;
			if (op == 0)
			{
				allBut = x.AllBut || yAllBut;
				if (!x.AllBut && !yAllBut)
				{
					ids.UnionWith(y.Ids);
				}
				else if (x.AllBut && yAllBut)
				{
					ids.IntersectWith(y.Ids);
				}
				else if (x.AllBut)
				{
					ids.ExceptWith(y.Ids);
				}
				else
				{
					ids = new SortedSet<int>(y.Ids);
					ids.ExceptWith(x.Ids);
				}
			}
			else
			{
				allBut = x.AllBut && yAllBut;
				if (!x.AllBut && !yAllBut)
				{
					ids.IntersectWith(y.Ids);
				}
				else if (x.AllBut && yAllBut)
				{
					ids.UnionWith(y.Ids);
				}
				else if (x.AllBut)
				{
					ids = new SortedSet<int>(y.Ids);
					ids.ExceptWith(x.Ids);
				}
				else
				{
					ids.ExceptWith(y.Ids);
				}
			}
			x.AllBut = allBut;
			x.Ids = ids;
		}
		if (op == 1)
		{
			foreach (EngineFilterIndex x in a.Indexes)
			{
				if (b.Find(x.Path) == null)
				{
					x.AllBut = false;
					x.Ids.Clear();
				}
			}
		}
	}

	internal static void dtsSF_Or(void* p0, void* p1)
	{
		EngineCombineFilters(p0, p1, 0);
	}

	internal static void dtsSF_And(void* p0, void* p1)
	{
		EngineCombineFilters(p0, p1, 1);
	}

	internal static void dtsSF_AndNot(void* p0, void* p1)
	{
		EngineCombineFilters(p0, p1, 2);
	}

	/// <summary>
	/// 1 when both filters hold the same indexes (in order) with the same selections, else 0.
	/// </summary>
	internal static int dtsSF_Equals(void* p0, void* p1)
	{
		EngineFilter a = EngineGetHandle<EngineFilter>((int)p0);
		EngineFilter b = EngineGetHandle<EngineFilter>((int)p1);
		if (a == null || b == null || a.Indexes.Count != b.Indexes.Count)
		{
			return 0;
		}
		for (int i = 0; i < a.Indexes.Count; i++)
		{
			EngineFilterIndex x = a.Indexes[i];
			EngineFilterIndex y = b.Indexes[i];
			if (!string.Equals(x.Path, y.Path, StringComparison.OrdinalIgnoreCase) || x.AllBut != y.AllBut || !x.Ids.SetEquals(y.Ids))
			{
				return 0;
			}
		}
		return 1;
	}

	/// <summary>
	/// Saves the filter to file p1, one index a line: path, a tab, "all but" or "only", a tab, the
	/// doc ids separated by commas. Returns 0, or -1 when the handle is unknown or the file cannot
	/// be written.
	/// </summary>
	internal static int dtsSF_Write(void* p0, sbyte* p1)
	{
		EngineFilter f = EngineGetHandle<EngineFilter>((int)p0);
		string file = EngineString(p1);
		if (f == null || string.IsNullOrWhiteSpace(file))
		{
			return -1;
		}
		StringBuilder sb = new StringBuilder();
		foreach (EngineFilterIndex x in f.Indexes)
		{
			sb.Append(x.Path).Append('\t').Append(x.AllBut ? "all but" : "only").Append('\t').Append(string.Join(",", x.Ids)).Append('\n');
		}
		try
		{
			File.WriteAllText(file, sb.ToString(), Encoding.UTF8);
			return 0;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			return -1;
		}
	}

	/// <summary>
	/// A new filter read from a file dtsSF_Write wrote; null when it cannot be read or is not in
	/// that form.
	/// </summary>
	internal static void* dtsSF_Read(sbyte* p0)
	{
		string file = EngineString(p0);
		string[] lines;
		try
		{
			lines = File.ReadAllLines(file, Encoding.UTF8);
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			return null;
		}
		EngineFilter f = new EngineFilter();
		foreach (string line in lines)
		{
			if (line.Length == 0)
			{
				continue;
			}
			string[] parts = line.Split('\t');
			if (parts.Length != 3 || (parts[1] != "all but" && parts[1] != "only"))
			{
				return null;
			}
			EngineFilterIndex x = new EngineFilterIndex();
			x.Path = parts[0];
			x.AllBut = parts[1] == "all but";
			if (parts[2].Length != 0)
			{
				int[] ids = EngineParseInts(parts[2]);
				if (ids == null)
				{
					return null;
				}
				x.Ids.UnionWith(ids);
			}
			f.Indexes.Add(x);
		}
		return (void*)EngineAddHandle(f);
	}

	/// <summary>
	/// A word list the stand-in keeps: it cannot open an index, so it lists no words.
	/// </summary>
	private sealed class EngineWordList
	{
		internal int Flags;
		internal void* Filter;
		internal int LastError;
		internal readonly List<string> Words = new List<string>();
	}

	internal static void* dtsWLB_Alloc()
	{
		return (void*)EngineAddHandle(new EngineWordList());
	}

	internal static void dtsWLB_Free(void* p0)
	{
		EngineRemoveHandle<EngineWordList>((int)p0);
	}

	/// <summary>
	/// The stand-in cannot open an index: returns -1, which dtsWLB_GetLastError then gives too.
	/// </summary>
	internal static int dtsWLB_OpenIndex(void* p0, sbyte* p1)
	{
		EngineWordList list = EngineGetHandle<EngineWordList>((int)p0);
		EngineLog("Word lists are not available in the search engine stand-in: " + EngineString(p1));
		if (list != null)
		{
			list.LastError = -1;
		}
		return -1;
	}

	internal static void dtsWLB_CloseIndex(void* p0)
	{
		EngineWordList list = EngineGetHandle<EngineWordList>((int)p0);
		if (list != null)
		{
			list.Words.Clear();
		}
	}

	internal static int dtsWLB_GetLastError(void* p0)
	{
		EngineWordList list = EngineGetHandle<EngineWordList>((int)p0);
		return list != null ? list.LastError : -1;
	}

	internal static void dtsWLB_SetFlags(void* p0, int p1)
	{
		EngineWordList list = EngineGetHandle<EngineWordList>((int)p0);
		if (list != null)
		{
			list.Flags = p1;
		}
	}

	internal static void dtsWLB_SetSearchFilter(void* p0, void* p1)
	{
		EngineWordList list = EngineGetHandle<EngineWordList>((int)p0);
		if (list != null)
		{
			list.Filter = p1;
		}
	}

	/// <summary>
	/// With no index open, the list becomes empty.
	/// </summary>
	internal static void dtsWLB_ListWords(void* p0, sbyte* p1, int p2)
	{
		dtsWLB_CloseIndex(p0);
	}

	/// <summary>
	/// With no index open, the list becomes empty.
	/// </summary>
	internal static void dtsWLB_ListMatchingWords(void* p0, sbyte* p1, int p2, int p3, int p4)
	{
		dtsWLB_CloseIndex(p0);
	}

	/// <summary>
	/// With no index open, the list becomes empty.
	/// </summary>
	internal static void dtsWLB_ListFields(void* p0, int p1)
	{
		dtsWLB_CloseIndex(p0);
	}

	/// <summary>
	/// With no index open, the list becomes empty.
	/// </summary>
	internal static void dtsWLB_ListFieldValues(void* p0, sbyte* p1, sbyte* p2, int p3)
	{
		dtsWLB_CloseIndex(p0);
	}

	internal static int dtsWLB_GetCount(void* p0)
	{
		EngineWordList list = EngineGetHandle<EngineWordList>((int)p0);
		return list != null ? list.Words.Count : 0;
	}

	/// <summary>
	/// Word p1 into p2 (p3 bytes); its counts into p4 and p5. A word the list does not hold gives
	/// an empty word and counts of 0.
	/// </summary>
	internal static void dtsWLB_GetWord2(void* p0, int p1, sbyte* p2, int p3, int* p4, int* p5)
	{
		EngineWordList list = EngineGetHandle<EngineWordList>((int)p0);
		string word = list != null && p1 >= 0 && p1 < list.Words.Count ? list.Words[p1] : "";
		EngineCopyString(word, p2, p3);
		if (p4 != null)
		{
			*p4 = 0;
		}
		if (p5 != null)
		{
			*p5 = 0;
		}
	}

	/// <summary>
	/// The field of word p1 into p2 (p3 bytes): empty, as the list holds no words.
	/// </summary>
	internal static void dtsWLB_GetField(void* p0, int p1, sbyte* p2, int p3)
	{
		EngineCopyString("", p2, p3);
	}

	/// <summary>
	/// Sorts the words in ordinal order; false for an unknown handle.
	/// </summary>
	internal static bool dtsWLB_Sort(void* p0, int p1)
	{
		EngineWordList list = EngineGetHandle<EngineWordList>((int)p0);
		if (list == null)
		{
			return false;
		}
		list.Words.Sort(string.CompareOrdinal);
		return true;
	}

	/// <summary>
	/// Writes the message for a job that needs an index to the job's error info and gives -1.
	/// </summary>
	private static short EngineCannotDo(dtsErrorInfo* info, string what)
	{
		EngineError(info, what + " is not available in the search engine stand-in (it has no index)", null);
		return -1;
	}

	internal static void dtssDoIndexJob(dtsIndexJob* p0, short* p1)
	{
		short result = EngineCannotDo(p0->errorInfo, "Indexing");
		if (p1 != null)
		{
			*p1 = result;
		}
	}

	internal static void dtssDoSearchJob(dtsSearchJob* p0, short* p1)
	{
		short result = EngineCannotDo(p0->errorInfo, "Searching");
		if (p1 != null)
		{
			*p1 = result;
		}
	}

	internal static void dtssMergeIndexes(dtsIndexMergeJob* p0)
	{
		p0->result = EngineCannotDo(p0->errorInfo, "Merging indexes");
	}

	internal static void dtssVerifyIndex(dtsIndexVerifyJob* p0)
	{
		p0->result = EngineCannotDo(p0->errorInfo, "Verifying an index");
	}

	internal static void dtssListIndex(dtsListIndexJob* p0, short* p1)
	{
		short result = EngineCannotDo(p0->errorInfo, "Listing an index");
		if (p1 != null)
		{
			*p1 = result;
		}
	}

	internal static void dtssConvertPath2(dtsConvertPathRequest* p0)
	{
		EngineCannotDo(p0->errorInfo, "Converting paths through an index");
	}

	internal static void dtssMapHitsInFile(dtsMapHitsJob* p0, dtsSearchResultsItem* p1, short* p2)
	{
		short result = EngineCannotDo(p0->errorInfo, "Mapping hits through an index");
		if (p2 != null)
		{
			*p2 = result;
		}
	}

	/// <summary>
	/// There is no error info to fill: p2 gets -1 and the log (if set) says why.
	/// </summary>
	internal static void dtssGetIndexInfo(sbyte* p0, dtsIndexInfo* p1, short* p2)
	{
		EngineLog("Index information is not available in the search engine stand-in (it has no index): " + EngineString(p0));
		if (p2 != null)
		{
			*p2 = -1;
		}
	}

	/// <summary>
	/// The stand-in needs no configuration, so there is nothing to find wrong: true.
	/// </summary>
	internal static bool dtssCheckConfiguration(int p0, dtsErrorInfo* p1)
	{
		return true;
	}
}
