using System.Runtime.InteropServices;
using System.Security.Cryptography;

// Functions that Module1.FilesAndExceptions to Module1.ArenaAndXml call: the DString and DWString
// cores (crawler layouts), the files, the debug logger, the registry key, the XML writer and the
// number and random helpers.
internal unsafe partial class Module1
{
	// ---- DString (crawler layout): buffer (AllocByteBuffer) at +4 with capacity +12, data +16 and
	// owns flag +20; length +24, capacity without the terminator +28, text +32. A string that never
	// had storage has a null text. ----

	/// <summary>
	/// After the buffer moved: the text pointer and the capacity (one byte kept for the
	/// terminator) follow it.
	/// </summary>
	internal static void DStringSyncBuffer(DString* a)
	{
		int capacity = *(int*)((byte*)a + 12);
		a->fStr = *(sbyte**)((byte*)a + 16);
		a->fChars = capacity > 0 ? capacity - 1 : 0;
	}

	/// <summary>
	/// size bytes for a buffer; null when the memory is exhausted.
	/// </summary>
	internal static sbyte* CharAllocate(ByteBufferAllocator* a, int size)
	{
		return (sbyte*)AllocateNoThrow((uint)size, null);
	}

	/// <summary>
	/// Frees the data when the buffer owns it (+16), then forgets it.
	/// </summary>
	internal static void CharBufferRelease(AllocByteBuffer* a)
	{
		void* data = *(void**)((byte*)a + 12);
		if (data != null && *((byte*)a + 16) != 0)
		{
			delete(data);
		}
		*(int*)((byte*)a + 12) = 0;
		*(int*)((byte*)a + 8) = 0;
		*((byte*)a + 16) = 0;
	}

	/// <summary>
	/// Room for newLen bytes and a terminator, also for a string that never had storage.
	/// </summary>
	private static bool DStringRoom(DString* a, int newLen)
	{
		if (a->fStr == null)
		{
			a->fLen = 0;
			a->fChars = -1;
		}
		return DStringReserve(a, newLen);
	}

	/// <summary>
	/// Appends one byte.
	/// </summary>
	internal static void dtp(DString* a, sbyte c)
	{
		int len = a->fLen;
		if (!DStringRoom(a, len + 1))
		{
			return;
		}
		a->fStr[len] = c;
		a->fLen = len + 1;
		a->fStr[len + 1] = 0;
	}

	/// <summary>
	/// Appends len bytes of s. Bytes that lie in this string's own buffer are copied out first
	/// when the buffer has to move.
	/// </summary>
	internal static void dve(DString* a, sbyte* s, int len)
	{
		if (s == null || len <= 0)
		{
			return;
		}
		if (dun(a, s, len))
		{
			sbyte* copy = (sbyte*)@new((uint)len);
			memmove(copy, s, (uint)len);
			dve(a, copy, len);
			delete(copy);
			return;
		}
		int oldLen = a->fLen;
		if (!DStringRoom(a, oldLen + len))
		{
			return;
		}
		memmove(a->fStr + oldLen, s, (uint)len);
		a->fLen = oldLen + len;
		a->fStr[a->fLen] = 0;
	}

	/// <summary>
	/// Replaces the text with len bytes of s; a negative len means up to the terminator and a null
	/// s empties the string.
	/// </summary>
	internal static void DStringAssignChars(DString* a, sbyte* s, int len)
	{
		if (s == null)
		{
			len = 0;
		}
		else if (len < 0)
		{
			len = sstrlen(s);
		}
		sbyte* text = a->fStr;
		if (s != null && text != null && s >= text && s <= text + a->fChars)
		{
			// Part of this string: it moves down in place and the buffer stays.
			if (len > a->fLen - (int)(s - text))
			{
				len = a->fLen - (int)(s - text);
			}
			memmove(text, s, (uint)len);
		}
		else
		{
			if (!DStringRoom(a, len))
			{
				return;
			}
			if (len > 0)
			{
				memmove(a->fStr, s, (uint)len);
			}
		}
		a->fLen = len;
		a->fStr[len] = 0;
	}

	internal static void DStringAssignText(DString* a, sbyte* s)
	{
		DStringAssignChars(a, s, -1);
	}

	internal static void DStringCopyFrom(DString* a, DString* other)
	{
		DStringAssignChars(a, other->fStr, other->fLen);
	}

