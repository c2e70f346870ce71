using System.Runtime.InteropServices;

// The crawler's string hash table, site list and object lifetimes (Module1.CrawlerObjects):
// CStringHashTable keeps its nodes in insertion order in the HashNodeSegArray at +176 and chains
// them per bucket; a node (12 bytes) holds the next node of its bucket at +0, its own copy of the
// key at +4 and the value at +8. The bucket heads are an array of (bucket count at +36) node
// pointers at +44.
internal partial class Module1
{
	/// <summary>
	/// Makes the table empty with aSize buckets (7919 from StringHashTableInitDefault). Nodes and
	/// buckets of an earlier table are freed; a table never built must be zeroed first.
	/// </summary>
	internal unsafe static void StringHashTableInit(CStringHashTable* self, int aSize)
	{
		HashNodeSegArray* nodes = (HashNodeSegArray*)((byte*)self + 176);
		CStringHashTable.HashNode** buckets = *(CStringHashTable.HashNode***)((byte*)self + 44);
		if (buckets != null)
		{
			StringHashTableClear(self);
			delete(buckets);
		}
		if (*(int*)((byte*)nodes + 48) <= 0)
		{
			*(int*)((byte*)nodes + 48) = 1024;
		}
		*((byte*)nodes + 120) = 1;
		*((byte*)nodes + 121) = 1;
		buckets = (CStringHashTable.HashNode**)@new((uint)aSize * 4u);
		for (int i = 0; i < aSize; i++)
		{
			buckets[i] = null;
		}
		*(CStringHashTable.HashNode***)((byte*)self + 44) = buckets;
		*(int*)((byte*)self + 36) = aSize;
	}

	/// <summary>
	/// Removes every entry; the buckets stay allocated.
	/// </summary>
	internal unsafe static void StringHashTableClear(CStringHashTable* self)
	{
		HashNodeSegArrayClear((HashNodeSegArray*)((byte*)self + 176));
		CStringHashTable.HashNode** buckets = *(CStringHashTable.HashNode***)((byte*)self + 44);
		if (buckets != null)
		{
			for (int i = *(int*)((byte*)self + 36) - 1; i >= 0; i--)
			{
				buckets[i] = null;
			}
		}
	}

	/// <summary>
	/// The node of key s (next +0, key +4, value +8), or null when the table does not hold it.
	/// </summary>
	internal unsafe static byte* StringHashTableFind(CStringHashTable* self, sbyte* s)
	{
		byte* node = *(byte**)(*(CStringHashTable.HashNode***)((byte*)self + 44) + StringHashTableBucket(self, s));
		for (; node != null; node = *(byte**)node)
		{
			if (strncmp(*(sbyte**)(node + 4), s, (uint)sstrlen(s) + 1u) == 0)
			{
				return node;
			}
		}
		return null;
	}

	/// <summary>
	/// Sets the value of key s: an existing entry keeps its place, a new one (with its own copy of
	/// the key) goes after the others.
	/// </summary>
	internal unsafe static void StringHashTableSet(CStringHashTable* self, sbyte* s, int value)
	{
		byte* found = StringHashTableFind(self, s);
		if (found != null)
		{
			*(int*)(found + 8) = value;
			return;
		}
		CStringHashTable.HashNode** head = *(CStringHashTable.HashNode***)((byte*)self + 44) + StringHashTableBucket(self, s);
		int length = sstrlen(s);
		sbyte* key = (sbyte*)@new((uint)length + 1u);
		memmove(key, s, (uint)length + 1u);
		byte* added = (byte*)@new(12u);
		*(CStringHashTable.HashNode**)added = *head;
		*(sbyte**)(added + 4) = key;
		*(int*)(added + 8) = value;
		*head = (CStringHashTable.HashNode*)added;
		HashNodeSegArrayAppend((HashNodeSegArray*)((byte*)self + 176), (CStringHashTable.HashNode**)&added);
	}

	private unsafe static void DeleteHashNode(CStringHashTable.HashNode* node)
	{
		if (node != null)
		{
			delete(*(void**)((byte*)node + 4));
			delete(node, 12u);
		}
	}

