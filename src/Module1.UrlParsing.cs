using System.Runtime.InteropServices;

// Output streams (the stream writer's flush and seek, string and byte writes), the logger's flush,
// the XML maker's step before a start tag and the parse steps of Utilities.Url.
internal unsafe partial class Module1
{
	// ---- Output streams. The code shows no write operation of its own for an output stream, so a
	// StreamBase* is used as a file handle of the C runtime stand-ins (fwrite in stubs/WinFiles.cs,
	// seeking through SetFilePointerEx on the same handle). ----

	private static void WriteStreamBytes(StreamBase* stream, void* p, uint bytes)
	{
		if (bytes > 0)
		{
			fwrite(p, 1u, bytes, (int)stream);
		}
	}

	/// <summary>
	/// Writes the text up to its terminator (operator&lt;&lt; of a C string); null writes nothing.
	/// </summary>
	internal static void WriteString(StreamBase* @out, sbyte* s)
	{
		if (s != null)
		{
			WriteStreamBytes(@out, s, (uint)sstrlen(s));
		}
	}

	/// <summary>
	/// Writes bytes bytes of the wide text as they are.
	/// </summary>
	internal static void WriteWString(StreamBase* @out, char* s, uint bytes)
	{
		WriteStreamBytes(@out, s, bytes);
	}

	/// <summary>
	/// Writes the window's bytesUsed bytes to the stream at streamPos. The window keeps them, so a
	/// later flush of the same window writes the same place again (dme at offset 0).
	/// </summary>
	internal static void dmh(CWriter64_to_Stream* self)
	{
		if (self->bytesUsed > 0)
		{
			_LARGE_INTEGER distance = default;
			distance.QuadPart = self->streamPos;
			SetFilePointerEx(self->pStream, distance, null, 0u);
			WriteStreamBytes(self->pStream, self->buffer, (uint)self->bytesUsed);
		}
	}

	/// <summary>
	/// Moves the stream to pos and starts an empty window there. Inferred from dme, dmf and dml:
	/// after dmh and dmg(pos) both positions (dmc, dmd) read pos, and dml's target
	/// bytesUsed + streamPos is the end of the data.
	/// </summary>
	internal static void dmg(CWriter64_to_Stream* self, long pos)
	{
		_LARGE_INTEGER distance = default;
		distance.QuadPart = pos;
		SetFilePointerEx(self->pStream, distance, null, 0u);
		self->streamPos = pos;
		self->bytesUsed = 0;
		self->curPos = 0;
	}

	// ---- Logger ----

	/// <summary>
	/// Flushes the logger. efj hands each line whole to the debug output (eer), which keeps no
	/// buffer, and the logger holds no pending text (DLogger has no such field in the code), so no
	/// output is left to write.
	/// </summary>
	internal static void eff(DLogger* a)
	{
	}

	// ---- CXmlMaker ----

	/// <summary>
	/// Starts a new line before every start tag but the first since the builder was emptied: +368
	/// counts the start tags (eun) and euh zeroes it with the builder. Inferred: no other field of
	/// the maker is kept between tags (no depth, no open tag).
	/// </summary>
	internal static void eui(CXmlMaker* self)
	{
		if (*(int*)((byte*)self + 368) > 0)
		{
			BuilderAppend((DStringBuilder*)((byte*)self + 44), (sbyte)'\n');
		}
	}

	// ---- Utilities.Url parse steps (ftu: ftx, fub, fud, then ftw for kind 4 or fty, then fuf).
	// The text is the DString at +0. Only the scheme (+216, copied with the kind, fta), the host
	// (+252, copied with the port number +444, returned by ftf) and the path (+108, decoded by ftg)
	// follow from the code; no code reads the other parts, so their places are chosen: user +36,
	// password +72, port +144, query +180, fragment +288, file name +324. Kind (+456): 1 = a
	// "scheme://" address (IsWebType), 2 = an address without a scheme, 4 = a local file name (a
	// drive letter, ftv, or a \\ name), 0 = empty or a scheme without "//". Parts stay encoded. ----

	private static sbyte* UrlText(Utilities.Url* a)
	{
		return *(sbyte**)((byte*)a + 32);
	}

	private static DString* UrlPart(Utilities.Url* a, int offset)
	{
		return (DString*)((byte*)a + offset);
	}

	/// <summary>
	/// Where the part after the scheme begins: past "scheme:" when ftx found a scheme.
	/// </summary>
	private static sbyte* UrlAfterScheme(Utilities.Url* a)
	{
		int schemeLength = UrlPart(a, 216)->fLen;
		return UrlText(a) + (schemeLength > 0 ? schemeLength + 1 : 0);
	}

	/// <summary>
	/// Where the query or fragment begins (the end of the text for a local file name).
	/// </summary>
	private static sbyte* UrlPartsEnd(Utilities.Url* a)
	{
		sbyte* end = UrlText(a);
		if (fte(a))
		{
			return end + sstrlen(end);
		}
		while (*end != 0 && *end != '?' && *end != '#')
		{
			end++;
		}
		return end;
	}

