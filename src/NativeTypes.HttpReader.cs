using System.Runtime.InteropServices;

// Native crawler and HTTP reader types. The code reaches every field through raw 32-bit offsets, so
// the structs carry only their size. Where the code gives no full size, Size is the end of the last
// field it uses (noted as a minimum).
namespace HttpReader
{
	/// <summary>DString +0 (user), +36 (password), +72 (domain), bytes +108..+110, ints +112/+116 (HttpAuthInfoCopy); CHttpConnectSpec +52..+172.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 120)]
	internal unsafe struct CHttpAuthInfo
	{
	}

	/// <summary>Ints +0/+4, DString +8, int +44 (HttpProxyInfoCopy); CHttpConnectSpec +172..+220.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 48)]
	internal unsafe struct CHttpProxyInfo
	{
	}

	/// <summary>Four ints (HttpTimeoutInfoInit); CHttpConnectSpec +36..+52.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal unsafe struct CHttpTimeoutInfo
	{
	}

	/// <summary>
	/// DString +0, CHttpTimeoutInfo +36, CHttpAuthInfo +52, CHttpProxyInfo +172, byte +220, DString +224
	/// (HttpConnectSpecCopy). 260: CHttpCrawlSpec fields start at +260, and CHttpReader has it at +664
	/// with its next field at +924.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 260)]
	internal unsafe struct CHttpConnectSpec
	{
	}

	/// <summary>DString +0, int +36, DStringSet +40, int +140 (ProxySettingsAssign); minimum.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 144)]
	internal unsafe struct CProxySettings
	{
	}

	/// <summary>
	/// CHttpConnectSpec +0, ints +260/+264/+288/+292, longs +272/+280, DStringSets +296/+396/+496,
	/// CHttpFormAuthInfo +596 (HttpCrawlSpecCopy). 744: the item stride of the spec array
	/// (SiteListAt, SiteListFillDefaults).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 744)]
	internal unsafe struct CHttpCrawlSpec
	{
	}

	/// <summary>
	/// Flags at bytes +0/+1, file name DString +4 (data pointer read at +36), CWriterToFile +80,
	/// CInputFileBuffer +320 whose file stream at +240 is read up to +324 (gun, hdk, hoj); minimum.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 884)]
	internal unsafe struct CTempListInFile
	{
	}

	/// <summary>Array mk +0, CStringHashTable +120, int +480 (gux); minimum.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 484)]
	internal unsafe struct CCrawlList
	{
	}

	/// <summary>DWString (32 bytes) at +36 holds the output name (LinkTraceSetFilename); minimum.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 68)]
	internal unsafe struct CLinkTraceOutput
	{
	}

	/// <summary>
	/// CSFilename +660, int +704, reader holder +1584, CWebFilter +1592, CAbortChecker* +2988,
	/// dtsErrorInfo* +2992 (SpiderSetCacheFolder, SpiderCountUrl, gqs, SpiderAllowsUrl,
	/// SpiderSetAbortChecker, gvd); minimum.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 2996)]
	internal unsafe struct CSpider
	{
	}

	/// <summary>
	/// Data source base +0, CWebCache +504, CSpider +2528 (its reader read at +4112), int +5928,
	/// crawl spec array +5952 (768 bytes), "crawling" byte +6720, ints +6732/+6736
	/// (WebSourceGetDownloadStatus, WebSourceSetReader, WebSourceAddSite, WebSourceIsCrawling,
	/// WebSourceHasNextDoc, WebSourceResetCursor); minimum, rounded to the 8-byte alignment of the
	/// embedded crawl specs. Placed where the code shows nothing (Module1.WebDataSource):
	/// CLinkTraceOutput +5524, the critical section of the url table and cursors +5592, the crawl
	/// thread's handle +5616, the temporary-page-folder flag +5624.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 6744)]
	public unsafe struct CWebDataSource
	{
	}

	/// <summary>
	/// Response DStrings +84/+120/+156/+208/+248, int +320, DownloadStatusTS +328, CHttpConnectSpec
	/// +664, DString +888, reporter +924, abort checker +928, longs +936/+952; minimum (CHttpReaderWH
	/// uses its own fields from +1000).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 960)]
	internal unsafe struct CHttpReader
	{
	}

	/// <summary>2024: WebCacheDestroy frees it with delete(self, 2024u); CWebDataSource +504..+2528.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 2024)]
	internal unsafe struct CWebCache
	{
	}

	/// <summary>DStrings +0/+64, ints +36/+40/+56/+60/+100/+108, long +48, byte +104 (DownloadStatusReset, DownloadStatusCopy).</summary>
	[StructLayout(LayoutKind.Sequential, Size = 112)]
	internal unsafe struct DownloadStatus
	{
	}

	/// <summary>Only stored as a pointer (CHttpReader +924, gqp); a callback object, so its vtable pointer.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal unsafe struct CHttpReaderStatusReporter
	{
	}

	/// <summary>
	/// Filter list +360, CHttpReader* +780, CFilenameFilter +784 and +1088, int +1392 (guf,
	/// WebFilterSetReader, guk); CSpider +1592..+2988.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 1396)]
	internal unsafe struct CWebFilter
	{
	}

	/// <summary>
	/// Thread-safe status at CHttpReader +328, copied out into a DownloadStatus
	/// (WebSourceGetDownloadStatus): the DownloadStatus it holds, then its critical section at +112
	/// (DownloadStatusTSGet; at most 336: next reader field +664).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 112)]
	internal unsafe struct DownloadStatusTS
	{
	}
}
