// Stand-in for the Microsoft C runtime functions whose Linux counterparts differ or do not exist:
// errno (_errno), the invalid-parameter path (_invalid_parameter_noinfo, _invoke_watson), _cexit,
// the time functions on 64-bit time_t and the 36-byte Microsoft tm (_time64, _gmtime64_s,
// _localtime64_s, _mkgmtime64, strftime in the "C" locale, clock counting milliseconds), the
// secure conversions (_itoa_s, _ultoa_s, _i64toa_s, _ui64toa_s, _strlwr_s, _strupr_s), getenv_s and
// _atexit_m (registration in the module's exit list, which _exit_callback runs).
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal unsafe partial class Module1
{
	[ThreadStatic]
	private static int* errnoSlot;

	/// <summary>
	/// This thread's errno.
	/// </summary>
	internal static int* _errno()
	{
		if (errnoSlot == null)
		{
			errnoSlot = (int*)Marshal.AllocHGlobal(4);
			*errnoSlot = 0;
		}
		return errnoSlot;
	}

	/// <summary>
	/// Reports an invalid argument to an attached debugger and returns, so the caller's own error
	/// result (EINVAL or ERANGE in errno and as its return value) takes effect. This is the
	/// behaviour of a C runtime with an invalid-parameter handler that returns; the default one
	/// would end the process (_invoke_watson).
	/// </summary>
	internal static void _invalid_parameter_noinfo()
	{
		Debugger.Log(0, "CRT", "Invalid parameter passed to a C runtime function.\n");
	}

	/// <summary>
	/// Ends the process at once, naming the failed check when the caller gives it. Does not return.
	/// </summary>
	internal static void _invoke_watson(char* p0, char* p1, char* p2, uint p3, uint p4)
	{
		string where = p0 == null ? "" : " (" + new string(p0) + (p1 == null ? "" : " in " + new string(p1)) + (p2 == null ? "" : ", " + new string(p2) + ":" + p3) + ")";
		Environment.FailFast("Invalid parameter passed to a C runtime function" + where);
	}

	/// <summary>
	/// Runs the exit-time cleanup but leaves the process running: every open file is flushed.
	/// </summary>
	internal static void _cexit()
	{
		FileStream[] files;
		lock (openHandles)
		{
			files = new FileStream[openHandles.Count];
			int n = 0;
			foreach (object target in openHandles.Values)
			{
				if (target is FileStream file)
				{
					files[n++] = file;
				}
			}
			Array.Resize(ref files, n);
		}
		foreach (FileStream file in files)
		{
			try
			{
				file.Flush();
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
				*_errno() = 5;
			}
		}
	}

	/// <summary>
	/// Registers func in the module's exit list (ProcessExitListBegin to ProcessExitListEnd, ProcessExitListSize entries); 0 on success, -1 on
	/// failure.
	/// </summary>
	internal static int _atexit_m(delegate*<void> func)
	{
		fixed (uint* size = &ProcessExitListSize)
		fixed (delegate*<void>** end = &ProcessExitListEnd)
		fixed (delegate*<void>** begin = &ProcessExitListBegin)
		{
			return _atexit_helper(func, size, end, begin);
		}
	}

	/// <summary>
	/// The Stopwatch reading at the process's start, worked out on the first clock() call.
	/// </summary>
	private static long processStartTimestamp;

	/// <summary>
	/// Counts ticks of CLOCKS_PER_SEC, which is 1000 in the Microsoft runtime, since the process
	/// started. Readings of 1200 and 3700 are 2.5 seconds apart.
	/// </summary>
	internal static int clock()
	{
		if (processStartTimestamp == 0)
		{
			using (Process process = Process.GetCurrentProcess())
			{
				double running = (DateTime.Now - process.StartTime).TotalSeconds;
				processStartTimestamp = Stopwatch.GetTimestamp() - (long)(running * Stopwatch.Frequency);
			}
		}
		return (int)((Stopwatch.GetTimestamp() - processStartTimestamp) * 1000 / Stopwatch.Frequency);
	}

	/// <summary>
	/// Seconds since the Unix epoch, in UTC. p0 may be null when only the return value is needed.
	/// </summary>
	internal static long _time64(long* p0)
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		if (p0 != null)
		{
			*p0 = now;
		}
		return now;
	}

	private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// The last second the Microsoft 64-bit time functions accept: 3000-12-31 23:59:59 UTC.
	/// </summary>
	private const long MaxTime64 = 32535215999;

	private static void FillTm(tm* target, DateTime time, bool daylight)
	{
		target->tm_sec = time.Second;
		target->tm_min = time.Minute;
		target->tm_hour = time.Hour;
		target->tm_mday = time.Day;
		target->tm_mon = time.Month - 1;
		target->tm_year = time.Year - 1900;
		target->tm_wday = (int)time.DayOfWeek;
		target->tm_yday = time.DayOfYear - 1;
		target->tm_isdst = daylight ? 1 : 0;
	}

	/// <summary>
	/// Shared checks of _gmtime64_s and _localtime64_s: EINVAL (22) for a null argument or a time
	/// outside 0 to MaxTime64, with every tm field set to -1.
	/// </summary>
	private static int CheckTimeArguments(tm* p0, long* p1)
	{
		if (p0 == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (p1 == null || *p1 < 0 || *p1 > MaxTime64)
		{
			int* field = (int*)p0;
			for (int i = 0; i < 9; i++)
			{
				field[i] = -1;
			}
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		return 0;
	}

	/// <summary>
	/// Same argument order and result rule as _localtime64_s, with no time-zone shift.
	/// </summary>
	internal static int _gmtime64_s(tm* p0, long* p1)
	{
		int check = CheckTimeArguments(p0, p1);
		if (check == 0)
		{
			FillTm(p0, unixEpoch.AddSeconds(*p1), false);
		}
		return check;
	}

	/// <summary>
	/// The output tm comes first and the time second. It returns 0 on success or an errno value, so
	/// check the result, not the tm.
	/// </summary>
	internal static int _localtime64_s(tm* p0, long* p1)
	{
		int check = CheckTimeArguments(p0, p1);
		if (check == 0)
		{
			DateTime local = TimeZoneInfo.ConvertTimeFromUtc(unixEpoch.AddSeconds(*p1), TimeZoneInfo.Local);
			FillTm(p0, local, TimeZoneInfo.Local.IsDaylightSavingTime(local));
		}
		return check;
	}

	/// <summary>
	/// Reads p0 as UTC, the inverse of _gmtime64_s, and returns -1 when the time cannot be
	/// represented. Fields out of range are normalized in p0: a minute of 75 becomes one more hour
	/// and minute 15.
	/// </summary>
	internal static long _mkgmtime64(tm* p0)
	{
		long year = 1900L + p0->tm_year + (long)Math.Floor(p0->tm_mon / 12.0);
		int month = ((p0->tm_mon % 12) + 12) % 12;
		if (year < 1970 || year > 3001)
		{
			*_errno() = 22;
			return -1;
		}
		double seconds = (new DateTime((int)year, month + 1, 1, 0, 0, 0, DateTimeKind.Utc) - unixEpoch).TotalSeconds + (p0->tm_mday - 1) * 86400.0 + p0->tm_hour * 3600.0 + p0->tm_min * 60.0 + p0->tm_sec;
		if (seconds < 0 || seconds > MaxTime64)
		{
			*_errno() = 22;
			return -1;
		}
		FillTm(p0, unixEpoch.AddSeconds(seconds), false);
		return (long)seconds;
	}

	private static readonly string[] cDayNames = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };

	private static readonly string[] cMonthNames = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

	/// <summary>
	/// Returns 0 when the text plus its terminator does not fit in p1 bytes; the buffer then holds
	/// an empty string. "C" locale names; %Z and %z use the machine's time zone; the # flag drops
	/// leading zeros. An unknown conversion is an invalid parameter.
	/// </summary>
	internal static uint strftime(sbyte* p0, uint p1, sbyte* p2, tm* p3)
	{
		var text = new StringBuilder();
		for (sbyte* f = p2; *f != 0; f++)
		{
			if (*f != '%')
			{
				text.Append((char)(byte)*f);
				continue;
			}
			f++;
			bool alt = *f == '#';
			if (alt)
			{
				f++;
			}
			string part = FormatTmField((char)*f, p3, alt);
			if (part == null)
			{
				*_errno() = 22;
				_invalid_parameter_noinfo();
				return 0;
			}
			text.Append(part);
		}
		byte[] bytes = Encoding.Default.GetBytes(text.ToString());
		if (p1 == 0 || (uint)bytes.Length + 1 > p1)
		{
			if (p1 != 0)
			{
				*p0 = 0;
			}
			*_errno() = 34;
			return 0;
		}
		Marshal.Copy(bytes, 0, (IntPtr)p0, bytes.Length);
		p0[bytes.Length] = 0;
		return (uint)bytes.Length;
	}

	private static string FormatTmField(char conversion, tm* t, bool alt)
	{
		string two = alt ? "0" : "00";
		int year = 1900 + t->tm_year;
		int hour12 = t->tm_hour % 12 == 0 ? 12 : t->tm_hour % 12;
		switch (conversion)
		{
			case 'a': return cDayNames[((t->tm_wday % 7) + 7) % 7].Substring(0, 3);
			case 'A': return cDayNames[((t->tm_wday % 7) + 7) % 7];
			case 'b':
			case 'h': return cMonthNames[((t->tm_mon % 12) + 12) % 12].Substring(0, 3);
			case 'B': return cMonthNames[((t->tm_mon % 12) + 12) % 12];
			case 'c': return alt ? FormatTmField('A', t, false) + ", " + FormatTmField('B', t, false) + " " + t->tm_mday.ToString(CultureInfo.InvariantCulture) + ", " + year.ToString(CultureInfo.InvariantCulture) + " " + FormatTmField('X', t, false) : FormatTmField('x', t, false) + " " + FormatTmField('X', t, false);
			case 'C': return (year / 100).ToString(two, CultureInfo.InvariantCulture);
			case 'd': return t->tm_mday.ToString(two, CultureInfo.InvariantCulture);
			case 'D':
			case 'x': return FormatTmField('m', t, alt) + "/" + FormatTmField('d', t, alt) + "/" + FormatTmField('y', t, alt);
			case 'e': return t->tm_mday.ToString(CultureInfo.InvariantCulture).PadLeft(2);
			case 'F': return year.ToString(CultureInfo.InvariantCulture) + "-" + FormatTmField('m', t, alt) + "-" + FormatTmField('d', t, alt);
			case 'g': return (IsoWeekYear(t, out _) % 100).ToString(two, CultureInfo.InvariantCulture);
			case 'G': return IsoWeekYear(t, out _).ToString(CultureInfo.InvariantCulture);
			case 'H': return t->tm_hour.ToString(two, CultureInfo.InvariantCulture);
			case 'I': return hour12.ToString(two, CultureInfo.InvariantCulture);
			case 'j': return (t->tm_yday + 1).ToString(alt ? "0" : "000", CultureInfo.InvariantCulture);
			case 'm': return (t->tm_mon + 1).ToString(two, CultureInfo.InvariantCulture);
			case 'M': return t->tm_min.ToString(two, CultureInfo.InvariantCulture);
			case 'n': return "\n";
			case 'p': return t->tm_hour < 12 ? "AM" : "PM";
			case 'r': return FormatTmField('I', t, alt) + ":" + FormatTmField('M', t, alt) + ":" + FormatTmField('S', t, alt) + " " + FormatTmField('p', t, alt);
			case 'R': return FormatTmField('H', t, alt) + ":" + FormatTmField('M', t, alt);
			case 'S': return t->tm_sec.ToString(two, CultureInfo.InvariantCulture);
			case 't': return "\t";
			case 'T':
			case 'X': return FormatTmField('H', t, alt) + ":" + FormatTmField('M', t, alt) + ":" + FormatTmField('S', t, alt);
			case 'u': return (t->tm_wday == 0 ? 7 : t->tm_wday).ToString(CultureInfo.InvariantCulture);
			case 'U': return ((t->tm_yday + 7 - t->tm_wday) / 7).ToString(two, CultureInfo.InvariantCulture);
			case 'V':
			{
				IsoWeekYear(t, out int week);
				return week.ToString(two, CultureInfo.InvariantCulture);
			}
			case 'w': return t->tm_wday.ToString(CultureInfo.InvariantCulture);
			case 'W': return ((t->tm_yday + 7 - (t->tm_wday + 6) % 7) / 7).ToString(two, CultureInfo.InvariantCulture);
			case 'y': return (year % 100).ToString(two, CultureInfo.InvariantCulture);
			case 'Y': return year.ToString(CultureInfo.InvariantCulture);
			case 'z':
			{
				TimeSpan offset = TimeZoneInfo.Local.BaseUtcOffset + (t->tm_isdst > 0 ? TimeSpan.FromHours(1) : TimeSpan.Zero);
				return (offset < TimeSpan.Zero ? "-" : "+") + offset.Duration().ToString("hhmm", CultureInfo.InvariantCulture);
			}
			case 'Z': return t->tm_isdst > 0 ? TimeZoneInfo.Local.DaylightName : TimeZoneInfo.Local.StandardName;
			case '%': return "%";
			default: return null;
		}
	}

	/// <summary>
	/// The ISO 8601 week-based year of t, and its week number (weeks start on Monday; week 1 holds
	/// the year's first Thursday).
	/// </summary>
	private static int IsoWeekYear(tm* t, out int week)
	{
		int year = 1900 + t->tm_year;
		int weekday = t->tm_wday == 0 ? 7 : t->tm_wday;
		week = (t->tm_yday + 1 - weekday + 10) / 7;
		if (week < 1)
		{
			year--;
			week = IsoWeeksInYear(year);
		}
		else if (week > IsoWeeksInYear(year))
		{
			year++;
			week = 1;
		}
		return year;
	}

	/// <summary>
	/// 53 when the year's last day is a Thursday or the last day before it a Wednesday (0 is
	/// Sunday below), else 52.
	/// </summary>
	private static int IsoWeeksInYear(int year)
	{
		int previous = year - 1;
		int lastDay = (year + year / 4 - year / 100 + year / 400) % 7;
		int lastDayBefore = (previous + previous / 4 - previous / 100 + previous / 400) % 7;
		return lastDay == 4 || lastDayBefore == 3 ? 53 : 52;
	}

	/// <summary>
	/// Writes the digits of value (with a minus sign when negative is set) in radix p3 (2 to 36,
	/// lower-case letters). EINVAL (22) for a null buffer, a zero size or a bad radix; ERANGE (34)
	/// when the text and its terminator do not fit in p2 bytes. The buffer is emptied on failure.
	/// </summary>
	private static int FormatInteger(ulong value, bool negative, sbyte* p1, uint p2, int p3)
	{
		if (p1 == null || p2 == 0)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		*p1 = 0;
		if (p3 < 2 || p3 > 36)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		var digits = new StringBuilder();
		do
		{
			int digit = (int)(value % (uint)p3);
			digits.Insert(0, (char)(digit < 10 ? '0' + digit : 'a' + digit - 10));
			value /= (uint)p3;
		}
		while (value != 0);
		if (negative)
		{
			digits.Insert(0, '-');
		}
		if ((uint)digits.Length + 1 > p2)
		{
			*_errno() = 34;
			_invalid_parameter_noinfo();
			return 34;
		}
		for (int i = 0; i < digits.Length; i++)
		{
			p1[i] = (sbyte)digits[i];
		}
		p1[digits.Length] = 0;
		return 0;
	}

	/// <summary>
	/// In base 10 the longest int, -2147483648, is 11 characters, so the buffer needs 12 bytes.
	/// Other radixes show the bits as unsigned.
	/// </summary>
	internal static int _itoa_s(int p0, sbyte* p1, uint p2, int p3)
	{
		bool negative = p3 == 10 && p0 < 0;
		return FormatInteger(negative ? (ulong)(-(long)p0) : (uint)p0, negative, p1, p2, p3);
	}

	internal static int _ultoa_s(uint p0, sbyte* p1, uint p2, int p3)
	{
		return FormatInteger(p0, false, p1, p2, p3);
	}

	/// <summary>
	/// p2 is the buffer size including the terminator, and p3 is the radix from 2 to 36. In base 10
	/// the longest value, -9223372036854775808, needs 20 characters plus the terminator, so 21
	/// bytes.
	/// </summary>
	internal static int _i64toa_s(long p0, sbyte* p1, uint p2, int p3)
	{
		bool negative = p3 == 10 && p0 < 0;
		return FormatInteger(negative ? (ulong)(-(p0 + 1)) + 1 : (ulong)p0, negative, p1, p2, p3);
	}

	internal static int _ui64toa_s(ulong p0, sbyte* p1, uint p2, int p3)
	{
		return FormatInteger(p0, false, p1, p2, p3);
	}

	/// <summary>
	/// p1 is the buffer size in bytes including the terminator. Text not terminated within that
	/// size is an error (EINVAL, the text is emptied). The change is made in place, "C" locale.
	/// </summary>
	internal static int _strlwr_s(sbyte* p0, uint p1)
	{
		return ChangeNarrowCase(p0, p1, false);
	}

	internal static int _strupr_s(sbyte* p0, uint p1)
	{
		return ChangeNarrowCase(p0, p1, true);
	}

	private static int ChangeNarrowCase(sbyte* p0, uint p1, bool upper)
	{
		uint length = 0;
		while (p0 != null && length < p1 && p0[length] != 0)
		{
			length++;
		}
		if (p0 == null || p1 == 0 || length == p1)
		{
			if (p0 != null && p1 != 0)
			{
				*p0 = 0;
			}
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		for (uint i = 0; i < length; i++)
		{
			if (upper && p0[i] >= 'a' && p0[i] <= 'z')
			{
				p0[i] -= 32;
			}
			else if (!upper && p0[i] >= 'A' && p0[i] <= 'Z')
			{
				p0[i] += 32;
			}
		}
		return 0;
	}

	/// <summary>
	/// p0 receives the size needed including the terminator, or 0 when the variable is not set. A
	/// buffer that is too small gives ERANGE. The value is in the default narrow encoding.
	/// </summary>
	internal static int getenv_s(uint* p0, sbyte* p1, uint p2, sbyte* p3)
	{
		if (p0 == null || p3 == null || (p1 == null && p2 != 0))
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (p1 != null)
		{
			*p1 = 0;
		}
		string value = Environment.GetEnvironmentVariable(new string(p3, 0, (int)StrLen(p3), Encoding.Default));
		if (value == null)
		{
			*p0 = 0;
			return 0;
		}
		byte[] bytes = Encoding.Default.GetBytes(value);
		*p0 = (uint)bytes.Length + 1;
		if (p1 == null)
		{
			return 0;
		}
		if (*p0 > p2)
		{
			*_errno() = 34;
			return 34;
		}
		Marshal.Copy(bytes, 0, (IntPtr)p1, bytes.Length);
		p1[bytes.Length] = 0;
		return 0;
	}
}
