using System;
using System.Runtime.InteropServices;
using System.Threading;

// Functions that Module1.TextSegments and Module1.AtlCString call: file name filters, text
// segments, URLs, the OS version record, and the wide CString (ATL.WideCStringBase) with its string
// manager.
internal unsafe partial class Module1
{
	/// <summary>
	/// The last id handed out to a ProgramModule (fqd).
	/// </summary>
	internal static int LastModuleId;

	/// <summary>
	/// Fills the OS version record (an OSVERSIONINFOEXW: its size at +0, major +4, minor +8, build
	/// +12, platform +16, service pack text +20, service pack major +276 and minor +278) from the
	/// version the runtime reports; the platform is 2 (NT) only on Windows NT.
	/// </summary>
	internal static void egp(CWindowsVersionInfo* a)
	{
		byte* p = (byte*)a;
		for (int i = 0; i < 284; i++)
		{
			p[i] = 0;
		}
		OperatingSystem os = Environment.OSVersion;
		Version version = os.Version;
		*(int*)p = 284;
		*(int*)(p + 4) = version.Major;
		*(int*)(p + 8) = version.Minor;
		*(int*)(p + 12) = version.Build > 0 ? version.Build : 0;
		*(int*)(p + 16) = os.Platform == PlatformID.Win32NT ? 2 : 0;
		string servicePack = os.ServicePack ?? "";
		char* text = (char*)(p + 20);
		for (int i = 0; i < servicePack.Length && i < 127; i++)
		{
			text[i] = servicePack[i];
		}
		if (version.Revision > 0)
		{
			*(ushort*)(p + 276) = (ushort)version.MajorRevision;
			*(ushort*)(p + 278) = (ushort)version.MinorRevision;
		}
	}

	// ---- Text ----

	/// <summary>
	/// True when bytes of p are well-formed UTF-8; a sequence cut off by the end passes only with
	/// bIncompleteOK.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ewl(sbyte* p, int bytes, [MarshalAs(UnmanagedType.U1)] bool bIncompleteOK)
	{
		int i = 0;
		while (i < bytes)
		{
			byte lead = (byte)p[i];
			if (lead < 128)
			{
				i++;
				continue;
			}
			int trailing = Utf8TrailingByteCount(lead);
			if (trailing == 0)
			{
				return false;
			}
			int available = bytes - i - 1;
			int k = 1;
			for (; k <= trailing && k <= available; k++)
			{
				if (((byte)p[i + k] & 0xC0) != 0x80)
				{
					return false;
				}
			}
			if (trailing > available)
			{
				return bIncompleteOK;
			}
			i += trailing + 1;
		}
		return true;
	}

	/// <summary>
	/// Collapses each run of whitespace to one space and drops leading whitespace; with trimEnd a
	/// trailing space is dropped too.
	/// </summary>
	internal static void fcm(DString* a, [MarshalAs(UnmanagedType.U1)] bool trimEnd)
	{
		sbyte* p = a->fStr;
		if (p == null)
		{
			return;
		}
		int j = 0;
		bool lastWasSpace = true;
		for (int i = 0; i < a->fLen; i++)
		{
			sbyte c = p[i];
			if (Ascii_IsSpace(c))
			{
				if (!lastWasSpace)
				{
					p[j++] = (sbyte)' ';
					lastWasSpace = true;
				}
			}
			else
			{
				p[j++] = c;
				lastWasSpace = false;
			}
		}
		if (trimEnd && j > 0 && lastWasSpace)
		{
			j--;
		}
		p[j] = 0;
		a->fLen = j;
	}

	/// <summary>
	/// Decodes %XX escapes in place; a '%' not followed by two hex digits is kept.
	/// </summary>
	internal static void fbq(DString* a)
	{
		sbyte* p = a->fStr;
		if (p == null)
		{
			return;
		}
		int len = a->fLen;
		int j = 0;
		for (int i = 0; i < len; i++)
		{
			if (p[i] == '%' && i + 2 < len && Ascii_IsXDigit(p[i + 1]) && Ascii_IsXDigit(p[i + 2]))
			{
				p[j++] = (sbyte)(HexDigitValue(p[i + 1]) * 16 + HexDigitValue(p[i + 2]));
				i += 2;
			}
			else
			{
				p[j++] = p[i];
			}
		}
		p[j] = 0;
		a->fLen = j;
	}

