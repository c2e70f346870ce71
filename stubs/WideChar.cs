// Stand-in for the Windows C runtime and kernel32 functions on 16-bit wchar_t strings (wcs*,
// wmemcpy_s, the wide printf core, MultiByteToWideChar and WideCharToMultiByte). On Linux wchar_t
// is 32 bits wide, so libc cannot serve them; here they run on C# chars, which are UTF-16 units as
// on Windows. Case rules are those of the "C" locale: only A-Z and a-z change case.
using System;
using System.Globalization;
using System.Text;

internal unsafe partial class Module1
{
	private static char AsciiLower(char c)
	{
		return (c >= 'A' && c <= 'Z') ? (char)(c + 32) : c;
	}

	internal static int wcsncmp(char* p0, char* p1, uint p2)
	{
		for (uint i = 0; i < p2; i++)
		{
			if (p0[i] != p1[i])
			{
				return p0[i] < p1[i] ? -1 : 1;
			}
			if (p0[i] == '\0')
			{
				break;
			}
		}
		return 0;
	}

	internal static int _wcsicmp(char* p0, char* p1)
	{
		return _wcsnicmp(p0, p1, uint.MaxValue);
	}

	internal static int _wcsnicmp(char* p0, char* p1, uint p2)
	{
		for (uint i = 0; i < p2; i++)
		{
			char a = AsciiLower(p0[i]);
			char b = AsciiLower(p1[i]);
			if (a != b)
			{
				return a - b;
			}
			if (a == '\0')
			{
				break;
			}
		}
		return 0;
	}

	internal static char* wcschr(char* p0, char p1)
	{
		for (;; p0++)
		{
			if (*p0 == p1)
			{
				return p0;
			}
			if (*p0 == '\0')
			{
				return null;
			}
		}
	}

	internal static char* wcsrchr(char* p0, int p1)
	{
		char c = (char)p1;
		char* found = null;
		for (;; p0++)
		{
			if (*p0 == c)
			{
				found = p0;
			}
			if (*p0 == '\0')
			{
				return found;
			}
		}
	}

	/// <summary>
	/// wcsstr: an empty p1 matches at the start of p0.
	/// </summary>
	internal static char* FindWideSubstring(char* p0, char* p1)
	{
		if (*p1 == '\0')
		{
			return p0;
		}
		for (; *p0 != '\0'; p0++)
		{
			int i = 0;
			while (p1[i] != '\0' && p0[i] == p1[i])
			{
				i++;
			}
			if (p1[i] == '\0')
			{
				return p0;
			}
		}
		return null;
	}

	internal static uint wcsnlen(char* p0, uint p1)
	{
		uint n = 0;
		while (n < p1 && p0[n] != '\0')
		{
			n++;
		}
		return n;
	}

