/*
 * Static pointer helpers for the byte-string type DString, the UTF-16 type DWString, DFilename and
 * TokenizedFilename. They cover searching, case-insensitive prefix and suffix tests, trimming,
 * replacement, date and time text, and path classification. Most helpers find the length of a C
 * string argument by scanning to its NUL. They then compare with CRT routines and hand edits to
 * the short-named helpers from the imported classes. Byte-string checks test raw ASCII codes, such
 * as 92 and 47 for the two path separators and 46 for the dot.
 */
using System.Runtime.InteropServices;
using static evveVan.CPP.ExtraImplementationsPart1;
using static evveVan.CPP.ExtraImplementationsPart2;
using static evveVan.CPP.StringToolsImpl;
using static evveVan.CPP.TokenizedFilenameImpl;

internal unsafe partial class Module1
{
	internal static std.mu* WStringBytes(std.mu* @out, DWString* ws)
	{
		// Shifting fLen left by one turns a UTF-16 character count into a byte count, so 5
		// characters are written as 10 bytes. The stream pointer is returned so calls can be
		// chained.
		WriteWString((StreamBase*)@out, ws->fStr, (uint)(ws->fLen << 1));
		return @out;
	}

	internal static int dtssUtf8Encode(sbyte* target, int targetLen, char* source, int sourceLen, int flags)
	{
		// char* and ushort* are distinct pointer types, so this cast picks the ushort* overload
		// instead of calling this method again. Both are 16 bits wide, so no data is converted.
		return dtssUtf8Encode(target, targetLen, (ushort*)source, sourceLen, flags);
	}

	internal static int dtssUtf8Decode(char* target, int targetLen, sbyte* source, int sourceLen, int flags)
	{
		return dtssUtf8Decode((ushort*)target, targetLen, source, sourceLen, flags);
	}

	internal static int MaxUtf8Length(int wchars)
	{
		// For example, 10 wide characters give a bound of 10 * 5 + 12 = 62 bytes.
		return wchars * 5 + 12;
	}

	internal static bool IsPlainText(sbyte* s, int len)
	{
		// A negative length means the text is NUL-terminated, so the length is measured first.
		if (len < 0)
		{
			sbyte* end = s;
			while (*end != 0)
			{
				end++;
			}
			len = (int)(end - s);
		}
		byte* p = (byte*)s;
		for (int i = 0; i < len; i++)
		{
			byte c = p[i];
			if (c > 127)
			{
				return false;
			}
			// The loop accepts 9 through 13 and 32 through 127, which includes 127 itself. Any
			// other control byte or any byte above 127 fails, so "a\tb" passes and a byte of 0xC3
			// does not.
			if (c < 32 && (c < 9 || c > 13))
			{
				return false;
			}
		}
		return true;
	}

	internal static bool StartsWithNoCase(DString* a, sbyte* s, [MarshalAs(UnmanagedType.U1)] bool bSkipSpaces)
	{
		sbyte first = *s;
		// When the prefix itself begins with whitespace, skipping is turned off so that whitespace
		// is compared literally.
		if (first == 32 || (first >= 9 && first <= 13))
		{
			bSkipSpaces = false;
		}
		sbyte* p = a->fStr;
		if (bSkipSpaces)
		{
			while (*p == 32 || (*p >= 9 && *p <= 13))
			{
				p++;
			}
		}
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		// Only strlen(s) bytes are compared, so the rest of a is ignored.
		return _strnicmp(p, s, (uint)len) == 0;
	}

	internal static bool EndsWithNoCase(DString* a, sbyte* s)
	{
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		int strLen = a->fLen;
		if (len > strLen)
		{
			return false;
		}
		// This points at the last len bytes of a, which relies on fLen matching the text. For
		// "Index.HTML" and ".html" it compares from offset 5.
		return _stricmp(a->fStr + strLen - len, s) == 0;
	}

	internal static bool EndsWithNoCase(sbyte* s, sbyte* toFind)
	{
		sbyte* findEnd = toFind;
		while (*findEnd != 0)
		{
			findEnd++;
		}
		int findLen = (int)(findEnd - toFind);
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		if (findLen > len)
		{
			return false;
		}
		return _stricmp(s + len - findLen, toFind) == 0;
	}

	internal static bool EndsWith(char* s, char* toFind)
	{
		char* findEnd = toFind;
		while (*findEnd != 0)
		{
			findEnd++;
		}
		int findLen = (int)(findEnd - toFind);
		char* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		if (findLen > len)
		{
			return false;
		}
		// tail and toFind end together, so the loop reaches both terminators at the same index and
		// returns true there.
		char* tail = s + (len - findLen);
		for (int i = 0; ; i++)
		{
			if (tail[i] != toFind[i])
			{
				return false;
			}
			if (tail[i] == 0)
			{
				return true;
			}
		}
	}

