// Stand-in for the WinHttp API: the session, connect and request handles and the calls the HTTP
// reader's fetch makes (WinHttpOpen, WinHttpConnect, WinHttpOpenRequest, WinHttpSetTimeouts,
// WinHttpSetCredentials, WinHttpSendRequest, WinHttpReceiveResponse, WinHttpQueryHeaders,
// WinHttpReadData, WinHttpCloseHandle), on System.Net's HttpWebRequest with AllowAutoRedirect off:
// the reader follows redirects itself. A session keeps the cookies of its responses. WinHttp
// handles are entries of the stand-ins' handle table, like the other handles, and closing one
// disposes of what it holds.
using System;
using System.IO;
using System.Net;

internal unsafe partial class Module1
{
	/// <summary>
	/// What a WinHttp handle stands for: a session (agent, proxy), a connection (server, port) or
	/// a request (method, URL, timeouts, credentials, then the response and its body stream).
	/// </summary>
	private sealed class WinHttpHandle : IDisposable
	{
		internal string Agent, Proxy, Server, Verb, Url;
		internal int Port;
		internal int[] Timeouts;
		internal CredentialCache Credential;
		internal WinHttpHandle Parent;
		internal HttpWebResponse Response;
		internal Stream Body;
		internal CookieContainer Cookies = new CookieContainer();

		public void Dispose()
		{
			Body?.Dispose();
			Response?.Close();
		}
	}

	private static string WinHttpText(char* s)
	{
		return (s != null) ? new string(s) : null;
	}

	/// <summary>
	/// A session handle; dwAccessType 3 (named proxy) sends the requests through pszProxyW.
	/// </summary>
	internal static uint WinHttpOpen(char* pszAgentW, uint dwAccessType, char* pszProxyW, char* pszProxyBypassW, uint dwFlags)
	{
		WinHttpHandle session = new WinHttpHandle { Agent = WinHttpText(pszAgentW) };
		if (dwAccessType == 3u)
		{
			session.Proxy = WinHttpText(pszProxyW);
		}
		return (uint)AddHandle(session);
	}

	internal static uint WinHttpConnect(uint hSession, char* pswzServerName, ushort nServerPort, uint dwReserved)
	{
		WinHttpHandle session = HandleTarget<WinHttpHandle>((void*)hSession);
		if (session == null || pswzServerName == null)
		{
			return 0u;
		}
		return (uint)AddHandle(new WinHttpHandle { Parent = session, Server = new string(pswzServerName), Port = nServerPort });
	}

	/// <summary>
	/// A request for the object (path and query) on the connection's server; flag 0x800000
	/// (WINHTTP_FLAG_SECURE) makes it https.
	/// </summary>
	internal static uint WinHttpOpenRequest(uint hConnect, char* pwszVerb, char* pwszObjectName, char* pwszVersion, char* pwszReferrer, char** ppwszAcceptTypes, uint dwFlags)
	{
		WinHttpHandle connect = HandleTarget<WinHttpHandle>((void*)hConnect);
		if (connect == null)
		{
			return 0u;
		}
		string scheme = ((dwFlags & 0x800000u) != 0u) ? "https" : "http";
		string url = scheme + "://" + connect.Server + ":" + connect.Port + (WinHttpText(pwszObjectName) ?? "/");
		return (uint)AddHandle(new WinHttpHandle { Parent = connect, Verb = WinHttpText(pwszVerb) ?? "GET", Url = url });
	}

	/// <summary>
	/// Timeouts in milliseconds (0 keeps the default): resolve and connect bound the request,
	/// send and receive its reads and writes.
	/// </summary>
	internal static int WinHttpSetTimeouts(uint hInternet, int nResolveTimeout, int nConnectTimeout, int nSendTimeout, int nReceiveTimeout)
	{
		WinHttpHandle request = HandleTarget<WinHttpHandle>((void*)hInternet);
		if (request == null)
		{
			return 0;
		}
		request.Timeouts = new[] { nResolveTimeout, nConnectTimeout, nSendTimeout, nReceiveTimeout };
		return 1;
	}