	/// <summary>
	/// The destructor: frees the text.
	/// </summary>
	internal static void DStringDestroy(DString* a)
	{
		DStringFree(a);
	}

	/// <summary>
	/// The last byte, 0 for an empty string.
	/// </summary>
	internal static sbyte dyy(DString* a)
	{
		return a->fLen > 0 ? a->fStr[a->fLen - 1] : (sbyte)0;
	}

	/// <summary>
	/// Sets the length to len; a negative len counts back from the end, so -1 drops the last byte.
	/// A length outside the string changes nothing.
	/// </summary>
	internal static void feh(DString* a, int len)
	{
		if (len < 0)
		{
			len += a->fLen;
		}
		if (len >= 0 && len < a->fLen)
		{
			a->fLen = len;
			a->fStr[len] = 0;
		}
	}

	/// <summary>
	/// Appends i in decimal.
	/// </summary>
	internal static DString* ike(DString* a, uint i)
	{
		NumImage image;
		NumImageInit(&image, i);
		dto(a, (sbyte*)&image);
		return a;
	}

	/// <summary>
	/// Appends v in decimal.
	/// </summary>
	internal static void ikf(DString* a, int v)
	{
		NumImage image;
		I32_to_A(v, (sbyte*)&image, 64, 10);
		dto(a, (sbyte*)&image);
	}

	/// <summary>
	/// Appends v in decimal with comma between each group of three digits, counted from the right
	/// (1234567 with "," gives "1,234,567"); a null or empty comma groups nothing.
	/// </summary>
	internal static void eij(DString* a, long v, sbyte* comma)
	{
		sbyte* digits = stackalloc sbyte[20];
		ulong magnitude = v < 0 ? (ulong)(-(v + 1)) + 1 : (ulong)v;
		int n = 0;
		do
		{
			digits[n++] = (sbyte)('0' + (int)(magnitude % 10));
			magnitude /= 10;
		}
		while (magnitude != 0);
		if (v < 0)
		{
			dtp(a, (sbyte)'-');
		}
		bool grouped = comma != null && *comma != 0;
		while (n > 0)
		{
			dtp(a, digits[--n]);
			if (grouped && n > 0 && n % 3 == 0)
			{
				dto(a, comma);
			}
		}
	}

	/// <summary>
	/// Replaces the text with n UTF-16 units of ws converted to UTF-8.
	/// </summary>
	internal static void DStringAssignWide(DString* a, char* ws, int n)
	{
		if (ws == null || n <= 0)
		{
			DStringAssignChars(a, null, 0);
			return;
		}
		if (!DStringRoom(a, MaxUtf8Length(n)))
		{
			return;
		}
		a->fLen = dtssUtf8Encode(a->fStr, a->fChars + 1, ws, n, 0);
		a->fStr[a->fLen] = 0;
	}

	/// <summary>
	/// Appends n UTF-16 units of ws converted to UTF-8.
	/// </summary>
	internal static void ehp(DString* a, char* ws, int n)
	{
		if (ws == null || n <= 0)
		{
			return;
		}
		int oldLen = a->fLen;
		if (!DStringRoom(a, oldLen + MaxUtf8Length(n)))
		{
			return;
		}
		a->fLen = oldLen + dtssUtf8Encode(a->fStr + oldLen, a->fChars + 1 - oldLen, ws, n, 0);
		a->fStr[a->fLen] = 0;
	}

	// ---- DStringProperty (crawler layout): a DString with the pointer it is bound to at +36 ----

	internal static void StringPropertySetText(DStringProperty* a, sbyte* s)
	{
		DStringAssignText((DString*)a, s);
	}

	/// <summary>
	/// Hands the current text to the bound pointer, when one is set.
	/// </summary>
	internal static void StringPropertyRefresh(DStringProperty* a)
	{
		sbyte** bound = *(sbyte***)((byte*)a + 36);
		if (bound != null)
		{
			*bound = ((DString*)a)->fStr;
		}
	}

	// ---- DWString (crawler layout): buffer at +0, text +20, length +24, capacity +28 ----

	/// <summary>
	/// Appends one character.
	/// </summary>
	internal static void eho(DWString* a, [MarshalAs(UnmanagedType.U2)] char c)
	{
		int len = a->fLen;
		Reserve(a, len + 1);
		a->fStr[len] = c;
		a->fLen = len + 1;
		a->fStr[len + 1] = '\0';
	}

