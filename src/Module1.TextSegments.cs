internal partial class Module1
{
    /// <summary>
    /// Computes a capacity. When oldSize is positive the request is first raised to at least twice
    /// oldSize. Any result above 512 is then rounded up to 1024 or 2048, or held at no less than
    /// 4096. A non-positive oldSize returns newSize unchanged. Example: oldSize 300 and newSize 10
    /// give 600, which becomes 1024. oldSize 10 and newSize 5 give 20.
    /// </summary>
    internal static int fpj(int oldSize, int newSize)
    {
        if (oldSize > 0)
        {
            int doubled = oldSize * 2;
            newSize = newSize >= doubled ? newSize : doubled;
            // Values up to 512 pass through as computed. Above that, only 1024, 2048 or values of
            // at least 4096 come out, so 513 becomes 1024, 3000 becomes 4096 and 5000 stays 5000.
            if (newSize > 512)
            {
                if (newSize < 1024)
                    newSize = 1024;
                else if (newSize < 2048)
                    newSize = 2048;
                else
                    newSize = newSize >= 4096 ? newSize : 4096;
            }
        }
        return newSize;
    }

    /// <summary>
    /// Passes each byte of s before its terminating zero to dtp, one call per byte in order. An
    /// empty s makes no calls, and the terminator itself is never passed.
    /// </summary>
    internal static unsafe void fpr(DString* a, sbyte* s)
    {
        for (; *s != 0; s++)
            dtp(a, *s);
    }

    /// <summary>
    /// Forwards to the two-argument overload with the flag set to true.
    /// </summary>
    internal static unsafe void fcm(DString* a)
    {
        fcm(a, true);
    }

    /// <summary>
    /// Hands IsPlainText the text pointer at offset 32 and the length at offset 24. fta passes this
    /// same pair to DStringAssignChars.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fau(DString* a)
    {
        return IsPlainText((sbyte*)*(int*)((byte*)a + 32), *(int*)((byte*)a + 24));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool duk(DString* a, sbyte c)
    {
        // A zero c is rejected first because strchr treats the terminator as part of the string
        // and would report a match at its end.
        if (c != 0)
        {
            sbyte* text = (sbyte*)*(int*)((byte*)a + 32);
            sbyte* found = strchr(text, c);
            if (found != null && found - text >= 0)
                return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool Ascii_IsAlnum(int c)
    {
        // The unsigned compare checks both digit bounds at once: anything below '0' wraps to a
        // huge value. Example: '/' (47) gives 0xFFFFFFFF, so it is false. Negative sbyte values
        // fail both tests, so high-bit bytes are never alphanumeric.
        return IsAsciiLetter(c) || (uint)(c - '0') <= 9u;
    }

    internal static unsafe sbyte* CStrFindLast(sbyte* text, sbyte* sub)
    {
        // A null or empty text or sub yields null rather than a match.
        if (sub == null || *sub == 0 || text == null || *text == 0)
            return null;
        int subLen = CStrLen(sub);
        // The scan starts at the last offset where sub still fits and walks backwards, so the
        // first hit is the rightmost one. With text "abcab" and sub "ab", offset 3 is tried first
        // and returned. If sub is longer than text, the start lies before text and the loop never
        // runs.
        for (sbyte* p = text + CStrLen(text) - subLen; p >= text; p--)
        {
            if (strncmp(p, sub, (uint)subLen) == 0)
                return p;
        }
        return null;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool Ascii_IsSpace(int c)
    {
        // Accepts space and control codes 9 to 13 (tab, line feed, vertical tab, form feed,
        // carriage return), the same set C's isspace uses in the default locale.
        return c == ' ' || (c >= 9 && c <= 13);
    }

    /// <summary>
    /// Zeroes the ints at offsets 8 and 12 and the single byte at 16. Bytes before offset 8 are
    /// left as they are.
    /// </summary>
    internal static unsafe void fpv(AllocByteBuffer* a)
    {
        *(int*)((byte*)a + 8) = 0;
        *(int*)((byte*)a + 12) = 0;
        *((sbyte*)a + 16) = 0;
    }

    internal static unsafe char* fpx(DWString* a)
    {
        return (char*)*(int*)((byte*)a + 20);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    internal static char AsciiToUpper([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char ch)
    {
        // Subtracting 32 maps 'a' to 'z' onto 'A' to 'Z'; for example 'q' (113) becomes 'Q' (81).
        // Every other char, including non-ASCII letters, comes back unchanged.
        if (ch >= 'a' && ch <= 'z')
            return (char)(ch - 32);
        return ch;
    }

    /// <summary>
    /// Reads the module's first int as a handle. fqf tests this same field for non-zero.
    /// </summary>
    internal static unsafe HINSTANCE__* fpy(ProgramModule* a)
    {
        return (HINSTANCE__*)*(int*)a;
    }

    internal static unsafe Utilities.Filename* fqa(Utilities.Filename* a, sbyte* other)
    {
        // Passes -1 as the length, whereas fta passes a stored length. Returning a allows the call
        // to be chained.
        DStringAssignChars((DString*)a, other, -1);
        return a;
    }

    internal static unsafe void fqd(ProgramModule* a)
    {
        // An id of zero at offset 8 means none has been handed out yet, so an id is assigned at
        // most once per module. Interlocked.Increment gives each assignment a distinct counter
        // value across threads.
        if (*(int*)((byte*)a + 8) == 0)
            *(int*)((byte*)a + 8) = System.Threading.Interlocked.Increment(ref LastModuleId);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fqf(ProgramModule* a)
    {
        return *(int*)a != 0;
    }

    internal static unsafe HINSTANCE__* fqi(sbyte* fn)
    {
        // A relative name is not loaded, so no search path can pick up another module.
        if (IsRelativePath(fn))
            return null;
        // Only absolute names reach fqb, and its result is returned as is.
        return fqb(fn);
    }

    internal static unsafe int fqn(ProgramModule* a)
    {
        return *(int*)((byte*)a + 4);
    }

    /// <summary>
    /// The object is handed to WStringFree as a DWString, so its layout must begin like one.
    /// </summary>
    internal static unsafe void fqq(CUiStringFromUtf8* a)
    {
        WStringFree((DWString*)a);
    }

    /// <summary>
    /// Tries the patterns in set order and stops at the first non-zero WildcardMatch result, which
    /// is returned. An empty set returns 0.
    /// </summary>
    internal static unsafe int PatternSetMatch(sbyte* fullName, sbyte* tail, DStringSet* set)
    {
        int result = 0;
        for (int i = 0; result == 0 && i < StringSetItemCount(set); i++)
        {
            sbyte* pattern = StringSetItem(set, i);
            // A pattern with no slash or backslash is tested against tail only. Any pattern
            // holding a separator is tested against fullName. So "*.txt" matches on tail, while
            // "src\*.txt" must match the whole name.
            if (strchr(pattern, '\\') == null && strchr(pattern, '/') == null)
                result = WildcardMatch(tail, pattern);
            else
                result = WildcardMatch(fullName, pattern);
        }
        return result;
    }

    /// <summary>
    /// The filter holds separate string sets at offsets 0, 100 and 200. Each setter clears only its
    /// own set before adding, so setting includes leaves the other two sets intact.
    /// </summary>
    internal static unsafe void FilenameFilterSetIncludes(CFilenameFilter* a, DStringSet* includes)
    {
        StringSetClear((DStringSet*)a);
        for (int i = 0; i < StringSetItemCount(includes); i++)
            FilenameFilterAddInclude(a, StringSetItem(includes, i));
    }

    /// <summary>
    /// Clears the set at offset 200, then adds each item through fqw one at a time.
    /// </summary>
    internal static unsafe void fqv(CFilenameFilter* a, DStringSet* includes)
    {
        StringSetClear((DStringSet*)((byte*)a + 200));
        for (int i = 0; i < StringSetItemCount(includes); i++)
            fqw(a, StringSetItem(includes, i));
    }

    /// <summary>
    /// Copies s into tmp and turns its slashes into backslashes; when the flag at offset 300 is set,
    /// the text is also lower-cased before the buffer is returned. The result
    /// points into tmp, so it stays valid only while tmp is unchanged.
    /// </summary>
    internal static unsafe sbyte* FilenameFilterNormalize(CFilenameFilter* a, sbyte* s, DFilename* tmp)
    {
        DStringAssignText((DString*)tmp, s);
        FilenameReplaceSlashes(tmp, (sbyte)'\\');
        if (*(int*)((byte*)a + 300) != 0)
            ToLower((DString*)tmp);
        // The buffer returned is tmp's text pointer at offset 32, the same field fau reads from a
        // DString.
        return (sbyte*)*(int*)((byte*)tmp + 32);
    }

    internal static unsafe void FilenameFilterSetExcludes(CFilenameFilter* a, DStringSet* excludes)
    {
        // Clears the set at offset 100 before adding, so earlier excludes do not survive a new
        // call.
        StringSetClear((DStringSet*)((byte*)a + 100));
        for (int i = 0; i < StringSetItemCount(excludes); i++)
            FilenameFilterAddExclude(a, StringSetItem(excludes, i));
    }

    internal static int frc(sbyte c)
    {
        // Treats both separator styles alike and returns 1 or 0 as an int, not a bool.
        return (c == '\\' || c == '/') ? 1 : 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool fre(sbyte ch)
    {
        return ch == '\n' || ch == '\r';
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool frg(CTextSegment* a, sbyte* s)
    {
        // Compares only CStrLen(s) bytes starting at the current position at offset 8. This makes
        // it a prefix test, and an empty s always matches because strncmp over zero bytes returns
        // 0.
        uint len = (uint)CStrLen(s);
        return strncmp((sbyte*)*(int*)((byte*)a + 8), s, len) == 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool frk(CTextSegment* a, CTextSegment* dest)
    {
        // Records the position at offset 8 after frj and again after fri. If fri moved it forward,
        // dest gets that span, with both offsets 8 and 4 at the start and offset 0 at the end, the
        // layout fsv writes. On false dest is untouched, and a keeps the position fri left.
        frj(a);
        sbyte* start = (sbyte*)*(int*)((byte*)a + 8);
        fri(a);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 8);
        if (end > start)
        {
            *(int*)((byte*)dest + 8) = (int)start;
            *(int*)((byte*)dest + 4) = (int)start;
            *(int*)dest = (int)end;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool frn(CTextSegment* a, CTextSegment* dest)
    {
        // Same capture pattern as frk, with frm run before the start is recorded and frl bounding
        // the span.
        frm(a);
        sbyte* start = (sbyte*)*(int*)((byte*)a + 8);
        frl(a);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 8);
        if (end > start)
        {
            *(int*)((byte*)dest + 8) = (int)start;
            *(int*)((byte*)dest + 4) = (int)start;
            *(int*)dest = (int)end;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fro(CTextSegment3* a, sbyte* dest, int maxLen)
    {
        frv(a);
        sbyte* start = (sbyte*)*(int*)((byte*)a + 4);
        fru(a);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 4);
        if (end > start)
        {
            // wanted leaves room for a terminator, and size is capped by maxLen. Example: a span
            // of 5 with maxLen 10 gives size 6, so 5 bytes plus a zero are written. With maxLen 4,
            // 3 bytes plus a zero are written.
            int wanted = (int)(end - start) + 1;
            int size = maxLen >= wanted ? wanted : maxLen;
            if (start != null)
            {
                if (dest != null)
                {
                    sbyte* src = start;
                    sbyte* dst = dest;
                    int remaining = size;
                    // The copy also stops early at a zero byte inside the span, and a terminator
                    // is always written after it.
                    while (*src != 0 && remaining-- > 1)
                        *dst++ = *src++;
                    *dst = 0;
                }
            }
            else if (dest != null && size > 0)
            {
                *dest = 0;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Zeroing all three fields leaves an empty segment: fso then reports false and fst reports 0.
    /// </summary>
    internal static unsafe CTextSegment3* frq(CTextSegment3* a)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        *(int*)((byte*)a + 8) = 0;
        return a;
    }

    /// <summary>
    /// Cuts the next token from the current position at offset 4. The token ends at the next
    /// delimiter, or at the end when none is found or the delimiter is empty. The position moves
    /// past the delimiter or to the end. Example on "a,,b" with ",": the calls give "a", then false
    /// for the empty token between the commas, then "b", then false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool frr(CTextSegment3* a, sbyte* delimiter, CTextSegment3* seg)
    {
        sbyte* start = (sbyte*)*(int*)((byte*)a + 4);
        sbyte* found;
        if (*delimiter != 0)
            found = fsg(a, delimiter);
        else
            found = (sbyte*)*(int*)((byte*)a + 8);

        // On a hit the position skips the delimiter itself, so the next call starts after it.
        // Otherwise both the position and the token end become the segment end.
        if (found != null)
        {
            *(int*)((byte*)a + 4) = (int)(found + CStrLen(delimiter));
        }
        else
        {
            int end = *(int*)((byte*)a + 8);
            *(int*)((byte*)a + 4) = end;
            found = (sbyte*)end;
        }

        // An empty token returns false even though the position has still advanced. fso is what
        // tells the caller whether any text remains.
        if (found > start)
        {
            *(int*)seg = (int)start;
            *(int*)((byte*)seg + 4) = (int)start;
            *(int*)((byte*)seg + 8) = (int)found;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fro(CTextSegment3* a, CTextSegment3* dest)
    {
        // Same frv/fru capture as the buffer overload, but dest receives the span as a segment
        // instead of a copy.
        frv(a);
        sbyte* start = (sbyte*)*(int*)((byte*)a + 4);
        fru(a);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 4);
        if (end > start)
        {
            *(int*)dest = (int)start;
            *(int*)((byte*)dest + 4) = (int)start;
            *(int*)((byte*)dest + 8) = (int)end;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fry(CTextSegment3* a)
    {
        sbyte* p = (sbyte*)*(int*)((byte*)a + 4);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 8);
        // On success the position moves to the first letter or digit at or after it. On failure
        // the position is left unchanged, so the caller can try another scan from the same place.
        // frz, fsa and fsb follow this same rule for letters, digits and whitespace.
        while (p < end && !Ascii_IsAlnum(*p))
            p++;
        if (Ascii_IsAlnum(*p))
        {
            *(int*)((byte*)a + 4) = (int)p;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool frz(CTextSegment3* a)
    {
        // Same scan as fry, but only ASCII letters stop it.
        sbyte* p = (sbyte*)*(int*)((byte*)a + 4);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 8);
        while (p < end && !IsAsciiLetter(*p))
            p++;
        if (IsAsciiLetter(*p))
        {
            *(int*)((byte*)a + 4) = (int)p;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fsa(CTextSegment3* a)
    {
        // Stops at the first digit, using the same wrapped unsigned compare as Ascii_IsAlnum.
        sbyte* p = (sbyte*)*(int*)((byte*)a + 4);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 8);
        while (p < end && (uint)(*p - '0') > 9u)
            p++;
        if ((uint)(*p - '0') <= 9u)
        {
            *(int*)((byte*)a + 4) = (int)p;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fsb(CTextSegment3* a)
    {
        // Stops at the first whitespace byte as Ascii_IsSpace defines it.
        sbyte* p = (sbyte*)*(int*)((byte*)a + 4);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 8);
        while (p < end && !Ascii_IsSpace(*p))
            p++;
        if (Ascii_IsSpace(*p))
        {
            *(int*)((byte*)a + 4) = (int)p;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fsc(CTextSegment3* a)
    {
        // Returns true when every byte from the position to the end is whitespace, including the
        // case of no bytes at all. The position is never moved.
        sbyte* p = (sbyte*)*(int*)((byte*)a + 4);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 8);
        for (; p < end; p++)
        {
            if (!Ascii_IsSpace(*p))
                return false;
        }
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fsd(CTextSegment3* a, CTextSegment3* dest)
    {
        // Same capture pattern, with frx run before the start and frw bounding the span.
        frx(a);
        sbyte* start = (sbyte*)*(int*)((byte*)a + 4);
        frw(a);
        sbyte* end = (sbyte*)*(int*)((byte*)a + 4);
        if (end > start)
        {
            *(int*)dest = (int)start;
            *(int*)((byte*)dest + 4) = (int)start;
            *(int*)((byte*)dest + 8) = (int)end;
            return true;
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool fse(sbyte ch)
    {
        // Accepts the characters of a plain decimal like "-1.5", but says nothing about their
        // order.
        return (uint)(ch - '0') <= 9u || ch == '.' || ch == '-';
    }

    /// <summary>
    /// Plain forward search for s within the remaining bytes. last is end minus the length of s, so
    /// no comparison runs past end. Example: with "abcd" left and s "cd", offsets 0 to 2 are tried
    /// and offset 2 is returned. An empty s returns the current position at once.
    /// </summary>
    internal static unsafe sbyte* fsg(CTextSegment3* a, sbyte* s)
    {
        int len = CStrLen(s);
        sbyte* last = (sbyte*)(*(int*)((byte*)a + 8) - len);
        for (sbyte* p = (sbyte*)*(int*)((byte*)a + 4); p <= last; p++)
        {
            int k = 0;
            while (k < len && p[k] == s[k])
                k++;
            if (k == len)
                return p;
        }
        return null;
    }

    /// <summary>
    /// Same bounds as fsg, but each window is compared case-insensitively with _strnicmp.
    /// </summary>
    internal static unsafe sbyte* fsh(CTextSegment3* a, sbyte* s)
    {
        int len = CStrLen(s);
        sbyte* last = (sbyte*)(*(int*)((byte*)a + 8) - len);
        for (sbyte* p = (sbyte*)*(int*)((byte*)a + 4); p <= last; p++)
        {
            if (_strnicmp(s, p, (uint)len) == 0)
                return p;
        }
        return null;
    }

    /// <summary>
    /// A null position gives false without calling ewl. A negative byte count is replaced by the
    /// length up to the next zero byte.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fsj(CTextSegment3* a, int bytes, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bIncompleteOK)
    {
        sbyte* p = (sbyte*)*(int*)((byte*)a + 4);
        if (p == null)
            return false;
        if (bytes < 0)
            bytes = CStrLen(p);
        return ewl(p, bytes, bIncompleteOK);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fso(CTextSegment3* a)
    {
        // The addresses are compared as unsigned values. The result is true while at least one
        // byte remains before the end.
        return (uint)*(int*)((byte*)a + 4) < (uint)*(int*)((byte*)a + 8);
    }

    /// <summary>
    /// The base and position both start at p, and the end sits size bytes later.
    /// </summary>
    internal static unsafe void fsp(CTextSegment3* a, sbyte* p, int size)
    {
        *(int*)a = (int)p;
        *(int*)((byte*)a + 4) = (int)p;
        *(int*)((byte*)a + 8) = (int)(p + size);
    }

    /// <summary>
    /// Moving the position to the end marks the rest as consumed: fso turns false and fst returns
    /// 0.
    /// </summary>
    internal static unsafe void fsq(CTextSegment3* a)
    {
        *(int*)((byte*)a + 4) = *(int*)((byte*)a + 8);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fss(CTextSegment3* a)
    {
        // Advances by one byte only while bytes remain, so the position never passes the end.
        uint pos = (uint)*(int*)((byte*)a + 4);
        if (pos < (uint)*(int*)((byte*)a + 8))
        {
            *(int*)((byte*)a + 4) = (int)pos + 1;
            return true;
        }
        return false;
    }

    internal static unsafe int fst(CTextSegment3* a)
    {
        uint end = (uint)*(int*)((byte*)a + 8);
        uint pos = (uint)*(int*)((byte*)a + 4);
        // Clamps to 0 if the position has somehow passed the end, rather than returning a negative
        // count.
        if (end >= pos)
            return (int)(end - pos);
        return 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fsu(CTextSegment3* a, sbyte* dest, uint maxLen)
    {
        uint end = (uint)*(int*)((byte*)a + 8);
        uint pos = (uint)*(int*)((byte*)a + 4);
        int len = end >= pos ? (int)(end - pos) : 0;
        // Copies only when maxLen exceeds the remaining length, leaving room for the terminator.
        // Example: 5 bytes need maxLen of at least 6. The position is not moved, and on false dest
        // is untouched.
        if (maxLen > (uint)len)
        {
            memmove((void*)dest, (void*)pos, (uint)len);
            dest[len] = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// CTextSegmentBase stores its end at offset 0 and the start in both offsets 4 and 8. fsw, fsx
    /// and fsy treat offset 8 as the moving position.
    /// </summary>
    internal static unsafe void fsv(CTextSegmentBase* a, sbyte* p, int aLen)
    {
        *(int*)((byte*)a + 8) = (int)p;
        *(int*)((byte*)a + 4) = (int)p;
        *(int*)a = (int)(p + aLen);
    }

    internal static unsafe int fsw(CTextSegmentBase* a)
    {
        // End minus position is the number of bytes still to be consumed.
        return *(int*)a - *(int*)((byte*)a + 8);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fsx(CTextSegment* a)
    {
        int pos = *(int*)((byte*)a + 8);
        // Returns true when the position is null or no bytes remain before the end.
        return !(pos != 0 && *(int*)a - pos > 0);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fsy(CTextSegmentBase* a)
    {
        uint pos = (uint)*(int*)((byte*)a + 8);
        // Steps one byte forward only while the position is below the end.
        if (pos < (uint)*(int*)a)
        {
            *(int*)((byte*)a + 8) = (int)pos + 1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The kind of copy differs by field: AssignFrom, DStringCopyFrom, or DStringAssignChars with an explicit length from the source.
    /// Plain flags and numbers are copied directly. ftb runs first on the destination before
    /// anything is written.
    /// </summary>
    internal static unsafe void fta(Utilities.Url* a, Utilities.Url* other)
    {
        byte* dst = (byte*)a;
        byte* src = (byte*)other;
        ftb(a);
        // The first field is set through fum from the source's text pointer, the same call fun
        // makes.
        fum((DUrl*)a, (sbyte*)*(int*)(src + 32));
        *(dst + 448) = *(src + 448);
        *(int*)(dst + 452) = *(int*)(src + 452);
        AssignFrom((DString*)(dst + 36), (DString*)(src + 36));
        // For the fields at 108, 288 and 144, the length comes from the source's stored length at
        // offset 24 rather than being measured again.
        DStringAssignChars((DString*)(dst + 108), (sbyte*)*(int*)(src + 108 + 32), *(int*)(src + 108 + 24));
        AssignFrom((DString*)(dst + 216), (DString*)(src + 216));
        *(int*)(dst + 456) = *(int*)(src + 456);
        AssignFrom((DString*)(dst + 252), (DString*)(src + 252));
        *(int*)(dst + 444) = *(int*)(src + 444);
        DStringAssignChars((DString*)(dst + 288), (sbyte*)*(int*)(src + 288 + 32), *(int*)(src + 288 + 24));
        DStringCopyFrom((DString*)(dst + 324), (DString*)(src + 324));
        AssignFrom((DString*)(dst + 180), (DString*)(src + 180));
        DStringAssignChars((DString*)(dst + 144), (sbyte*)*(int*)(src + 144 + 32), *(int*)(src + 144 + 24));
        AssignFrom((DString*)(dst + 72), (DString*)(src + 72));
        *(dst + 440) = *(src + 440);
    }

    internal static unsafe void ftc(Utilities.Url* a, sbyte* other)
    {
        // ftb runs before the new text is stored, and ftu runs after it so that its steps see the
        // new text.
        ftb(a);
        dve((DString*)a, other, CStrLen(other));
        ftu(a);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ftd(Utilities.Url* a)
    {
        // Kinds 1 and 2 both count here. fte tests kind 4, and ftu branches on that same field.
        int kind = *(int*)((byte*)a + 456);
        return kind == 1 || kind == 2;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fte(Utilities.Url* a)
    {
        return *(int*)((byte*)a + 456) == 4;
    }

    internal static unsafe sbyte* ftf(Utilities.Url* a)
    {
        return (sbyte*)*(int*)((byte*)a + 284);
    }

    internal static unsafe void ftg(Utilities.Url* a, DString* dest)
    {
        // fbq runs on the copy in dest, so the field at 108 in the Url itself is unchanged.
        AssignFrom(dest, (DString*)((byte*)a + 108));
        fbq(dest);
    }

    internal static unsafe void fth(Utilities.Url* a, Utilities.UrlSecurityFlags flag)
    {
        *(int*)((byte*)a + 452) |= (int)flag;
    }

    /// <summary>
    /// Returns the first ch, or the terminating zero when ch is absent, so the result is non-null
    /// whenever str is. found minus str then gives the length of the leading part.
    /// </summary>
    internal static unsafe sbyte* ftl(sbyte* str, sbyte ch)
    {
        if (str == null)
            return null;
        sbyte* found = strchr(str, ch);
        if (found == null)
            found = str + CStrLen(str);
        return found;
    }

    /// <summary>
    /// Like ftl but finds the last ch. Example: on "a/b/c" with '/', ftl points at offset 1 and ftm
    /// at offset 3; without a '/', both point at offset 5.
    /// </summary>
    internal static unsafe sbyte* ftm(sbyte* str, sbyte ch)
    {
        if (str == null)
            return null;
        sbyte* found = strrchr(str, ch);
        if (found == null)
            found = str + CStrLen(str);
        return found;
    }

    internal static unsafe void ftu(Utilities.Url* a)
    {
        // The steps run in this fixed order, and fte reads offset 456 only after ftx, fub and fud
        // have run. Kind 4 takes ftw; every other kind takes fty. fuf always runs last.
        ftx(a);
        fub(a);
        fud(a);
        if (fte(a))
            ftw(a);
        else
            fty(a);
        fuf(a);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ftv(sbyte* s)
    {
        // The && reads s[1] only after s[0] has proved to be a letter, so it never reads beyond a
        // terminator at s[0]. "C:" and "c:\x" both pass.
        return IsAsciiLetter(*s) && s[1] == ':';
    }

    internal static unsafe void fuc(Utilities.Url* a)
    {
        // The byte at 448 records that fbq has already run on the Url's own string, so repeat
        // calls do nothing. fta copies this byte along with the rest.
        if (*((byte*)a + 448) == 0)
        {
            fbq((DString*)a);
            *((sbyte*)a + 448) = 1;
        }
    }

    internal static unsafe int fuk(DUrl* a)
    {
        return IsAbsolutePath((sbyte*)*(int*)((byte*)a + 32));
    }

    internal static unsafe sbyte* ful(DStringSet* a)
    {
        // Returns the last item, or null for an empty set.
        if (StringSetItemCount(a) > 0)
            return StringSetItem(a, StringSetItemCount(a) - 1);
        return null;
    }

    internal static unsafe void fun(DUrl* a, DUrl* other)
    {
        fum(a, (sbyte*)*(int*)((byte*)other + 32));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fur(CMicrosoftOutlookInfo* a)
    {
        return *(int*)((byte*)a + 4) > 0;
    }

    internal static unsafe CWindowsEnvir* fvd(CWindowsEnvir* a)
    {
        // egp runs on the object as a CWindowsVersionInfo, so a CWindowsEnvir must begin with that
        // layout. The pointer is returned for chaining.
        egp((CWindowsVersionInfo*)a);
        return a;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fve(CWindowsEnvir* a)
    {
        return *(int*)((byte*)a + 284) >= 600;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fvf(CWindowsEnvir* a)
    {
        // fvj is evaluated first, and the field at 284 is read only when it returns true. fvg
        // applies the same rule with a threshold one lower.
        return fvj(a) && *(int*)((byte*)a + 284) >= 502;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fvg(CWindowsEnvir* a)
    {
        return fvj(a) && *(int*)((byte*)a + 284) >= 501;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fvh(CWindowsEnvir* a)
    {
        return IsWindowsVersionAtLeast((CWindowsVersionInfo*)a, 5, 1, 2);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fvi(CWindowsEnvir* a)
    {
        return IsWindowsVersionAtLeast((CWindowsVersionInfo*)a, 5, 1, 1);
    }

    private static unsafe int CStrLen(sbyte* s)
    {
        // Counts bytes before the first zero, so "" gives 0.
        sbyte* p = s;
        while (*p != 0)
            p++;
        return (int)(p - s);
    }

    private static bool IsAsciiLetter(int c)
    {
        // Only A to Z and a to z qualify. Negative sbyte values lie outside both ranges, so
        // non-ASCII bytes are never letters.
        return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
    }
}
