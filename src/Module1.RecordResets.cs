internal partial class Module1
{
	/// <summary>
	/// DOptions destructor body: releases the text of its 14 string properties (+6988 to +7404, 32
	/// bytes apart), the ones CopyOptionsFrom fills.
	/// </summary>
	internal unsafe static void ReleaseOptions(DOptions* a)
	{
		for (int offset = 6988; offset <= 7404; offset += 32)
		{
			ReleaseText((DString*)((byte*)a + offset));
		}
	}

	/// <summary>
	/// DOptions2 destructor body: releases the text of its 14 string properties (+908 to +1324),
	/// the ones CopyOptions2From and CopySearchOptions fill.
	/// </summary>
	internal unsafe static void ReleaseOptions2(DOptions2* a)
	{
		for (int offset = 908; offset <= 1324; offset += 32)
		{
			ReleaseText((DString*)((byte*)a + offset));
		}
	}

	/// <summary>
	/// Clears a dtsOptions2 record and stores its size (908) in its first int.
	/// </summary>
	internal unsafe static void InitOptions2(dtsOptions2* a)
	{
		for (int i = 0; i < 908; i++)
		{
			((byte*)a)[i] = 0;
		}
		*(int*)a = 908;
	}

	/// <summary>
	/// CJobStatus destructor body: releases the seven progress strings (+288 to +408, 20 bytes
	/// apart) and the name strings of the merge (+540) and verify (+672) blocks.
	/// </summary>
	internal unsafe static void ReleaseJobStatusText(InternalApiIndexJob.CJobStatus* a)
	{
		for (int offset = 288; offset <= 408; offset += 20)
		{
			ReleaseText((DString*)((byte*)a + offset));
		}
		ReleaseText((DString*)((byte*)a + 428 + 112));
		ReleaseText((DString*)((byte*)a + 560 + 112));
	}

	/// <summary>
	/// Starts a progress block empty: the record and its seven strings are zeroed, so the raw text
	/// pointers are null until CopyFrom fills them.
	/// </summary>
	internal unsafe static void ResetIndexProgress(InternalApiIndexJob.CIndexProgressWithBuffers* a)
	{
		for (int i = 0; i < 428; i++)
		{
			((byte*)a)[i] = 0;
		}
	}

	internal unsafe static void ResetMergeStatus(InternalApiIndexJob.CMergeStatusWithBuffers* a)
	{
		for (int i = 0; i < 132; i++)
		{
			((byte*)a)[i] = 0;
		}
	}

	internal unsafe static void ResetVerifyStatus(InternalApiIndexJob.CVerifyStatusWithBuffers* a)
	{
		for (int i = 0; i < 132; i++)
		{
			((byte*)a)[i] = 0;
		}
	}

	/// <summary>
	/// Sets a string property from UTF-16 text (AssignWide converts it), then refreshes the
	/// property's bound pointer.
	/// </summary>
	internal unsafe static void SetPropertyFromWide(DStringProperty* a, char* s)
	{
		AssignWide((DString*)a, s);
		RefreshProperty(a);
	}

	/// <summary>
	/// Sets a string property from text in the ANSI code page by way of UTF-16, as
	/// SetPropertyFromWide does for wide text.
	/// </summary>
	internal unsafe static void SetPropertyFromAnsi(DStringProperty* a, sbyte* s)
	{
		if (s == null || *s == 0)
		{
			SetPropertyFromWide(a, null);
			return;
		}
		int n = MultiByteToWideChar(0u, 0u, s, -1, null, 0);
		char* wide = (char*)@new((uint)((n + 1) * 2));
		int written = MultiByteToWideChar(0u, 0u, s, -1, wide, n);
		wide[(written > 0) ? written - 1 : 0] = '\0';
		SetPropertyFromWide(a, wide);
		ReleaseMemory(wide);
	}

	/// <summary>
	/// Reloads the index information (+4) for the path in the string property at +460 and returns
	/// the engine's result code.
	/// </summary>
	internal unsafe static int RefreshIndexInfo(DIndexInfo* a)
	{
		short result = 0;
		*(int*)((byte*)a + 4) = 452;
		dtssGetIndexInfo(GetText((DStringProperty*)((byte*)a + 460)), (dtsIndexInfo*)((byte*)a + 4), &result);
		return result;
	}

	/// <summary>
	/// Document id (+139 of the item) of result i, read through dtsSR_GetDocInfo; -1 when the
	/// engine fills no item.
	/// </summary>
	internal unsafe static int GetSearchResultDocId(DSearchResults* a, int i)
	{
		byte* item = stackalloc byte[190];
		*(int*)item = 190;
		*(int*)(item + 139) = -1;
		GetSearchResultDocInfo((dtsSearchResults*)a, i, (dtsSearchResultsItem*)item);
		return *(int*)(item + 139);
	}

	/// <summary>
	/// DWString constructor: empty buffer (+12), then a one-character allocation so the text
	/// pointer (+0) always holds a terminated string.
	/// </summary>
	internal unsafe static void ConstructWideString(DWString* a)
	{
		*(int*)a = 0;
		*(int*)((byte*)a + 4) = 0;
		*(int*)((byte*)a + 8) = 0;
		Initialize((WideBuffer*)((byte*)a + 12));
		EnsureCapacity(a, 0);
		**(char**)a = '\0';
	}

	/// <summary>
	/// DWString assignment from a terminated UTF-16 string; a null string leaves it empty.
	/// </summary>
	internal unsafe static void SetWideStringText(DWString* a, char* other)
	{
		if (other != null && other == *(char**)a)
		{
			return;
		}
		*(int*)((byte*)a + 4) = 0;
		if (*(int*)a != 0)
		{
			**(char**)a = '\0';
		}
		AppendWideText(a, other);
	}

	/// <summary>
	/// Copy of a job options handle: the engine object behind other is read back into options and a
	/// new engine object is made from them, so each handle is freed on its own.
	/// </summary>
	internal unsafe static void CopyJobOptionsHandle(dtsJobOptions* a, dtsJobOptions* other)
	{
		if (*(int*)other == 0)
		{
			return;
		}
		byte* options = stackalloc byte[6988];
		*(int*)options = 6988;
		GetJobOptions(other, (dtsOptions*)options);
		CreateJobOptions(a, (dtsOptions*)options);
	}

	/// <summary>
	/// Makes the stream empty: all 142 bytes cleared and its size (142) stored at +54, so it has no
	/// callbacks and IsInputStreamValid rejects it.
	/// </summary>
	internal unsafe static void ResetInputStream(dtsInputStream* a)
	{
		for (int i = 0; i < 142; i++)
		{
			((byte*)a)[i] = 0;
		}
		*(int*)((byte*)a + 54) = 142;
	}

	/// <summary>
	/// Highest level IsLoggerLevelEnabled accepts.
	/// </summary>
	internal static int MaxLoggerLevel;

	/// <summary>
	/// Non-zero while debugLog passes messages to the engine log.
	/// </summary>
	internal static int gfLoggingEnabled;

	/// <summary>
	/// Set by SetFontChanged: 3, 2, 1 or 0.
	/// </summary>
	internal static int fontchanged;

	/// <summary>
	/// Writes v in the given radix into buf, padded on the left with padChar to width characters,
	/// as strFormatNumU32 does; buf must hold width + 1 and at least 34 bytes. Only radix 10 is
	/// signed: other radixes show the 32-bit pattern, so -1 in radix 16 is "ffffffff". With a '0'
	/// pad the minus sign goes before the zeros: -42, width 5 gives "-0042".
	/// </summary>
	internal unsafe static void strFormatNumI32(int v, sbyte* buf, int width, int padChar, int radix)
	{
		if (v >= 0 || radix != 10)
		{
			strFormatNumU32((uint)v, buf, width, padChar, radix);
			return;
		}
		uint magnitude = (uint)(-(long)v);
		if (padChar == '0')
		{
			*buf = (sbyte)'-';
			strFormatNumU32(magnitude, buf + 1, width - 1, padChar, 10);
			return;
		}
		sbyte* digits = stackalloc sbyte[12];
		strFormatNumU32(magnitude, digits, 0, padChar, 10);
		int nDigits = 0;
		while (digits[nDigits] != 0)
		{
			nDigits++;
		}
		sbyte* p = buf;
		for (int i = nDigits + 1; i < width; i++)
		{
			*p++ = (sbyte)padChar;
		}
		*p++ = (sbyte)'-';
		for (int i = 0; i <= nDigits; i++)
		{
			*p++ = digits[i];
		}
	}
}