	/// <summary>
	/// The user (DOMAIN\user splits into its domain) and password the next send answers an
	/// authentication request of AuthScheme with, and no other: 1 Basic, 2 NTLM (the two the
	/// reader asks for).
	/// </summary>
	internal static int WinHttpSetCredentials(uint hRequest, uint AuthTargets, uint AuthScheme, char* pwszUserName, char* pwszPassword, void* pAuthParams)
	{
		WinHttpHandle request = HandleTarget<WinHttpHandle>((void*)hRequest);
		if (request == null)
		{
			return 0;
		}
		string user = WinHttpText(pwszUserName) ?? "";
		int slash = user.IndexOf('\\');
		request.Credential = new CredentialCache();
		request.Credential.Add(new Uri(request.Url), (AuthScheme == 1u) ? "Basic" : "NTLM", (slash >= 0)
			? new NetworkCredential(user.Substring(slash + 1), WinHttpText(pwszPassword), user.Substring(0, slash))
			: new NetworkCredential(user, WinHttpText(pwszPassword)));
		return 1;
	}

	/// <summary>
	/// Sends the request (with lpOptional as its body when given) and waits for the response. An
	/// HTTP error status is a response like any other; no response at all fails with the WinHttp
	/// error: 12002 timeout, 12007 name not resolved, 12029 cannot connect, 12030 connection error.
	/// </summary>
	internal static int WinHttpSendRequest(uint hRequest, char* lpszHeaders, uint dwHeadersLength, void* lpOptional, uint dwOptionalLength, uint dwTotalLength, uint dwContext)
	{
		WinHttpHandle request = HandleTarget<WinHttpHandle>((void*)hRequest);
		if (request == null)
		{
			return 0;
		}
		request.Dispose();
		request.Response = null;
		request.Body = null;
		try
		{
			HttpWebRequest web = (HttpWebRequest)WebRequest.Create(request.Url);
			web.AllowAutoRedirect = false;
			web.Method = request.Verb;
			web.UserAgent = request.Parent.Parent.Agent;
			web.Proxy = (request.Parent.Parent.Proxy != null) ? new WebProxy(request.Parent.Parent.Proxy) : null;
			web.Credentials = request.Credential;
			web.PreAuthenticate = request.Credential != null;
			web.CookieContainer = request.Parent.Parent.Cookies;
			if (request.Timeouts != null)
			{
				int connect = Math.Max(request.Timeouts[0], request.Timeouts[1]);
				int transfer = Math.Max(request.Timeouts[2], request.Timeouts[3]);
				web.Timeout = (connect > 0) ? connect : web.Timeout;
				web.ReadWriteTimeout = (transfer > 0) ? transfer : web.ReadWriteTimeout;
			}
			string headers = (lpszHeaders != null) ? new string(lpszHeaders) : "";
			foreach (string line in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				int colon = line.IndexOf(':');
				if (colon > 0 && string.Compare(line.Substring(0, colon), "Content-Type", true) == 0)
				{
					web.ContentType = line.Substring(colon + 1).Trim();
				}
			}
			if (lpOptional != null && dwOptionalLength > 0u)
			{
				byte[] body = new byte[dwOptionalLength];
				System.Runtime.InteropServices.Marshal.Copy((IntPtr)lpOptional, body, 0, body.Length);
				web.ContentLength = body.Length;
				using (Stream s = web.GetRequestStream())
				{
					s.Write(body, 0, body.Length);
				}
			}
			try
			{
				request.Response = (HttpWebResponse)web.GetResponse();
			}
			catch (WebException e) when (e.Response is HttpWebResponse)
			{
				request.Response = (HttpWebResponse)e.Response;
			}
			request.Body = request.Response.GetResponseStream();
			return 1;
		}
		catch (WebException e)
		{
			SetLastErrorCode(e.Status == WebExceptionStatus.Timeout ? 12002u
				: e.Status == WebExceptionStatus.NameResolutionFailure ? 12007u
				: e.Status == WebExceptionStatus.ConnectFailure ? 12029u : 12030u);
		}
		catch (Exception e) when (e is UriFormatException || e is NotSupportedException || e is IOException || e is ProtocolViolationException)
		{
			SetLastErrorCode(12005u);
		}
		return 0;
	}

