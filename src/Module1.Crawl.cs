using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

// The crawl (CWebDataSource and CSpider, Module1.CrawlerObjects): WebSourceRestartCrawl starts it
// on its own thread, which crawls every site of the source (+5952) in turn through the spider's
// reader. A site's queue is a CCrawlList (its CStringHashTable +120 holds each URL once, in the
// order found, with its depth as the value; +480 is the cursor of the URL being fetched). Each page
// fetched goes into the page folder and the cache's url table (WebCacheAddUrl), which the
// next-document step reads.
internal partial class Module1
{
	/// <summary>href and src attributes of a tag, quoted or not.</summary>
	private static readonly Regex LinkAttribute = new Regex("(?:^|\\s)(?:href|src)\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)'|([^\\s\"'>]+))", RegexOptions.IgnoreCase);

	/// <summary>
	/// Starts the crawl thread of the source, which clears the crawling flag when it ends.
	/// </summary>
	private unsafe static void StartCrawlThread(HttpReader.CWebDataSource* self)
	{
		IntPtr block = (IntPtr)self;
		Thread thread = new Thread(() => RunCrawlThread(block));
		thread.IsBackground = true;
		*(int*)((byte*)self + 5616) = (int)AddHandle(thread);
		thread.Start();
	}

	private unsafe static void RunCrawlThread(IntPtr block)
	{
		byte* s = (byte*)block;
		HttpReader.CSpider* spider = (HttpReader.CSpider*)(s + 2528);
		CAbortChecker* checker = *(CAbortChecker**)((byte*)spider + 2988);
		CrawlSpecArray* sites = (CrawlSpecArray*)(s + 5952);
		try
		{
			for (int i = 0; i < SiteListCount(sites) && AbortCheckerIsAborted(checker) == 0; i++)
			{
				CrawlSite((HttpReader.CWebDataSource*)s, SiteListAt(sites, i));
			}
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			// A page folder or link trace file that cannot be written ends the crawl.
			Trace.WriteLine("evveVan crawl ended: " + e.Message);
		}
		finally
		{
			EnterCriticalSection((_RTL_CRITICAL_SECTION*)(s + 5592));
			*(s + 6720) = 0;
			LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(s + 5592));
		}
	}

	/// <summary>
	/// Crawls one site: its filters go to the spider's filter and its connect spec to the reader;
	/// its form authentication is sent first; then, from its URL, pages are fetched and their
	/// links followed down to its depth (+260), within its item count (+264), page size (+272),
	/// site time (+280, seconds) and the wait between pages (+288), keeping out of each host's
	/// robots.txt Disallow paths unless +292 is set.
	/// </summary>
	private unsafe static void CrawlSite(HttpReader.CWebDataSource* self, HttpReader.CHttpCrawlSpec* spec)
	{
		byte* sp = (byte*)spec;
		HttpReader.CSpider* spider = (HttpReader.CSpider*)((byte*)self + 2528);
		HttpReader.CWebFilter* filter = (HttpReader.CWebFilter*)((byte*)spider + 1592);
		CAbortChecker* checker = *(CAbortChecker**)((byte*)spider + 2988);
		CHttpReaderWH* reader = (CHttpReaderWH*)SpiderGetReader(spider);
		Uri start;
		if (reader == null || !Uri.TryCreate(HttpText((DString*)sp), UriKind.Absolute, out start))
		{
			return;
		}
		WebFilterSetIncludes(filter, (DStringSet*)(sp + 296));
		WebFilterSetExcludes(filter, (DStringSet*)(sp + 396));
		WebFilterSetServers(filter, (DStringSet*)(sp + 496));
		SpiderSetConnectSpec(spider, (HttpReader.CHttpConnectSpec*)spec);
		HttpReaderNewSession(reader);
		HttpReaderSetSizeLimit((HttpReader.CHttpReader*)reader, *(long*)(sp + 272));
		SendFormAuthentication(reader, sp + 596);
		Dictionary<string, List<string>> robots = (*(int*)(sp + 292) != 0) ? null : new Dictionary<string, List<string>>();
		byte* list = (byte*)@new(484u);
		for (int i = 0; i < 484; i++)
		{
			list[i] = 0;
		}
		CStringHashTable* queue = (CStringHashTable*)(list + 120);
		StringHashTableInitDefault(queue);
		*(int*)(list + 480) = -1;
		StringHashTableSet(queue, ((DString*)sp)->fStr, 0);
		ulong began = GetTickCount64();
		int items = 0;
		while (*(int*)(list + 480) + 1 < StringHashTableCount(queue) && AbortCheckerIsAborted(checker) == 0)
		{
			if ((*(long*)(sp + 280) > 0L && (long)(GetTickCount64() - began) > *(long*)(sp + 280) * 1000L)
				|| (*(int*)(sp + 264) > 0 && items >= *(int*)(sp + 264)))
			{
				break;
			}
			int index = ++*(int*)(list + 480);
			sbyte* url = StringHashTableKeyAt(queue, index);
			int depth = StringHashTableValueAt(queue, index);
			if (index > 0 && *(int*)(sp + 288) > 0)
			{
				Sleep((uint)*(int*)(sp + 288));
			}
			byte* data;
			int size;
			int code = HttpReaderFetch(reader, url, null, &data, &size);
			string page = new string(url);
			// A page whose fetch an abort cut short is not recorded.
			bool aborted = AbortCheckerIsAborted(checker) != 0;
			if (!aborted && IsRedirectStatus(code))
			{
				CrawlAddLink(self, spec, queue, start, page, HttpText((DString*)((byte*)reader + 120)), depth, robots);
			}
			else if (!aborted && (code < 200 || code > 299 || *(long*)(sp + 272) <= 0L || size <= *(long*)(sp + 272)))
			{
				if (code < 0)
				{
					// The reader's error (ReportReaderError into the status's +100).
					code = (*(int*)((byte*)reader + 328 + 100) > 0) ? *(int*)((byte*)reader + 328 + 100) : 12030;
				}
				CrawlRecordPage(self, url, (code >= 200 && code <= 299) ? 0 : code, data, size, HttpText((DString*)((byte*)reader + 156)));
				items++;
				string type = HttpText((DString*)((byte*)reader + 84));
				if (code >= 200 && code <= 299 && depth < *(int*)(sp + 260) && (type.Length == 0 || type.IndexOf("html", StringComparison.OrdinalIgnoreCase) >= 0))
				{
					CrawlLinks(self, spec, queue, start, page, data, size, depth + 1, robots);
				}
			}
			if (data != null)
			{
				delete(data);
			}
		}
		DestroyStringHashTable(queue);
		delete(list, 484u);
	}

	/// <summary>
	/// Writes the page into the page folder as the next page of the cache (its Last-Modified as
	/// the file's time when the server sent one), then records it in the cache's url table and
	/// counts it (SpiderCountUrl), under the source's guard.
	/// </summary>
	private unsafe static void CrawlRecordPage(HttpReader.CWebDataSource* self, sbyte* url, int errorCode, byte* data, int size, string lastModified)
	{
		byte* s = (byte*)self;
		CStringHashTable* urls = (CStringHashTable*)(s + 504 + 384);
		if (StringHashTableFind(urls, url) != null)
		{
			return;
		}
		if (errorCode == 0)
		{
			string path = CachePagePath(self, StringHashTableCount(urls));
			byte[] bytes = new byte[size];
			Marshal.Copy((IntPtr)data, bytes, 0, size);
			File.WriteAllBytes(path, bytes);
			DateTime modified;
			if (DateTime.TryParse(lastModified, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out modified))
			{
				File.SetLastWriteTimeUtc(path, modified);
			}
		}
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)(s + 5592));
		WebCacheAddUrl((HttpReader.CWebCache*)(s + 504), url, errorCode);
		SpiderCountUrl((HttpReader.CSpider*)(s + 2528), url);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(s + 5592));
	}

	/// <summary>
	/// Queues the href and src links of the page's tags (through the CHtmlTagIterator) at depth.
	/// </summary>
	private unsafe static void CrawlLinks(HttpReader.CWebDataSource* self, HttpReader.CHttpCrawlSpec* spec, CStringHashTable* queue, Uri start, string page, byte* data, int size, int depth, Dictionary<string, List<string>> robots)
	{
		CHtmlTagIterator* tags = stackalloc CHtmlTagIterator[1];
		CTextSegment3* tag = stackalloc CTextSegment3[1];
		HtmlTagIteratorInit(tags);
		HtmlTagIteratorSetText(tags, (sbyte*)data, size);
		while (!HtmlTagIteratorAtEnd(tags) && HtmlTagIteratorNext(tags))
		{
			if (HtmlTagIteratorGetTag(tags, tag))
			{
				foreach (Match link in LinkAttribute.Matches(new string(TextSegmentStart(tag), 0, TextSegmentLength(tag))))
				{
					string target = link.Groups[1].Success ? link.Groups[1].Value : link.Groups[2].Success ? link.Groups[2].Value : link.Groups[3].Value;
					CrawlAddLink(self, spec, queue, start, page, target, depth, robots);
				}
			}
		}
	}

	/// <summary>
	/// Queues link (relative ones resolved against page) unless it is queued already, is not
	/// http(s), is refused by the spider's filters (SpiderAllowsUrl), lies on another server than
	/// the site's when the site has no ServerFilters, or its host's robots.txt disallows it; a link
	/// queued is written to the link trace file (the CLinkTraceOutput's name, +5524 +36) when one
	/// is set.
	/// </summary>
	private unsafe static void CrawlAddLink(HttpReader.CWebDataSource* self, HttpReader.CHttpCrawlSpec* spec, CStringHashTable* queue, Uri start, string page, string link, int depth, Dictionary<string, List<string>> robots)
	{
		Uri target;
		if (!Uri.TryCreate(new Uri(page), System.Net.WebUtility.HtmlDecode(link.Trim()), out target) || (target.Scheme != "http" && target.Scheme != "https"))
		{
			return;
		}
		string url = target.GetLeftPart(UriPartial.Query);
		if (StringSetItemCount((DStringSet*)((byte*)spec + 496)) == 0 && target.Authority != start.Authority)
		{
			return;
		}
		IntPtr text = Marshal.StringToHGlobalAnsi(url);
		DString why = default;
		if (StringHashTableFind(queue, (sbyte*)text) == null && SpiderAllowsUrl((HttpReader.CSpider*)((byte*)self + 2528), (sbyte*)text, &why)
			&& !RobotsTxtDisallows(self, spec, robots, target))
		{
			StringHashTableSet(queue, (sbyte*)text, depth);
			DWString* trace = (DWString*)((byte*)self + 5524 + 36);
			if (trace->fStr != null && trace->fLen > 0)
			{
				File.AppendAllText(new string(trace->fStr), page + "\t" + url + Environment.NewLine);
			}
		}
		DStringDestroy(&why);
		Marshal.FreeHGlobal(text);
	}

	/// <summary>
	/// Sends the site's form authentication (a copy of the spec's CHttpFormAuthInfo: HaveData +0,
	/// post +4, URL +8, data +44 as name=value items) to its URL, when it has data.
	/// </summary>
	private unsafe static void SendFormAuthentication(CHttpReaderWH* reader, byte* specForm)
	{
		byte* form = stackalloc byte[144];
		for (int i = 0; i < 144; i++)
		{
			form[i] = 0;
		}
		HttpFormAuthInfoCopy((CHttpFormAuthInfo*)form, (CHttpFormAuthInfo*)specForm);
		DStringSet* items = (DStringSet*)(form + 44);
		if (*(int*)form != 0 && !strIsBlank(((DString*)(form + 8))->fStr))
		{
			string data = "";
			for (int i = 0; i < StringSetItemCount(items); i++)
			{
				data += ((i > 0) ? "&" : "") + new string(StringSetItem(items, i));
			}
			string url = HttpText((DString*)(form + 8));
			bool post = *(int*)(form + 4) != 0;
			IntPtr target = Marshal.StringToHGlobalAnsi(post ? url : url + (url.Contains("?") ? "&" : "?") + data);
			IntPtr body = Marshal.StringToHGlobalAnsi(data);
			byte* answer;
			int size;
			HttpReaderFetch(reader, (sbyte*)target, post ? (sbyte*)body : null, &answer, &size);
			if (answer != null)
			{
				delete(answer);
			}
			Marshal.FreeHGlobal(target);
			Marshal.FreeHGlobal(body);
		}
		DestroyStringSet(items);
		DStringDestroy((DString*)(form + 8));
	}

	/// <summary>
	/// Whether the robots.txt of target's host disallows it: never when robots is null (the site
	/// ignores robots.txt); a host's robots.txt is read the first time the crawl reaches the
	/// host, and kept in robots under the host.
	/// </summary>
	private unsafe static bool RobotsTxtDisallows(HttpReader.CWebDataSource* self, HttpReader.CHttpCrawlSpec* spec, Dictionary<string, List<string>> robots, Uri target)
	{
		if (robots == null)
		{
			return false;
		}
		string host = target.GetLeftPart(UriPartial.Authority);
		List<string> disallowed;
		if (!robots.TryGetValue(host, out disallowed))
		{
			disallowed = ReadRobotsTxt((CHttpReaderWH*)SpiderGetReader((HttpReader.CSpider*)((byte*)self + 2528)), host, HttpText((DString*)((byte*)spec + 224)));
			robots.Add(host, disallowed);
		}
		return disallowed.Exists(path => target.PathAndQuery.StartsWith(path, StringComparison.Ordinal));
	}

	/// <summary>
	/// The Disallow paths of the host's robots.txt that apply to agent: those of the groups
	/// naming it when there are any, otherwise those of the "*" groups.
	/// </summary>
	private unsafe static List<string> ReadRobotsTxt(CHttpReaderWH* reader, string host, string agent)
	{
		List<string> mine = new List<string>(), others = new List<string>();
		IntPtr url = Marshal.StringToHGlobalAnsi(host + "/robots.txt");
		byte* data;
		int size;
		int code = HttpReaderFetch(reader, (sbyte*)url, null, &data, &size);
		Marshal.FreeHGlobal(url);
		if (data == null)
		{
			return others;
		}
		string text = (code >= 200 && code <= 299) ? new string((sbyte*)data, 0, size) : "";
		delete(data);
		bool named = false, forMe = false, forAll = false, inRules = false;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Split('#')[0].Trim();
			int colon = line.IndexOf(':');
			if (colon < 0)
			{
				continue;
			}
			string field = line.Substring(0, colon).Trim().ToLowerInvariant(), value = line.Substring(colon + 1).Trim();
			if (field == "user-agent")
			{
				if (inRules)
				{
					forMe = forAll = inRules = false;
				}
				forAll |= value == "*";
				forMe |= value != "*" && value.Length > 0 && agent.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
				named |= forMe;
			}
			else
			{
				inRules = true;
				if (field == "disallow" && value.Length > 0)
				{
					(forMe ? mine : forAll ? others : new List<string>()).Add(value);
				}
			}
		}
		return named ? mine : others;
	}
}