	/// <summary>
	/// Scheme and kind.
	/// </summary>
	internal static void ftx(Utilities.Url* a)
	{
		sbyte* text = UrlText(a);
		if (text == null || *text == 0)
		{
			return;
		}
		int* kind = (int*)((byte*)a + 456);
		if (ftv(text) || (text[0] == '\\' && text[1] == '\\'))
		{
			*kind = 4;
			return;
		}
		if (Ascii_IsAlpha(*text))
		{
			sbyte* p = text + 1;
			while (Ascii_IsAlpha(*p) || Ascii_IsDigit(*p) || *p == '+' || *p == '-' || *p == '.')
			{
				p++;
			}
			if (*p == ':')
			{
				DStringAssignChars(UrlPart(a, 216), text, (int)(p - text));
				*kind = IsWebType(text) ? 1 : 0;
				return;
			}
		}
		*kind = 2;
	}

	/// <summary>
	/// Fragment: what follows the first '#' (not split from a local file name).
	/// </summary>
	internal static void fub(Utilities.Url* a)
	{
		sbyte* text = UrlText(a);
		if (text == null || fte(a))
		{
			return;
		}
		sbyte* hash = ftl(text, (sbyte)'#');
		if (*hash != 0)
		{
			DStringAssignChars(UrlPart(a, 288), hash + 1, -1);
		}
	}

	/// <summary>
	/// Query: from after the first '?' to the fragment (not split from a local file name).
	/// </summary>
	internal static void fud(Utilities.Url* a)
	{
		sbyte* text = UrlText(a);
		if (text == null || fte(a))
		{
			return;
		}
		sbyte* hash = ftl(text, (sbyte)'#');
		sbyte* question = ftl(text, (sbyte)'?');
		if (question < hash)
		{
			DStringAssignChars(UrlPart(a, 180), question + 1, (int)(hash - question - 1));
		}
	}

	/// <summary>
	/// Local file name: the whole text is the path.
	/// </summary>
	internal static void ftw(Utilities.Url* a)
	{
		sbyte* text = UrlText(a);
		if (text == null)
		{
			return;
		}
		sbyte* start = UrlAfterScheme(a);
		DStringAssignChars(UrlPart(a, 108), start, (int)(UrlPartsEnd(a) - start));
	}

	/// <summary>
	/// Address: "//[user[:password]@]host[:port]" when present, then the path up to the query.
	/// </summary>
	internal static void fty(Utilities.Url* a)
	{
		sbyte* text = UrlText(a);
		if (text == null)
		{
			return;
		}
		sbyte* p = UrlAfterScheme(a);
		sbyte* end = UrlPartsEnd(a);
		if (end - p >= 2 && p[0] == '/' && p[1] == '/')
		{
			sbyte* authority = p + 2;
			sbyte* authorityEnd = authority;
			while (authorityEnd < end && *authorityEnd != '/')
			{
				authorityEnd++;
			}
			sbyte* host = authority;
			for (sbyte* at = authorityEnd - 1; at >= authority; at--)
			{
				if (*at == '@')
				{
					sbyte* colon = authority;
					while (colon < at && *colon != ':')
					{
						colon++;
					}
					DStringAssignChars(UrlPart(a, 36), authority, (int)(colon - authority));
					if (colon < at)
					{
						DStringAssignChars(UrlPart(a, 72), colon + 1, (int)(at - colon - 1));
					}
					host = at + 1;
					break;
				}
			}
			// The port follows the last ':' of the host part, past the ']' of a bracketed address.
			sbyte* hostEnd = authorityEnd;
			sbyte* searchFrom = host;
			if (*host == '[')
			{
				while (searchFrom < authorityEnd && *searchFrom != ']')
				{
					searchFrom++;
				}
			}
			for (sbyte* c = authorityEnd - 1; c >= searchFrom; c--)
			{
				if (*c == ':')
				{
					hostEnd = c;
					break;
				}
			}
			DStringAssignChars(UrlPart(a, 252), host, (int)(hostEnd - host));
			if (hostEnd < authorityEnd)
			{
				DStringAssignChars(UrlPart(a, 144), hostEnd + 1, (int)(authorityEnd - hostEnd - 1));
				int port = 0;
				for (sbyte* d = hostEnd + 1; d < authorityEnd && Ascii_IsDigit(*d); d++)
				{
					port = port * 10 + (*d - '0');
				}
				*(int*)((byte*)a + 444) = port;
			}
			p = authorityEnd;
		}
		DStringAssignChars(UrlPart(a, 108), p, (int)(end - p));
	}

	/// <summary>
	/// File name: the path after its last '/' or '\'.
	/// </summary>
	internal static void fuf(Utilities.Url* a)
	{
		sbyte* path = UrlPart(a, 108)->fStr;
		if (path == null)
		{
			return;
		}
		sbyte* end = path + UrlPart(a, 108)->fLen;
		sbyte* slash = ftm(path, (sbyte)'/');
		sbyte* backslash = ftm(path, (sbyte)'\\');
		sbyte* last = slash;
		if (last == end || (backslash != end && backslash > last))
		{
			last = backslash;
		}
		sbyte* name = last == end ? path : last + 1;
		DStringAssignChars(UrlPart(a, 324), name, (int)(end - name));
	}
}