	internal static int WinHttpReceiveResponse(uint hRequest, void* lpReserved)
	{
		WinHttpHandle request = HandleTarget<WinHttpHandle>((void*)hRequest);
		if (request == null || request.Response == null)
		{
			SetLastErrorCode(12019u);
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// One response header into lpBuffer as text: level 19 the status code (with the flag
	/// 0x20000000, WINHTTP_QUERY_FLAG_NUMBER, as a uint), 1 Content-Type, 5 Content-Length,
	/// 11 Last-Modified, 33 Location. Error 12150 when the response has no such header, 122 with
	/// the size needed when the buffer is too small.
	/// </summary>
	internal static int WinHttpQueryHeaders(uint hRequest, uint dwInfoLevel, char* pwszName, void* lpBuffer, uint* lpdwBufferLength, uint* lpdwIndex)
	{
		WinHttpHandle request = HandleTarget<WinHttpHandle>((void*)hRequest);
		if (request == null || request.Response == null)
		{
			SetLastErrorCode(12019u);
			return 0;
		}
		uint level = dwInfoLevel & 0xFFFFu;
		if (level == 19u && (dwInfoLevel & 0x20000000u) != 0u)
		{
			*(uint*)lpBuffer = (uint)request.Response.StatusCode;
			*lpdwBufferLength = 4u;
			return 1;
		}
		string name = (level == 1u) ? "Content-Type" : (level == 5u) ? "Content-Length" : (level == 11u) ? "Last-Modified" : (level == 33u) ? "Location" : null;
		string value = (level == 19u) ? ((int)request.Response.StatusCode).ToString() : (name != null) ? request.Response.Headers[name] : null;
		if (value == null)
		{
			SetLastErrorCode(12150u);
			return 0;
		}
		uint needed = (uint)(value.Length + 1) * 2u;
		if (lpBuffer == null || *lpdwBufferLength < needed)
		{
			*lpdwBufferLength = needed;
			SetLastErrorCode(122u);
			return 0;
		}
		char* text = (char*)lpBuffer;
		for (int i = 0; i < value.Length; i++)
		{
			text[i] = value[i];
		}
		text[value.Length] = '\0';
		*lpdwBufferLength = needed - 2u;
		return 1;
	}

	/// <summary>
	/// Reads up to dwNumberOfBytesToRead bytes of the response body; 0 bytes read marks its end.
	/// </summary>
	internal static int WinHttpReadData(uint hRequest, void* lpBuffer, uint dwNumberOfBytesToRead, uint* lpdwNumberOfBytesRead)
	{
		WinHttpHandle request = HandleTarget<WinHttpHandle>((void*)hRequest);
		*lpdwNumberOfBytesRead = 0u;
		if (request == null || request.Body == null)
		{
			SetLastErrorCode(12019u);
			return 0;
		}
		try
		{
			byte[] chunk = new byte[dwNumberOfBytesToRead];
			int read = request.Body.Read(chunk, 0, chunk.Length);
			System.Runtime.InteropServices.Marshal.Copy(chunk, 0, (IntPtr)lpBuffer, read);
			*lpdwNumberOfBytesRead = (uint)read;
			return 1;
		}
		catch (Exception e) when (e is IOException || e is WebException || e is ObjectDisposedException)
		{
			SetLastErrorCode(12002u);
			return 0;
		}
	}

	/// <summary>
	/// Returns 0 with error 6 for a handle that is not open.
	/// </summary>
	internal static int WinHttpCloseHandle(uint hInternet)
	{
		return CloseHandle((void*)hInternet);
	}
}