	/// <summary>
	/// Destroys the cache's members: the url table at +384 (WebCacheAddUrl) with its buckets.
	/// </summary>
	internal unsafe static void WebCacheDestroyMembers(HttpReader.CWebCache* self)
	{
		DestroyStringHashTable((CStringHashTable*)((byte*)self + 384));
	}

	/// <summary>
	/// Frees the table's nodes and buckets.
	/// </summary>
	internal unsafe static void DestroyStringHashTable(CStringHashTable* urls)
	{
		StringHashTableClear(urls);
		HashNodeSegArrayTrim((HashNodeSegArray*)((byte*)urls + 176), 0);
		delete(*(void**)((byte*)urls + 44));
		*(int*)((byte*)urls + 44) = 0;
	}

	/// <summary>
	/// Empties the connect spec: its strings, timeouts, credentials and proxy.
	/// </summary>
	internal unsafe static void HttpConnectSpecClear(HttpReader.CHttpConnectSpec* self)
	{
		DStringFree((DString*)self);
		HttpTimeoutInfoClear((HttpReader.CHttpTimeoutInfo*)((byte*)self + 36));
		byte* auth = (byte*)self + 52;
		DStringFree((DString*)auth);
		DStringFree((DString*)(auth + 36));
		DStringFree((DString*)(auth + 72));
		*(auth + 108) = 0;
		*(auth + 109) = 0;
		*(auth + 110) = 0;
		*(int*)(auth + 112) = 0;
		*(int*)(auth + 116) = 0;
		byte* proxy = (byte*)self + 172;
		*(int*)proxy = 0;
		*(int*)(proxy + 4) = 0;
		DStringFree((DString*)(proxy + 8));
		*(int*)(proxy + 44) = 0;
		*((byte*)self + 220) = 0;
		DStringFree((DString*)((byte*)self + 224));
	}

	internal unsafe static void HttpFormAuthInfoClear(CHttpFormAuthInfo* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		DStringFree((DString*)((byte*)self + 8));
		StringSetClear((DStringSet*)((byte*)self + 44));
	}

	/// <summary>
	/// Vector deleting destructor of the site list's items (SiteListFreeData): bit 2 of flags
	/// empties the whole new[] array (its count precedes it), otherwise one spec; bit 1 frees the
	/// memory.
	/// </summary>
	internal unsafe static void* HttpCrawlSpecDelete(HttpReader.CHttpCrawlSpec* items, uint flags)
	{
		if ((flags & 2u) != 0u)
		{
			int* header = (int*)items - 1;
			for (int i = *header - 1; i >= 0; i--)
			{
				HttpCrawlSpecClear((HttpReader.CHttpCrawlSpec*)((byte*)items + i * 744));
			}
			if ((flags & 1u) != 0u)
			{
				delete(header);
			}
			return header;
		}
		HttpCrawlSpecClear(items);
		if ((flags & 1u) != 0u)
		{
			delete(items, 744u);
		}
		return items;
	}

	/// <summary>
	/// Appends a copy of item to the site list (capacity +0, count +4, items +8), growing the
	/// items as CalcReallocSize does.
	/// </summary>
	internal unsafe static void SiteListAppend(CrawlSpecArray* self, HttpReader.CHttpCrawlSpec* item)
	{
		int count = *(int*)((byte*)self + 4);
		if (count >= *(int*)self)
		{
			int size = CalcReallocSize(*(int*)self, count + 1);
			byte* items = AllocateBlock(size, 744, true, false);
			byte* old = *(byte**)((byte*)self + 8);
			for (int i = 0; i < count; i++)
			{
				HttpCrawlSpecCopy((HttpReader.CHttpCrawlSpec*)(items + i * 744), (HttpReader.CHttpCrawlSpec*)(old + i * 744));
			}
			SiteListSetData(self, size, (HttpReader.CHttpCrawlSpec*)items);
			SiteListFillDefaults(self);
		}
		HttpCrawlSpecCopy((HttpReader.CHttpCrawlSpec*)(*(int*)((byte*)self + 8) + count * 744), item);
		*(int*)((byte*)self + 4) = count + 1;
	}