	/// <summary>
	/// Returns 0, EINVAL (22) for a null destination or source, or ERANGE (34) when p1 is smaller
	/// than p3; the destination is zeroed on the last two.
	/// </summary>
	internal static int wmemcpy_s(char* p0, uint p1, char* p2, uint p3)
	{
		if (p3 == 0)
		{
			return 0;
		}
		if (p0 == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (p2 == null || p1 < p3)
		{
			for (uint i = 0; i < p1; i++)
			{
				p0[i] = '\0';
			}
			int code = p2 == null ? 22 : 34;
			*_errno() = code;
			_invalid_parameter_noinfo();
			return code;
		}
		Buffer.MemoryCopy(p2, p0, (long)p1 * 2, (long)p3 * 2);
		return 0;
	}

	internal static int _wcsupr_s(char* p0, uint p1)
	{
		return ChangeCaseInPlace(p0, p1, true);
	}

	internal static int _wcslwr_s(char* p0, uint p1)
	{
		return ChangeCaseInPlace(p0, p1, false);
	}

	/// <summary>
	/// The shared body of _wcsupr_s and _wcslwr_s: EINVAL (22) for a null text, a zero size or
	/// text not terminated within p1 characters (the text is then emptied).
	/// </summary>
	private static int ChangeCaseInPlace(char* p0, uint p1, bool upper)
	{
		if (p0 == null || p1 == 0 || wcsnlen(p0, p1) == p1)
		{
			if (p0 != null && p1 != 0)
			{
				*p0 = '\0';
			}
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		for (; *p0 != '\0'; p0++)
		{
			if (upper && *p0 >= 'a' && *p0 <= 'z')
			{
				*p0 = (char)(*p0 - 32);
			}
			else if (!upper)
			{
				*p0 = AsciiLower(*p0);
			}
		}
		return 0;
	}

	/// <summary>
	/// The code page numbers 0 to 3 (ANSI, OEM, Mac, thread ANSI) all mean the platform's default
	/// narrow encoding.
	/// </summary>
	private static Encoding CodePageEncoding(uint codePage, bool throwOnInvalid)
	{
		Encoding encoding;
		if (codePage <= 3)
		{
			encoding = Encoding.Default;
		}
		else
		{
			try
			{
				encoding = Encoding.GetEncoding((int)codePage);
			}
			catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
			{
				return null;
			}
		}
		if (throwOnInvalid)
		{
			return Encoding.GetEncoding(encoding.CodePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
		}
		return encoding;
	}

	/// <summary>
	/// Flag 8 (MB_ERR_INVALID_CHARS) makes invalid input fail with error 1113 instead of being
	/// replaced.
	/// </summary>
	internal static int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5)
	{
		Encoding encoding = CodePageEncoding(p0, (p1 & 8) != 0);
		if (encoding == null || p2 == null || p3 == 0 || p3 < -1 || p5 < 0 || (p4 == null && p5 != 0))
		{
			SetLastErrorCode(87);
			return 0;
		}
		int length = p3 == -1 ? checked((int)StrLen(p2) + 1) : p3;
		try
		{
			int needed = encoding.GetCharCount((byte*)p2, length);
			if (p5 == 0)
			{
				return needed;
			}
			if (needed > p5)
			{
				SetLastErrorCode(122);
				return 0;
			}
			return encoding.GetChars((byte*)p2, length, p4, p5);
		}
		catch (DecoderFallbackException)
		{
			SetLastErrorCode(1113);
			return 0;
		}
	}

	/// <summary>
	/// p6 is the replacement for characters the code page lacks (default '?'); p7, when given, is
	/// set to 1 if it was used. Both must be null for UTF-8 (65001).
	/// </summary>
	internal static int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7)
	{
		Encoding plain = CodePageEncoding(p0, false);
		if (plain == null || p2 == null || p3 == 0 || p3 < -1 || p5 < 0 || (p4 == null && p5 != 0) || (p0 == 65001 && (p6 != null || p7 != null)))
		{
			SetLastErrorCode(87);
			return 0;
		}
		int length = p3 == -1 ? checked((int)wcsnlen(p2, int.MaxValue) + 1) : p3;
		string replacement = p6 == null ? "?" : ((char)(byte)*p6).ToString();
		Encoding strict = Encoding.GetEncoding(plain.CodePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
		Encoding encoding = strict;
		bool usedDefault = false;
		try
		{
			strict.GetByteCount(p2, length);
		}
		catch (EncoderFallbackException)
		{
			usedDefault = true;
			encoding = p0 == 65001 ? plain : Encoding.GetEncoding(plain.CodePage, new EncoderReplacementFallback(replacement), DecoderFallback.ReplacementFallback);
		}
		if (p7 != null)
		{
			*p7 = usedDefault ? 1 : 0;
		}
		int needed = encoding.GetByteCount(p2, length);
		if (p5 == 0)
		{
			return needed;
		}
		if (needed > p5)
		{
			SetLastErrorCode(122);
			return 0;
		}
		return encoding.GetBytes(p2, length, (byte*)p4, p5);
	}

	private static uint StrLen(sbyte* s)
	{
		uint n = 0;
		while (s[n] != 0)
		{
			n++;
		}
		return n;
	}

	private static ulong* printfOptions;

	/// <summary>
	/// The process-wide printf option bits, 0 here; callers OR their own bits into a copy.
	/// </summary>
	internal static ulong* __local_stdio_printf_options()
	{
		if (printfOptions == null)
		{
			ulong* cell = (ulong*)System.Runtime.InteropServices.Marshal.AllocHGlobal(8);
			*cell = 0;
			printfOptions = cell;
		}
		return printfOptions;
	}

	/// <summary>
	/// Wide vsnprintf. With a null buffer and a zero count it only measures. Option bit 2 gives
	/// the standard snprintf result (the full length even when cut), otherwise a cut text gives
	/// -1; bit 4 selects the Microsoft wide meaning of %s and %c (wide) and %S and %C (narrow).
	/// The locale (p4) is ignored: the "C" rules apply.
	/// </summary>
	internal static int __stdio_common_vswprintf(ulong p0, char* p1, uint p2, char* p3, int p4, sbyte* p5)
	{
		if (p3 == null || (p1 == null && p2 != 0))
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return -1;
		}
		string text = FormatWide(p3, p5, (p0 & 4) != 0);
		if (text == null)
		{
			return -1;
		}
		if (p1 == null)
		{
			return text.Length;
		}
		if (p2 == 0)
		{
			return (p0 & 2) != 0 ? text.Length : -1;
		}
		int copied = Math.Min(text.Length, (int)p2 - 1);
		fixed (char* s = text)
		{
			Buffer.MemoryCopy(s, p1, (long)p2 * 2, (long)copied * 2);
		}
		p1[copied] = '\0';
		if (copied < text.Length && (p0 & 2) == 0)
		{
			return -1;
		}
		return text.Length;
	}

	/// <summary>
	/// vswprintf_s: the text and its terminator must fit in p2 characters. If not, the buffer is
	/// emptied, errno is ERANGE and -1 is returned.
	/// </summary>
	internal static int __stdio_common_vswprintf_s(ulong p0, char* p1, uint p2, char* p3, int p4, sbyte* p5)
	{
		if (p1 == null || p2 == 0 || p3 == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return -1;
		}
		string text = FormatWide(p3, p5, (p0 & 4) != 0);
		if (text == null)
		{
			*p1 = '\0';
			return -1;
		}
		if (text.Length >= p2)
		{
			*p1 = '\0';
			*_errno() = 34;
			_invalid_parameter_noinfo();
			return -1;
		}
		fixed (char* s = text)
		{
			Buffer.MemoryCopy(s, p1, (long)p2 * 2, (long)text.Length * 2);
		}
		p1[text.Length] = '\0';
		return text.Length;
	}

	/// <summary>
	/// Formats with the 32-bit argument list at args: ints, pointers and chars take 4 bytes,
	/// 64-bit integers and doubles 8. Returns null on a format the C runtime rejects (%n or an
	/// unknown conversion).
	/// </summary>
	private static string FormatWide(char* format, sbyte* args, bool legacyWide)
	{
		var sb = new StringBuilder();
		byte* ap = (byte*)args;
		for (char* f = format; *f != '\0'; f++)
		{
			if (*f != '%')
			{
				sb.Append(*f);
				continue;
			}
			f++;
			bool left = false, plus = false, space = false, alt = false, zero = false;
			for (;; f++)
			{
				if (*f == '-') left = true;
				else if (*f == '+') plus = true;
				else if (*f == ' ') space = true;
				else if (*f == '#') alt = true;
				else if (*f == '0') zero = true;
				else break;
			}
			int width = 0;
			if (*f == '*')
			{
				width = *(int*)ap;
				ap += 4;
				if (width < 0)
				{
					left = true;
					width = -width;
				}
				f++;
			}
			else
			{
				while (*f >= '0' && *f <= '9')
				{
					width = width * 10 + (*f++ - '0');
				}
			}
			int precision = -1;
			if (*f == '.')
			{
				f++;
				precision = 0;
				if (*f == '*')
				{
					precision = *(int*)ap;
					ap += 4;
					f++;
				}
				else
				{
					while (*f >= '0' && *f <= '9')
					{
						precision = precision * 10 + (*f++ - '0');
					}
				}
			}
			// Size: 0 default, 1 short (h), 2 long or wide (l, w), 8 for 64-bit (ll, I64).
			int size = 0;
			for (;;)
			{
				if (*f == 'h') { size = 1; f++; }
				else if (*f == 'l' && f[1] == 'l') { size = 8; f += 2; }
				else if (*f == 'l' || *f == 'w') { size = 2; f++; }
				else if (*f == 'L' || *f == 'q') { size = 8; f++; }
				else if (*f == 'I' && f[1] == '6' && f[2] == '4') { size = 8; f += 3; }
				else if (*f == 'I' && f[1] == '3' && f[2] == '2') { size = 0; f += 3; }
				else if (*f == 'I' || *f == 'z' || *f == 't' || *f == 'j') { size = *f == 'j' ? 8 : 0; f++; }
				else break;
			}
			char conv = *f;
			string body;
			string prefix = "";
			switch (conv)
			{
				case '%':
					sb.Append('%');
					continue;
				case 'd':
				case 'i':
				case 'u':
				case 'o':
				case 'x':
				case 'X':
				{
					ulong magnitude;
					bool negative = false;
					if (size == 8)
					{
						long v = *(long*)ap;
						ap += 8;
						negative = (conv == 'd' || conv == 'i') && v < 0;
						magnitude = negative ? (ulong)(-(v + 1)) + 1 : (ulong)v;
					}
					else
					{
						int v = *(int*)ap;
						ap += 4;
						if (size == 1)
						{
							v = (conv == 'd' || conv == 'i') ? (short)v : (ushort)v;
						}
						negative = (conv == 'd' || conv == 'i') && v < 0;
						magnitude = (conv == 'd' || conv == 'i') ? (ulong)(negative ? -(long)v : v) : (uint)v;
					}
					if (conv == 'o')
					{
						body = magnitude == 0 ? "0" : "";
						for (ulong m = magnitude; m != 0; m >>= 3)
						{
							body = (char)('0' + (int)(m & 7)) + body;
						}
					}
					else if (conv == 'x' || conv == 'X')
					{
						body = magnitude.ToString(conv == 'x' ? "x" : "X", CultureInfo.InvariantCulture);
					}
					else
					{
						body = magnitude.ToString(CultureInfo.InvariantCulture);
					}
					if (precision == 0 && magnitude == 0)
					{
						body = "";
					}
					if (precision > body.Length)
					{
						body = new string('0', precision - body.Length) + body;
					}
					if (alt && conv == 'o' && !body.StartsWith("0", StringComparison.Ordinal))
					{
						body = "0" + body;
					}
					if (alt && magnitude != 0 && (conv == 'x' || conv == 'X'))
					{
						prefix = conv == 'x' ? "0x" : "0X";
					}
					if (conv == 'd' || conv == 'i')
					{
						prefix = negative ? "-" : plus ? "+" : space ? " " : "";
					}
					if (precision >= 0)
					{
						zero = false;
					}
					break;
				}
				case 'p':
					body = (*(uint*)ap).ToString("X8", CultureInfo.InvariantCulture);
					ap += 4;
					zero = false;
					break;
				case 'c':
				case 'C':
				{
					bool wide = size == 2 || (size != 1 && (conv == 'c') == legacyWide);
					int v = *(int*)ap;
					ap += 4;
					body = wide ? ((char)v).ToString() : ((char)(byte)v).ToString();
					zero = false;
					break;
				}
				case 's':
				case 'S':
				{
					bool wide = size == 2 || (size != 1 && (conv == 's') == legacyWide);
					void* s = *(void**)ap;
					ap += 4;
					if (s == null)
					{
						body = "(null)";
					}
					else if (wide)
					{
						int n = (int)wcsnlen((char*)s, precision < 0 ? uint.MaxValue : (uint)precision);
						body = new string((char*)s, 0, n);
					}
					else
					{
						// Narrow text in the "C" locale: each byte is one character.
						int n = 0;
						while ((precision < 0 || n < precision) && ((byte*)s)[n] != 0)
						{
							n++;
						}
						var chars = new char[n];
						for (int i = 0; i < n; i++)
						{
							chars[i] = (char)((byte*)s)[i];
						}
						body = new string(chars);
					}
					if (precision >= 0 && body.Length > precision)
					{
						body = body.Substring(0, precision);
					}
					zero = false;
					break;
				}
				case 'e':
				case 'E':
				case 'f':
				case 'F':
				case 'g':
				case 'G':
				{
					double v = *(double*)ap;
					ap += 8;
					bool negative = v < 0 || (v == 0 && 1 / v < 0);
					body = FormatDouble(Math.Abs(v), conv, precision < 0 ? 6 : precision, alt);
					prefix = negative ? "-" : plus ? "+" : space ? " " : "";
					if (double.IsNaN(v) || double.IsInfinity(v))
					{
						zero = false;
					}
					break;
				}
				default:
					return null;
			}
			int pad = width - prefix.Length - body.Length;
			if (pad <= 0)
			{
				sb.Append(prefix).Append(body);
			}
			else if (left)
			{
				sb.Append(prefix).Append(body).Append(' ', pad);
			}
			else if (zero)
			{
				sb.Append(prefix).Append('0', pad).Append(body);
			}
			else
			{
				sb.Append(' ', pad).Append(prefix).Append(body);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// %e, %f and %g of a non-negative value, exponent with at least two digits as the C runtime
	/// writes it.
	/// </summary>
	private static string FormatDouble(double v, char conv, int precision, bool alt)
	{
		bool upper = char.IsUpper(conv);
		if (double.IsNaN(v))
		{
			return upper ? "NAN" : "nan";
		}
		if (double.IsInfinity(v))
		{
			return upper ? "INF" : "inf";
		}
		string result;
		char lower = char.ToLowerInvariant(conv);
		if (lower == 'f')
		{
			result = v.ToString("F" + precision, CultureInfo.InvariantCulture);
			if (alt && precision == 0)
			{
				result += ".";
			}
			return result;
		}
		if (lower == 'e')
		{
			return FormatExponent(v, precision, alt, upper);
		}
		int p = precision == 0 ? 1 : precision;
		int exponent = v == 0 ? 0 : (int)Math.Floor(Math.Log10(v));
		// The exponent is taken after rounding to p digits, as %e would print it.
		string probe = FormatExponent(v, p - 1, false, false);
		exponent = int.Parse(probe.Substring(probe.IndexOf('e') + 1), CultureInfo.InvariantCulture);
		if (exponent < p && exponent >= -4)
		{
			result = v.ToString("F" + (p - 1 - exponent), CultureInfo.InvariantCulture);
		}
		else
		{
			result = FormatExponent(v, p - 1, false, upper);
		}
		if (!alt)
		{
			int e = result.IndexOfAny(new[] { 'e', 'E' });
			string mantissa = e < 0 ? result : result.Substring(0, e);
			string tail = e < 0 ? "" : result.Substring(e);
			if (mantissa.IndexOf('.') >= 0)
			{
				mantissa = mantissa.TrimEnd('0').TrimEnd('.');
			}
			result = mantissa + tail;
		}
		return result;
	}

	private static string FormatExponent(double v, int precision, bool alt, bool upper)
	{
		string s = v.ToString((precision == 0 ? "0" : "0." + new string('0', precision)) + "e+00", CultureInfo.InvariantCulture);
		if (alt && precision == 0)
		{
			s = s.Insert(1, ".");
		}
		return upper ? s.ToUpperInvariant() : s;
	}
}
