using System;
using System.IO;
using System.Threading;

// The web data source's lifetime and its documents (CWebDataSource, Module1.CrawlerObjects).
// Besides the places the accessors show, the source keeps its CLinkTraceOutput at +5524, the
// critical section that guards the cache's url table and the cursors at +5592, the crawl thread's
// handle at +5616 and, at +5624, whether the page folder (the spider's CSFilename +660) is a
// temporary one. Page i of the cache's url table is the file "i.dat" in that folder.
internal partial class Module1
{
	/// <summary>
	/// Builds a CWebDataSource for the sites of the list: its cache table, spider (with its
	/// CSFilename, abort checker and HTTP reader), page folder (cacheFolder, or a temporary one
	/// when blank) and link trace file.
	/// </summary>
	internal unsafe static HttpReader.CWebDataSource* CreateWebDataSource(CrawlList* sites, string cacheFolder, string linkTraceFilename)
	{
		byte* s = (byte*)@new(6744u);
		for (int i = 0; i < 6744; i++)
		{
			s[i] = 0;
		}
		HttpReader.CWebDataSource* self = (HttpReader.CWebDataSource*)s;
		*(int*)(s + 4) = 33686018;
		*(int*)(s + 228) = 50529027;
		StringHashTableInitDefault((CStringHashTable*)(s + 504 + 384));
		HttpReader.CSpider* spider = (HttpReader.CSpider*)(s + 2528);
		SFilenameInit((CSFilename*)((byte*)spider + 660));
		CAbortChecker* checker = (CAbortChecker*)@new(36u);
		for (int i = 0; i < 36; i++)
		{
			((byte*)checker)[i] = 0;
		}
		WebSourceSetReader(self, CreateHttpReader());
		SpiderSetAbortChecker(spider, checker);
		InitializeCriticalSection((_RTL_CRITICAL_SECTION*)(s + 5592));
		if (string.IsNullOrWhiteSpace(cacheFolder))
		{
			cacheFolder = Path.Combine(Path.GetTempPath(), "evveVanCrawl" + Guid.NewGuid().ToString("N"));
			*(s + 5624) = 1;
		}
		Directory.CreateDirectory(cacheFolder);
		fixed (char* folder = cacheFolder, trace = linkTraceFilename ?? "")
		{
			SpiderSetCacheFolder(spider, folder);
			LinkTraceSetFilename((HttpReader.CLinkTraceOutput*)(s + 5524), trace);
		}
		for (int i = 0; i < SiteListCount((CrawlSpecArray*)sites); i++)
		{
			WebSourceAddSite(self, SiteListAt((CrawlSpecArray*)sites, i));
		}
		return self;
	}

