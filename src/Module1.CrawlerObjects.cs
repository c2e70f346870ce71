internal partial class Module1
{
    /// <summary>
    /// Returns the current read pointer by adding the int offset at +44 to the base address stored
    /// at +24. Right after goz the offset is 0, so the result is that base.
    /// </summary>
    internal static unsafe sbyte* goy(CReader* self)
    {
        return (sbyte*)(*(int*)((nint)self + 44) + *(int*)((nint)self + 24));
    }

    /// <summary>
    /// Attaches a caller-supplied buffer through AttachBuffer with false as the last argument. It
    /// then stores the size at +40 and resets the read offset at +44 that goy adds to the base.
    /// </summary>
    internal static unsafe void goz(CReader* self, sbyte* text, int size)
    {
        // A negative size, or one above this bound, becomes 0. The buffer is then attached with an
        // empty length, and no error is raised.
        if (size < 0 || size > 2147483632)
        {
            size = 0;
        }

        AttachBuffer((CCharBufferBase*)self, text, size, false);
        *(int*)((nint)self + 40) = size;
        *(int*)((nint)self + 44) = 0;
    }

    /// <summary>
    /// Counts UTF-16 code units up to the terminating zero and passes the text with that count to
    /// DStringAssignWide. A null pointer is passed through with length 0.
    /// </summary>
    internal static unsafe void DStringSetWide(DString* self, char* ws)
    {
        char* end;
        int length;
        if (ws != null)
        {
            end = ws;
            if (*(short*)ws != 0)
            {
                do
                {
                    end = (char*)((nint)end + 2);
                }
                while (*(short*)end != 0);
            }

            // The byte distance is halved to get a character count. For L"ab" the end pointer
            // moves twice, 4 bytes in all, so length is 4 >> 1 = 2.
            length = (int)((nint)end - (nint)ws >> 1);
        }
        else
        {
            length = 0;
        }

        DStringAssignWide(self, ws, length);
    }

    /// <summary>
    /// Returns true exactly when fsg returns a non-null pointer for s on this segment. The pointer
    /// itself is discarded.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gpa(CTextSegment3* self, sbyte* s)
    {
        int found;
        if ((nint)fsg(self, s) == 0)
        {
            found = 0;
        }
        else
        {
            found = 1;
        }

        return (byte)found != 0;
    }

    /// <summary>
    /// Sets up the three-pointer segment layout that the other CTextSegment3 helpers read: +0 is
    /// the start, +4 is the current position and +8 is one past the end. The position begins at the
    /// start, and self is returned for chaining.
    /// </summary>
    internal static unsafe CTextSegment3* frq(CTextSegment3* self, sbyte* buf, int size)
    {
        *(int*)self = (int)buf;
        *(int*)((nint)self + 4) = (int)buf;
        *(int*)((nint)self + 8) = (int)((nint)buf + size);
        return self;
    }

    /// <summary>
    /// Copies the two leading ints by value. The DString at +8 and the string set at +44 go through
    /// their assign helpers, so each object keeps its own string storage handling instead of
    /// getting raw field copies.
    /// </summary>
    internal static unsafe void HttpFormAuthInfoCopy(CHttpFormAuthInfo* self, CHttpFormAuthInfo* other)
    {
        *(int*)self = *(int*)other;
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        AssignFrom((DString*)((nint)self + 8), (DString*)((nint)other + 8));
        StringSetAssign((DStringSet*)((nint)self + 44), (DStringSet*)((nint)other + 44));
    }

    /// <summary>
    /// Calls AtlGetStringMgr and discards the result; gss does the same.
    /// </summary>
    internal static unsafe void gpf()
    {
        AtlGetStringMgr();
    }

    /// <summary>
    /// Lowercases only the ASCII letters A to Z and returns every other byte unchanged, including
    /// bytes of 128 and above.
    /// </summary>
    internal static sbyte AsciiToLower(sbyte ch)
    {
        // Adding 191 and truncating to a byte maps 'A' (65) to 0 and 'Z' (90) to 25. Anything
        // outside A to Z lands above 25, and a single unsigned compare checks the whole range.
        if (unchecked((byte)(ch + 191)) <= 25)
        {
            return (sbyte)(ch + 32);
        }

        return (sbyte)ch;
    }

    /// <summary>
    /// Lowercases a zero-terminated byte string in place with the same A to Z test as AsciiToLower.
    /// An empty string is left untouched, and the terminator is never written.
    /// </summary>
    internal static unsafe void Ascii_strlwr(sbyte* s)
    {
        sbyte ch = *s;
        if (ch != 0)
        {
            do
            {
                sbyte lower;
                if (unchecked((byte)(ch + 191)) <= 25)
                {
                    lower = (sbyte)(ch + 32);
                }
                else
                {
                    lower = ch;
                }

                *s = lower;
                s = (sbyte*)((nint)s + 1);
                ch = *s;
            }
            while (ch != 0);
        }
    }

    /// <summary>
    /// Lowercases in place the text buffer whose pointer the DString keeps at +32.
    /// </summary>
    internal static unsafe void gpi(DString* self)
    {
        Ascii_strlwr((sbyte*)*(int*)((nint)self + 32));
    }

    internal static unsafe short gpj(CReader* self)
    {
        return ReadInt16(self);
    }

    /// <summary>
    /// The first 12 bytes match the CTextSegment3 layout, because HtmlTagIteratorNext hands this iterator to TextSegmentSeekChar as
    /// a segment. Offsets +12/+16 hold the current tag bounds; +20/+24/+28 hold the state gpn
    /// restores.
    /// </summary>
    internal static unsafe void HtmlTagIteratorSetText(CHtmlTagIterator* self, sbyte* s, int size)
    {
        *(int*)((nint)self + 12) = 0;
        *(int*)((nint)self + 16) = 0;
        *(int*)((nint)self + 24) = 0;
        *(int*)((nint)self + 20) = 0;
        *(int*)((nint)self + 28) = 0;
        *(int*)self = (int)s;
        *(int*)((nint)self + 4) = (int)s;
        *(int*)((nint)self + 8) = (int)((nint)s + size);
    }

    /// <summary>
    /// Reports the end when the current position at +4 is at or past the end pointer at +8. The
    /// compare is unsigned, as in gqj and gps.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HtmlTagIteratorAtEnd(CHtmlTagIterator* self)
    {
        int atEnd;
        if ((uint)(*(int*)((nint)self + 4)) < (uint)(*(int*)((nint)self + 8)))
        {
            atEnd = 0;
        }
        else
        {
            atEnd = 1;
        }

        return (byte)atEnd != 0;
    }

    /// <summary>
    /// Before searching, saves the current offset into +28 and the previous tag bounds into
    /// +20/+24, so gpn can undo this one step. On either failed search the position is forced to
    /// the end and false is returned. The tag bounds at +12/+16 are then left as they stood:
    /// neither is updated if '&lt;' is missing, and only +12 is updated if '&gt;' is missing.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HtmlTagIteratorNext(CHtmlTagIterator* self)
    {
        *(int*)((nint)self + 28) = *(int*)((nint)self + 4) - *(int*)self;
        *(int*)((nint)self + 20) = *(int*)((nint)self + 16);
        *(int*)((nint)self + 24) = *(int*)((nint)self + 12);
        // 60 is '<'. If it is missing, the position jumps to end, so HtmlTagIteratorAtEnd reports the end and a
        // scan loop stops.
        if (!TextSegmentSeekChar((CTextSegment3*)self, 60))
        {
            *(int*)((nint)self + 4) = *(int*)((nint)self + 8);
            return false;
        }

        *(int*)((nint)self + 12) = *(int*)((nint)self + 4) - *(int*)self;
        // 62 is '>'. The search for the closing bracket continues from where the '<' search left
        // the position.
        if (!TextSegmentSeekChar((CTextSegment3*)self, 62))
        {
            *(int*)((nint)self + 4) = *(int*)((nint)self + 8);
            return false;
        }

        *(int*)((nint)self + 16) = *(int*)((nint)self + 4) - *(int*)self;
        return true;
    }

    /// <summary>
    /// Undoes the most recent HtmlTagIteratorNext by restoring the saved tag bounds and position,
    /// then zeroes the saved state. A second call in a row therefore restores zeros rather than an
    /// earlier tag.
    /// </summary>
    internal static unsafe void gpn(CHtmlTagIterator* self)
    {
        *(int*)((nint)self + 12) = *(int*)((nint)self + 24);
        *(int*)((nint)self + 16) = *(int*)((nint)self + 20);
        int savedPos = *(int*)((nint)self + 28);
        // The saved offset is applied only when it falls inside [0, length). Otherwise the current
        // position stays where Next left it, and the bounds are still restored.
        if (savedPos >= 0)
        {
            int start = *(int*)self;
            if (savedPos < *(int*)((nint)self + 8) - start)
            {
                *(int*)((nint)self + 4) = start + savedPos;
            }
        }

        *(int*)((nint)self + 24) = 0;
        *(int*)((nint)self + 20) = 0;
        *(int*)((nint)self + 28) = 0;
    }

    /// <summary>
    /// Fills tag with the text strictly between the stored start and end offsets, leaving both
    /// brackets out. The tag segment points into the iterator's own text and copies nothing.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HtmlTagIteratorGetTag(CHtmlTagIterator* self, CTextSegment3* tag)
    {
        sbyte* text;
        int length;
        int tagStart = *(int*)((nint)self + 12);
        // For text "<a>" with start offset 0 and end offset 2, length is 2 - 0 - 1 = 1 and the
        // text begins at offset 1, giving "a". For "<>", the length is 0 and false is returned. On
        // a freshly set iterator both offsets are 0, giving -1.
        length = *(int*)((nint)self + 16) - tagStart - 1;
        if (length > 0)
        {
            int tagLength = length;
            text = (sbyte*)(*(int*)self + tagStart + 1);
            *(int*)tag = (int)text;
            *(int*)((nint)tag + 4) = (int)text;
            *(int*)((nint)tag + 8) = (int)((nint)text + tagLength);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Right after HtmlTagIteratorSetText both stored offsets are 0, so this returns 0 - 0 - 1 =
    /// -1.
    /// </summary>
    internal static unsafe int gpr(CHtmlTagIterator* self)
    {
        // Uses the same span rule as HtmlTagIteratorGetTag, but may return 0 or a negative value when no tag is
        // stored.
        return *(int*)((nint)self + 16) - *(int*)((nint)self + 12) - 1;
    }

    /// <summary>
    /// True only when the ints at +12 and +16 are both nonzero and the position at +4 is still
    /// below the end at +8.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gps(CSitemapParser* self)
    {
        int result = 0;
        if (*(int*)((nint)self + 12) != 0 && *(int*)((nint)self + 16) != 0)
        {
            int atEnd;
            if ((uint)(*(int*)((nint)self + 4)) < (uint)(*(int*)((nint)self + 8)))
            {
                atEnd = 0;
            }
            else
            {
                atEnd = 1;
            }

            if ((byte)atEnd == 0)
            {
                result = 1;
            }
        }

        return (byte)result != 0;
    }

    /// <summary>
    /// Returns the current position pointer at +4; gqc returns the same field.
    /// </summary>
    internal static unsafe sbyte* gqa(CTextSegment3* self)
    {
        return (sbyte*)*(int*)((nint)self + 4);
    }

    internal static unsafe sbyte* gqc(CTextSegment3* self)
    {
        return (sbyte*)*(int*)((nint)self + 4);
    }

    internal static unsafe sbyte* TextSegmentStart(CTextSegment3* self)
    {
        return (sbyte*)*(int*)self;
    }

    /// <summary>
    /// Length in bytes from the start at +0 to the end at +8. The current position does not affect
    /// it.
    /// </summary>
    internal static unsafe int TextSegmentLength(CTextSegment3* self)
    {
        return *(int*)((nint)self + 8) - *(int*)self;
    }

    /// <summary>
    /// Moves the current position to start + v only when v lies in [0, length). For a 10-byte
    /// segment, v = 9 succeeds and v = 10 or -1 returns false, leaving the position unchanged.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gqh(CTextSegment3* self, int v)
    {
        if (v >= 0)
        {
            int start = *(int*)self;
            if (v < *(int*)((nint)self + 8) - start)
            {
                *(int*)((nint)self + 4) = start + v;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Offset of the current position from the start, the same value gqh accepts to move back
    /// there.
    /// </summary>
    internal static unsafe int gqi(CTextSegment3* self)
    {
        return *(int*)((nint)self + 4) - *(int*)self;
    }

    /// <summary>
    /// True when the position at +4 has reached or passed the end at +8, compared unsigned.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gqj(CTextSegment3* self)
    {
        int atEnd;
        if ((uint)(*(int*)((nint)self + 4)) < (uint)(*(int*)((nint)self + 8)))
        {
            atEnd = 0;
        }
        else
        {
            atEnd = 1;
        }

        return (byte)atEnd != 0;
    }

    /// <summary>
    /// Zeroes the numeric and flag fields, including the 64-bit value at +48. The strings at +0 and
    /// +64, which DownloadStatusCopy assigns, are left untouched.
    /// </summary>
    internal static unsafe void DownloadStatusReset(HttpReader.DownloadStatus* self)
    {
        *(int*)((nint)self + 36) = 0;
        *(int*)((nint)self + 40) = 0;
        *(long*)((nint)self + 48) = 0L;
        *(int*)((nint)self + 56) = 0;
        *(int*)((nint)self + 60) = 0;
        *(int*)((nint)self + 100) = 0;
        *(sbyte*)((nint)self + 104) = 0;
        *(int*)((nint)self + 108) = 0;
    }

    /// <summary>
    /// Field-by-field copy. The DStrings at +0 and +64 go through AssignFrom, and the ints, the
    /// 64-bit value at +48 and the byte at +104 are copied directly.
    /// </summary>
    internal static unsafe void DownloadStatusCopy(HttpReader.DownloadStatus* self, HttpReader.DownloadStatus* other)
    {
        AssignFrom((DString*)self, (DString*)other);
        *(int*)((nint)self + 36) = *(int*)((nint)other + 36);
        *(int*)((nint)self + 40) = *(int*)((nint)other + 40);
        *(long*)((nint)self + 48) = *(long*)((nint)other + 48);
        *(int*)((nint)self + 60) = *(int*)((nint)other + 60);
        *(int*)((nint)self + 56) = *(int*)((nint)other + 56);
        *(int*)((nint)self + 100) = *(int*)((nint)other + 100);
        AssignFrom((DString*)((nint)self + 64), (DString*)((nint)other + 64));
        *(sbyte*)((nint)self + 104) = *(sbyte*)((nint)other + 104);
        *(int*)((nint)self + 108) = *(int*)((nint)other + 108);
    }

    /// <summary>
    /// Stores only the pointer at +928. Nothing previously stored there is released.
    /// </summary>
    internal static unsafe void HttpReaderSetAbortChecker(HttpReader.CHttpReader* self, CAbortChecker* aChecker)
    {
        *(int*)((nint)self + 928) = (int)aChecker;
    }

    /// <summary>
    /// Stores the reporter pointer at +924 without touching the old value.
    /// </summary>
    internal static unsafe void gqp(HttpReader.CHttpReader* self, HttpReader.CHttpReaderStatusReporter* pReporter)
    {
        *(int*)((nint)self + 924) = (int)pReporter;
    }

    /// <summary>
    /// Starts by clearing the leading connect-spec part, since the crawl spec is also used as a
    /// CHttpConnectSpec at offset 0. It then zeroes its own counters and 64-bit values, empties the
    /// three string sets and clears the form-auth info at +596.
    /// </summary>
    internal static unsafe void HttpCrawlSpecClear(HttpReader.CHttpCrawlSpec* self)
    {
        HttpConnectSpecClear((HttpReader.CHttpConnectSpec*)self);
        *(int*)((nint)self + 264) = 0;
        StringSetClear((DStringSet*)((nint)self + 396));
        StringSetClear((DStringSet*)((nint)self + 496));
        StringSetClear((DStringSet*)((nint)self + 296));
        *(int*)((nint)self + 288) = 0;
        *(long*)((nint)self + 272) = 0L;
        *(long*)((nint)self + 280) = 0L;
        *(int*)((nint)self + 292) = 0;
        HttpFormAuthInfoClear((CHttpFormAuthInfo*)((nint)self + 596));
        *(int*)((nint)self + 260) = 0;
    }

    /// <summary>
    /// Copies other into self through HttpCrawlSpecCopy and returns self, so it can be used as an
    /// assignment.
    /// </summary>
    internal static unsafe HttpReader.CHttpCrawlSpec* gqr(HttpReader.CHttpCrawlSpec* self, HttpReader.CHttpCrawlSpec* other)
    {
        HttpCrawlSpecCopy(self, other);
        return self;
    }

    /// <summary>
    /// Replaces the reader in the holder at +1584, marks the holder as owning whenever the new
    /// pointer is non-null, and shares the result with the rest of the spider.
    /// </summary>
    internal static unsafe void gqs(HttpReader.CSpider* self, HttpReader.CHttpReader* aReader)
    {
        // The holder keeps the pointer at +0 and an ownership flag at +4. HttpReaderHolderRelease runs while the
        // previous pointer and flag are still in place, before they are overwritten.
        HttpReaderHolder* holder = (HttpReaderHolder*)((nint)self + 1584);
        HttpReaderHolderRelease(holder);
        *(int*)holder = (int)aReader;
        int hasReader;
        if ((nint)aReader == 0)
        {
            hasReader = 0;
        }
        else
        {
            hasReader = 1;
        }

        // Passing a null reader leaves the holder empty with the ownership byte at 0.
        int owns = hasReader;
        *(sbyte*)((nint)holder + 4) = (sbyte)owns;
        // SpiderShareReader runs after the new reader is stored so it sees the replacement.
        SpiderShareReader(self);
    }

    /// <summary>
    /// Measures the wide filename up to its terminator, treating null as 0 characters, then sets
    /// the cache-folder string at +660 to exactly that many characters.
    /// </summary>
    internal static unsafe void SpiderSetCacheFolder(HttpReader.CSpider* self, char* filename)
    {
        char* end;
        int length;
        CSFilename* target = (CSFilename*)((nint)self + 660);
        if (filename == null)
        {
            length = 0;
        }
        else
        {
            end = filename;
            if (*(short*)filename != 0)
            {
                do
                {
                    end = (char*)((nint)end + 2);
                }
                while (*(short*)end != 0);
            }

            length = (int)((nint)end - (nint)filename >> 1);
        }

        AtlStringSetChars((ATL.WideCStringBase*)target, filename, length);
    }

    /// <summary>
    /// Reads the pointer slot of the holder at +1584 that gqs and WebSourceSetReader write; the
    /// ownership byte is not consulted.
    /// </summary>
    internal static unsafe HttpReader.CHttpReader* SpiderGetReader(HttpReader.CSpider* self)
    {
        return (HttpReader.CHttpReader*)*(int*)((nint)self + 1584);
    }

    /// <summary>
    /// Appends the crawl spec to the site list at +5952 through SiteListAppend.
    /// </summary>
    internal static unsafe void WebSourceAddSite(HttpReader.CWebDataSource* self, HttpReader.CHttpCrawlSpec* item)
    {
        SiteListAppend((CrawlSpecArray*)((nint)self + 5952), item);
    }

    /// <summary>
    /// Reads the reader pointer at +4112, which is the embedded spider's holder slot (2528 + 1584),
    /// and copies its status block at +328 into status. With no reader set, status is left as the
    /// caller passed it.
    /// </summary>
    internal static unsafe void WebSourceGetDownloadStatus(HttpReader.CWebDataSource* self, HttpReader.DownloadStatus* status)
    {
        HttpReader.CHttpReader* reader = (HttpReader.CHttpReader*)*(int*)((nint)self + 4112);
        if (reader != null)
        {
            DownloadStatusTSGet((HttpReader.DownloadStatusTS*)((nint)reader + 328), status);
        }
    }

    /// <summary>
    /// Same replace-release-share sequence as gqs, applied to the spider embedded at +2528.
    /// </summary>
    internal static unsafe void WebSourceSetReader(HttpReader.CWebDataSource* self, HttpReader.CHttpReader* aReader)
    {
        HttpReaderHolder* holder;
        HttpReader.CSpider* spider = (HttpReader.CSpider*)((nint)self + 2528);
        holder = (HttpReaderHolder*)((nint)spider + 1584);
        HttpReaderHolderRelease(holder);
        *(int*)holder = (int)aReader;
        int hasReader;
        if ((nint)aReader == 0)
        {
            hasReader = 0;
        }
        else
        {
            hasReader = 1;
        }

        int owns = hasReader;
        *(sbyte*)((nint)holder + 4) = (sbyte)owns;
        SpiderShareReader(spider);
    }

    /// <summary>
    /// The crawling flag at +6720 is also the guard that WebSourceStartCrawl checks.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WebSourceIsCrawling(HttpReader.CWebDataSource* self)
    {
        return *(byte*)((nint)self + 6720) != 0;
    }

    internal static unsafe void WebSourceStartCrawl(HttpReader.CWebDataSource* self)
    {
        // WebSourceRestartCrawl runs only while the flag at +6720 is clear.
        if (*(byte*)((nint)self + 6720) == 0)
        {
            WebSourceRestartCrawl(self);
        }
    }

    /// <summary>
    /// The item count at +4. The allocated slot count is the separate int at +0 that
    /// SiteListSetData writes.
    /// </summary>
    internal static unsafe int SiteListCount(CrawlSpecArray* self)
    {
        return *(int*)((nint)self + 4);
    }

    /// <summary>
    /// Elements are 744 bytes apart starting at the pointer at +8, so index 2 is at byte offset
    /// 1488.
    /// </summary>
    internal static unsafe HttpReader.CHttpCrawlSpec* SiteListAt(CrawlSpecArray* self, int i)
    {
        if (i >= 0 && i < *(int*)((nint)self + 4))
        {
            return (HttpReader.CHttpCrawlSpec*)(i * 744 + *(int*)((nint)self + 8));
        }

        // An index outside [0, count) yields the default item stored inline at +16 rather than
        // null. Callers therefore always get a valid spec, but it is not part of the list.
        return (HttpReader.CHttpCrawlSpec*)((nint)self + 16);
    }

    /// <summary>
    /// True when the holder's pointer slot is zero, whatever its ownership byte holds.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool grk(HttpReaderHolder* self)
    {
        return *(int*)self == 0 ? true : false;
    }

    internal static unsafe HttpReader.CHttpReader* grl(HttpReaderHolder* self)
    {
        return (HttpReader.CHttpReader*)*(int*)self;
    }

    /// <summary>
    /// Releases the current pointer first, then stores p with ownership set when p is non-null, and
    /// returns p itself rather than the holder.
    /// </summary>
    internal static unsafe HttpReader.CHttpReader* grm(HttpReaderHolder* self, HttpReader.CHttpReader* p)
    {
        HttpReaderHolderRelease(self);
        *(int*)self = (int)p;
        int hasPointer;
        if ((nint)p == 0)
        {
            hasPointer = 0;
        }
        else
        {
            hasPointer = 1;
        }

        int owns = hasPointer;
        *(sbyte*)((nint)self + 4) = (sbyte)owns;
        return p;
    }

    internal static unsafe HttpReader.CHttpReader* grn(HttpReaderHolder* self)
    {
        return (HttpReader.CHttpReader*)*(int*)self;
    }

    internal static unsafe void SiteListFreeData(CrawlSpecArray* self)
    {
        // The array pointer is cleared after HttpCrawlSpecDelete, so a second call does nothing.
        uint items = (uint)(*(int*)((nint)self + 8));
        if (items != 0u)
        {
            HttpCrawlSpecDelete((HttpReader.CHttpCrawlSpec*)items, 3u);
            *(int*)((nint)self + 8) = 0;
        }
    }

    /// <summary>
    /// When the int at +760 is nonzero, copies the default item at +16 into every slot from the
    /// current count (+4) up to the allocated size (+0). Slots below the count and the count itself
    /// are unchanged.
    /// </summary>
    internal static unsafe void SiteListFillDefaults(CrawlSpecArray* self)
    {
        if (*(int*)((nint)self + 760) != 0)
        {
            int index = *(int*)((nint)self + 4);
            if (index < *(int*)self)
            {
                int offset;
                CrawlSpecArray* itemsField;
                CrawlSpecArray* defaultItem = (CrawlSpecArray*)((nint)self + 16);
                itemsField = (CrawlSpecArray*)((nint)self + 8);
                // With count 3 and size 5, slots 3 and 4 are filled at byte offsets 2232 and 2976
                // from the array pointer.
                offset = index * 744;
                do
                {
                    HttpCrawlSpecCopy((HttpReader.CHttpCrawlSpec*)(offset + *(int*)itemsField), (HttpReader.CHttpCrawlSpec*)defaultItem);
                    index = index + 1;
                    offset = offset + 744;
                }
                while (index < *(int*)self);
            }
        }
    }

    /// <summary>
    /// Frees the old array before adopting tempNewArray and recording aSize at +0. The count at +4
    /// is not changed here.
    /// </summary>
    internal static unsafe void SiteListSetData(CrawlSpecArray* self, int aSize, HttpReader.CHttpCrawlSpec* tempNewArray)
    {
        SiteListFreeData(self);
        *(int*)((nint)self + 8) = (int)tempNewArray;
        *(int*)self = aSize;
    }

    /// <summary>
    /// Stores v as a bool at +1548.
    /// </summary>
    internal static unsafe void gru(DLogger* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool v)
    {
        *(bool*)((nint)self + 1548) = v;
    }

    /// <summary>
    /// Returns 1 when strIsBlank reports the text at +32 as blank and 0 otherwise; gry returns that
    /// same pointer.
    /// </summary>
    internal static unsafe int grx(DStringProperty* self)
    {
        return strIsBlank((sbyte*)*(int*)((nint)self + 32)) ? 1 : 0;
    }

    internal static unsafe sbyte* gry(DStringProperty* self)
    {
        return (sbyte*)*(int*)((nint)self + 32);
    }

    /// <summary>
    /// Zeroes the int at +0, the pointer at +4 and the flag byte at +8, the same state gsg leaves
    /// behind.
    /// </summary>
    internal static unsafe void grz(qd* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(sbyte*)((nint)self + 8) = 0;
    }

    /// <summary>
    /// Starts from the same zeroed state as grz and calls gsb with true only for a positive aSize.
    /// A size of 0 or less leaves it empty, and self is returned.
    /// </summary>
    internal static unsafe qd* gsa(qd* self, int aSize)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(sbyte*)((nint)self + 8) = 0;
        if (aSize > 0)
        {
            gsb(self, aSize, true);
        }

        return self;
    }

    /// <summary>
    /// Deletes the buffer at +4 only when it is non-null and the byte at +8 is set. It then zeroes
    /// all three fields, so a second call finds nothing to delete.
    /// </summary>
    internal static unsafe void gsg(qd* self)
    {
        uint buffer = (uint)(*(int*)((nint)self + 4));
        if (buffer != 0u && *(byte*)((nint)self + 8) != 0)
        {
            delete((void*)buffer);
        }

        *(int*)((nint)self + 4) = 0;
        *(sbyte*)((nint)self + 8) = 0;
        *(int*)self = 0;
    }

    /// <summary>
    /// Calls gsg and does nothing else.
    /// </summary>
    internal static unsafe void gsh(qd* self)
    {
        gsg(self);
    }

    /// <summary>
    /// Returns the int at +16; gsm returns the character pointer at +8 of the same object.
    /// </summary>
    internal static unsafe int gsk(CConvertedDotNetString* self)
    {
        return *(int*)((nint)self + 16);
    }

    /// <summary>
    /// Returns the buffer pointer at +4 that gsg may delete.
    /// </summary>
    internal static unsafe char* gsl(qd* self)
    {
        return (char*)*(int*)((nint)self + 4);
    }

    internal static unsafe char* gsm(CConvertedDotNetString* self)
    {
        return (char*)*(int*)((nint)self + 8);
    }

    /// <summary>
    /// Same terminator scan as SpiderSetCacheFolder, treating null as 0 characters. Returns self
    /// after setting the text.
    /// </summary>
    internal static unsafe CSFilename* gsp(CSFilename* self, char* s)
    {
        char* end;
        int length;
        if (s == null)
        {
            length = 0;
        }
        else
        {
            end = s;
            if (*(short*)s != 0)
            {
                do
                {
                    end = (char*)((nint)end + 2);
                }
                while (*(short*)end != 0);
            }

            length = (int)((nint)end - (nint)s >> 1);
        }

        AtlStringSetChars((ATL.WideCStringBase*)self, s, length);
        return self;
    }

    /// <summary>
    /// Initializes the wide string from s through AtlStringInit and returns self.
    /// </summary>
    internal static unsafe CSFilename* SFilenameInit(CSFilename* self, char* s)
    {
        AtlStringInit((ATL.WideCString*)self, s);
        return self;
    }

    /// <summary>
    /// Bounded move: returns 0 on success, and on a bad argument sets errno, calls the
    /// invalid-parameter handler and returns that same code. memmove is used, so the source and
    /// destination may overlap.
    /// </summary>
    internal static unsafe int gsq(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
    {
        // A zero source size succeeds before any pointer check runs, so null pointers with size 0
        // return 0.
        if (_SourceSize == 0)
        {
            return 0;
        }

        if (_Destination == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }

        if (_Source == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }

        if (_DestinationSize < _SourceSize)
        {
            *_errno() = 34;
            _invalid_parameter_noinfo();
            return 34;
        }

        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    internal static unsafe void gss()
    {
        AtlGetStringMgr();
    }

    /// <summary>
    /// Sets the flag at +16 that AbortCheckerIsAborted checks.
    /// </summary>
    internal static unsafe void AbortCheckerSetAborted(CAbortChecker* self)
    {
        *(int*)((nint)self + 16) = 1;
    }

    internal static unsafe int AbortCheckerIsAborted(CAbortChecker* self)
    {
        int aborted;
        // Reports aborted when either +32 or the flag that AbortCheckerSetAborted sets at +16 is
        // nonzero.
        if (*(int*)((nint)self + 32) == 0 && *(int*)((nint)self + 16) == 0)
        {
            aborted = 0;
        }
        else
        {
            aborted = 1;
        }

        return aborted;
    }

    /// <summary>
    /// True for the HTTP statuses 401 Unauthorized, 403 Forbidden and 407 Proxy Authentication
    /// Required.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsAuthStatus(int er)
    {
        int result;
        switch (er)
        {
            case 401:
            case 403:
            case 407:
                result = 1;
                break;
            default:
                result = 0;
                break;
        }

        return (byte)result != 0;
    }

    /// <summary>
    /// The same 401, 403 and 407 test as IsAuthStatus, extended to also return true for 88003.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool gtb(int er)
    {
        int isAuthError;
        switch (er)
        {
            case 401:
            case 403:
            case 407:
                isAuthError = 1;
                break;
            default:
                isAuthError = 0;
                break;
        }

        int result;
        if ((byte)isAuthError == 0 && er != 88003)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return (byte)result != 0;
    }

    /// <summary>
    /// True for every value from 500 to 599.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool gtc(int er)
    {
        int result;
        // Subtracting 500 and comparing unsigned covers both bounds: 599 gives 99 (true) and 600
        // gives 100 (false), while 499 wraps to 4294967295 (false).
        if (unchecked((uint)(er - 500)) > 99)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return (byte)result != 0;
    }

    /// <summary>
    /// The same 500 to 599 test as gtc, extended to also return true for 88005.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool gtd(int er)
    {
        int isServerError;
        if (unchecked((uint)(er - 500)) > 99)
        {
            isServerError = 0;
        }
        else
        {
            isServerError = 1;
        }

        int result;
        if ((byte)isServerError == 0 && er != 88005)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return (byte)result != 0;
    }

    /// <summary>
    /// Copies spec into the reader's connect spec at +664, the same field SpiderSetConnectSpec
    /// writes through the spider's holder.
    /// </summary>
    internal static unsafe void gte(HttpReader.CHttpReader* self, HttpReader.CHttpConnectSpec* spec)
    {
        HttpConnectSpecCopy((HttpReader.CHttpConnectSpec*)((nint)self + 664), spec);
    }

    /// <summary>
    /// Stores the 64-bit limit at +952.
    /// </summary>
    internal static unsafe void HttpReaderSetSizeLimit(HttpReader.CHttpReader* self, long v)
    {
        *(long*)((nint)self + 952) = v;
    }

    /// <summary>
    /// Stores v in the int at +40.
    /// </summary>
    internal static unsafe void gtk(CStringHashTable* self, int v)
    {
        *(int*)((nint)self + 40) = v;
    }

    /// <summary>
    /// Initializes the table through StringHashTableInit with the fixed argument 7919.
    /// </summary>
    internal static unsafe void StringHashTableInitDefault(CStringHashTable* self)
    {
        StringHashTableInit(self, 7919);
    }

    /// <summary>
    /// Item count at +228, the same value gtq reads before inserting.
    /// </summary>
    internal static unsafe int StringHashTableCount(CStringHashTable* self)
    {
        return *(int*)((nint)self + 228);
    }

    /// <summary>
    /// Returns 0 for a negative index or when the node pointer found in the node array at +176 is
    /// null. Otherwise returns the int value at +8 of the node.
    /// </summary>
    internal static unsafe int StringHashTableValueAt(CStringHashTable* self, int iItem)
    {
        if (iItem < 0)
        {
            return 0;
        }

        CStringHashTable.HashNode* node = (CStringHashTable.HashNode*)*(int*)HashNodeSegArrayItem((HashNodeSegArray*)((nint)self + 176), iItem);
        if (node != null)
        {
            return *(int*)((nint)node + 8);
        }

        return 0;
    }

    /// <summary>
    /// Same lookup as StringHashTableValueAt, returning the key pointer at +4 of the node, or null.
    /// </summary>
    internal static unsafe sbyte* StringHashTableKeyAt(CStringHashTable* self, int iItem)
    {
        if (iItem < 0)
        {
            return null;
        }

        CStringHashTable.HashNode* node = (CStringHashTable.HashNode*)*(int*)HashNodeSegArrayItem((HashNodeSegArray*)((nint)self + 176), iItem);
        if (node != null)
        {
            return (sbyte*)*(int*)((nint)node + 4);
        }

        return null;
    }

    internal static unsafe int gtq(CStringHashTable* self, sbyte* s)
    {
        // The count is read before StringHashTableSet runs, and that same value is passed to StringHashTableSet as the item's
        // value and returned.
        int count = *(int*)((nint)self + 228);
        StringHashTableSet(self, s, count);
        return count;
    }

    /// <summary>
    /// Passes the int stored at +32, the URL text pointer that gxb also reads, to UrlSplit and
    /// returns its result.
    /// </summary>
    internal static unsafe int gtv(DUrl2* self, DString* service, DString* server, DString* @object, DString* port)
    {
        return UrlSplit(*(int*)((nint)self + 32), service, server, @object, port);
    }

    /// <summary>
    /// Returns the byte at +78 as 0 to 255; gtz does the same for +77.
    /// </summary>
    internal static unsafe int gty(CUrlIterator* self)
    {
        return *(byte*)((nint)self + 78);
    }

    internal static unsafe int gtz(CUrlIterator* self)
    {
        return *(byte*)((nint)self + 77);
    }

    /// <summary>
    /// Resets what the filter setters fill. The filter list at +360 gets the same clearing as gzf,
    /// then the three string sets at +0, +100 and +200 are emptied in both filters at +784 and
    /// +1088. The reader pointer at +780 and the int at +1392 are kept.
    /// </summary>
    internal static unsafe void guf(HttpReader.CWebFilter* self)
    {
        CFilenameFilter* secondFilter, firstFilter;
        FilenameFilterSegArray* filterList = (FilenameFilterSegArray*)((nint)self + 360);
        *(int*)((nint)filterList + 48) = 0;
        if (*(byte*)((nint)filterList + 112) != 0)
        {
            haj(filterList, 0);
        }

        firstFilter = (CFilenameFilter*)((nint)self + 784);
        StringSetClear((DStringSet*)firstFilter);
        StringSetClear((DStringSet*)((nint)firstFilter + 100));
        StringSetClear((DStringSet*)((nint)firstFilter + 200));
        secondFilter = (CFilenameFilter*)((nint)self + 1088);
        StringSetClear((DStringSet*)secondFilter);
        StringSetClear((DStringSet*)((nint)secondFilter + 100));
        StringSetClear((DStringSet*)((nint)secondFilter + 200));
    }

    /// <summary>
    /// Includes and excludes both go to the filter at +784; WebFilterSetExcludes uses the same one.
    /// </summary>
    internal static unsafe void WebFilterSetIncludes(HttpReader.CWebFilter* self, DStringSet* f)
    {
        FilenameFilterSetIncludes((CFilenameFilter*)((nint)self + 784), f);
    }

    internal static unsafe void WebFilterSetExcludes(HttpReader.CWebFilter* self, DStringSet* f)
    {
        FilenameFilterSetExcludes((CFilenameFilter*)((nint)self + 784), f);
    }

    internal static unsafe void WebFilterSetReader(HttpReader.CWebFilter* self, HttpReader.CHttpReader* pReader)
    {
        *(int*)((nint)self + 780) = (int)pReader;
    }

    /// <summary>
    /// Server names are stored as the include set of the second filter at +1088, not the one at
    /// +784.
    /// </summary>
    internal static unsafe void WebFilterSetServers(HttpReader.CWebFilter* self, DStringSet* s)
    {
        FilenameFilterSetIncludes((CFilenameFilter*)((nint)self + 1088), s);
    }

    internal static unsafe void guk(HttpReader.CWebFilter* self, int v)
    {
        *(int*)((nint)self + 1392) = v;
    }

    /// <summary>
    /// If the writer is still open (flag at +0), closes it first so the file can be read back. Then
    /// opens the file named at +36 and attaches its stream to the buffer at +320. The read flag at
    /// +1 is set only on success.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gun(HttpReader.CTempListInFile* self)
    {
        if (*(byte*)self != 0)
        {
            heg((CWriterToFile*)((nint)self + 80));
            *(sbyte*)self = 0;
        }

        CInputFileBuffer* fileStream, buffer;
        sbyte* fileName = (sbyte*)*(int*)((nint)self + 36);
        buffer = (CInputFileBuffer*)((nint)self + 320);
        fileStream = (CInputFileBuffer*)((nint)buffer + 240);
        // hol returning -1 means the open failed; the method then returns false with the read flag
        // unchanged.
        if (hol((CFileInputStream*)fileStream, fileName) != -1)
        {
            hnz((CInputStreamBuffer*)buffer, GetReaderStream((dtsInputStreamReader*)fileStream), 0);
            *(sbyte*)((nint)self + 1) = 1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Closes the writer at +80 only when the open flag is set, then clears that flag, so repeated
    /// calls do nothing.
    /// </summary>
    internal static unsafe void gur(HttpReader.CTempListInFile* self)
    {
        if (*(byte*)self != 0)
        {
            heg((CWriterToFile*)((nint)self + 80));
            *(sbyte*)self = 0;
        }
    }

    /// <summary>
    /// Sets +480 to -1, zeroes the count at +48, calls hcr when the byte at +112 is set, and
    /// empties the hash table at +120.
    /// </summary>
    internal static unsafe void gux(HttpReader.CCrawlList* self)
    {
        *(int*)((nint)self + 480) = -1;
        *(int*)((nint)self + 48) = 0;
        if (*(byte*)((nint)self + 112) != 0)
        {
            hcr((mk*)self, 0);
        }

        StringHashTableClear((CStringHashTable*)((nint)self + 120));
    }

    internal static unsafe void LinkTraceSetFilename(HttpReader.CLinkTraceOutput* self, char* aName)
    {
        WStringAssignText((DWString*)((nint)self + 36), aName);
    }

    /// <summary>
    /// Stores the checker before SpiderShareReader runs, so that call sees the new checker.
    /// </summary>
    internal static unsafe void SpiderSetAbortChecker(HttpReader.CSpider* self, CAbortChecker* aChecker)
    {
        *(int*)((nint)self + 2988) = (int)aChecker;
        SpiderShareReader(self);
    }

    /// <summary>
    /// Stores p at +2992 only.
    /// </summary>
    internal static unsafe void gvd(HttpReader.CSpider* self, dtsErrorInfo* p)
    {
        *(int*)((nint)self + 2992) = (int)p;
    }

    /// <summary>
    /// Ignores self and returns IsAbsolutePath's result for s.
    /// </summary>
    internal static unsafe int gvf(HttpReader.CWebDataSource* self, sbyte* s)
    {
        return IsAbsolutePath(s);
    }

    /// <summary>
    /// Fills dest through eci, then zeroes the ints at +32 and +36. The zeros replace whatever eci
    /// wrote there.
    /// </summary>
    internal static unsafe void gvg(HttpReader.CWebDataSource* self, dtsDataSource* dest)
    {
        eci((DDataSourceBase2*)self, dest);
        *(int*)((nint)dest + 36) = 0;
        *(int*)((nint)dest + 32) = 0;
    }

    /// <summary>
    /// Returns -1 without touching fileInfo; gvi does the same for stream.
    /// </summary>
    internal static unsafe int gvh(HttpReader.CWebDataSource* self, dtsDataSourceFileInfo* fileInfo)
    {
        return -1;
    }

    internal static unsafe int gvi(HttpReader.CWebDataSource* self, dtsInputStream* stream)
    {
        return -1;
    }

    internal static unsafe void gvk(CHttpSitemap* self, HttpReader.CHttpReader* aReader)
    {
        *(int*)((nint)self + 308) = (int)aReader;
    }

    internal static unsafe void gvl(CHttpSitemap* self, CAbortChecker* aAbortChecker)
    {
        *(int*)((nint)self + 312) = (int)aAbortChecker;
    }

    /// <summary>
    /// Records the URL in the table at +384 with errorCode as its value, through
    /// StringHashTableSet.
    /// </summary>
    internal static unsafe void WebCacheAddUrl(HttpReader.CWebCache* self, sbyte* url, int errorCode)
    {
        StringHashTableSet((CStringHashTable*)((nint)self + 384), url, errorCode);
    }

    internal static unsafe void gwd(CFileException* self)
    {
        DStringDestroy((DString*)self);
    }

    /// <summary>
    /// Always destroys the members. Only when bit 0 of flags is set is the 2024-byte object freed,
    /// and self is returned either way.
    /// </summary>
    internal static unsafe void* WebCacheDestroy(HttpReader.CWebCache* self, uint flags)
    {
        WebCacheDestroyMembers(self);

        if ((flags & 1) != 0)
        {
            delete(self, 2024u);
        }

        return self;
    }

    /// <summary>
    /// Reads the reader pointer from the holder at +1584 and copies spec into that reader's connect
    /// spec at +664, the field gte writes.
    /// </summary>
    internal static unsafe void SpiderSetConnectSpec(HttpReader.CSpider* self, HttpReader.CHttpConnectSpec* spec)
    {
        HttpConnectSpecCopy((HttpReader.CHttpConnectSpec*)(*(int*)((nint)self + 1584) + 664), spec);
    }

    /// <summary>
    /// Sets self's URL from the text pointer at +32 of other through fum and returns self.
    /// </summary>
    internal static unsafe DUrl2* gxb(DUrl2* self, DUrl2* other)
    {
        fum((DUrl*)self, (sbyte*)*(int*)((nint)other + 32));
        return self;
    }

    /// <summary>
    /// Skips leading spaces (32) and tabs (9) and returns the first other byte, which may be the
    /// terminator. A null input returns null.
    /// </summary>
    internal static unsafe sbyte* gxc(sbyte* p)
    {
        if (p != null)
        {
            do
            {
                sbyte ch = *p;
                if (ch != 32 && ch != 9)
                {
                    break;
                }

                p = (sbyte*)((nint)p + 1);
            }
            while (p != null);
        }

        return p;
    }

    /// <summary>
    /// True when IsAbsolutePath returns 0 for s.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gxd(sbyte* s)
    {
        return IsAbsolutePath(s) == 0;
    }

    /// <summary>
    /// Delegates the decision and the why text to the web filter embedded at +1592.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SpiderAllowsUrl(HttpReader.CSpider* self, sbyte* url, DString* why)
    {
        return WebFilterAllowsUrl((HttpReader.CWebFilter*)((nint)self + 1592), url, why);
    }

    /// <summary>
    /// Increments the counter at +704.
    /// </summary>
    internal static unsafe void SpiderCountUrl(HttpReader.CSpider* self, sbyte* url)
    {
        *(int*)((nint)self + 704) = *(int*)((nint)self + 704) + 1;
    }

    /// <summary>
    /// Sets the int at +5928 to 1.
    /// </summary>
    internal static unsafe void gxq(HttpReader.CWebDataSource* self)
    {
        *(int*)((nint)self + 5928) = 1;
    }

    /// <summary>
    /// Records tempName at +2220 before opening, so the name is stored even when
    /// FileInputStreamOpen fails. Returns the open result.
    /// </summary>
    internal static unsafe int SpiderFileOpen(CSpiderFile* self, sbyte* tempName)
    {
        DStringAssignText((DString*)((nint)self + 2220), tempName);
        return FileInputStreamOpen((DFileInputStream*)self, tempName);
    }

    internal static unsafe void SpiderFileSetUrl(CSpiderFile* self, sbyte* s)
    {
        DStringAssignText((DString*)((nint)self + 2184), s);
    }

    /// <summary>
    /// Fills dest from the base input stream, then overwrites its first field with the text at
    /// +2216. That is the buffer (offset 32) of the URL string at +2184 that SpiderFileSetUrl sets.
    /// </summary>
    internal static unsafe void SpiderFileExportStream(CSpiderFile* self, dtsInputStream* dest)
    {
        InputStreamFillRecord((DInputStreamBase*)self, dest);
        // A blank URL leaves the first field exactly as InputStreamFillRecord set it.
        if (!strIsBlank((sbyte*)*(int*)((nint)self + 2216)))
        {
            *(int*)dest = *(int*)((nint)self + 2216);
        }
    }

    /// <summary>
    /// Returns 1 while the cache holds more URLs than the cursor at +6732 plus one, or more
    /// failures than the int at +6736 plus one. After WebSourceResetCursor the first limit is 0, so
    /// a cache with a single URL already gives 1.
    /// </summary>
    internal static unsafe int WebSourceHasNextDoc(HttpReader.CWebDataSource* self)
    {
        int result = 1;
        HttpReader.CWebDataSource* cache = (HttpReader.CWebDataSource*)((nint)self + 504);
        int secondLimit;
        int firstLimit = *(int*)((nint)self + 6732) + 1;
        if (WebCacheUrlCount((HttpReader.CWebCache*)cache) <= firstLimit)
        {
            secondLimit = *(int*)((nint)self + 6736) + 1;
            if (WebCacheFailedCount((HttpReader.CWebCache*)cache) <= secondLimit)
            {
                result = 0;
            }
        }

        return result;
    }

    internal static unsafe void gyi(HttpReader.CWebDataSource* self)
    {
    }

    /// <summary>
    /// Sets the cursor to -1, which makes WebSourceHasNextDoc compare the URL count against 0.
    /// Always returns 0.
    /// </summary>
    internal static unsafe int WebSourceResetCursor(HttpReader.CWebDataSource* self)
    {
        *(int*)((nint)self + 6732) = -1;
        return 0;
    }

    internal static unsafe void gyy(FilenameFilterSegArray* self, CFilenameFilter* v)
    {
        // Storage is grown to count+1 before the count is raised, so FilterSegArrayAtGrow can address the new last
        // slot that receives the copy of v.
        FilterSegArrayReserve(self, *(int*)((nint)self + 48) + 1);
        *(int*)((nint)self + 48) = *(int*)((nint)self + 48) + 1;
        int count = *(int*)((nint)self + 48);
        // With an initial count of 2, storage is reserved for 3, the count becomes 3 and v is
        // copied into slot 2.
        hbh(FilterSegArrayAtGrow(self, count - 1), v);
    }

    /// <summary>
    /// Returns the holder's pointer slot at +0; gzb does the same.
    /// </summary>
    internal static unsafe HttpReader.CHttpReader* gza(HttpReaderHolder* self)
    {
        return (HttpReader.CHttpReader*)*(int*)self;
    }

    internal static unsafe HttpReader.CHttpReader* gzb(HttpReaderHolder* self)
    {
        return (HttpReader.CHttpReader*)*(int*)self;
    }

    internal static unsafe void gzc(HttpReaderHolder* self)
    {
        HttpReaderHolderRelease(self);
    }

    /// <summary>
    /// Zeroes the pointer and ownership byte before HttpReaderHolderRelease runs, so the release
    /// sees a null pointer and a clear flag instead of the prior contents. It then stores p with
    /// ownership set when p is non-null, and returns the holder.
    /// </summary>
    internal static unsafe HttpReaderHolder* gzd(HttpReaderHolder* self, HttpReader.CHttpReader* p)
    {
        *(sbyte*)((nint)self + 4) = 0;
        *(int*)self = 0;
        HttpReaderHolderRelease(self);
        *(int*)self = (int)p;
        int hasPointer;
        if ((nint)p == 0)
        {
            hasPointer = 0;
        }
        else
        {
            hasPointer = 1;
        }

        int owns = hasPointer;
        *(sbyte*)((nint)self + 4) = (sbyte)owns;
        return self;
    }

    internal static unsafe void gze(pm* self, int count)
    {
    }

    /// <summary>
    /// Zeroes the count at +48 and calls haj only when the byte at +112 is set, the same clearing
    /// guf applies to its filter list.
    /// </summary>
    internal static unsafe void gzf(FilenameFilterSegArray* self)
    {
        *(int*)((nint)self + 48) = 0;
        if (*(byte*)((nint)self + 112) != 0)
        {
            haj(self, 0);
        }
    }

    internal static unsafe int FilterSegArrayCount(FilenameFilterSegArray* self)
    {
        return *(int*)((nint)self + 48);
    }

    /// <summary>
    /// Returns the element through FilterSegArrayAtGrow, so it does not check i against
    /// FilterSegArrayCount.
    /// </summary>
    internal static unsafe CFilenameFilter* FilterSegArrayAt(FilenameFilterSegArray* self, int i)
    {
        return FilterSegArrayAtGrow(self, i);
    }

    internal static unsafe void HashNodeSegArrayClear(HashNodeSegArray* self)
    {
        // Nothing is released unless +120 is set. +121 then chooses between
        // HashNodeSegArrayDeleteRange over items 0..count-1 and HashNodeSegArrayTrim. The count is
        // zeroed in every case.
        if (*(byte*)((nint)self + 120) != 0)
        {
            if (*(byte*)((nint)self + 121) != 0)
            {
                HashNodeSegArrayDeleteRange(self, 0, *(int*)((nint)self + 52) - 1);
            }
            else
            {
                HashNodeSegArrayTrim(self, 0);
            }
        }

        *(int*)((nint)self + 52) = 0;
    }

    /// <summary>
    /// Returns the count at +52 that HashNodeSegArrayClear zeroes.
    /// </summary>
    internal static unsafe int gzl(HashNodeSegArray* self)
    {
        return *(int*)((nint)self + 52);
    }
}
