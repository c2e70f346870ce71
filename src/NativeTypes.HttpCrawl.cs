using System.Runtime.InteropServices;

// Native crawler types outside the HttpReader namespace. The code reaches every field through raw
// 32-bit offsets, so the structs carry only their size; "minimum" marks a size that ends at the last
// field the code uses because the code gives no full size.

/// <summary>
/// The site list of HttpDataSource (NativeHeap.New(768u)). Same layout as the CHttpCrawlSpec array
/// at CWebDataSource +5952 (capacity +0, count +4, items +8, default item +16, fill flag +760), which
/// ends where CWebDataSource +6720 begins.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 768)]
public unsafe struct CrawlList
{
	/// <summary>
	/// Constructs an empty list in memory with room for capacity specs.
	/// </summary>
	internal static CrawlList* Construct(CrawlList* memory, int capacity)
	{
		byte* p = (byte*)memory;
		for (int i = 0; i < 768; i++)
		{
			p[i] = 0;
		}
		if (capacity > 0)
		{
			byte* items = (byte*)Module1.@new((uint)capacity * 744u + 4u);
			for (int i = 0; i < capacity * 744 + 4; i++)
			{
				items[i] = 0;
			}
			// A new[] array: HttpCrawlSpecDelete finds the item count in the 4 bytes before the
			// first item.
			*(int*)items = capacity;
			Module1.SiteListSetData((CrawlSpecArray*)memory, capacity, (HttpReader.CHttpCrawlSpec*)(items + 4));
		}
		return memory;
	}

	/// <summary>
	/// Scalar deleting destructor: empties the specs and, when bit 1 of flags is set, frees the
	/// 768 bytes.
	/// </summary>
	internal static void* Destroy(CrawlList* list, uint flags)
	{
		Module1.SiteListFreeData((CrawlSpecArray*)list);
		Module1.HttpCrawlSpecClear((HttpReader.CHttpCrawlSpec*)((byte*)list + 16));
		if ((flags & 1u) != 0u)
		{
			Module1.delete(list, 768u);
		}
		return list;
	}
}

/// <summary>Operator new and sized delete of Module1, for native objects the managed classes own.</summary>
internal static unsafe class NativeHeap
{
	internal static void* New(uint size)
	{
		return Module1.AllocateMemory(size);
	}

	/// <summary>size must be the size given to New.</summary>
	internal static void Delete(void* p, uint size)
	{
		Module1.delete(p, size);
	}
}

/// <summary>
/// CHttpConnectSpec +300, "not ready" flag +560, connect handle +564, request handle +568
/// (SetConnectSpec, IsSessionReady, CloseSessionHandles); minimum.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 572)]
internal unsafe struct CWinHttpSession
{
}

/// <summary>
/// HttpReader.CHttpReader at +0, WinHttp-side DStrings +1000/+1036/+1072/+1108/+1224 and ints
/// +1144/+1148/+1184/+1260/+1296 (CopyResponseFields, ReportReaderError); 1888 from
/// CreateWinHttpReader's @new(1888u). Its CWinHttpSession is taken to fill the last 572 bytes
/// (+1316), the session handle at the session's +0 (Module1.HttpFetch).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1888)]
internal unsafe struct CHttpReaderWH
{
}

/// <summary>DStringTable (184 bytes) at +4, whose count UrlTableCount reads at +112; minimum.</summary>
[StructLayout(LayoutKind.Sequential, Size = 188)]
internal unsafe struct CUrlTable
{
}

/// <summary>Flag bytes +77 and +78 (gtz, gty); minimum, rounded to 4 bytes.</summary>
[StructLayout(LayoutKind.Sequential, Size = 80)]
internal unsafe struct CUrlIterator
{
}

/// <summary>Only stored as a pointer (CSitemapParser +12/+16); an output interface, so its vtable pointer.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct CUrlOutputBase
{
}

/// <summary>
/// Text segment start/position/end +0/+4/+8, tag bounds +12/+16, saved state +20/+24/+28
/// (HtmlTagIteratorInit clears all eight ints).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct CHtmlTagIterator
{
}

/// <summary>
/// Data start/position/end +0/+4/+8, outputs +12/+16, CHtmlTagIterator +20 (SitemapParserInit).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 52)]
internal unsafe struct CSitemapParser
{
}

/// <summary>CHttpReader* +308, CAbortChecker* +312 (gvk, gvl); minimum.</summary>
[StructLayout(LayoutKind.Sequential, Size = 316)]
internal unsafe struct CHttpSitemap
{
}

/// <summary>
/// Ints +0/+4, DString +8, DStringSet +44 (HttpFormAuthInfoCopy); CHttpCrawlSpec +596..+740, the
/// spec rounding up to 744 for its longs.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 144)]
internal unsafe struct CHttpFormAuthInfo
{
}

/// <summary>
/// A file input stream at +0 (FileInputStreamOpen, InputStreamFillRecord), URL DString +2184 (its
/// data pointer read at +2216), temp name DString +2220 (SpiderFileOpen, SpiderFileSetUrl,
/// SpiderFileExportStream); minimum.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2256)]
internal unsafe struct CSpiderFile
{
}

/// <summary>Text flag +230 and text buffer +232 read at +4/+12 (TryGetNetDataSourceText); minimum.</summary>
[StructLayout(LayoutKind.Sequential, Size = 248)]
internal unsafe struct CNetDataSource
{
}

/// <summary>Buffer pointer +1896, end flag +1924 (GetNetStreamBuffer, IsNetStreamAtEnd); minimum, rounded to 4 bytes.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1928)]
internal unsafe struct CNetInputStream
{
}
