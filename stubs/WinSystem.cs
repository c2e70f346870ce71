// Stand-in for the Windows API on critical sections (Initialize/Enter/Leave/DeleteCriticalSection,
// each section locking through Monitor on an object kept for it), threads (ResumeThread,
// SetThreadPriority, _endthreadex, Sleep, GetCurrentProcessId, _Thrd_hardware_concurrency), time
// (GetTickCount64, FileTimeToSystemTime, SystemTimeToFileTime, SystemTimeToTzSpecificLocalTime,
// GetDateFormatW), debug output (OutputDebugStringW, __OutputDebugString) and FormatMessageW, all
// done through System.Threading, System.Diagnostics and DateTime/TimeZoneInfo/CultureInfo.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

internal unsafe partial class Module1
{
	/// <summary>
	/// The lock object of each critical section, by the section's address.
	/// </summary>
	private static readonly Dictionary<IntPtr, object> sectionLocks = new Dictionary<IntPtr, object>();

	/// <summary>
	/// A section first used without InitializeCriticalSection gets its lock then.
	/// </summary>
	private static object SectionLock(_RTL_CRITICAL_SECTION* section)
	{
		lock (sectionLocks)
		{
			object gate;
			if (!sectionLocks.TryGetValue((IntPtr)section, out gate))
			{
				gate = new object();
				sectionLocks.Add((IntPtr)section, gate);
			}
			return gate;
		}
	}