	/// <summary>
	/// Appends len characters of s; characters from this string's own buffer are copied out first
	/// when the buffer has to move.
	/// </summary>
	internal static void fdu(DWString* a, char* s, int len)
	{
		if (s == null || len <= 0)
		{
			return;
		}
		if (IsSelfOverlappingAppend(a, s, len))
		{
			char* copy = (char*)@new((uint)len * 2);
			memmove(copy, s, (uint)len * 2);
			fdu(a, copy, len);
			delete(copy);
			return;
		}
		int oldLen = a->fLen;
		Reserve(a, oldLen + len);
		memmove(a->fStr + oldLen, s, (uint)len * 2);
		a->fLen = oldLen + len;
		a->fStr[a->fLen] = '\0';
	}

	/// <summary>
	/// Replaces the text with len characters of s (a null s empties it).
	/// </summary>
	private static void WStringSet(DWString* a, char* s, int len)
	{
		char* text = a->fStr;
		if (s != null && text != null && s >= text && s <= text + a->fChars)
		{
			memmove(text, s, (uint)len * 2);
		}
		else
		{
			Reserve(a, len);
			if (len > 0)
			{
				memmove(a->fStr, s, (uint)len * 2);
			}
		}
		a->fLen = len;
		a->fStr[len] = '\0';
	}

	internal static void WStringAssignText(DWString* a, char* s)
	{
		WStringSet(a, s, swcslen(s));
	}

	internal static void esp(DWString* a, DWString* other)
	{
		if (a != other)
		{
			WStringSet(a, other->fStr, other->fStr != null ? other->fLen : 0);
		}
	}

	/// <summary>
	/// Replaces the text with len bytes of UTF-8 (a negative len means up to the terminator).
	/// </summary>
	internal static void dyu(DWString* a, sbyte* s, int len)
	{
		if (s == null)
		{
			len = 0;
		}
		else if (len < 0)
		{
			len = sstrlen(s);
		}
		Reserve(a, len);
		a->fLen = len > 0 ? dtssUtf8Decode(a->fStr, a->fChars + 1, s, len, 0) : 0;
		a->fStr[a->fLen] = '\0';
	}

	// ---- Names ----

	/// <summary>
	/// Constructs the name as an empty string without storage.
	/// </summary>
	internal static void ejb(Utilities.Filename* filename)
	{
		for (int i = 0; i < 36; i++)
		{
			((byte*)filename)[i] = 0;
		}
	}

	// ---- DFile (crawler layout: the name DString at +120, its text at +152) ----

	/// <summary>
	/// Forgets the handle (without closing it, so a caller that detached it keeps it), the state
	/// and the name.
	/// </summary>
	internal static void dwh(DFile* a)
	{
		byte* p = (byte*)a;
		*(int*)(p + 8) = -1;
		*(p + 12) = 0;
		*(p + 13) = 0;
		*(int*)(p + 16) = 0;
		for (int i = 28; i <= 37; i++)
		{
			p[i] = 0;
		}
		*(int*)(p + 40) = 0;
		*(long*)(p + 48) = 0L;
		eal((dtsFileDate*)(p + 64));
		eal((dtsFileDate*)(p + 71));
		*(long*)(p + 112) = 0L;
		DStringFree((DString*)(p + 120));
	}

	/// <summary>
	/// Opens the named file (+152, UTF-8) as the access flags say, as OpenFileHandle does for the
	/// other layout: read (+31) and write (+32) access, sharing for readers (+35) and writers
	/// (+36), always create (+34), else open or create (+33), else open an existing file. The file
	/// owns the handle. A failure leaves the handle -1 and records the error.
	/// </summary>
	internal static void DFileOpen(DFile* a)
	{
		byte* p = (byte*)a;
		uint access = 0u;
		if (*(p + 31) != 0)
		{
			access |= 0x80000000u;
		}
		if (*(p + 32) != 0)
		{
			access |= 0x40000000u;
		}
		uint share = (uint)((*(p + 35) != 0) ? 1 : 0) | (uint)((*(p + 36) != 0) ? 2 : 0);
		uint disposition = (*(p + 34) != 0) ? 2u : ((*(p + 33) != 0) ? 4u : 3u);
		sbyte* utf8 = *(sbyte**)(p + 152);
		int units = 0;
		dtssUtf8Decode2(null, 0, utf8, -1, &units);
		char* name = (char*)@new((uint)(units + 1) * 2u);
		dtssUtf8Decode2(name, units + 1, utf8, -1, null);
		void* handle = CreateFileW(name, access, share, null, disposition, 0x80u, null);
		delete(name);
		*(int*)(p + 8) = (int)handle;
		*(p + 12) = 1;
		*(long*)(p + 48) = 0L;
		if ((int)handle == -1)
		{
			DFileRecordError(a);
			return;
		}
		RefreshFileInfo(a);
	}

