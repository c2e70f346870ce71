/*
 * Provides helpers for a reference-counted wide string whose object holds one pointer to its
 * characters. A 16-byte header sits just before those characters. It stores the length at offset
 * 4, the capacity at 8 and the reference count at 12. Code that writes into a string calls
 * AtlStringPrepareWrite first, which grows or unshares the buffer through AtlStringGrowForWrite,
 * then sets the final length with CStringSetLength. The rest covers ANSI-to-wide conversion,
 * overflow-checked arithmetic, loading strings from module resources, and turning copy-routine
 * return codes into thrown HRESULTs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable RCS1036

internal partial class Module1
{
	/// <summary>
	/// True only when the int at offset 16 is 2 and the int at offset 4, compared as unsigned, is
	/// at least 5. A negative value therefore counts as large.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fvj(CWindowsEnvir* a) => ((*(int*)((nint)a + 16) == 2) && (uint)(*(int*)((nint)a + 4)) >= 5u) ? true : false;

	/// <summary>
	/// Requires the int at offset 8 to be zero and the int at offset 4 to be exactly 5.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fvk(CWindowsEnvir* a) => (*(int*)((nint)a + 8) == 0 && *(int*)((nint)a + 4) == 5) ? true : false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fvl(CWindowsEnvir* a) => (*(int*)((nint)a + 16) == 2) ? true : false;

	/// <summary>
	/// Accepts everything fvj accepts. Otherwise it still needs offset 16 to equal 2 and the ushort
	/// at offset 276 to be at least 6.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fvm(CWindowsEnvir* a) => fvj(a) ? true : ((*(int*)((nint)a + 16) != 2) ? false : (!(*(ushort*)((nint)a + 276) >= 6u) ? false : true));

	internal unsafe static void SFilenameDestroy(CSFilename* a)
	{
		CStringDestroy((ATL.WideCStringBase*)a);
	}

	internal unsafe static void fvy(HWND__* hw)
	{
		DragAcceptFiles(hw, 1);
	}

	/// <summary>
	/// Calls egj only when the shared bcj object exists and its byte at offset 1546 is non-zero,
	/// passing the record's first int and its int at offset 36. Otherwise it does nothing.
	/// </summary>
	internal unsafe static void fwd(CLogFunction* a)
	{
		if (bcj != null && *(byte*)((nint)bcj + 1546) != 0)
		{
			egj(bcj, *(int*)a, *(int*)((nint)a + 36));
		}
	}

	internal unsafe static ATL.WideCString* fwg(ATL.WideCString* a, ATL.WideCString* strSrc)
	{
		fwf((ATL.WideCStringBase*)a, (ATL.WideCStringBase*)strSrc);
		return a;
	}

	/// <summary>
	/// The string object's first field is the character pointer itself, so reading it gives the
	/// text directly; the header lies 16 bytes below it.
	/// </summary>
	internal unsafe static char* AtlStringChars(ATL.WideCStringBase* a) => (char*)(*(int*)a);

	internal unsafe static ATL.WideCString* AtlStringInit(ATL.WideCString* a)
	{
		var pMgr = AtlGetStringMgr();
		AtlStringBaseInit((ATL.WideCStringBase*)a, pMgr);
		return a;
	}

	internal unsafe static char* fwj(char* psz, [MarshalAs(UnmanagedType.U2)] char ch) => wcsrchr(psz, (int)((nint)ch));

	/// <summary>
	/// Returns the zero-based index of the last ch, or -1 when ch is absent. The byte distance is
	/// halved because each char takes two bytes, so a match 6 bytes past the start gives index 3.
	/// </summary>
	internal unsafe static int fwk(ATL.WideCString* a, [MarshalAs(UnmanagedType.U2)] char ch)
	{
		char* num = wcsrchr((char*)(*(int*)a), (int)((nint)ch));
		long num2;
		if (num == null)
		{
			num2 = -1L;
		}
		else
		{
			num2 = ((long)((nint)num - *(int*)a)) >> 1;
		}
		return (int)num2;
	}

	internal static int _Max(int a, int b) => (b <= a) ? a : b;

	/// <summary>
	/// Takes whichever separator occurs later, so mixed separators are handled. For "a/b\c", the
	/// backslash at 3 beats the slash at 1; with neither present the result is -1.
	/// </summary>
	internal unsafe static int fwl(CSFilename* a)
	{
		int a2 = fwk((ATL.WideCString*)a, '\\');
		int num = fwk((ATL.WideCString*)a, '/');
		int num2;
		if (num > a2)
		{
			num2 = num;
		}
		else
		{
			num2 = a2;
		}
		return num2;
	}

	internal unsafe static ATL.WideCStringBase* fwn(ATL.WideCStringBase* a, [MarshalAs(UnmanagedType.U2)] char ch)
	{
		fwm(a, ch);
		return a;
	}

	internal unsafe static ATL.WideCString* fwo(ATL.WideCString* a, [MarshalAs(UnmanagedType.U2)] char ch)
	{
		fwm((ATL.WideCStringBase*)a, ch);
		return a;
	}

	/// <summary>
	/// The -1 length makes the count include the terminator, which is then subtracted. An empty
	/// input gives 1 - 1 = 0, and a failed conversion (result 0) gives -1.
	/// </summary>
	internal unsafe static int fwq(sbyte* pszSrc) =>
		MultiByteToWideChar(3u, 0u, pszSrc, -1, null, 0) - 1;

	internal static uint fwr() => 3u;

	internal unsafe static void fws(char* pszDest, int nDestLength, sbyte* pszSrc, int nSrcLength)
	{
		MultiByteToWideChar(3u, 0u, pszSrc, nSrcLength, pszDest, nDestLength);
	}

	internal unsafe static ATL.WideCString* fwg(ATL.WideCString* a, sbyte* pszSrc)
	{
		if (pszSrc != null)
		{
			// A null input, empty text or failed conversion (num ≤ 0) falls through to
			// CStringEmpty, so the target is cleared rather than left with its old text.
			int num = MultiByteToWideChar(3u, 0u, pszSrc, -1, null, 0) - 1;
			if (num > 0)
			{
				char* ptr = AtlStringPrepareWrite((ATL.WideCStringBase*)a, num);
				MultiByteToWideChar(3u, 0u, pszSrc, -1, ptr, num);
				// AtlStringPrepareWrite only guarantees capacity, so the length is recorded once
				// the characters have been written.
				CStringSetLength((ATL.WideCStringBase*)a, num);
				return a;
			}
		}
		CStringEmpty((ATL.WideCStringBase*)a);
		return a;
	}

	/// <summary>
	/// A null pointer gives 0. Otherwise wcsnlen stops at sizeInXChar, so an unterminated buffer is
	/// never scanned past that bound.
	/// </summary>
	internal unsafe static int fwx(char* psz, uint sizeInXChar)
	{
		if (psz == null)
		{
			return 0;
		}
		return (int)wcsnlen(psz, sizeInXChar);
	}

	/// <summary>
	/// Counts characters up to the terminator. A null source is passed on with length 0 instead of
	/// being rejected here.
	/// </summary>
	internal unsafe static void fwv(ATL.WideCStringBase* a, char* pszSrc)
	{
		char* ptr;
		int length;
		if (pszSrc == null)
		{
			length = 0;
		}
		else
		{
			ptr = pszSrc;
			if (*(short*)pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			length = (int)(ptr - pszSrc);
		}
		fwv(a, pszSrc, length);
	}

	internal unsafe static ATL.WideCStringBase* fwn(ATL.WideCStringBase* a, char* pszSrc)
	{
		char* ptr;
		int length;
		if (pszSrc == null)
		{
			length = 0;
		}
		else
		{
			ptr = pszSrc;
			if (*(short*)pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			length = (int)(ptr - pszSrc);
		}
		fwv(a, pszSrc, length);
		return a;
	}

	internal unsafe static ATL.WideCString* fwo(ATL.WideCString* a, char* pszSrc)
	{
		char* ptr;
		int length;
		if (pszSrc == null)
		{
			length = 0;
		}
		else
		{
			ptr = pszSrc;
			if (*(short*)pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			length = (int)(ptr - pszSrc);
		}
		fwv((ATL.WideCStringBase*)a, pszSrc, length);
		return a;
	}

	/// <summary>
	/// If s starts with neither '/' nor '\', fww is applied to the name before the whole of s is
	/// passed to fwv. s must not be null, because its first char is read unconditionally.
	/// </summary>
	internal unsafe static void fwy(CSFilename* a, char* s)
	{
		char* ptr;
		switch (*(ushort*)s)
		{
		case '/':
		case '\\':
			break;
		default:
			fww(a);
			break;
		}
		ptr = s;
		if (*(short*)s != 0)
		{
			do
			{
				ptr++;
			}
			while (*(short*)ptr != 0);
		}
		fwv((ATL.WideCStringBase*)a, s, (int)(ptr - s));
	}

	internal unsafe static CSFilename* SFilenameInit(CSFilename* a, ATL.WideCString* s)
	{
		// The string header sits 16 bytes before the character pointer, and the copy points just
		// past the header returned by CStringDataShare.
		ATL.CStringData* ptr = CStringDataShare((ATL.CStringData*)(*(int*)s - 16));
		*(int*)a = (int)ptr + 16;
		return a;
	}

	/// <summary>
	/// Shares the source's data block instead of copying it, and points this string 16 bytes past
	/// the returned header. Both strings then use one buffer until a write unshares it.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.WideCStringBase* AtlStringBaseInit(ATL.WideCStringBase* a, ATL.WideCStringBase* strSrc)
	{
		ATL.CStringData* ptr = (ATL.CStringData*)(*(int*)strSrc - 16);
		*(int*)a = (int)CStringDataShare(ptr) + 16;
		return a;
	}

	[SpecialName]
	internal unsafe static ATL.WideCString* AtlStringInit(ATL.WideCString* a, ATL.WideCString* strSrc)
	{
		ATL.CStringData* ptr = CStringDataShare((ATL.CStringData*)(*(int*)strSrc - 16));
		*(int*)a = (int)ptr + 16;
		return a;
	}

	internal unsafe static void fxc(ATL.WideCString* a)
	{
		CStringDestroy((ATL.WideCStringBase*)a);
	}

	/// <summary>
	/// The heap handle is stored at offset 4 of the heap object; the allocation uses flags 0.
	/// </summary>
	internal unsafe static void* AtlHeapAlloc(ATL.CWin32Heap* a, uint nBytes) => (void*)((long)(HeapAlloc(*(int*)((nint)a + 4), 0u, nBytes)));

	/// <summary>
	/// A null pointer is ignored, so callers may free unconditionally.
	/// </summary>
	internal unsafe static void AtlHeapFree(ATL.CWin32Heap* a, void* p)
	{
		if (p != null)
		{
			HeapFree(*(int*)((nint)a + 4), 0u, p);
		}
	}

	internal unsafe static uint fxh(ATL.CWin32Heap* a, void* p) => HeapSize(*(int*)((nint)a + 4), 0u, p);

	/// <summary>
	/// Manager, length and capacity start at 0 and two zero chars follow the header, so the
	/// character pointer reads as an empty string. The reference count of 2 makes
	/// AtlStringPrepareWrite see (1-2 | 0-n) &lt; 0. That sends every write through CStringUnshare,
	/// so nothing is ever written into the shared empty block.
	/// </summary>
	internal unsafe static ATL.CNilStringData* AtlNilStringInit(ATL.CNilStringData* a)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 12) = 2;
		*(int*)((nint)a + 4) = 0;
		*(int*)((nint)a + 8) = 0;
		*(short*)((nint)a + 16) = 0;
		*(short*)((nint)a + 18) = 0;
		return a;
	}

	/// <summary>
	/// The manager goes into the first field, which AtlNilStringInit zeroes, so this call must come
	/// after init.
	/// </summary>
	internal unsafe static void AtlNilSetManager(ATL.CNilStringData* a, ATL.IAtlStringMgr* pMgr)
	{
		*(int*)a = (int)((nint)pMgr);
	}

	/// <summary>
	/// Multiplies in 64 bits. The product is stored only if it fits in 32 bits, so 65536 × 65536 =
	/// 2^32 returns the failure code and leaves *piResult untouched.
	/// </summary>
	internal unsafe static int fxo(uint* piResult, uint iLeft, uint iRight)
	{
		ulong num = ((ulong)iLeft) * ((ulong)iRight);
		if (num > uint.MaxValue)
		{
			return -2147024362;
		}
		*piResult = (uint)num;
		return 0;
	}
	/// <summary>
	/// Tests by subtraction so the check itself cannot wrap. For example, 0xFFFFFFF0 + 0x20 fails
	/// because 15 &lt; 32.
	/// </summary>
	internal unsafe static int fxp(uint* ptResult, uint tLeft, uint tRight)
	{
		if (uint.MaxValue - tLeft < tRight)
		{
			return -2147024362;
		}
		*(int*)ptResult = (int)(tLeft + tRight);
		return 0;
	}
	internal unsafe static int fxs(int* ptResult, int tLeft, int tRight)
	{
		if (int.MaxValue - tLeft < tRight)
		{
			return -2147024362;
		}
		*ptResult = tLeft + tRight;
		return 0;
	}

	/// <summary>
	/// Rounds n up to a multiple of nAlign; the mask only works when nAlign is a power of two. For
	/// n = 13 and nAlign = 8, (8 + 13 - 1) &amp; ~7 = 16, and 16 stays 16.
	/// </summary>
	internal static int fxt(int n, uint nAlign) => (int)(nAlign + n - 1 & ~((int)nAlign - 1));

	internal unsafe static int fxu(uint* piResult, uint iLeft, uint iRight)
	{
		ulong num = ((ulong)iLeft) * ((ulong)iRight);
		if (num > uint.MaxValue)
		{
			return -2147024362;
		}
		*piResult = (uint)num;
		return 0;
	}

	/// <summary>
	/// Zero or negative values are returned unchanged. A positive code keeps its low 16 bits OR'd
	/// with 0x80070000, so 5 becomes 0x80070005.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint result;
		if ((int)x <= 0)
		{
			result = x;
		}
		else
		{
			result = ((x & ushort.MaxValue) | 2147942400u);
		}
		return (int)result;
	}

	internal unsafe static int fxv(uint* ptResult, uint tLeft, uint tRight)
	{
		if (uint.MaxValue - tLeft < tRight)
		{
			return -2147024362;
		}
		*(int*)ptResult = (int)(tLeft + tRight);
		return 0;
	}

	internal unsafe static ATL.IAtlStringMgr* AtlStringMgrInterface(ATL.CAtlStringMgr* a) => (ATL.IAtlStringMgr*)((long)a);

	internal unsafe static void* fyb(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* a) => (void*)((long)a);

	internal unsafe static ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* fyc(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* a)
	{
		AtlGetStringMgr();
		return a;
	}

	internal unsafe static void fyd()
	{
		AtlGetStringMgr();
	}

	internal unsafe static ATL.IAtlStringMgr* fyi() => (ATL.IAtlStringMgr*)((long)AtlGetStringMgr());

	/// <summary>
	/// String resources are grouped sixteen to a block, found under id / 16 + 1. Id 35 gives block
	/// 3. fyn receives the full id, and this overload also matches on wLanguage.
	/// </summary>
	internal unsafe static ATL.ATLSTRINGRESOURCEIMAGE* fyk(HINSTANCE__* hInstance, uint id, ushort wLanguage)
	{
		HRSRC__* ptr = FindResourceExW(hInstance, 6, (ushort)((id >> 4) + 1u), wLanguage);
		if (ptr == null)
		{
			return null;
		}
		return fyn(hInstance, ptr, id);
	}

	internal unsafe static HINSTANCE__* fym(uint nID) => fyl(nID, 0);

	internal unsafe static ATL.ATLSTRINGRESOURCEIMAGE* fyk(HINSTANCE__* hInstance, uint id)
	{
		HRSRC__* ptr = FindResourceW(hInstance, (ushort)((id >> 4) + 1u), 6);
		if (ptr == null)
		{
			return null;
		}
		return fyn(hInstance, ptr, id);
	}

	/// <summary>
	/// For wide input the length is already known, so it is returned unchanged.
	/// </summary>
	internal unsafe static int fwq(char* pszSrc, int nLength) => nLength;

	internal unsafe static int fyo(char* str)
	{
		if (str == null)
		{
			return 0;
		}
		char* ptr = str;
		if (*(short*)str != 0)
		{
			do
			{
				ptr++;
			}
			while (*(short*)ptr != 0);
		}
		return (int)(ptr - str);
	}

	internal unsafe static int fwq(char* pszSrc)
	{
		char* ptr;
		int result;
		if (pszSrc == null)
		{
			result = 0;
		}
		else
		{
			ptr = pszSrc;
			if (*(short*)pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			result = (int)(ptr - pszSrc);
		}
		return result;
	}

	/// <summary>
	/// Returns 0 and 80 unchanged. 22 and 34 throw one shared HRESULT; these are the codes
	/// memmove_s below uses for a null pointer and for a short destination. 12 throws its own
	/// HRESULT, and every other value throws a general failure. The final 0 is reached only if
	/// ThrowHResult returns.
	/// </summary>
	internal static int fyp(int nError)
	{
		switch (nError)
		{
		case 0:
		case 80:
			return nError;
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
		case 21:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 35:
		case 36:
		case 37:
		case 38:
		case 39:
		case 40:
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 46:
		case 47:
		case 48:
		case 49:
		case 50:
		case 51:
		case 52:
		case 53:
		case 54:
		case 55:
		case 56:
		case 57:
		case 58:
		case 59:
		case 60:
		case 61:
		case 62:
		case 63:
		case 64:
		case 65:
		case 66:
		case 67:
		case 68:
		case 69:
		case 70:
		case 71:
		case 72:
		case 73:
		case 74:
		case 75:
		case 76:
		case 77:
		case 78:
		case 79:
			break;
		case 12:
			ThrowHResult(-2147024882);
			ThrowHResult(-2147024809);
			return nError;
		case 22:
		case 34:
			ThrowHResult(-2147024809);
			return nError;
		}
		ThrowHResult(-2147467259);
		return 0;
	}

	/// <summary>
	/// Applies the same code-to-exception mapping directly to the result of wmemcpy_s.
	/// </summary>
	internal unsafe static void fyq(char* _S1, uint _N1, char* _S2, uint _N)
	{
		switch (wmemcpy_s(_S1, _N1, _S2, _N))
		{
		case 0:
		case 80:
			return;
		case 12:
			ThrowHResult(-2147024882);
			ThrowHResult(-2147024809);
			break;
		case 22:
		case 34:
			ThrowHResult(-2147024809);
			break;
		}
		ThrowHResult(-2147467259);
	}

	/// <summary>
	/// A length of -1 means "measure the source", and the +1 also copies the terminator, so "abc"
	/// copies 4 chars. The destination length bounds the copy, so a short destination makes
	/// wmemcpy_s fail rather than overrun.
	/// </summary>
	internal unsafe static void fws(char* pszDest, int nDestLength, char* pszSrc, int nSrcLength)
	{
		if (nSrcLength == -1)
		{
			char* ptr;
			int length;
			if (pszSrc == null)
			{
				length = 0;
			}
			else
			{
				ptr = pszSrc;
				if (*(short*)pszSrc != 0)
				{
					do
					{
						ptr++;
					}
					while (*(short*)ptr != 0);
				}
				length = (int)(ptr - pszSrc);
			}
			nSrcLength = length + 1;
		}
		switch (wmemcpy_s(pszDest, (uint)nDestLength, pszSrc, (uint)nSrcLength))
		{
		case 0:
		case 80:
			return;
		case 12:
			ThrowHResult(-2147024882);
			ThrowHResult(-2147024809);
			break;
		case 22:
		case 34:
			ThrowHResult(-2147024809);
			break;
		}
		ThrowHResult(-2147467259);
	}

	/// <summary>
	/// The resource image begins with a ushort character count, and the unterminated chars follow
	/// at offset 2. The count is therefore passed explicitly and then stored as the length. Returns
	/// 1 on success and 0 when the resource is missing.
	/// </summary>
	internal unsafe static int fyr(ATL.WideCString* a, HINSTANCE__* hInstance, uint nID)
	{
		ATL.ATLSTRINGRESOURCEIMAGE* ptr = fyk(hInstance, nID);
		if (ptr == null)
		{
			return 0;
		}
		int num = *(ushort*)ptr;
		fws(AtlStringPrepareWrite((ATL.WideCStringBase*)a, num), num, (char*)((nint)ptr + 2), *(ushort*)ptr);
		CStringSetLength((ATL.WideCStringBase*)a, num);
		return 1;
	}

	/// <summary>
	/// Returns 0 without touching the string when fyl finds no module for nID.
	/// </summary>
	internal unsafe static int fyr(ATL.WideCString* a, uint nID)
	{
		HINSTANCE__* ptr = fyl(nID, 0);
		if (ptr == null)
		{
			return 0;
		}
		return fyr(a, ptr, nID);
	}

	/// <summary>
	/// A non-null pv whose bits above the low 16 are clear (value ≤ 0xFFFF) is treated as a
	/// resource id and yields true, even if no module is found. Any other pointer returns false and
	/// leaves the string as it is.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fys(ATL.WideCString* a, void* pv)
	{
		var result = false;
		if (pv != null && ((long)(nint)pv & -65536) == 0)
		{
			uint id = (ushort)((nint)pv);
			HINSTANCE__* ptr = fyl(id, 0);
			if (ptr != null)
			{
				fyr(a, ptr, id);
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// A negative reference count marks the block as locked.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AtlDataIsLocked(ATL.CStringData* a) => *(int*)((nint)a + 12) < 0 ? true : false;

	internal unsafe static char* fyw(ATL.WideCStringBase* a) => (char*)(*(int*)a);

	/// <summary>
	/// True when more than one string shares the block.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fyx(ATL.CStringData* a) => *(int*)((nint)a + 12) > 1 ? true : false;

	internal static void fza()
	{
		ThrowHResult(-2147024882);
	}

	internal unsafe static void* AtlDataChars(ATL.CStringData* a) => (void*)((nint)a + 16);

	internal unsafe static void AtlStringAttach(ATL.WideCStringBase* a, ATL.CStringData* pData)
	{
		*(int*)a = (int)pData + 16;
	}

	/// <summary>
	/// The requested length is raised to at least the current data length (offset 4). A shared
	/// block is copied instead; a sole owner whose capacity (offset 8) already suffices returns
	/// without change.
	/// </summary>
	internal unsafe static void AtlStringGrowForWrite(ATL.WideCStringBase* a, int nLength)
	{
		ATL.CStringData* ptr = (ATL.CStringData*)(*(int*)a - 16);
		int num = *(int*)((nint)ptr + 4);
		int num2;
		if (num > nLength)
		{
			num2 = num;
		}
		else
		{
			num2 = nLength;
		}
		nLength = num2;
		// A shared buffer is copied to a private one (CStringUnshare) rather than resized in place.
		if (*(int*)((nint)ptr + 12) > 1)
		{
			CStringUnshare(a, nLength);
			return;
		}
		int num3 = *(int*)((nint)ptr + 8);
		if (num3 >= nLength)
		{
			return;
		}
		
		// Beyond 2^30 chars, capacity grows by a fixed 1,048,576; below that it grows by half, and
		// never to less than nLength. Capacity 20 needing 25 becomes 30, while needing 40 gives
		// 40.
		int num4 = num3;
		if (num4 > 1.073741824E+09)
		{
			num4 += 1048576;
		}
		else
		{
			num4 = num4 / 2 + num4;
		}
		int num5;
		if (num4 < nLength)
		{
			num5 = nLength;
		}
		else
		{
			num5 = num4;
		}
		num4 = num5;
		CStringReallocate(a, num4);
	}

	/// <summary>
	/// 1 - refs is negative when the block is shared, and capacity - nLength is negative when it is
	/// too small. Their OR is negative if either is, so refs = 1, capacity = 10 and nLength = 12
	/// gives 0 | -2 and grows. The pointer is re-read because growing can move the buffer.
	/// </summary>
	internal unsafe static char* AtlStringPrepareWrite(ATL.WideCStringBase* a, int nLength)
	{
		if (nLength < 0)
		{
			ThrowHResult(-2147024809);
		}
		ATL.CStringData* ptr = (ATL.CStringData*)(*(int*)a - 16);
		if ((1 - *(int*)((nint)ptr + 12) | *(int*)((nint)ptr + 8) - nLength) < 0)
		{
			AtlStringGrowForWrite(a, nLength);
		}
		return (char*)(*(int*)a);
	}

	internal unsafe static char* fzg(ATL.WideCStringBase* a, int nMinBufferLength)
	{
		return AtlStringPrepareWrite(a, nMinBufferLength);
	}

	/// <summary>
	/// A zero size succeeds even with null pointers. Otherwise a null destination or source returns
	/// 22, and a destination smaller than the source returns 34; each also sets errno.
	/// </summary>
	internal unsafe static int memmove_s(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
	{
		if (_SourceSize == 0u)
		{
			return 0;
		}
		if (_Destination == null)
		{
			*(int*)_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_Source == null)
		{
			*(int*)_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_DestinationSize < _SourceSize)
		{
			*(int*)_errno() = 34;
			_invalid_parameter_noinfo();
			return 34;
		}
		memmove(_Destination, _Source, _SourceSize);
		return 0;
	}

	/// <summary>
	/// Sizes are in chars and are doubled into bytes; nDestLen is the destination capacity, not the
	/// number copied.
	/// </summary>
	internal unsafe static void AtlCopyChars(char* pchDest, uint nDestLen, char* pchSrc, int nChars)
	{
		memmove_s(pchDest, nDestLen << 1, pchSrc, (uint)(nChars << 1));
	}

	internal unsafe static ATL.CAtlException* fzl(ATL.CAtlException* a, int hr)
	{
		*(int*)a = hr;
		return a;
	}

	internal unsafe static ATL.CStringData* AtlStringGetData(ATL.WideCStringBase* a) => (ATL.CStringData*)(*(int*)a - 16);

	internal unsafe static void fzp(ATL.WideCStringBase* a, int nNewLength)
	{
		CStringSetLength(a, nNewLength);
	}

	internal unsafe static int fzr(char* psz)
	{
		if (psz == null)
		{
			return 0;
		}
		char* ptr = psz;
		if (*(short*)psz != 0)
		{
			do
			{
				ptr++;
			}
			while (*(short*)ptr != 0);
		}
		return (int)(ptr - psz);
	}

	internal unsafe static void AtlStringSetChars(ATL.WideCStringBase* a, char* pszSrc)
	{
		char* ptr;
		int num;
		if (pszSrc == null)
		{
			num = 0;
		}
		else
		{
			ptr = pszSrc;
			if (*(short*)pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			num = (int)(ptr - pszSrc);
		}
		AtlStringSetChars(a, pszSrc, num);
	}

	internal unsafe static ATL.WideCStringBase* fwf(ATL.WideCStringBase* a, char* pszSrc)
	{
		char* ptr;
		int length;
		if (pszSrc == null)
		{
			length = 0;
		}
		else
		{
			ptr = pszSrc;
			if (*(short*)pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			length = (int)(ptr - pszSrc);
		}
		AtlStringSetChars(a, pszSrc, length);
		return a;
	}

	internal unsafe static ATL.WideCString* fwg(ATL.WideCString* a, char* pszSrc)
	{
		char* ptr;
		int length;
		if (pszSrc == null)
		{
			length = 0;
		}
		else
		{
			ptr = pszSrc;
			if (*(short*)pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			length = (int)(ptr - pszSrc);
		}
		AtlStringSetChars((ATL.WideCStringBase*)a, pszSrc, length);
		return a;
	}

	/// <summary>
	/// Copies at most nMaxChars - 1 chars and then terminates, so "abcd" with nMaxChars 3 yields
	/// "ab". A null t writes an empty string if there is room; a null s with a non-null t does
	/// nothing.
	/// </summary>
	internal unsafe static void strCopy(char* s, char* t, int nMaxChars)
	{
		if (t != null)
		{
			if (s == null)
			{
				return;
			}
			ushort num = *(ushort*)t;
			if (num != 0)
			{
				do
				{
					int num3 = nMaxChars;
					nMaxChars--;
					if (num3 <= 1)
					{
						break;
					}
					*(ushort*)s = num;
					s++;
					t++;
					num = *(ushort*)t;
				}
				while (num != 0);
			}
			*(short*)s = 0;
		}
		else if (s != null && nMaxChars > 0)
		{
			*(short*)s = 0;
		}
	}

	/// <summary>
	/// The default form clears the object through fzt; the two-argument form copies from other
	/// through fzu.
	/// </summary>
	internal unsafe static CFileParserException* fzs(CFileParserException* a)
	{
		fzt(a);
		return a;
	}

	[SpecialName]
	internal unsafe static CFileParserException* fzs(CFileParserException* a, CFileParserException* other)
	{
		fzu(a, other);
		return a;
	}

	/// <summary>
	/// Zeroes the single bytes at offsets 512 to 518 and the first bytes at offsets 0 and 256. Any
	/// null-terminated text starting at 0 or 256 therefore reads as empty.
	/// </summary>
	internal unsafe static void fzt(CFileParserException* a)
	{
		*(sbyte*)((nint)a + 512) = 0;
		*(sbyte*)((nint)a + 513) = 0;
		*(sbyte*)((nint)a + 514) = 0;
		*(sbyte*)((nint)a + 518) = 0;
		*(sbyte*)((nint)a + 515) = 0;
		*(sbyte*)((nint)a + 516) = 0;
		*(sbyte*)((nint)a + 517) = 0;
		*(sbyte*)a = 0;
		sbyte* ptr = (sbyte*)((nint)a + 256);
		if (ptr != null)
		{
			*ptr = 0;
		}
	}
}
