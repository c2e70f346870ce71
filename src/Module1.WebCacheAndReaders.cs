// The web cache's counts (Module1.CrawlerObjects), the reader error record and the memory writer's
// reader (Module1.StreamRecords).
internal partial class Module1
{
	/// <summary>
	/// Number of urls the cache has recorded: the count of its url table at +384 (WebCacheAddUrl
	/// adds, WebSourceRestartCrawl and WebCacheDestroyMembers clear). WebSourceHasNextDoc compares
	/// it with the document cursor at +6732.
	/// </summary>
	internal unsafe static int WebCacheUrlCount(HttpReader.CWebCache* self)
	{
		return StringHashTableCount((CStringHashTable*)((byte*)self + 384));
	}

	/// <summary>
	/// Number of recorded urls that failed: entries of the url table whose error code
	/// (WebCacheAddUrl) is not 0. Inferred: the table's error codes are the only other thing the
	/// cache keeps; WebSourceHasNextDoc compares the count with the second cursor at +6736.
	/// </summary>
	internal unsafe static int WebCacheFailedCount(HttpReader.CWebCache* self)
	{
		CStringHashTable* urls = (CStringHashTable*)((byte*)self + 384);
		int count = StringHashTableCount(urls);
		int failed = 0;
		for (int i = 0; i < count; i++)
		{
			if (StringHashTableValueAt(urls, i) != 0)
			{
				failed++;
			}
		}
		return failed;
	}

	/// <summary>
	/// Records the reader's error code and its detail in the download status at +328 (its ints +100
	/// and +108, which HttpReaderClearResponse clears per request and DownloadStatusCopy copies
	/// out). Inferred from those two being the status's only code fields.
	/// </summary>
	internal unsafe static void HttpReaderSetError(HttpReader.CHttpReader* self, int errorCode, int detail)
	{
		byte* status = (byte*)self + 328;
		*(int*)(status + 100) = errorCode;
		*(int*)(status + 108) = detail;
	}

	/// <summary>
	/// A new 48-byte reader (released by idw: its buffer record, then the memory) over a copy of
	/// what the memory writer holds, in written order: the builder's 1000-byte pieces (+76, list
	/// +56), its pending text (+184), then the bytes still in the writer's own buffer (hqf).
	/// </summary>
	internal unsafe static CReader* ifh(CWriterToMem* writer)
	{
		byte* builder = (byte*)writer + 76;
		StringSegArray* pieces = (StringSegArray*)(builder + 56);
		int pieceCount = etc(pieces);
		DString* pending = (DString*)(builder + 184);
		int pendingLength = *(int*)((byte*)pending + 24);
		int buffered = (int)hqf((CCharWriteBuffer*)writer);
		int size = pieceCount * 1000 + pendingLength + buffered;
		sbyte* data = (sbyte*)@new((uint)size);
		sbyte* p = data;
		for (int i = 0; i < pieceCount; i++)
		{
			memmove(p, *StringArrayItem(pieces, i), 1000u);
			p += 1000;
		}
		if (pendingLength > 0)
		{
			memmove(p, (void*)*(int*)((byte*)pending + 32), (uint)pendingLength);
			p += pendingLength;
		}
		if (buffered > 0)
		{
			memmove(p, (void*)*(int*)((byte*)writer + 24), (uint)buffered);
		}
		byte* reader = (byte*)@new(48u);
		for (int i = 0; i < 48; i++)
		{
			reader[i] = 0;
		}
		AttachBuffer((CCharBufferBase*)reader, data, size, true);
		*(int*)(reader + 40) = size;
		*(int*)(reader + 44) = 0;
		return (CReader*)reader;
	}

	/// <summary>
	/// Releases the zlib engine's stream state: the internal state pointer of its z_stream (at
	/// +8, state at the stream's +28), freed and cleared when set.
	/// </summary>
	internal unsafe static void ggk(ZlibEngine* engine)
	{
		void** state = (void**)((byte*)engine + 8 + 28);
		if (*state != null)
		{
			ReleaseMemory(*state);
			*state = null;
		}
	}

	/// <summary>
	/// The exit callback hhv registers for the managed class factories object: it releases the
	/// class factories registered with it, and no code in this library registers any, so there is
	/// none to release.
	/// </summary>
	internal static void hhw()
	{
	}
}