	// ---- Debug logger (DLogger: the option at +1428, the enable flag at +1546). Lines go to the
	// debug output (eer); the code shows no other place the logger writes to. ----

	/// <summary>
	/// The shared logger the logging calls write to; no code installs one.
	/// </summary>
	internal static DLogger* bcj;

	/// <summary>
	/// Ends logging: later lines are dropped.
	/// </summary>
	internal static void efd(DLogger* a)
	{
		*(bool*)((byte*)a + 1546) = false;
	}

	/// <summary>
	/// Starts logging with the given option, which is kept at +1428 for a restart (efk). The code
	/// shows no field for the flag.
	/// </summary>
	internal static void efg(DLogger* a, int option, [MarshalAs(UnmanagedType.U1)] bool flag)
	{
		*(int*)((byte*)a + 1428) = option;
		*(bool*)((byte*)a + 1546) = true;
	}

	// A line is the label s followed by each value after a space: strings as they are (UTF-16 as
	// UTF-8), numbers in decimal and pointers in hexadecimal.

	internal static void efj(DLogger* a, sbyte* s)
	{
		DString line = default;
		dto(&line, s);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, sbyte* s, sbyte* t)
	{
		DString line = default;
		dto(&line, s);
		AppendLogText(&line, t);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, sbyte* s, sbyte* t, sbyte* u)
	{
		DString line = default;
		dto(&line, s);
		AppendLogText(&line, t);
		AppendLogText(&line, u);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, sbyte* s, sbyte* t, sbyte* u, sbyte* v)
	{
		DString line = default;
		dto(&line, s);
		AppendLogText(&line, t);
		AppendLogText(&line, u);
		AppendLogText(&line, v);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, sbyte* s, char* t, char* u)
	{
		DString line = default;
		dto(&line, s);
		AppendLogText(&line, t);
		AppendLogText(&line, u);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, sbyte* s, int v)
	{
		DString line = default;
		dto(&line, s);
		dtp(&line, (sbyte)' ');
		ikf(&line, v);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, sbyte* s, long v)
	{
		DString line = default;
		dto(&line, s);
		AppendLogNumber(&line, v);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, sbyte* s, long v, long w)
	{
		DString line = default;
		dto(&line, s);
		AppendLogNumber(&line, v);
		AppendLogNumber(&line, w);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, sbyte* s, void* ptr)
	{
		DString line = default;
		dto(&line, s);
		AppendLogPointer(&line, ptr);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, char* s)
	{
		DString line = default;
		DStringAssignWide(&line, s);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, char* s, char* t)
	{
		DString line = default;
		DStringAssignWide(&line, s);
		AppendLogText(&line, t);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, char* s, char* t, char* u)
	{
		DString line = default;
		DStringAssignWide(&line, s);
		AppendLogText(&line, t);
		AppendLogText(&line, u);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, char* s, int v)
	{
		DString line = default;
		DStringAssignWide(&line, s);
		dtp(&line, (sbyte)' ');
		ikf(&line, v);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, char* s, int v, int w)
	{
		DString line = default;
		DStringAssignWide(&line, s);
		dtp(&line, (sbyte)' ');
		ikf(&line, v);
		dtp(&line, (sbyte)' ');
		ikf(&line, w);
		WriteLogLine(&line);
	}

	internal static void efj(DLogger* a, char* s, void* ptr)
	{
		DString line = default;
		DStringAssignWide(&line, s);
		AppendLogPointer(&line, ptr);
		WriteLogLine(&line);
	}

	/// <summary>
	/// A line of the three texts.
	/// </summary>
	internal static void efr(DLogger* a, sbyte* s, sbyte* t, sbyte* u)
	{
		efj(a, s, t, u);
	}

	/// <summary>
	/// A line naming the file and what happened to it.
	/// </summary>
	internal static void efs(DLogger* a, sbyte* fn, sbyte* what)
	{
		efj(a, fn, what);
	}