	private static int HexDigitValue(sbyte c)
	{
		if (c >= '0' && c <= '9')
		{
			return c - '0';
		}
		return (c | 0x20) - 'a' + 10;
	}

	/// <summary>
	/// Releases the buffer: the string is empty and holds no storage afterwards.
	/// </summary>
	internal static void WStringFree(DWString* a)
	{
		WCharBufferRelease((WCharBuffer*)a);
		a->fStr = null;
		a->fLen = 0;
		a->fChars = 0;
	}

	/// <summary>
	/// Turns every backslash and slash of the name into sep.
	/// </summary>
	internal static void FilenameReplaceSlashes(DFilename* a, sbyte sep)
	{
		sbyte* p = a->fStr;
		if (p == null)
		{
			return;
		}
		for (int i = 0; i < a->mAllocSize; i++)
		{
			if (p[i] == '\\' || p[i] == '/')
			{
				p[i] = sep;
			}
		}
	}

	/// <summary>
	/// Loads the module named fn (ANSI code page).
	/// </summary>
	internal static HINSTANCE__* fqb(sbyte* fn)
	{
		int units = MultiByteToWideChar(0u, 0u, fn, -1, null, 0);
		if (units <= 0)
		{
			return null;
		}
		char* name = (char*)@new((uint)units * 2u);
		MultiByteToWideChar(0u, 0u, fn, -1, name, units);
		HINSTANCE__* module = LoadLibraryW(name);
		delete(name);
		return module;
	}

	// ---- CFilenameFilter: pattern sets at +0 (FilenameFilterSetIncludes), +100 (excludes,
	// FilenameFilterSetExcludes) and +200 (fqv), flag at +300 for the case step of
	// FilenameFilterNormalize ----

	internal static void FilenameFilterAddInclude(CFilenameFilter* a, sbyte* s)
	{
		AddFilterPattern(a, (DStringSet*)a, s);
	}

	internal static void FilenameFilterAddExclude(CFilenameFilter* a, sbyte* s)
	{
		AddFilterPattern(a, (DStringSet*)((byte*)a + 100), s);
	}

	internal static void fqw(CFilenameFilter* a, sbyte* s)
	{
		AddFilterPattern(a, (DStringSet*)((byte*)a + 200), s);
	}

	/// <summary>
	/// Adds a non-blank pattern in the form FilenameFilterNormalize gives the names it is matched
	/// against.
	/// </summary>
	private static void AddFilterPattern(CFilenameFilter* a, DStringSet* set, sbyte* s)
	{
		if (strIsBlank(s))
		{
			return;
		}
		DFilename tmp = default;
		StringSetAdd(set, FilenameFilterNormalize(a, s, &tmp), -1);
		DStringFree((DString*)&tmp);
	}

	/// <summary>
	/// 1 when name matches pattern, where '*' stands for any run of characters and '?' for any
	/// one; 0 otherwise. Characters compare exactly.
	/// </summary>
	internal static int WildcardMatch(sbyte* name, sbyte* pattern)
	{
		sbyte* star = null;
		sbyte* resume = null;
		while (*name != 0)
		{
			if (*pattern == '*')
			{
				star = pattern++;
				resume = name;
			}
			else if (*pattern == '?' || *pattern == *name)
			{
				pattern++;
				name++;
			}
			else if (star != null)
			{
				pattern = star + 1;
				name = ++resume;
			}
			else
			{
				return 0;
			}
		}
		while (*pattern == '*')
		{
			pattern++;
		}
		return *pattern == 0 ? 1 : 0;
	}

	// ---- Text segments: CTextSegment keeps its end at +0 and position at +8, CTextSegment3 its
	// position at +4 and end at +8; each step moves the position, never past the end ----

	/// <summary>
	/// Moves past non-whitespace.
	/// </summary>
	internal static void fri(CTextSegment* a)
	{
		sbyte* p = *(sbyte**)((byte*)a + 8);
		sbyte* end = *(sbyte**)a;
		while (p < end && !Ascii_IsSpace(*p))
		{
			p++;
		}
		*(sbyte**)((byte*)a + 8) = p;
	}

