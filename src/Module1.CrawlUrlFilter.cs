using System.Runtime.InteropServices;

// The crawler's URL handling (Module1.CrawlerObjects): tag scanning, cracking a URL into its parts,
// the decision whether the spider may follow a URL, and the start of a crawl.
internal partial class Module1
{
	// Texts of the URL handling, in unmanaged memory for the whole process.
	private static readonly unsafe sbyte* UrlSchemeSeparator = (sbyte*)Marshal.StringToHGlobalAnsi("://");
	private static readonly unsafe sbyte* UrlSchemeHttp = (sbyte*)Marshal.StringToHGlobalAnsi("http");
	private static readonly unsafe sbyte* UrlSchemeHttps = (sbyte*)Marshal.StringToHGlobalAnsi("https");
	private static readonly unsafe sbyte* UrlPort80 = (sbyte*)Marshal.StringToHGlobalAnsi("80");
	private static readonly unsafe sbyte* UrlPort443 = (sbyte*)Marshal.StringToHGlobalAnsi("443");
	private static readonly unsafe sbyte* UrlRootObject = (sbyte*)Marshal.StringToHGlobalAnsi("/");
	private static readonly unsafe sbyte* UrlRejectedBlank = (sbyte*)Marshal.StringToHGlobalAnsi("No URL");
	private static readonly unsafe sbyte* UrlRejectedServer = (sbyte*)Marshal.StringToHGlobalAnsi("Server not in ServerFilters");
	private static readonly unsafe sbyte* UrlRejectedInclude = (sbyte*)Marshal.StringToHGlobalAnsi("Not matched by IncludeFilters");
	private static readonly unsafe sbyte* UrlRejectedExclude = (sbyte*)Marshal.StringToHGlobalAnsi("Matched by ExcludeFilters");