	private static void AppendLogText(DString* line, sbyte* s)
	{
		dtp(line, (sbyte)' ');
		if (s != null)
		{
			dto(line, s);
		}
	}

	private static void AppendLogText(DString* line, char* s)
	{
		dtp(line, (sbyte)' ');
		ehp(line, s, swcslen(s));
	}

	private static void AppendLogNumber(DString* line, long v)
	{
		dtp(line, (sbyte)' ');
		eij(line, v, null);
	}

	private static void AppendLogPointer(DString* line, void* ptr)
	{
		HexNum hex;
		HexNumInit(&hex, (int)ptr);
		dtp(line, (sbyte)' ');
		dtp(line, (sbyte)'0');
		dtp(line, (sbyte)'x');
		dto(line, (sbyte*)&hex);
	}

	/// <summary>
	/// Ends the line, hands it to the debug output and frees it.
	/// </summary>
	private static void WriteLogLine(DString* line)
	{
		dtp(line, (sbyte)'\n');
		eer(line->fStr);
		DStringFree(line);
	}

	// ---- Registry key: the open key handle at +0 ----

	/// <summary>
	/// Opens keyName (narrow text) under the key root with the given access rights, after
	/// closing a key this object held. Returns the registry status, 0 on success.
	/// </summary>
	internal static int een(CRegistryKey* a, int root, sbyte* keyName, uint access)
	{
		HKEY__* held = *(HKEY__**)a;
		if (held != null)
		{
			RegCloseKey(held);
			*(int*)a = 0;
		}
		int units = MultiByteToWideChar(0u, 0u, keyName, -1, null, 0);
		char* name = (char*)@new((uint)(units + 1) * 2u);
		MultiByteToWideChar(0u, 0u, keyName, -1, name, units);
		name[units > 0 ? units - 1 : 0] = '\0';
		HKEY__* key = null;
		int status = RegOpenKeyExW((HKEY__*)root, name, 0u, access, &key);
		delete(name);
		if (status == 0)
		{
			*(HKEY__**)a = key;
		}
		return status;
	}

	// ---- XML writer ----

	/// <summary>
	/// True when ch may start an XML name (XML 1.0 NameStartChar in the 16-bit range): ':', '_',
	/// ASCII letters and the letter ranges from U+00C0 on; eul adds the characters allowed after
	/// the first one.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool euk([MarshalAs(UnmanagedType.U2)] char ch)
	{
		return ch == ':' || ch == '_' || (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z')
			|| (ch >= 0xC0 && ch <= 0xD6) || (ch >= 0xD8 && ch <= 0xF6) || (ch >= 0xF8 && ch <= 0x2FF)
			|| (ch >= 0x370 && ch <= 0x37D) || (ch >= 0x37F && ch <= 0x1FFF) || (ch >= 0x200C && ch <= 0x200D)
			|| (ch >= 0x2070 && ch <= 0x218F) || (ch >= 0x2C00 && ch <= 0x2FEF) || (ch >= 0x3001 && ch <= 0xD7FF)
			|| (ch >= 0xF900 && ch <= 0xFDCF) || (ch >= 0xFDF0 && ch <= 0xFFFD);
	}

	/// <summary>
	/// Makes an XML element name of the UTF-8 text originalName in buffer and returns it: a
	/// character that euk (first) or eul (the others) rejects becomes '_', and a first character
	/// that only eul accepts gets a '_' before it; an empty name gives "_". Characters beyond the
	/// 16-bit range are kept.
	/// </summary>
	internal static sbyte* eum(sbyte* originalName, DString* buffer)
	{
		DStringAssignChars(buffer, null, 0);
		byte* p = (byte*)originalName;
		while (p != null && *p != 0)
		{
			uint offset;
			int trailing = Utf8TrailingByteCount(*p, &offset);
			uint ch = *p;
			int n = 1;
			while (n <= trailing && (p[n] & 0xC0) == 0x80)
			{
				ch = (ch << 6) + p[n];
				n++;
			}
			bool first = buffer->fLen == 0;
			bool valid = n == trailing + 1 && !(trailing == 0 && ch >= 128);
			if (valid)
			{
				ch -= offset;
				if (ch <= 0xFFFF)
				{
					valid = first ? euk((char)ch) : eul((char)ch);
					if (!valid && first && eul((char)ch))
					{
						dtp(buffer, (sbyte)'_');
						valid = true;
					}
				}
			}
			if (valid)
			{
				dve(buffer, (sbyte*)p, n);
			}
			else
			{
				dtp(buffer, (sbyte)'_');
			}
			p += n;
		}
		if (buffer->fLen == 0)
		{
			dtp(buffer, (sbyte)'_');
		}
		return buffer->fStr;
	}

	/// <summary>
	/// Writes a field whose value is an int, in decimal.
	/// </summary>
	internal static void ikp(CXmlMaker* a, sbyte* name, int value)
	{
		NumImage image;
		I32_to_A(value, (sbyte*)&image, 64, 10);
		XmlMakerAddField(a, name, (sbyte*)&image);
	}

	/// <summary>
	/// Empties the builder: the written 1000-byte pieces (the arena at +0 that holds them and their
	/// list at +56) and the pending text at +184.
	/// </summary>
	internal static void exc(DStringBuilder* a)
	{
		erz((Arenas.CMemAllocatorMT*)a);
		*(int*)((byte*)a + 56 + 52) = 0;
		fbl((DString*)((byte*)a + 184), 0);
	}

	/// <summary>
	/// Constructs the storage of an empty Char32String: no text, no buffer.
	/// </summary>
	internal static void exp(lw* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 8) = 0;
		UintArrayInit((lv*)((byte*)a + 12));
	}