	/// <summary>
	/// Releases the owned reader (the holder's flag at +4); every reader comes from
	/// CreateWinHttpReader, so it is a 1888-byte CHttpReaderWH.
	/// </summary>
	internal unsafe static void HttpReaderHolderRelease(HttpReaderHolder* self)
	{
		HttpReader.CHttpReader* reader = *(HttpReader.CHttpReader**)self;
		if (*((byte*)self + 4) != 0 && reader != null)
		{
			*(int*)self = 0;
			DestroyHttpReader(reader);
			delete(reader, 1888u);
		}
		*(int*)self = 0;
		*((byte*)self + 4) = 0;
	}

	/// <summary>
	/// Hands the spider's reader to its filter (which fetches through it) and gives the reader the
	/// spider's abort checker.
	/// </summary>
	internal unsafe static void SpiderShareReader(HttpReader.CSpider* self)
	{
		HttpReader.CHttpReader* reader = SpiderGetReader(self);
		WebFilterSetReader((HttpReader.CWebFilter*)((byte*)self + 1592), reader);
		if (reader != null)
		{
			HttpReaderSetAbortChecker(reader, *(CAbortChecker**)((byte*)self + 2988));
		}
	}

	/// <summary>
	/// Copies the reader's download status out, under its critical section (+112), since the
	/// crawl thread updates it.
	/// </summary>
	internal unsafe static void DownloadStatusTSGet(HttpReader.DownloadStatusTS* self, HttpReader.DownloadStatus* status)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((byte*)self + 112));
		DownloadStatusCopy(status, (HttpReader.DownloadStatus*)self);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((byte*)self + 112));
	}

	/// <summary>
	/// Constructs a CHttpReaderWH in memory: every string, spec and status empty, no handles; the
	/// download status's critical section (+440) ready.
	/// </summary>
	internal unsafe static CHttpReaderWH* HttpReaderWHConstruct(CHttpReaderWH* memory)
	{
		byte* p = (byte*)memory;
		for (int i = 0; i < 1888; i++)
		{
			p[i] = 0;
		}
		InitializeCriticalSection((_RTL_CRITICAL_SECTION*)(p + 440));
		return memory;
	}

	/// <summary>
	/// Prepares the reader for a new request: the response fields (+84..+320), the WinHttp-side
	/// response copies and error codes (+1000..+1296) and the item's numbers of the download
	/// status (its total, +48, runs on over the crawl).
	/// </summary>
	internal unsafe static void HttpReaderClearResponse(HttpReader.CHttpReader* self)
	{
		byte* p = (byte*)self;
		DStringFree((DString*)(p + 84));
		DStringFree((DString*)(p + 120));
		DStringFree((DString*)(p + 156));
		DStringFree((DString*)(p + 208));
		DStringFree((DString*)(p + 248));
		*(int*)(p + 320) = 0;
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)(p + 440));
		*(int*)(p + 328 + 36) = 0;
		*(int*)(p + 328 + 40) = 0;
		*(int*)(p + 328 + 100) = 0;
		*(int*)(p + 328 + 108) = 0;
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(p + 440));
		DStringFree((DString*)(p + 1000));
		DStringFree((DString*)(p + 1036));
		DStringFree((DString*)(p + 1072));
		DStringFree((DString*)(p + 1108));
		DStringFree((DString*)(p + 1224));
		*(int*)(p + 1144) = 0;
		*(int*)(p + 1148) = 0;
		*(int*)(p + 1184) = 0;
		*(int*)(p + 1260) = 0;
		*(int*)(p + 1296) = 0;
	}

	/// <summary>
	/// Frees what a reader holds (HttpReaderHolderRelease deletes it afterwards).
	/// </summary>
	private unsafe static void DestroyHttpReader(HttpReader.CHttpReader* reader)
	{
		HttpReaderClearResponse(reader);
		byte* p = (byte*)reader;
		DStringFree((DString*)(p + 328));
		DStringFree((DString*)(p + 328 + 64));
		HttpConnectSpecClear((HttpReader.CHttpConnectSpec*)(p + 664));
		CloseSessionHandles((CWinHttpSession*)(p + 1316));
		HttpReaderNewSession((CHttpReaderWH*)reader);
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)(p + 440));
	}

	/// <summary>
	/// A session is ready once its connect handle (+564) is open.
	/// </summary>
	internal unsafe static int ibq(CWinHttpSession* session)
	{
		return (*(int*)((byte*)session + 564) != 0) ? 1 : 0;
	}
}
