using System.Runtime.InteropServices;

// The HTTP reader's fetch (CHttpReaderWH, Module1.StreamRecords): one request through WinHttp on
// the reader's CWinHttpSession (at +1316, after the reader's own fields; the session handle at its
// +0, the connect and request handles at +564/+568 as CloseSessionHandles closes them). The
// response's status code goes to +1144, its Content-Type, Location and Last-Modified to the
// DStrings +1000, +1036 and +1072, which CopyResponseFields hands to the reader (+320, +84, +120,
// +156); a failure goes through ReportReaderError (error +1148, detail +1184). The download status
// (+328) is updated under the critical section that follows it (+440).
internal partial class Module1
{
	/// <summary>
	/// Fetches url (the download status's current URL, +328 +0) with the reader's connect spec
	/// (+664: user agent +224, timeouts +36, credentials +52, proxy +172): GET, or POST of
	/// postData when it is not null. The body goes to a new buffer (*data, freed with delete by
	/// the caller) of *size bytes. Returns the HTTP status; -1 when no response came (the
	/// reader's error is reported). A 401/403/407 answer is asked again once with the spec's
	/// credentials when it has them.
	/// </summary>
	internal unsafe static int HttpReaderFetch(CHttpReaderWH* reader, sbyte* url, sbyte* postData, byte** data, int* size)
	{
		byte* r = (byte*)reader;
		CWinHttpSession* session = (CWinHttpSession*)(r + 1316);
		byte* spec = r + 664;
		*data = null;
		*size = 0;
		ResetHttpReader((HttpReader.CHttpReader*)reader);
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)(r + 440));
		DStringAssignText((DString*)(r + 328), url);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(r + 440));
		byte* parts = stackalloc byte[4 * 36];
		for (int i = 0; i < 4 * 36; i++)
		{
			parts[i] = 0;
		}
		int status = -1;
		if (UrlSplit((int)url, (DString*)parts, (DString*)(parts + 36), (DString*)(parts + 72), (DString*)(parts + 108)) == 0)
		{
			status = HttpReaderRequest(reader, session, spec, parts, postData, data, size);
		}
		else
		{
			*(int*)(r + 1148) = 12005;
		}
		CloseSessionHandles(session);
		for (int i = 0; i < 4; i++)
		{
			DStringDestroy((DString*)(parts + i * 36));
		}
		if (status < 0)
		{
			ReportReaderError(reader);
		}
		return status;
	}

	/// <summary>
	/// Closes the reader's WinHttp session, so that the next fetch opens one (with its cookies)
	/// for the connect spec given since.
	/// </summary>
	internal unsafe static void HttpReaderNewSession(CHttpReaderWH* reader)
	{
		uint* session = (uint*)((byte*)reader + 1316);
		if (*session != 0u)
		{
			WinHttpCloseHandle(*session);
			*session = 0u;
		}
	}

	private unsafe static string HttpText(DString* s)
	{
		return (s->fStr != null) ? new string(s->fStr) : "";
	}

	/// <summary>
	/// The request itself on the parsed URL parts (service, server, object, port, 36 bytes each).
	/// </summary>
	private unsafe static int HttpReaderRequest(CHttpReaderWH* reader, CWinHttpSession* session, byte* spec, byte* parts, sbyte* postData, byte** data, int* size)
	{
		byte* r = (byte*)reader;
		byte* auth = spec + 52;
		byte* proxy = spec + 172;
		if (*(uint*)session == 0u)
		{
			fixed (char* agent = HttpText((DString*)(spec + 224)), proxyName = HttpText((DString*)(proxy + 8)))
			{
				*(uint*)session = WinHttpOpen(*(char*)agent != '\0' ? agent : null, (uint)*(int*)proxy, proxyName, null, 0u);
			}
		}
		int port;
		bool secure = _stricmp(((DString*)parts)->fStr, UrlSchemeHttps) == 0;
		if (!int.TryParse(HttpText((DString*)(parts + 108)), out port))
		{
			port = secure ? 443 : 80;
		}
		fixed (char* server = HttpText((DString*)(parts + 36)), path = HttpText((DString*)(parts + 72)),
			verb = (postData != null) ? "POST" : "GET", headers = "Content-Type: application/x-www-form-urlencoded\r\n")
		{
			*(uint*)((byte*)session + 564) = WinHttpConnect(*(uint*)session, server, (ushort)port, 0u);
			uint request = WinHttpOpenRequest(*(uint*)((byte*)session + 564), verb, path, null, null, null, secure ? 0x800000u : 0u);
			*(uint*)((byte*)session + 568) = request;
			if (request == 0u)
			{
				*(int*)(r + 1148) = (int)GetLastError();
				return -1;
			}
			int* timeouts = (int*)(spec + 36);
			WinHttpSetTimeouts(request, timeouts[0], timeouts[1], timeouts[2], timeouts[3]);
			uint statusCode = 0u;
			for (int attempt = 0; attempt < 2; attempt++)
			{
				if (attempt == 1)
				{
					string user = HttpText((DString*)auth);
					string domain = HttpText((DString*)(auth + 72));
					fixed (char* name = (domain.Length > 0) ? domain + "\\" + user : user, password = HttpText((DString*)(auth + 36)))
					{
						// Basic (1) only where the site allows it, otherwise NTLM (2).
						WinHttpSetCredentials(request, 0u, (*(auth + 109) != 0) ? 1u : 2u, name, password, null);
					}
				}
				uint postLength = (postData != null) ? (uint)sstrlen(postData) : 0u;
				if (WinHttpSendRequest(request, (postData != null) ? headers : null, 0xFFFFFFFFu, postData, postLength, postLength, 0u) == 0
					|| WinHttpReceiveResponse(request, null) == 0)
				{
					*(int*)(r + 1148) = (int)GetLastError();
					return -1;
				}
				uint length = 4u;
				WinHttpQueryHeaders(request, 19u | 0x20000000u, null, &statusCode, &length, null);
				if (!IsAuthStatus((int)statusCode) || *(auth + 108) == 0)
				{
					break;
				}
			}
			*(int*)(r + 1144) = (int)statusCode;
			HttpReaderHeader(request, 1u, (DString*)(r + 1000));
			HttpReaderHeader(request, 33u, (DString*)(r + 1036));
			HttpReaderHeader(request, 11u, (DString*)(r + 1072));
			CopyResponseFields(reader);
			DString lengthText = default;
			HttpReaderHeader(request, 5u, &lengthText);
			int expected;
			int.TryParse(HttpText(&lengthText), out expected);
			DStringDestroy(&lengthText);
			return HttpReaderReadBody(reader, request, expected, (int)statusCode, data, size);
		}
	}

	/// <summary>
	/// One response header (WinHttpQueryHeaders level) into s; empty when the response has none.
	/// </summary>
	private unsafe static void HttpReaderHeader(uint request, uint level, DString* s)
	{
		char* text = stackalloc char[1024];
		uint length = 2048u;
		string value = (WinHttpQueryHeaders(request, level, null, text, &length, null) != 0) ? new string(text) : "";
		fixed (char* w = value)
		{
			int bytes = WideCharToMultiByte(65001u, 0u, w, value.Length, null, 0, null, null);
			sbyte* narrow = stackalloc sbyte[bytes + 1];
			WideCharToMultiByte(65001u, 0u, w, value.Length, narrow, bytes, null, null);
			DStringAssignChars(s, narrow, bytes);
		}
	}

	/// <summary>
	/// Reads the body into a growing buffer, counting it in the download status: the item's size
	/// (+36, from Content-Length) and bytes so far (+40), the crawl's total bytes (+48). Reading
	/// stops early once the body is past the reader's size limit (+952, HttpReaderSetSizeLimit; 0
	/// for none) or its abort checker (+928) is set.
	/// </summary>
	private unsafe static int HttpReaderReadBody(CHttpReaderWH* reader, uint request, int expected, int statusCode, byte** data, int* size)
	{
		_RTL_CRITICAL_SECTION* guard = (_RTL_CRITICAL_SECTION*)((byte*)reader + 440);
		byte* status = (byte*)reader + 328;
		EnterCriticalSection(guard);
		*(int*)(status + 36) = expected;
		LeaveCriticalSection(guard);
		int capacity = (expected > 0) ? expected + 1 : 16384;
		byte* buffer = (byte*)@new((uint)capacity);
		int used = 0;
		long limit = *(long*)((byte*)reader + 952);
		CAbortChecker* checker = *(CAbortChecker**)((byte*)reader + 928);
		while ((limit <= 0L || used <= limit) && (checker == null || AbortCheckerIsAborted(checker) == 0))
		{
			if (used == capacity)
			{
				byte* larger = (byte*)@new((uint)capacity * 2u);
				memmove(larger, buffer, (uint)used);
				delete(buffer);
				buffer = larger;
				capacity *= 2;
			}
			uint read = 0u;
			if (WinHttpReadData(request, buffer + used, (uint)(capacity - used), &read) == 0)
			{
				*(int*)((byte*)reader + 1148) = (int)GetLastError();
				delete(buffer);
				return -1;
			}
			if (read == 0u)
			{
				break;
			}
			used += (int)read;
			EnterCriticalSection(guard);
			*(int*)(status + 40) = used;
			*(long*)(status + 48) += read;
			LeaveCriticalSection(guard);
		}
		if (checker != null && AbortCheckerIsAborted(checker) != 0)
		{
			// 12017: the operation was cancelled.
			*(int*)((byte*)reader + 1148) = 12017;
			delete(buffer);
			return -1;
		}
		*data = buffer;
		*size = used;
		return statusCode;
	}
}