	/// <summary>
	/// Moves the segment's position (+4) to the next ch at or after it; false, with the position
	/// unchanged, when ch does not occur before the end (+8).
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TextSegmentSeekChar(CTextSegment3* self, int ch)
	{
		sbyte* end = (sbyte*)*(int*)((byte*)self + 8);
		for (sbyte* p = (sbyte*)*(int*)((byte*)self + 4); p < end; p++)
		{
			if (*p == (sbyte)ch)
			{
				*(int*)((byte*)self + 4) = (int)p;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Splits the URL whose text address is url ("service://[user@]server[:port]/object") into its
	/// parts. The object keeps the query and drops the fragment ("/" when empty); a missing port is
	/// "80" for http and "443" for https, otherwise empty. 0 on success, -1 (parts empty) when the
	/// text has no "://".
	/// </summary>
	internal unsafe static int UrlSplit(int url, DString* service, DString* server, DString* @object, DString* port)
	{
		sbyte* text = (sbyte*)url;
		DStringAssignText(service, null);
		DStringAssignText(server, null);
		DStringAssignText(@object, null);
		DStringAssignText(port, null);
		sbyte* separator = (text != null) ? strstr(text, UrlSchemeSeparator) : null;
		if (separator == null || separator == text)
		{
			return -1;
		}
		DStringAssignChars(service, text, (int)(separator - text));
		sbyte* authority = separator + 3;
		sbyte* authorityEnd = authority;
		while (*authorityEnd != 0 && *authorityEnd != '/' && *authorityEnd != '?' && *authorityEnd != '#')
		{
			authorityEnd++;
		}
		sbyte* host = authority;
		for (sbyte* p = authority; p < authorityEnd; p++)
		{
			if (*p == '@')
			{
				host = p + 1;
			}
		}
		sbyte* hostEnd = host;
		if (*host == '[')
		{
			while (hostEnd < authorityEnd && *hostEnd != ']')
			{
				hostEnd++;
			}
			if (hostEnd < authorityEnd)
			{
				hostEnd++;
			}
		}
		else
		{
			while (hostEnd < authorityEnd && *hostEnd != ':')
			{
				hostEnd++;
			}
		}
		DStringAssignChars(server, host, (int)(hostEnd - host));
		if (hostEnd < authorityEnd && *hostEnd == ':')
		{
			DStringAssignChars(port, hostEnd + 1, (int)(authorityEnd - hostEnd - 1));
		}
		else if (_stricmp(*(sbyte**)((byte*)service + 32), UrlSchemeHttp) == 0)
		{
			DStringAssignText(port, UrlPort80);
		}
		else if (_stricmp(*(sbyte**)((byte*)service + 32), UrlSchemeHttps) == 0)
		{
			DStringAssignText(port, UrlPort443);
		}
		sbyte* objectEnd = authorityEnd;
		while (*objectEnd != 0 && *objectEnd != '#')
		{
			objectEnd++;
		}
		if (objectEnd == authorityEnd)
		{
			DStringAssignText(@object, UrlRootObject);
		}
		else
		{
			DStringAssignChars(@object, authorityEnd, (int)(objectEnd - authorityEnd));
		}
		return 0;
	}

	/// <summary>
	/// Whether the spider may follow url: its server must match the server filters (include set of
	/// the filter at +1088) when there are any, the URL must match the include filters (+784 +0)
	/// when there are any and none of the exclude filters (+784 +100), and each filter listed at
	/// +360 is applied the same way. A rejected URL gets the reason in why.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool WebFilterAllowsUrl(HttpReader.CWebFilter* self, sbyte* url, DString* why)
	{
		if (strIsBlank(url))
		{
			DStringAssignText(why, UrlRejectedBlank);
			return false;
		}
		byte* parts = stackalloc byte[5 * 36];
		for (int i = 0; i < 5 * 36; i++)
		{
			parts[i] = 0;
		}
		DString* server = (DString*)(parts + 36);
		DFilename* name = (DFilename*)(parts + 4 * 36);
		bool allowed = true;
		sbyte* reason = null;
		UrlSplit((int)url, (DString*)parts, server, (DString*)(parts + 72), (DString*)(parts + 108));
		CFilenameFilter* servers = (CFilenameFilter*)((byte*)self + 1088);
		if (StringSetItemCount((DStringSet*)servers) > 0)
		{
			sbyte* host = *(sbyte**)((byte*)server + 32);
			host = (host != null) ? FilenameFilterNormalize(servers, host, name) : null;
			if (host == null || PatternSetMatch(host, host, (DStringSet*)servers) == 0)
			{
				allowed = false;
				reason = UrlRejectedServer;
			}
		}
		if (allowed)
		{
			reason = UrlFilterRejects((CFilenameFilter*)((byte*)self + 784), url, name);
			FilenameFilterSegArray* list = (FilenameFilterSegArray*)((byte*)self + 360);
			for (int i = 0; reason == null && i < FilterSegArrayCount(list); i++)
			{
				reason = UrlFilterRejects(FilterSegArrayAt(list, i), url, name);
			}
			allowed = reason == null;
		}
		for (int i = 0; i < 5; i++)
		{
			DStringDestroy((DString*)(parts + i * 36));
		}
		if (!allowed)
		{
			DStringAssignText(why, reason);
		}
		return allowed;
	}

	/// <summary>
	/// The reason filter rejects url (include set +0, exclude set +100), or null when it lets it
	/// through. Patterns without a slash are matched against the last path part.
	/// </summary>
	private unsafe static sbyte* UrlFilterRejects(CFilenameFilter* filter, sbyte* url, DFilename* name)
	{
		sbyte* full = FilenameFilterNormalize(filter, url, name);
		sbyte* tail = strrchr(full, '\\');
		tail = (tail != null) ? tail + 1 : full;
		if (StringSetItemCount((DStringSet*)filter) > 0 && PatternSetMatch(full, tail, (DStringSet*)filter) == 0)
		{
			return UrlRejectedInclude;
		}
		if (PatternSetMatch(full, tail, (DStringSet*)((byte*)filter + 100)) != 0)
		{
			return UrlRejectedExclude;
		}
		return null;
	}

	/// <summary>
	/// Starts a crawl: what an earlier crawl left is dropped (its thread, the cache's url table,
	/// the spider's url count, both delivery cursors, the download status, the abort flag), the
	/// crawling flag (+6720) is set and the crawl thread started (Module1.Crawl), which takes each
	/// site's string sets in the order WebSite declares them: include +296, exclude +396, server
	/// +496.
	/// </summary>
	internal unsafe static void WebSourceRestartCrawl(HttpReader.CWebDataSource* self)
	{
		byte* source = (byte*)self;
		HttpReader.CSpider* spider = (HttpReader.CSpider*)(source + 2528);
		JoinCrawlThread(self);
		StringHashTableClear((CStringHashTable*)(source + 504 + 384));
		*(int*)((byte*)spider + 704) = 0;
		WebSourceResetCursor(self);
		*(int*)(source + 6736) = -1;
		if (SpiderGetReader(spider) != null)
		{
			DownloadStatusReset((HttpReader.DownloadStatus*)((byte*)SpiderGetReader(spider) + 328));
		}
		*(int*)(*(byte**)((byte*)spider + 2988) + 16) = 0;
		*(source + 6720) = 1;
		StartCrawlThread(self);
	}
}