	internal static void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0)
	{
		lock (sectionLocks)
		{
			sectionLocks[(IntPtr)p0] = new object();
		}
	}

	internal static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0)
	{
		lock (sectionLocks)
		{
			sectionLocks.Remove((IntPtr)p0);
		}
	}

	/// <summary>
	/// The section must be set up by InitializeCriticalSection first. Entering blocks until the
	/// owner has left as many times as it entered.
	/// </summary>
	internal static void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0)
	{
		Monitor.Enter(SectionLock(p0));
	}

	/// <summary>
	/// Must pair with an EnterCriticalSection on the same thread. The section is recursive, so each
	/// nested entry needs its own leave.
	/// </summary>
	internal static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0)
	{
		Monitor.Exit(SectionLock(p0));
	}

	/// <summary>
	/// Starts a thread handle's Thread that has not started yet and returns the previous suspend
	/// count: 1 for such a thread, 0 for a running one, 0xFFFFFFFF for no thread handle.
	/// </summary>
	internal static uint ResumeThread(void* p0)
	{
		Thread thread = HandleTarget<Thread>(p0);
		if (thread == null)
		{
			return uint.MaxValue;
		}
		if ((thread.ThreadState & System.Threading.ThreadState.Unstarted) != 0)
		{
			thread.Start();
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Windows priorities -2 to 2 map to Lowest..Highest; idle (-15) and time critical (15) to the
	/// ends.
	/// </summary>
	internal static int SetThreadPriority(void* p0, int p1)
	{
		Thread thread = HandleTarget<Thread>(p0);
		if (thread == null)
		{
			return 0;
		}
		thread.Priority = (ThreadPriority)(Math.Max(-2, Math.Min(2, p1)) + 2);
		return 1;
	}

	/// <summary>
	/// Ends the calling thread and does not return.
	/// </summary>
	internal static void _endthreadex(uint p0)
	{
		Thread.CurrentThread.Abort(p0);
	}

	/// <summary>
	/// Milliseconds. Zero only gives up the rest of the current time slice; 0xFFFFFFFF waits
	/// forever.
	/// </summary>
	internal static void Sleep(uint p0)
	{
		Thread.Sleep(p0 == uint.MaxValue ? Timeout.Infinite : (int)Math.Min(p0, int.MaxValue));
	}

	internal static uint GetCurrentProcessId()
	{
		using (Process process = Process.GetCurrentProcess())
		{
			return (uint)process.Id;
		}
	}

	internal static uint _Thrd_hardware_concurrency()
	{
		return (uint)Environment.ProcessorCount;
	}

	/// <summary>
	/// Milliseconds of the system's monotonic clock.
	/// </summary>
	internal static ulong GetTickCount64()
	{
		long ticks = Stopwatch.GetTimestamp();
		return (ulong)(ticks / Stopwatch.Frequency * 1000 + ticks % Stopwatch.Frequency * 1000 / Stopwatch.Frequency);
	}

	/// <summary>
	/// Sends the text to an attached debugger, as OutputDebugString does.
	/// </summary>
	internal static void OutputDebugStringW(char* p0)
	{
		Debugger.Log(0, null, new string(p0));
	}

	/// <summary>
	/// The narrow form of OutputDebugStringW, for text in the default narrow encoding.
	/// </summary>
	internal static void __OutputDebugString(sbyte* s)
	{
		Debugger.Log(0, null, new string(s, 0, (int)StrLen(s), Encoding.Default));
	}

	private static void ToSystemTime(DateTime time, _SYSTEMTIME* target)
	{
		target->wYear = (ushort)time.Year;
		target->wMonth = (ushort)time.Month;
		target->wDayOfWeek = (ushort)time.DayOfWeek;
		target->wDay = (ushort)time.Day;
		target->wHour = (ushort)time.Hour;
		target->wMinute = (ushort)time.Minute;
		target->wSecond = (ushort)time.Second;
		target->wMilliseconds = (ushort)time.Millisecond;
	}

	/// <summary>
	/// False (error 87) for fields out of range; the day of the week is not checked.
	/// </summary>
	private static bool FromSystemTime(_SYSTEMTIME* source, out DateTime time)
	{
		time = default(DateTime);
		if (source->wYear < 1601 || source->wYear > 9999 || source->wMonth < 1 || source->wMonth > 12 || source->wDay < 1 || source->wDay > DateTime.DaysInMonth(source->wYear, source->wMonth) || source->wHour > 23 || source->wMinute > 59 || source->wSecond > 59 || source->wMilliseconds > 999)
		{
			lastErrorCode = 87;
			return false;
		}
		time = new DateTime(source->wYear, source->wMonth, source->wDay, source->wHour, source->wMinute, source->wSecond, source->wMilliseconds, DateTimeKind.Utc);
		return true;
	}

	/// <summary>
	/// FILETIME counts 100-nanosecond intervals, so one second is 10,000,000 units. The conversion
	/// keeps the zone of its input; it does not turn UTC into local time.
	/// </summary>
	internal static int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1)
	{
		long value = (long)((ulong)p0->dwHighDateTime << 32 | p0->dwLowDateTime);
		if (value < 0 || value > DateTime.MaxValue.ToFileTimeUtc())
		{
			lastErrorCode = 87;
			return 0;
		}
		ToSystemTime(DateTime.FromFileTimeUtc(value), p1);
		return 1;
	}

	internal static int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1)
	{
		DateTime time;
		if (!FromSystemTime(p0, out time))
		{
			return 0;
		}
		ToFileTime(time, p1);
		return 1;
	}

	/// <summary>
	/// Input is UTC. A null p0 uses the machine's current time zone; otherwise the zone's bias and
	/// its standard and daylight rules (a fixed date when wYear is set, else week wDay (5 = last)
	/// of wMonth on weekday wDayOfWeek) decide.
	/// </summary>
	internal static int SystemTimeToTzSpecificLocalTime(_TIME_ZONE_INFORMATION* p0, _SYSTEMTIME* p1, _SYSTEMTIME* p2)
	{
		DateTime utc;
		if (!FromSystemTime(p1, out utc))
		{
			return 0;
		}
		if (p0 == null)
		{
			ToSystemTime(TimeZoneInfo.ConvertTimeFromUtc(utc, TimeZoneInfo.Local), p2);
			return 1;
		}
		int bias = p0->Bias + p0->StandardBias;
		if (p0->DaylightDate.wMonth != 0 && p0->StandardDate.wMonth != 0)
		{
			DateTime daylightStart = ZoneTransition(&p0->DaylightDate, utc.Year).AddMinutes(p0->Bias + p0->StandardBias);
			DateTime daylightEnd = ZoneTransition(&p0->StandardDate, utc.Year).AddMinutes(p0->Bias + p0->DaylightBias);
			bool daylight = daylightStart < daylightEnd ? utc >= daylightStart && utc < daylightEnd : !(utc >= daylightEnd && utc < daylightStart);
			if (daylight)
			{
				bias = p0->Bias + p0->DaylightBias;
			}
		}
		ToSystemTime(utc.AddMinutes(-bias), p2);
		return 1;
	}

	/// <summary>
	/// The local time of a zone transition in the given year.
	/// </summary>
	private static DateTime ZoneTransition(_SYSTEMTIME* rule, int year)
	{
		if (rule->wYear != 0)
		{
			return new DateTime(rule->wYear, rule->wMonth, rule->wDay, rule->wHour, rule->wMinute, rule->wSecond);
		}
		var first = new DateTime(year, rule->wMonth, 1, rule->wHour, rule->wMinute, rule->wSecond);
		int day = 1 + ((rule->wDayOfWeek - (int)first.DayOfWeek + 7) % 7) + (rule->wDay - 1) * 7;
		while (day > DateTime.DaysInMonth(year, rule->wMonth))
		{
			day -= 7;
		}
		return first.AddDays(day - 1);
	}

	/// <summary>
	/// p0 is a locale id (0, 0x400 and 0x800 mean the current culture, 0x7F the invariant one).
	/// p1: 1 short date, 2 long date, 8 year and month, unless p4 is a picture of d, M, y and g
	/// runs with quoted text. A null p2 means today. With 0 in p5 it returns the buffer size
	/// needed, terminator included. Otherwise it returns the count written, or 0 on failure.
	/// </summary>
	internal static int GetDateFormatW(uint p0, uint p1, _SYSTEMTIME* p2, char* p3, char* p4, int p5)
	{
		CultureInfo culture;
		try
		{
			culture = p0 == 0 || p0 == 0x400 || p0 == 0x800 ? CultureInfo.CurrentCulture : new CultureInfo((int)(p0 & 0xFFFF));
		}
		catch (ArgumentException)
		{
			lastErrorCode = 87;
			return 0;
		}
		DateTime date = DateTime.Now;
		if (p2 != null && !FromSystemTime(p2, out date))
		{
			return 0;
		}
		if (p3 != null && (p1 & 0xB) != 0)
		{
			lastErrorCode = 1004;
			return 0;
		}
		string picture;
		if (p3 != null)
		{
			picture = new string(p3);
		}
		else if ((p1 & 2) != 0)
		{
			picture = culture.DateTimeFormat.LongDatePattern;
		}
		else if ((p1 & 8) != 0)
		{
			picture = culture.DateTimeFormat.YearMonthPattern;
		}
		else
		{
			picture = culture.DateTimeFormat.ShortDatePattern;
		}
		var format = new StringBuilder();
		for (int i = 0; i < picture.Length; i++)
		{
			char c = picture[i];
			if (c == 'd' || c == 'M' || c == 'y' || c == 'g')
			{
				format.Append(c);
			}
			else if (c == '\'' && i + 1 < picture.Length && picture[i + 1] == '\'')
			{
				// '' outside quotes, as inside them, is one quote character.
				format.Append("\\'");
				i++;
			}
			else if (c == '\'')
			{
				for (i++; i < picture.Length; i++)
				{
					if (picture[i] == '\'')
					{
						if (i + 1 < picture.Length && picture[i + 1] == '\'')
						{
							format.Append("\\'");
							i++;
							continue;
						}
						break;
					}
					format.Append('\\').Append(picture[i]);
				}
			}
			else
			{
				format.Append('\\').Append(c);
			}
		}
		string text = format.Length == 1 ? date.ToString("%" + format, culture) : date.ToString(format.ToString(), culture);
		if (p5 == 0)
		{
			return text.Length + 1;
		}
		if (text.Length + 1 > p5)
		{
			lastErrorCode = 122;
			return 0;
		}
		CopyToBuffer(text, (uint)p5, p4);
		return text.Length + 1;
	}

	/// <summary>
	/// p0: 0x100 allocate the buffer (p4 then receives it), 0x200 ignore inserts, 0x400 message
	/// from the string p1, 0x1000 message for the system error p2, 0x800 from the module p1, which
	/// has no message table here (error 1813); the low byte 0xFF joins the message's lines.
	/// Inserts %1 to %99 (optionally %n!format!, default !s!) take the 4-byte slots of p6; %0 ends
	/// the message; %n, %r, %t, %% and %. give CR LF, CR, tab, % and a period. Returns the length
	/// without the terminator, 0 on failure.
	/// </summary>
	internal static uint FormatMessageW(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments)
	{
		string message;
		if ((dwFlags & 0x400) != 0)
		{
			message = new string((char*)lpSource);
		}
		else if ((dwFlags & 0x1000) != 0)
		{
			message = new Win32Exception((int)dwMessageId).Message;
		}
		else
		{
			lastErrorCode = (dwFlags & 0x800) != 0 ? 1813u : 87u;
			return 0;
		}
		if ((dwFlags & 0xFF) == 0xFF)
		{
			message = message.Replace("\r\n", " ").Replace('\n', ' ');
		}
		var text = new StringBuilder();
		if ((dwFlags & 0x200) != 0)
		{
			text.Append(message);
		}
		else
		{
			for (int i = 0; i < message.Length; i++)
			{
				char c = message[i];
				if (c != '%' || i + 1 == message.Length)
				{
					text.Append(c);
					continue;
				}
				char next = message[++i];
				if (next == '0')
				{
					break;
				}
				if (next >= '1' && next <= '9')
				{
					int number = next - '0';
					if (i + 1 < message.Length && char.IsDigit(message[i + 1]))
					{
						number = number * 10 + (message[++i] - '0');
					}
					string spec = "s";
					if (i + 1 < message.Length && message[i + 1] == '!')
					{
						int end = message.IndexOf('!', i + 2);
						if (end < 0)
						{
							lastErrorCode = 87;
							return 0;
						}
						spec = message.Substring(i + 2, end - i - 2);
						i = end;
					}
					if (Arguments == null)
					{
						lastErrorCode = 87;
						return 0;
					}
					string inserted;
					fixed (char* f = "%" + spec)
					{
						inserted = FormatWide(f, (sbyte*)(Arguments + number - 1), true);
					}
					if (inserted == null)
					{
						lastErrorCode = 87;
						return 0;
					}
					text.Append(inserted);
				}
				else
				{
					text.Append(next == 'n' ? "\r\n" : next == 'r' ? "\r" : next == 't' ? "\t" : next.ToString());
				}
			}
		}
		string result = text.ToString();
		if ((dwFlags & 0x100) != 0)
		{
			char* block = (char*)Marshal.AllocHGlobal((Math.Max(result.Length + 1, (int)nSize)) * 2);
			CopyToBuffer(result, (uint)result.Length + 1, block);
			*(char**)lpBuffer = block;
			return (uint)result.Length;
		}
		if ((uint)result.Length + 1 > nSize)
		{
			lastErrorCode = 122;
			return 0;
		}
		CopyToBuffer(result, nSize, lpBuffer);
		return (uint)result.Length;
	}
}