	/// <summary>
	/// Moves past whitespace.
	/// </summary>
	internal static void frj(CTextSegment* a)
	{
		sbyte* p = *(sbyte**)((byte*)a + 8);
		sbyte* end = *(sbyte**)a;
		while (p < end && Ascii_IsSpace(*p))
		{
			p++;
		}
		*(sbyte**)((byte*)a + 8) = p;
	}

	/// <summary>
	/// Moves up to the next line break.
	/// </summary>
	internal static void frl(CTextSegment* a)
	{
		sbyte* p = *(sbyte**)((byte*)a + 8);
		sbyte* end = *(sbyte**)a;
		while (p < end && !fre(*p))
		{
			p++;
		}
		*(sbyte**)((byte*)a + 8) = p;
	}

	/// <summary>
	/// Moves past line breaks.
	/// </summary>
	internal static void frm(CTextSegment* a)
	{
		sbyte* p = *(sbyte**)((byte*)a + 8);
		sbyte* end = *(sbyte**)a;
		while (p < end && fre(*p))
		{
			p++;
		}
		*(sbyte**)((byte*)a + 8) = p;
	}

	/// <summary>
	/// Moves past non-whitespace.
	/// </summary>
	internal static void fru(CTextSegment3* a)
	{
		sbyte* p = *(sbyte**)((byte*)a + 4);
		sbyte* end = *(sbyte**)((byte*)a + 8);
		while (p < end && !Ascii_IsSpace(*p))
		{
			p++;
		}
		*(sbyte**)((byte*)a + 4) = p;
	}

	/// <summary>
	/// Moves past whitespace.
	/// </summary>
	internal static void frv(CTextSegment3* a)
	{
		sbyte* p = *(sbyte**)((byte*)a + 4);
		sbyte* end = *(sbyte**)((byte*)a + 8);
		while (p < end && Ascii_IsSpace(*p))
		{
			p++;
		}
		*(sbyte**)((byte*)a + 4) = p;
	}

	/// <summary>
	/// Moves up to the next line break.
	/// </summary>
	internal static void frw(CTextSegment3* a)
	{
		sbyte* p = *(sbyte**)((byte*)a + 4);
		sbyte* end = *(sbyte**)((byte*)a + 8);
		while (p < end && !fre(*p))
		{
			p++;
		}
		*(sbyte**)((byte*)a + 4) = p;
	}

	/// <summary>
	/// Moves past line breaks.
	/// </summary>
	internal static void frx(CTextSegment3* a)
	{
		sbyte* p = *(sbyte**)((byte*)a + 4);
		sbyte* end = *(sbyte**)((byte*)a + 8);
		while (p < end && fre(*p))
		{
			p++;
		}
		*(sbyte**)((byte*)a + 4) = p;
	}

	// ---- Utilities.Url: its text (a DUrl) at +0, the parts in DStrings at +36 to +324, bytes
	// +440 and +448, ints +444, +452 and +456 ----

	/// <summary>
	/// Empties the text and every part and zeroes the flags and numbers; the buffers are kept.
	/// </summary>
	internal static void ftb(Utilities.Url* a)
	{
		byte* p = (byte*)a;
		for (int offset = 0; offset <= 324; offset += 36)
		{
			fbl((DString*)(p + offset), 0);
		}
		*(p + 440) = 0;
		*(int*)(p + 444) = 0;
		*(p + 448) = 0;
		*(int*)(p + 452) = 0;
		*(int*)(p + 456) = 0;
	}

	/// <summary>
	/// Sets the URL text (null gives an empty one).
	/// </summary>
	internal static void fum(DUrl* a, sbyte* s)
	{
		DStringAssignChars((DString*)a, s, s == null ? 0 : sstrlen(s));
	}

	// ---- Logging ----

	/// <summary>
	/// A log line of a CLogFunction: the name it holds (+0) and its number (+36).
	/// </summary>
	internal static void egj(DLogger* a, int name, int value)
	{
		efj(a, (sbyte*)name, value);
	}