	/// <summary>
	/// Adds the tokens of s to the set. A token ends at any of sepChars; a token that starts with
	/// quoteChar (when not 0) runs to the next quoteChar, separators included, and loses its
	/// quotes. Empty tokens are added only when fAllowEmptyTokens is not 0.
	/// </summary>
	internal static void StringSetAddTokens(DStringSet* a, sbyte* s, sbyte* sepChars, sbyte quoteChar, int fAllowEmptyTokens)
	{
		if (s == null)
		{
			return;
		}
		sbyte* p = s;
		while (true)
		{
			sbyte* start = p;
			sbyte* end;
			if (quoteChar != 0 && *p == quoteChar)
			{
				start = p + 1;
				end = start;
				while (*end != 0 && *end != quoteChar)
				{
					end++;
				}
				p = *end != 0 ? end + 1 : end;
				while (*p != 0 && (sepChars == null || strchr(sepChars, *p) == null))
				{
					p++;
				}
			}
			else
			{
				while (*p != 0 && (sepChars == null || strchr(sepChars, *p) == null))
				{
					p++;
				}
				end = p;
			}
			if (end > start || fAllowEmptyTokens != 0)
			{
				StringSetAdd(a, start, (int)(end - start));
			}
			if (*p == 0)
			{
				break;
			}
			p++;
		}
	}

	// ---- Numbers and random values ----

	/// <summary>
	/// Writes v in the given radix (lower-case digits) into buf, padded on the left with padChar to
	/// width characters, as strFormatNumI32 does for signed values; buf must hold width + 1 and at
	/// least 33 bytes.
	/// </summary>
	internal static void strFormatNumU32(uint v, sbyte* buf, int width, int padChar, int radix)
	{
		if (radix < 2 || radix > 36)
		{
			radix = 10;
		}
		sbyte* digits = stackalloc sbyte[32];
		int nDigits = 0;
		do
		{
			uint d = v % (uint)radix;
			digits[nDigits++] = (sbyte)((d < 10) ? ('0' + d) : ('a' + d - 10));
			v /= (uint)radix;
		}
		while (v != 0);
		sbyte* p = buf;
		for (int i = nDigits; i < width; i++)
		{
			*p++ = (sbyte)padChar;
		}
		while (nDigits > 0)
		{
			*p++ = digits[--nDigits];
		}
		*p = 0;
	}

	/// <summary>
	/// A uniformly distributed int in [min, max], drawn from the engine without bias.
	/// </summary>
	internal static int ejs(lj* dist, li* engine, int min, int max)
	{
		uint range = (uint)(max - min);
		if (range == uint.MaxValue)
		{
			return (int)MersenneNext(engine);
		}
		ll rng;
		RngInit(&rng, engine);
		return (int)((uint)min + RngNextBelow(&rng, range + 1u));
	}

	/// <summary>
	/// random_device: 32 bits from the system's cryptographic random source.
	/// </summary>
	internal static uint iiv()
	{
		byte[] bytes = new byte[4];
		using (RandomNumberGenerator random = RandomNumberGenerator.Create())
		{
			random.GetBytes(bytes);
		}
		return (uint)(bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24);
	}
}