	/// <summary>
	/// Aborts the crawl, waits for its thread to end, and frees the source and all it holds.
	/// </summary>
	internal unsafe static void DestroyWebDataSource(HttpReader.CWebDataSource* self)
	{
		byte* s = (byte*)self;
		HttpReader.CSpider* spider = (HttpReader.CSpider*)(s + 2528);
		CAbortChecker* checker = *(CAbortChecker**)((byte*)spider + 2988);
		AbortCheckerSetAborted(checker);
		JoinCrawlThread(self);
		WebSourceSetReader(self, null);
		delete(checker, 36u);
		WebCacheDestroy((HttpReader.CWebCache*)(s + 504), 0u);
		string folder = CachePagePath(self, -1);
		if (*(s + 5624) != 0 && Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
		SFilenameDestroy((CSFilename*)((byte*)spider + 660));
		for (int i = 0; i < 3; i++)
		{
			DestroyStringSet((DStringSet*)((byte*)spider + 1592 + 784 + i * 100));
			DestroyStringSet((DStringSet*)((byte*)spider + 1592 + 1088 + i * 100));
		}
		WStringFree((DWString*)(s + 5524 + 36));
		CrawlList.Destroy((CrawlList*)(s + 5952), 0u);
		DStringDestroy((DString*)(s + 8 + 76));
		DStringDestroy((DString*)(s + 8 + 124));
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)(s + 5592));
		delete(s, 6744u);
	}

	/// <summary>
	/// Waits for the crawl thread (handle +5616) to end and closes its handle.
	/// </summary>
	internal unsafe static void JoinCrawlThread(HttpReader.CWebDataSource* self)
	{
		void* handle = *(void**)((byte*)self + 5616);
		if (handle != null)
		{
			HandleTarget<Thread>(handle)?.Join();
			CloseHandle(handle);
			*(int*)((byte*)self + 5616) = 0;
		}
	}

	/// <summary>
	/// The file of page index in the page folder (the folder itself for a negative index).
	/// </summary>
	internal unsafe static string CachePagePath(HttpReader.CWebDataSource* self, int index)
	{
		string folder = new string(AtlStringChars((ATL.WideCStringBase*)((byte*)self + 2528 + 660)));
		return (index < 0) ? folder : Path.Combine(folder, index + ".dat");
	}

	/// <summary>
	/// The next-document step: waits while the crawl runs for a page past the cursor (+6732; +6736
	/// counts the failed ones handed out), then makes it the current document (+8): its URL as the
	/// name, size and dates from its page file. Returns the page's index and its error code (0, an
	/// HTTP status or a reader error) in *errorCode; -1 once the crawl has ended and every page was
	/// handed out.
	/// </summary>
	internal unsafe static int WebSourceNextDoc(HttpReader.CWebDataSource* self, int* errorCode)
	{
		byte* s = (byte*)self;
		_RTL_CRITICAL_SECTION* guard = (_RTL_CRITICAL_SECTION*)(s + 5592);
		while (true)
		{
			EnterCriticalSection(guard);
			if (WebSourceHasNextDoc(self) != 0)
			{
				CStringHashTable* urls = (CStringHashTable*)(s + 504 + 384);
				int index = ++*(int*)(s + 6732);
				*errorCode = StringHashTableValueAt(urls, index);
				if (*errorCode != 0)
				{
					++*(int*)(s + 6736);
				}
				WebSourceOpenDoc(self, index, StringHashTableKeyAt(urls, index), *errorCode);
				LeaveCriticalSection(guard);
				return index;
			}
			bool crawling = WebSourceIsCrawling(self);
			LeaveCriticalSection(guard);
			if (!crawling)
			{
				return -1;
			}
			Sleep(10u);
		}
	}

	/// <summary>
	/// Fills the current document (+8) for page index: through a CSpiderFile on its page file
	/// when it was downloaded (the file's time as both dates), from the URL alone when not.
	/// </summary>
	private unsafe static void WebSourceOpenDoc(HttpReader.CWebDataSource* self, int index, sbyte* url, int errorCode)
	{
		DDataSourceFileInfo* info = (DDataSourceFileInfo*)((byte*)self + 8);
		string path = CachePagePath(self, index);
		if (errorCode != 0 || !File.Exists(path))
		{
			StringPropertySetText((DStringProperty*)((byte*)info + 76), url);
			StringPropertyRefresh((DStringProperty*)((byte*)info + 76));
			*(long*)((byte*)info + 8) = 0L;
			for (int i = 24; i < 38; i++)
			{
				((byte*)info)[i] = 0;
			}
			return;
		}
		byte* file = (byte*)@new(2256u);
		for (int i = 0; i < 2256; i++)
		{
			file[i] = 0;
		}
		byte* stream = stackalloc byte[142];
		for (int i = 0; i < 142; i++)
		{
			stream[i] = 0;
		}
		SpiderFileSetUrl((CSpiderFile*)file, url);
		IntPtr name = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(path);
		if (SpiderFileOpen((CSpiderFile*)file, (sbyte*)name) == 0)
		{
			FileInfo page = new FileInfo(path);
			SetFileDate((dtsFileDate*)(file + 1140), page.LastWriteTime);
			SetFileDate((dtsFileDate*)(file + 1147), page.LastWriteTime);
			*(long*)(file + 112 + 1606) = page.Length;
			SpiderFileExportStream((CSpiderFile*)file, (dtsInputStream*)stream);
			SourceFileInfoFromStream(info, (dtsInputStream*)stream);
		}
		System.Runtime.InteropServices.Marshal.FreeHGlobal(name);
		DFileClose((DFile*)(file + 2000));
		DStringDestroy((DString*)(file + 2000 + 120));
		DStringDestroy((DString*)(file + 2184));
		DStringDestroy((DString*)(file + 2220));
		delete(file, 2256u);
	}

	/// <summary>
	/// The date's year (+0), month, day, hour, minute and second (+2 to +6) from time.
	/// </summary>
	internal unsafe static void SetFileDate(dtsFileDate* date, DateTime time)
	{
		byte* d = (byte*)date;
		*(ushort*)d = (ushort)time.Year;
		d[2] = (byte)time.Month;
		d[3] = (byte)time.Day;
		d[4] = (byte)time.Hour;
		d[5] = (byte)time.Minute;
		d[6] = (byte)time.Second;
	}
}