	// ---- Wide CString (ATL.WideCStringBase: the character pointer, with its CStringData 16 bytes
	// before) ---- Data blocks come from the string manager's CWin32Heap
	// (AtlHeapAlloc/AtlHeapFree); the empty string is the manager's CNilStringData, shared by
	// reference count.

	/// <summary>
	/// The process-wide string manager, made on first use: its CWin32Heap pointer at +0 and its
	/// empty string (CNilStringData) at +4.
	/// </summary>
	private static ATL.CAtlStringMgr* atlStringMgr;

	private static readonly object atlStringMgrLock = new object();

	internal static ATL.IAtlStringMgr* AtlGetStringMgr()
	{
		if (atlStringMgr == null)
		{
			lock (atlStringMgrLock)
			{
				if (atlStringMgr == null)
				{
					ATL.CWin32Heap* heap = (ATL.CWin32Heap*)@new(8u);
					*(int*)heap = 0;
					*(int*)((byte*)heap + 4) = 0;
					byte* manager = (byte*)@new(24u);
					*(ATL.CWin32Heap**)manager = heap;
					AtlNilSetManager(AtlNilStringInit((ATL.CNilStringData*)(manager + 4)), (ATL.IAtlStringMgr*)manager);
					atlStringMgr = (ATL.CAtlStringMgr*)manager;
				}
			}
		}
		return AtlStringMgrInterface(atlStringMgr);
	}

	/// <summary>
	/// The manager's empty string, with one more reference.
	/// </summary>
	internal static ATL.CStringData* AtlNilString(ATL.IAtlStringMgr* manager)
	{
		ATL.CStringData* nil = (ATL.CStringData*)((byte*)manager + 4);
		Interlocked.Increment(ref *(int*)((byte*)nil + 12));
		return nil;
	}

	/// <summary>
	/// Constructs the string empty, on pStringMgr's empty string.
	/// </summary>
	internal static ATL.WideCStringBase* AtlStringBaseInit(ATL.WideCStringBase* a, ATL.IAtlStringMgr* pStringMgr)
	{
		AtlStringAttach(a, AtlNilString(pStringMgr));
		return a;
	}

	/// <summary>
	/// A new block for nChars characters and the terminator, empty, with one reference.
	/// </summary>
	private static ATL.CStringData* AtlAllocData(ATL.IAtlStringMgr* manager, int nChars)
	{
		ATL.CStringData* data = (ATL.CStringData*)AtlHeapAlloc(*(ATL.CWin32Heap**)manager, (uint)(16 + (nChars + 1) * 2));
		if (data == null)
		{
			ThrowHResult(-2147024882);
		}
		*(ATL.IAtlStringMgr**)data = manager;
		*(int*)((byte*)data + 4) = 0;
		*(int*)((byte*)data + 8) = nChars;
		*(int*)((byte*)data + 12) = 1;
		*(char*)AtlDataChars(data) = '\0';
		return data;
	}

	/// <summary>
	/// Drops one reference; the last one gives the block back to its manager's heap.
	/// </summary>
	private static void AtlReleaseData(ATL.CStringData* data)
	{
		if (Interlocked.Decrement(ref *(int*)((byte*)data + 12)) <= 0)
		{
			AtlHeapFree(**(ATL.CWin32Heap***)data, data);
		}
	}

	/// <summary>
	/// Raises hr: E_OUTOFMEMORY, E_INVALIDARG and others as the exceptions .NET maps them to.
	/// </summary>
	internal static void ThrowHResult(int hr)
	{
		throw Marshal.GetExceptionForHR(hr) ?? new COMException(null, hr);
	}

	/// <summary>
	/// Shares p (one more reference), or copies it when it is locked (negative reference count).
	/// </summary>
	internal static ATL.CStringData* CStringDataShare(ATL.CStringData* p)
	{
		if (!AtlDataIsLocked(p))
		{
			Interlocked.Increment(ref *(int*)((byte*)p + 12));
			return p;
		}
		int length = *(int*)((byte*)p + 4);
		ATL.CStringData* copy = AtlAllocData(*(ATL.IAtlStringMgr**)p, length);
		memmove(AtlDataChars(copy), AtlDataChars(p), (uint)(length + 1) * 2);
		*(int*)((byte*)copy + 4) = length;
		return copy;
	}

