using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using evveVan.Spider;
using Xunit;

namespace evveVanNetApi4.Tests
{
    /// <summary>
    /// A web server on 127.0.0.1 with a free port serving the given pages (path to HTML; others
    /// answer 404), each after delayMillis and with the status that status gives (200 when it is
    /// null); it counts the requests, and stops on Dispose or after a minute.
    /// </summary>
    sealed class TestWebServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Timer stopper;
        public readonly string Root;
        public int Requests;

        public TestWebServer(Dictionary<string, string> pages, int delayMillis = 0, Func<HttpListenerContext, int> status = null)
        {
            // Port 0 lets the system pick a free port. The probe is stopped so that HttpListener
            // can bind the port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end in "/".
            Root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Root);
            listener.Start();
            // A one-shot timer stops a server that a failed test left running.
            stopper = new Timer(_ => Dispose(), null, 60000, Timeout.Infinite);
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is stopped, and that ends the thread.
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    // Counted before the delay, so requests still being served are included.
                    Interlocked.Increment(ref Requests);
                    Thread.Sleep(delayMillis);
                    string page;
                    bool found = pages.TryGetValue(context.Request.Url.AbsolutePath, out page);
                    // Unknown paths get 404 before status is called, so status only ever sees
                    // pages that exist.
                    context.Response.StatusCode = !found ? 404 : status != null ? status(context) : 200;
                    byte[] body = Encoding.UTF8.GetBytes(context.Response.StatusCode == 200 ? page : "not here");
                    context.Response.ContentType = context.Request.Url.AbsolutePath.EndsWith(".txt") ? "text/plain" : "text/html";
                    // The fixed 2020 date is what Crawl checks in DocModifiedDate.
                    context.Response.Headers["Last-Modified"] = "Thu, 02 Jan 2020 03:04:05 GMT";
                    // The crawler may already have hung up, for example on Dispose, so write
                    // errors are ignored.
                    try { context.Response.OutputStream.Write(body, 0, body.Length); context.Response.Close(); } catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // The timer goes first so that it cannot call Dispose again. The IsListening check
            // keeps Stop from running twice.
            stopper.Dispose();
            if (listener.IsListening) listener.Stop();
        }
    }

    public class HttpDataSourceTests
    {
        static HttpDataSource Source(TestWebServer server, int depth, string exclude = null, Action<WebSite> settings = null)
        {
            HttpDataSource source = new HttpDataSource();
            // The page timeout of 5 s and the site timeout of 30 s both stay under the 40 s that
            // Crawl waits.
            WebSite site = new WebSite { Url = server.Root + "index.html", CrawlDepth = depth, ExcludeFilters = exclude, PageTimeoutSeconds = 5, SiteTimeoutSeconds = 30 };
            settings?.Invoke(site);
            source.AddSite(new WebSite(site));
            return source;
        }

        /// <summary>Every document the crawl hands out, by URL, with a bounded wait.</summary>
        static Dictionary<string, string> Crawl(HttpDataSource source, List<string> errors = null)
        {
            var docs = new Dictionary<string, string>();
            // Runs on a task so that a crawl that hangs fails the test instead of blocking it.
            Task run = Task.Run(() =>
            {
                Assert.True(source.Rewind());
                while (source.GetNextDoc())
                {
                    Assert.False(docs.ContainsKey(source.DocName), "twice: " + source.DocName);
                    // A document without bytes, such as a 401 page, is stored as null.
                    docs[source.DocName] = source.HaveDocBytes ? Encoding.UTF8.GetString(source.DocBytes) : null;
                    if (source.WasDocError) errors?.Add(source.DocName + " " + source.DocError);
                    else Assert.Equal(2020, ((DateTime)source.DocModifiedDate).Year);
                }
            });
            Assert.True(run.Wait(40000), "crawl did not end");
            // Rethrows any assertion that failed inside the task.
            run.GetAwaiter().GetResult();
            Assert.False(source.IsCrawling());
            return docs;
        }

        static readonly Dictionary<string, string> Site = new Dictionary<string, string>
        {
            ["/index.html"] = "<html><a href=\"a.html\">A</a> <A HREF='/b.html#top'>B</A> <img src=a.html></html>",
            ["/a.html"] = "<html>page a <a href=\"deep.html\">deep</a></html>",
            ["/b.html"] = "<html>page b</html>",
            ["/deep.html"] = "<html>deep</html>",
        };

        [Fact]
        public void CrawlOfDepthOneGivesTheStartPageAndEachPageItLinks()
        {
            using (var server = new TestWebServer(Site))
            using (var source = Source(server, 1))
            {
                var docs = Crawl(source);
                // Depth 1 leaves out deep.html. Each URL comes once, and b.html comes without
                // "#top".
                Assert.Equal(new[] { "a.html", "b.html", "index.html" }, docs.Keys.Select(u => u.Substring(server.Root.Length)).OrderBy(u => u));
                Assert.Contains("page a", docs[server.Root + "a.html"]);
                // Once the crawl has ended, GetNextDoc stays false.
                Assert.False(source.GetNextDoc());
            }
        }

        [Fact]
        public void ExcludeFilterRobotsTxtAndMissingPageKeepOutOrMarkWhatTheyShould()
        {
            var pages = new Dictionary<string, string>
            {
                ["/index.html"] = "<a href=a.html>a</a><a href=notes.txt>t</a><a href=private/p.html>p</a><a href=gone.html>g</a>",
                ["/a.html"] = "a", ["/notes.txt"] = "t", ["/private/p.html"] = "p",
                ["/robots.txt"] = "User-agent: *\nDisallow: /private/\n",
            };
            using (var server = new TestWebServer(pages))
            using (var source = Source(server, 1, "*.txt"))
            {
                var errors = new List<string>();
                var docs = Crawl(source, errors);
                Assert.Equal(new[] { "a.html", "gone.html", "index.html" }, docs.Keys.Select(u => u.Substring(server.Root.Length)).OrderBy(u => u));
                Assert.Equal(new[] { server.Root + "gone.html HTTP status 404" }, errors);
            }
        }

        [Fact]
        public void EachHostsRobotsTxtAppliesToThatHostsLinksOnly()
        {
            var second = new Dictionary<string, string>
            {
                ["/one.html"] = "1", ["/two.html"] = "2", ["/private/hidden.html"] = "h",
                ["/robots.txt"] = "User-agent: *\nDisallow: /two.html\n",
            };
            using (var other = new TestWebServer(second))
            {
                var first = new Dictionary<string, string>
                {
                    ["/index.html"] = "<a href=two.html>t</a><a href=private/p.html>p</a>" + string.Concat(new[] { "one", "two", "private/hidden" }.Select(p => "<a href=" + other.Root + p + ".html>x</a>")),
                    ["/two.html"] = "2", ["/private/p.html"] = "p",
                    ["/robots.txt"] = "User-agent: *\nDisallow: /private/\n",
                };
                using (var server = new TestWebServer(first))
                using (var source = Source(server, 1, null, site => site.ServerFilters = "127.0.0.1"))
                {
                    var docs = Crawl(source);
                    // Each robots.txt decides only for its own server: here private/p.html and
                    // other's two.html are left out, while two.html and private/hidden.html are
                    // kept.
                    Assert.Equal(new[] { other.Root + "one.html", other.Root + "private/hidden.html", server.Root + "index.html", server.Root + "two.html" }.OrderBy(u => u), docs.Keys.OrderBy(u => u));
                }
            }
        }

        [Fact]
        public void FormAndBasicAuthenticationOpenThePagesThatNeedThem()
        {
            var pages = new Dictionary<string, string> { ["/index.html"] = "<a href=members.html>m</a>", ["/login"] = "welcome", ["/members.html"] = "members only" };
            Func<HttpListenerContext, int> formLogin = context =>
            {
                if (context.Request.Url.AbsolutePath == "/login")
                {
                    // Only a POST with exactly this body logs in and sets the session cookie.
                    bool right = context.Request.HttpMethod == "POST" && new System.IO.StreamReader(context.Request.InputStream).ReadToEnd() == "user=ann&pw=s3cret";
                    if (right) context.Response.AppendCookie(new Cookie("session", "in", "/"));
                    return right ? 200 : 403;
                }
                // members.html needs the cookie; every other page is open.
                return context.Request.Url.AbsolutePath != "/members.html" || context.Request.Cookies["session"]?.Value == "in" ? 200 : 403;
            };
            using (var server = new TestWebServer(pages, 0, formLogin))
            using (var source = Source(server, 1, null, site => site.FormAuthentication = new FormAuthenticationInfo
                { FormAuthenticationUrl = server.Root + "login", FormAuthenticationData = "user=ann&pw=s3cret", AuthenticateViaPost = true, HaveData = true }))
            {
                // The members page comes back only if the crawler posts the login and then sends
                // the cookie back.
                Assert.Equal("members only", Crawl(source)[server.Root + "members.html"]);
            }

            Func<HttpListenerContext, int> basicOnly = context =>
            {
                if (context.Request.Headers["Authorization"] == "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("ann:s3cret"))) return 200;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"test\"");
                return 401;
            };
            // Depth 0 fetches only index.html, and every request to it needs Basic credentials.
            foreach (bool allowBasic in new[] { true, false })
            {
                using (var server = new TestWebServer(pages, 0, basicOnly))
                using (var source = Source(server, 0, null, site => site.Authentication = new AuthenticationInfo { User = "ann", Password = "s3cret", HaveData = true, AllowBasicAuthentication = allowBasic }))
                {
                    var errors = new List<string>();
                    var docs = Crawl(source, errors);
                    // Without Basic allowed, index.html is handed out with its 401 and no bytes.
                    Assert.Equal(allowBasic ? new string[0] : new[] { server.Root + "index.html HTTP status 401" }, errors);
                    Assert.Equal(allowBasic ? pages["/index.html"] : null, docs[server.Root + "index.html"]);
                }
            }
        }

        [Fact]
        public void CrawlStatusCountsThePagesAndBytesDownloaded()
        {
            using (var server = new TestWebServer(Site))
            using (var source = Source(server, 2))
            {
                var docs = Crawl(source);
                CrawlStatus status = source.GetCrawlStatus();
                // Depth 2 reaches deep.html, so all 4 pages.
                Assert.Equal(4, docs.Count);
                Assert.Equal(4, status.TotalItemsDownloaded);
                // At least the bytes of the bodies; the test allows more.
                Assert.True(status.TotalBytesDownloaded >= docs.Values.Sum(d => Encoding.UTF8.GetByteCount(d)));
                Assert.False(status.IsCrawling);
            }
        }

        [Fact]
        public void DisposeDuringACrawlEndsIt()
        {
            var pages = new Dictionary<string, string>
            {
                ["/index.html"] = string.Concat(Enumerable.Range(0, 40).Select(i => "<a href=p" + i + ".html>x</a>")),
            };
            using (var server = new TestWebServer(pages, 100))
            {
                var source = Source(server, 1);
                source.Rewind();
                Assert.True(source.IsCrawling());
                Thread.Sleep(500);
                // Dispose runs on a task, so that a Dispose that hangs fails the test after 30 s.
                Assert.True(Task.Run(() => source.Dispose()).Wait(30000), "Dispose did not return");
                Assert.False(source.IsCrawling());
                Assert.True(server.Requests < 20, server.Requests + " requests for 41 pages");
            }
        }
    }
}