	internal static DString* AssignFrom(DString* a, DString* other)
	{
		// Skipping self-assignment keeps DStringCopyFrom from copying a buffer onto itself.
		if (a->fStr != other->fStr)
		{
			DStringCopyFrom(a, other);
		}
		return a;
	}

	internal static void ToUpper(DString* a)
	{
		// The buffer size passed to the secure CRT call is fChars + 1. Unlike ToLower, this runs
		// even when the string is empty.
		_strupr_s(a->fStr, (uint)(a->fChars + 1));
	}

	internal static void ToLower(DString* a)
	{
		if (a->fLen > 0)
		{
			_strlwr_s(a->fStr, (uint)(a->fChars + 1));
		}
	}

	internal static int FindNoCase(DString* a, sbyte* s, int offset)
	{
		if (s == null)
		{
			return -1;
		}
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		if (len == 0)
		{
			return -1;
		}
		// Stopping at fLen - len keeps each compare inside the text. Finding "ca" in "abcabc"
		// returns 2.
		for (int i = offset; i <= a->fLen - len; i++)
		{
			if (_strnicmp(s, a->fStr + i, (uint)len) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	internal static int FindChar(DString* a, sbyte c)
	{
		// strchr treats 0 as the terminator and would return the offset fLen, so a zero character
		// is rejected here.
		if (c == 0)
		{
			return -1;
		}
		sbyte* ptr = strchr(a->fStr, (int)c);
		if (ptr != null)
		{
			return (int)(ptr - a->fStr);
		}
		return -1;
	}

	internal static int Find(DString* a, sbyte* s, int offset)
	{
		if (s == null)
		{
			return -1;
		}
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		if (len == 0)
		{
			return -1;
		}
		// Only this byte Find rejects a negative offset. FindNoCase starts its loop wherever
		// offset points.
		if (offset < 0)
		{
			return -1;
		}
		for (int i = offset; i <= a->fLen - len; i++)
		{
			if (strncmp(s, a->fStr + i, (uint)len) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	internal static int LastIndexOf(DString* a, sbyte* s)
	{
		sbyte* ptr = CStrFindLast(a->fStr, s);
		if (ptr != null)
		{
			return (int)(ptr - a->fStr);
		}
		return -1;
	}

	internal static void TruncateAt(DString* a, sbyte* s)
	{
		// The offset of the first match is passed to fbl. When there is no match, a is not
		// touched.
		sbyte* ptr = strstr(a->fStr, s);
		if (ptr != null)
		{
			fbl(a, (int)(ptr - a->fStr));
		}
	}

	internal static void TruncateAt(DString* a, sbyte ch)
	{
		sbyte* ptr = strchr(a->fStr, (int)ch);
		if (ptr != null)
		{
			fbl(a, (int)(ptr - a->fStr));
		}
	}

	internal static bool IsUtf8Nbsp(sbyte* s)
	{
		// The bytes 0xC2 0xA0 are the UTF-8 form of U+00A0, the no-break space. At least two bytes
		// must be readable at s.
		return (byte)s[0] == 194 && (byte)s[1] == 160;
	}

	internal static void TrimLeft(DString* a)
	{
		int count = 0;
		sbyte* p = a->fStr;
		while (*p == 32 || (*p >= 9 && *p <= 13))
		{
			count++;
			p++;
		}
		if (count > 0)
		{
			// fcc is called only when at least one leading whitespace byte was counted.
			fcc(a, 0, count);
		}
	}

	internal static void TrimLeftWithNbsp(DString* a)
	{
		int count = 0;
		sbyte* p = a->fStr;
		while (*p != 0)
		{
			if (*p == 32 || (*p >= 9 && *p <= 13))
			{
				count++;
				p++;
			}
			else if ((byte)p[0] == 194 && (byte)p[1] == 160)
			{
				count += 2;
				p += 2;
			}
			else
			{
				break;
			}
		}
		if (count > 0)
		{
			fcc(a, 0, count);
		}
	}

	internal static void TrimSpaces(DString* a)
	{
		fcd(a);
		TrimLeft(a);
	}

	internal static void UpdateLength(DString* a)
	{
		// strnlen is bounded by fChars, so a buffer with no terminator still gives a length no
		// greater than fChars.
		a->fLen = (int)strnlen(a->fStr, (uint)a->fChars);
	}

	internal static void PackSpaces(DWString* a)
	{
		char* dest = a->fStr;
		char* src = a->fStr;
		// Compaction happens in place: dest never passes src, and lastWasSpace starts true so
		// leading whitespace is dropped. Runs collapse to a single space, and one trailing space
		// can remain: "  a \t b  " becomes "a b ".
		bool lastWasSpace = true;
		char c = *src;
		while (c != 0)
		{
			src++;
			if (c == ' ' || (c >= 9 && c <= 13))
			{
				if (!lastWasSpace)
				{
					lastWasSpace = true;
					*dest = ' ';
					dest++;
				}
			}
			else
			{
				*dest = c;
				dest++;
				lastWasSpace = false;
			}
			c = *src;
		}
		*dest = '\0';
		a->fLen = (int)(dest - a->fStr);
	}

	internal static void ReplaceAllNoCase(DString* a, sbyte* from, sbyte* to)
	{
		sbyte* fromEnd = from;
		while (*fromEnd != 0)
		{
			fromEnd++;
		}
		int fromLen = (int)(fromEnd - from);
		sbyte* toEnd = to;
		while (*toEnd != 0)
		{
			toEnd++;
		}
		int toLen = (int)(toEnd - to);
		sbyte* p = stristr(a->fStr, from);
		while (p != null)
		{
			int pos = (int)(p - a->fStr);
			fcc(a, pos, fromLen);
			fcb(a, to, pos);
			// The search resumes toLen bytes after the match position, so text placed at pos is
			// not searched again. This matters when the replacement contains the searched text,
			// such as replacing "a" with "aa".
			p = stristr(a->fStr + pos + toLen, from);
		}
	}

	internal static DString* AppendInt(DString* a, int i)
	{
		dzy(a, i);
		return a;
	}

	internal static int ToInt(DString* a)
	{
		return atoi(a->fStr);
	}

	internal static void AppendDate(DString* a, int y, int m, int d, sbyte sep)
	{
		// Year, month and day are written with widths 4, 2 and 2, with the caller's separator
		// between them.
		fdc(a, y, 4);
		dtp(a, sep);
		fdc(a, m, 2);
		dtp(a, sep);
		fdc(a, d, 2);
	}

	internal static void AppendTime(DString* a, int h, int m, int s)
	{
		fdc(a, h, 2);
		// 58 is ':', the separator between hours, minutes and seconds.
		dtp(a, 58);
		fdc(a, m, 2);
		dtp(a, 58);
		fdc(a, s, 2);
	}

	internal static char* ToBstr(DWString* a)
	{
		// SysAllocStringLen copies fLen characters into a new BSTR. The caller owns it and
		// releases it with SysFreeString.
		return SysAllocStringLen(a->fStr, (uint)a->fLen);
	}

	internal static int FindNoCase(DWString* a, char* s, int offset)
	{
		if (s == null)
		{
			return -1;
		}
		char* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		if (len == 0)
		{
			return -1;
		}
		// As in the byte version, the last start index is fLen - len, and the offset is not
		// range-checked.
		for (int i = offset; i <= a->fLen - len; i++)
		{
			if (_wcsnicmp(s, a->fStr + i, (uint)len) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	internal static int Find(DWString* a, char* s, int offset)
	{
		if (s == null)
		{
			return -1;
		}
		char* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		if (len == 0)
		{
			return -1;
		}
		for (int i = offset; i <= a->fLen - len; i++)
		{
			if (wcsncmp(s, a->fStr + i, (uint)len) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	internal static bool StartsWith(DWString* a, char* toFind)
	{
		char* end = toFind;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - toFind);
		// A prefix longer than the string cannot match, so the compare is skipped.
		if (len > a->fLen)
		{
			return false;
		}
		return wcsncmp(a->fStr, toFind, (uint)len) == 0;
	}

	internal static bool EndsWith(DWString* a, char* toFind)
	{
		char* end = toFind;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - toFind);
		int strLen = a->fLen;
		if (len > strLen)
		{
			return false;
		}
		return wcsncmp(a->fStr + (strLen - len), toFind, (uint)len) == 0;
	}

	internal static void Reserve(DWString* a, int newLen)
	{
		// Growth happens only when fChars is at most newLen. One extra unit is asked for, and the
		// string is synced only after a reservation.
		if (a->fChars <= newLen)
		{
			WCharBufferReserve((WCharBuffer*)a, newLen + 1, a->fLen);
			WStringSyncBuffer(a);
		}
	}

	internal static bool TryReserve(DWString* a, int newLen)
	{
		// This returns true without reserving when fChars already reaches newLen. It returns false
		// when WCharBufferReserve fails, and only syncs the string when the call succeeds.
		if (a->fChars >= newLen)
		{
			return true;
		}
		if (!WCharBufferReserve((WCharBuffer*)a, newLen + 1, a->fLen + 1))
		{
			return false;
		}
		WStringSyncBuffer(a);
		return true;
	}

	internal static void ToLower(DWString* a)
	{
		// Unlike the byte versions, the wide ToLower and ToUpper size the buffer from fLen + 1.
		_wcslwr_s(a->fStr, (uint)(a->fLen + 1));
	}

	internal static void ToUpper(DWString* a)
	{
		_wcsupr_s(a->fStr, (uint)(a->fLen + 1));
	}

	internal static void ReplaceAll(DWString* a, char* from, char* to)
	{
		char* fromEnd = from;
		while (*fromEnd != 0)
		{
			fromEnd++;
		}
		int fromLen = (int)(fromEnd - from);
		char* toEnd = to;
		while (*toEnd != 0)
		{
			toEnd++;
		}
		int toLen = (int)(toEnd - to);
		char* p = wcsstr(a->fStr, from);
		while (p != null)
		{
			int pos = (int)(p - a->fStr);
			fed(a, pos, fromLen);
			fec(a, to, pos);
			// As in ReplaceAllNoCase, the search resumes past the toLen characters at pos, and the
			// match here is case-sensitive.
			p = wcsstr(a->fStr + pos + toLen, from);
		}
	}

	internal static void ReplaceFirst(DWString* a, char* from, char* to)
	{
		char* fromEnd = from;
		while (*fromEnd != 0)
		{
			fromEnd++;
		}
		char* p = wcsstr(a->fStr, from);
		// Only the first occurrence is handled. When there is no match, the string is left as it
		// is.
		if (p != null)
		{
			int pos = (int)(p - a->fStr);
			fed(a, pos, (int)(fromEnd - from));
			fec(a, to, pos);
		}
	}

	internal static void PadTo(DWString* a, int len, [MarshalAs(UnmanagedType.U2)] char c)
	{
		// eho is called until fLen reaches len, so a string already at least len long is
		// untouched.
		while (a->fLen < len)
		{
			eho(a, c);
		}
	}

	internal static void TrimSpaces(DWString* a)
	{
		fef(a);
		fee(a);
	}

	internal static DWString* AppendInt(DWString* a, int i)
	{
		ehm(a, i);
		return a;
	}

	internal static bool IsBlank(DWString* a)
	{
		char* p = a->fStr;
		// A null buffer counts as blank, and so does an empty string.
		if (p == null)
		{
			return true;
		}
		for (; *p != 0; p++)
		{
			char c = *p;
			if (!(c == ' ' || (c >= 9 && c <= 13)))
			{
				return false;
			}
		}
		return true;
	}

	internal static bool IsBlankUnicode(DWString* a)
	{
		char* p = a->fStr;
		if (p == null)
		{
			return true;
		}
		for (; *p != 0; p++)
		{
			char c = *p;
			// Besides ASCII whitespace, any character that IsUnicodeSpace accepts also counts as
			// blank.
			if (!(c == ' ' || (c >= 9 && c <= 13)) && !IsUnicodeSpace(c))
			{
				return false;
			}
		}
		return true;
	}

	internal static void RemoveQueryString(DFilename* a)
	{
		// 63 is '?'. The offset of the first one is passed to fbl.
		sbyte* q = strchr(a->fStr, 63);
		if (q != null)
		{
			int pos = (int)(q - a->fStr);
			if (pos > -1)
			{
				fbl((DString*)a, pos);
			}
		}
	}

	internal static sbyte* GetFilenameTail(sbyte* fn, int fZeroLenOK)
	{
		if (fn == null || *fn == 0)
		{
			return null;
		}
		sbyte* end = fn;
		while (*end != 0)
		{
			end++;
		}
		int i = (int)(end - fn) - 1;
		// When fZeroLenOK is 0, the scan starts one character earlier so a trailing separator is
		// skipped. "a/b/" then gives "b/", while a nonzero flag gives the empty tail after the
		// last '/'. A one-character name with flag 0 gives null, and a name with no separator
		// gives fn.
		if (fZeroLenOK == 0)
		{
			i--;
		}
		if (i < 0)
		{
			return null;
		}
		for (; i >= 0; i--)
		{
			if (fn[i] == 92 || fn[i] == 47)
			{
				return fn + i + 1;
			}
		}
		return fn;
	}

	internal static bool ExtensionsEqual(sbyte* a, sbyte* b)
	{
		// A leading dot is dropped from each side before the compare, so ".htm" equals "HTM".
		if (*a == 46)
		{
			a++;
		}
		if (*b == 46)
		{
			b++;
		}
		return Ascii_stricmp(a, b) == 0;
	}

	internal static void AppendExtension(DFilename* a, sbyte* s)
	{
		// A dot is added only when the extension does not begin with one.
		if (*s != 46)
		{
			dtp((DString*)a, 46);
		}
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		int len = (int)(end - s);
		dve((DString*)a, s, len);
	}

	internal static void SetPathAndName(DFilename* a, DString* path, DString* tail)
	{
		fex(a, tail);
		ffg(a, path);
	}

	internal static bool IsUncPath(sbyte* s)
	{
		if (s == null || *s == 0)
		{
			return false;
		}
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		if (end - s < 4)
		{
			return false;
		}
		// This matches two backslashes, a third character that is not a backslash, and another
		// backslash later on, such as "\\srv\x". Names shorter than 4 characters fail.
		if (s[0] == 92 && s[1] == 92 && s[2] != 92 && strchr(s + 2, 92) != null)
		{
			return true;
		}
		if (s[0] == 47 && s[1] == 47 && s[2] != 47 && strchr(s + 2, 47) != null)
		{
			return true;
		}
		return false;
	}

	internal static bool IsUncPath(char* s)
	{
		if (s == null || *s == 0)
		{
			return false;
		}
		char* end = s;
		while (*end != 0)
		{
			end++;
		}
		if (end - s < 4)
		{
			return false;
		}
		if (s[0] == '\\' && s[1] == '\\' && s[2] != '\\' && wcschr(s + 2, '\\') != null)
		{
			return true;
		}
		if (s[0] == '/' && s[1] == '/' && s[2] != '/' && wcschr(s + 2, '/') != null)
		{
			return true;
		}
		return false;
	}

	internal static bool HasSlash(DFilename* a)
	{
		// This is true if either separator, 92 or 47, is found in a.
		return duk((DString*)a, (sbyte)92) || duk((DString*)a, (sbyte)47);
	}

	internal static bool IsDrivePath(sbyte* s)
	{
		if (s == null || *s == 0)
		{
			return false;
		}
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		if (end - s < 3)
		{
			return false;
		}
		int c = s[0];
		bool isLetter = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
		// The name needs a letter, a colon and a separator, so "C:\x" passes while "C:" fails the
		// length check.
		return isLetter && s[1] == 58 && (s[2] == 92 || s[2] == 47);
	}

	internal static bool IsRelativePath(sbyte* s)
	{
		// A name beginning with a separator is rooted. Any other name is relative unless it is a
		// drive path, a UNC path or accepted by IsWebType.
		if (*s == 92 || *s == 47)
		{
			return false;
		}
		return !IsDrivePath(s) && !IsUncPath(s) && !IsWebType(s);
	}

	internal static bool IsDrivePath(char* s)
	{
		if (s == null || *s == 0)
		{
			return false;
		}
		char* end = s;
		while (*end != 0)
		{
			end++;
		}
		if (end - s < 3)
		{
			return false;
		}
		int c = s[0];
		bool isLetter = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
		return isLetter && s[1] == ':' && (s[2] == '\\' || s[2] == '/');
	}

	internal static bool IsRelativePath(char* s)
	{
		if (*s == '\\' || *s == '/')
		{
			return false;
		}
		return !IsDrivePath(s) && !IsUncPath(s) && !IsWebType(s);
	}

	internal static bool IsDotDot(sbyte* s)
	{
		if (s == null)
		{
			return false;
		}
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		// Only the exact two-character text ".." matches, so "..." and "..x" do not.
		return end - s == 2 && s[0] == 46 && s[1] == 46;
	}

	internal static bool IsDot(sbyte* s)
	{
		if (s == null)
		{
			return false;
		}
		sbyte* end = s;
		while (*end != 0)
		{
			end++;
		}
		return end - s == 1 && s[0] == 46;
	}

	internal static int TokenCount(TokenizedFilename* a)
	{
		return a->fTokens;
	}

	internal static int LetterTokenCount(TokenizedFilename* a)
	{
		return a->fLetterTokens;
	}

	internal static void Clear(TokenizedFilename* a)
	{
		// The TokenizedFilename is cleared through a DStringSet* cast, so its layout must begin as
		// a DStringSet does.
		StringSetClear((DStringSet*)a);
	}
}