	/// <summary>
	/// Gives the string its own block of at least nLength characters, leaving the shared one to
	/// its other owners.
	/// </summary>
	internal static void CStringUnshare(ATL.WideCStringBase* a, int nLength)
	{
		ATL.CStringData* old = AtlStringGetData(a);
		int length = *(int*)((byte*)old + 4);
		ATL.CStringData* data = AtlAllocData(*(ATL.IAtlStringMgr**)old, nLength > length ? nLength : length);
		memmove(AtlDataChars(data), AtlDataChars(old), (uint)(length + 1) * 2);
		*(int*)((byte*)data + 4) = length;
		AtlReleaseData(old);
		AtlStringAttach(a, data);
	}

	/// <summary>
	/// Moves the string's own block to one of nLength characters.
	/// </summary>
	internal static void CStringReallocate(ATL.WideCStringBase* a, int nLength)
	{
		ATL.CStringData* old = AtlStringGetData(a);
		int length = *(int*)((byte*)old + 4);
		if (nLength < length)
		{
			nLength = length;
		}
		ATL.CStringData* data = AtlAllocData(*(ATL.IAtlStringMgr**)old, nLength);
		memmove(AtlDataChars(data), AtlDataChars(old), (uint)(length + 1) * 2);
		*(int*)((byte*)data + 4) = length;
		AtlReleaseData(old);
		AtlStringAttach(a, data);
	}

	/// <summary>
	/// Sets the length after the characters were written into the buffer, and terminates it.
	/// </summary>
	internal static void CStringSetLength(ATL.WideCStringBase* a, int nNewLength)
	{
		ATL.CStringData* data = AtlStringGetData(a);
		if (nNewLength < 0 || nNewLength > *(int*)((byte*)data + 8))
		{
			ThrowHResult(-2147024809);
		}
		*(int*)((byte*)data + 4) = nNewLength;
		((char*)(*(int*)a))[nNewLength] = '\0';
	}

	/// <summary>
	/// Makes the string empty: it drops its block for the shared empty string (a locked block is
	/// only cut to length 0).
	/// </summary>
	internal static void CStringEmpty(ATL.WideCStringBase* a)
	{
		ATL.CStringData* data = AtlStringGetData(a);
		if (*(int*)((byte*)data + 4) == 0)
		{
			return;
		}
		if (AtlDataIsLocked(data))
		{
			CStringSetLength(a, 0);
			return;
		}
		ATL.IAtlStringMgr* manager = *(ATL.IAtlStringMgr**)data;
		AtlReleaseData(data);
		AtlStringAttach(a, AtlNilString(manager));
	}

	/// <summary>
	/// Destroys the string: its block loses a reference.
	/// </summary>
	internal static void CStringDestroy(ATL.WideCStringBase* a)
	{
		AtlReleaseData(AtlStringGetData(a));
	}

	/// <summary>
	/// Sets the string to nLength characters of pszSrc, which may lie in the string itself.
	/// </summary>
	internal static void AtlStringSetChars(ATL.WideCStringBase* a, char* pszSrc, int nLength)
	{
		if (nLength == 0)
		{
			CStringEmpty(a);
			return;
		}
		if (pszSrc == null || nLength < 0)
		{
			ThrowHResult(-2147024809);
		}
		int oldLength = *(int*)((byte*)AtlStringGetData(a) + 4);
		uint offset = (uint)((long)pszSrc - *(int*)a) / 2;
		char* buffer = AtlStringPrepareWrite(a, nLength);
		int allocLength = *(int*)((byte*)AtlStringGetData(a) + 8);
		if (offset <= (uint)oldLength)
		{
			AtlCopyChars(buffer, (uint)allocLength, buffer + offset, nLength);
		}
		else
		{
			AtlCopyChars(buffer, (uint)allocLength, pszSrc, nLength);
		}
		CStringSetLength(a, nLength);
	}

	/// <summary>
	/// Appends nLength characters of pszSrc, which may lie in the string itself.
	/// </summary>
	internal static void fwv(ATL.WideCStringBase* a, char* pszSrc, int nLength)
	{
		if (nLength < 0)
		{
			ThrowHResult(-2147024809);
		}
		if (nLength == 0)
		{
			return;
		}
		int oldLength = *(int*)((byte*)AtlStringGetData(a) + 4);
		uint offset = (uint)((long)pszSrc - *(int*)a) / 2;
		int newLength = oldLength + nLength;
		char* buffer = AtlStringPrepareWrite(a, newLength);
		if (offset <= (uint)oldLength)
		{
			pszSrc = buffer + offset;
		}
		AtlCopyChars(buffer + oldLength, (uint)nLength, pszSrc, nLength);
		CStringSetLength(a, newLength);
	}

	internal static void fwm(ATL.WideCStringBase* a, [MarshalAs(UnmanagedType.U2)] char ch)
	{
		int length = *(int*)((byte*)AtlStringGetData(a) + 4);
		char* buffer = AtlStringPrepareWrite(a, length + 1);
		buffer[length] = ch;
		CStringSetLength(a, length + 1);
	}

	/// <summary>
	/// Assigns another string by sharing its block (copying it when either block is locked).
	/// </summary>
	internal static ATL.WideCStringBase* fwf(ATL.WideCStringBase* a, ATL.WideCStringBase* strSrc)
	{
		ATL.CStringData* source = AtlStringGetData(strSrc);
		ATL.CStringData* old = AtlStringGetData(a);
		if (source != old)
		{
			if (AtlDataIsLocked(old))
			{
				AtlStringSetChars(a, (char*)(*(int*)strSrc), *(int*)((byte*)source + 4));
			}
			else
			{
				ATL.CStringData* data = CStringDataShare(source);
				AtlReleaseData(old);
				AtlStringAttach(a, data);
			}
		}
		return a;
	}

	/// <summary>
	/// Ends a non-empty name with a backslash unless it already ends with a separator.
	/// </summary>
	internal static void fww(CSFilename* a)
	{
		int length = *(int*)((byte*)AtlStringGetData((ATL.WideCStringBase*)a) + 4);
		if (length > 0)
		{
			char last = ((char*)(*(int*)a))[length - 1];
			if (last != '\\' && last != '/')
			{
				fwm((ATL.WideCStringBase*)a, '\\');
			}
		}
	}

	// ---- String resources ----

	/// <summary>
	/// This library's module when it holds string nID (in language wLanguage, 0 for any),
	/// otherwise null.
	/// </summary>
	internal static HINSTANCE__* fyl(uint nID, int wLanguage)
	{
		HINSTANCE__* module;
		fixed (char* name = System.IO.Path.GetFileName(typeof(Module1).Assembly.Location))
		{
			module = GetModuleHandleW(name);
		}
		if (module == null)
		{
			return null;
		}
		ATL.ATLSTRINGRESOURCEIMAGE* image = wLanguage != 0 ? fyk(module, nID, (ushort)wLanguage) : fyk(module, nID);
		return image != null ? module : null;
	}

	/// <summary>
	/// Entry id of the 16-string block hResource: each entry is a 16-bit length and that many
	/// characters. Null when the block is too short or the entry is empty.
	/// </summary>
	internal static ATL.ATLSTRINGRESOURCEIMAGE* fyn(HINSTANCE__* hInstance, HRSRC__* hResource, uint id)
	{
		void* global = LoadResource(hInstance, hResource);
		if (global == null)
		{
			return null;
		}
		byte* image = (byte*)LockResource(global);
		if (image == null)
		{
			return null;
		}
		byte* end = image + SizeofResource(hInstance, hResource);
		for (uint index = id & 15; index > 0 && image < end; index--)
		{
			image += 2 + *(ushort*)image * 2;
		}
		if (image + 2 > end || *(ushort*)image == 0)
		{
			return null;
		}
		return (ATL.ATLSTRINGRESOURCEIMAGE*)image;
	}

	/// <summary>
	/// Copies other's name, message and flags.
	/// </summary>
	internal static void fzu(CFileParserException* a, CFileParserException* other)
	{
		memmove(a, other, 519u);
	}
}
