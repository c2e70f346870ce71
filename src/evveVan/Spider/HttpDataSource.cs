/*
 * Feeds crawled web pages to the engine's DataSource interface by driving a native HTTP reader
 * through raw pointers and fixed byte offsets. The constructor creates a native site list. AddSite
 * packs each WebSite into a 744-byte spec and appends it to that list. Rewind builds a new native
 * web source from the list and starts the crawl, after which GetNextDoc pulls each page and reads
 * its bytes back from the cache. IsCrawling, GetCrawlStatus and ReleaseResources hold the
 * instance's monitor while they use the native pointers, and Dispose frees both native objects.
 */
using System;
using System.Security;
using evveVan.Engine;

namespace evveVan.Spider {
    public class HttpDataSource : evveVan.Engine.DataSource, IDisposable {

        /// <summary>
        /// Read only when a crawl starts, so changes take effect on the next Rewind.
        /// </summary>
        public string CacheFolder;
        public string LinkTraceFilename;

        /// <summary>
        /// Null until the first crawl starts; each StartCrawl replaces it.
        /// </summary>
        protected unsafe HttpReader.CWebDataSource *pDataSource;
        /// <summary>
        /// Native list of crawl specs owned by this object and destroyed in ReleaseResources.
        /// </summary>
        protected unsafe CrawlList *crawlList = (CrawlList*) 0;
        protected Boolean bDisposed = false;

        public unsafe HttpDataSource() {
            pDataSource = (HttpReader.CWebDataSource*) 0;
            // Raw memory is allocated first and the list is built in it; if allocation returns
            // null, crawlList stays null.
            CrawlList* memory = (CrawlList*) NativeHeap.New(768u);
            bool constructed = false;
            CrawlList* list;
            try {
                list = (memory != null) ? CrawlList.Construct(memory, 32) : (CrawlList*) 0;
                constructed = true;
            } finally {
                // Frees the raw block when Construct throws, so a failed construction leaks
                // nothing.
                if (!constructed) NativeHeap.Delete(memory, 768u);
            }
            crawlList = list;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The outer test skips the lock once disposed; the inner test repeats it under the
        /// monitor, so two concurrent callers release the native objects only once.
        /// </summary>
        private unsafe void ReleaseResources() {
            if( ! bDisposed ) {
                System.Threading.Monitor.Enter(this);
                if( ! bDisposed ) {
                    CleanupSpider();
                    if (crawlList != null) CrawlList.Destroy(crawlList, 1u);
                    crawlList = (CrawlList*) 0;
                    bDisposed = true;
                }
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Starts a new crawl only when none is running; a running crawl simply continues, and true
        /// is returned in both cases.
        /// </summary>
        public override Boolean Rewind() {
            if( ! IsCrawling() ) StartCrawl();
            return true;
        }

        /// <summary>
        /// Reads a flag byte inside the native source; returns false when no crawl has been
        /// started.
        /// </summary>
        public unsafe Boolean IsCrawling() {
            System.Threading.Monitor.Enter(this);
            Boolean b = false;
            if (pDataSource != null)
                b = b || ((*((byte*)pDataSource + 6720) != 0));
            System.Threading.Monitor.Exit(this);
            return b;
        }

        /// <summary>
        /// Adds a copy of the site's settings to the sites the next crawl (Rewind) visits.
        /// </summary>
        public unsafe void AddSite(WebSite site) {
            byte* spec = (byte*) NativeHeap.New(744u);
            // Zeroes the buffer so fields that are not written below, such as the proxy access
            // type, stay 0.
            for (int i = 0; i < 744; i++) spec[i] = 0;
            SetSpecString(spec, site.Url);
            // The page timeout goes into four ints as milliseconds; for example, 30 seconds
            // becomes 30000 in each.
            for (int i = 0; i < 4; i++) *(int*)(spec + 36 + 4 * i) = site.PageTimeoutSeconds * 1000;
            // A missing Authentication is treated as empty defaults, so the strings are written
            // empty and all three flags as 0.
            AuthenticationInfo auth = site.Authentication ?? new AuthenticationInfo();
            SetSpecString(spec + 52, auth.User);
            SetSpecString(spec + 52 + 36, auth.Password);
            SetSpecString(spec + 52 + 72, auth.Domain);
            spec[52 + 108] = (byte)(auth.HaveData ? 1 : 0);
            spec[52 + 109] = (byte)(auth.AllowBasicAuthentication ? 1 : 0);
            spec[52 + 110] = (byte)(auth.AllowIntranetAutologon ? 1 : 0);
            // The proxy's access type (+172) as WinHttpOpen takes it: 3 for a named proxy.
            if (site.Proxy != null && site.Proxy.HaveData) {
                *(int*)(spec + 172) = 3;
                // The server is written only for a proxy with data; otherwise the access type
                // stays 0 from the zeroing.
                SetSpecString(spec + 172 + 8, site.Proxy.Server);
            }
            SetSpecString(spec + 224, site.UserAgent);
            *(int*)(spec + 260) = site.CrawlDepth;
            *(int*)(spec + 264) = site.MaxItemsToIndex;
            *(long*)(spec + 272) = site.MaxSizeToIndex;
            *(long*)(spec + 280) = site.SiteTimeoutSeconds;
            *(int*)(spec + 288) = site.WaitBetweenPagesMillis;
            *(int*)(spec + 292) = site.IgnoreRobotsTxt ? 1 : 0;
            // Filter lists are split on spaces, commas, semicolons, tabs and line breaks into
            // native string sets.
            SetSpecSet(spec + 296, site.IncludeFilters, " ,;\t\r\n");
            SetSpecSet(spec + 396, site.ExcludeFilters, " ,;\t\r\n");
            SetSpecSet(spec + 496, site.ServerFilters, " ,;\t\r\n");
            // A missing FormAuthentication falls back to defaults, so both flags are written as 0.
            FormAuthenticationInfo form = site.FormAuthentication ?? new FormAuthenticationInfo();
            *(int*)(spec + 596) = form.HaveData ? 1 : 0;
            *(int*)(spec + 600) = form.AuthenticateViaPost ? 1 : 0;
            SetSpecString(spec + 604, form.FormAuthenticationUrl);
            SetSpecSet(spec + 640, form.FormAuthenticationData, "&");
            Module1.SiteListAppend((CrawlSpecArray*) crawlList, (HttpReader.CHttpCrawlSpec*) spec);
            Module1.HttpCrawlSpecDelete((HttpReader.CHttpCrawlSpec*) spec, 1u);
        }

        /// <summary>
        /// A null value becomes the empty string; fixed pins the characters while native code reads
        /// them.
        /// </summary>
        private static unsafe void SetSpecString(byte* s, string value) {
            fixed (char* w = value ?? "") Module1.DStringSetWide((DString*) s, w);
        }

        /// <summary>
        /// The tokenizer takes narrow strings, so both texts are copied to ANSI in unmanaged memory
        /// and freed after the call.
        /// </summary>
        private static unsafe void SetSpecSet(byte* set, string value, string separators) {
            IntPtr text = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(value ?? "");
            IntPtr seps = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(separators);
            Module1.StringSetTokenize((DStringSet*) set, (sbyte*) text, (sbyte*) seps, (sbyte) '"', 0);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(text);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(seps);
        }

        // Each crawl runs on a new native CWebDataSource built from the sites added, CacheFolder
        // and LinkTraceFilename; the one of an earlier crawl is freed first.
        protected unsafe void StartCrawl() {
            CleanupSpider();
            pDataSource = Module1.CreateWebDataSource(crawlList, CacheFolder, LinkTraceFilename);
            Module1.WebSourceStartCrawl(pDataSource);
        }

        protected unsafe void CleanupSpider() {
            if (pDataSource != null) Module1.DestroyWebDataSource(pDataSource);
            pDataSource = (HttpReader.CWebDataSource*) 0;
        }

        /// <summary>
        /// Hands out the next page the crawl downloaded, waiting while the crawl runs; false once
        /// it has ended and every page was handed out.
        /// </summary>
        public override unsafe Boolean GetNextDoc() {
            // Returns false until Rewind has started a crawl.
            if (pDataSource == null) return false;
            int errorCode;
            // A negative index ends the sequence; otherwise index names the page's cached file.
            int index = Module1.WebSourceNextDoc(pDataSource, &errorCode);
            if (index < 0) return false;
            // Page details begin 8 bytes into the native source; the name is read there as an
            // 8-bit C string.
            byte* info = (byte*)pDataSource + 8;
            DocName = new string(*(sbyte**)(info + 76 + 32));
            DocDisplayName = DocName;
            WasDocError = errorCode != 0;
            // For example, 404 gives "HTTP status 404", while 1000 or above gives "Download error
            // 1000".
            DocError = (errorCode == 0) ? null : (errorCode < 1000) ? "HTTP status " + errorCode : "Download error " + errorCode;
            HaveDocBytes = errorCode == 0;
            // Only pages with errorCode 0 have their bytes read from the cache; failed pages leave
            // DocBytes null.
            DocBytes = HaveDocBytes ? System.IO.File.ReadAllBytes(Module1.CachePagePath(pDataSource, index)) : null;
            DocText = null;
            // Two packed native date records sit 7 bytes apart and are converted by MakeNetDate.
            DocModifiedDate = MakeNetDate((dtsFileDate*)(info + 24));
            DocCreatedDate = MakeNetDate((dtsFileDate*)(info + 31));
            return true;
        }

        /// <summary>
        /// The crawl's progress: the reader's download status and the pages counted so far.
        /// </summary>
        public unsafe CrawlStatus GetCrawlStatus() {
            // A crawl that has not started yields a default status: null URL, zero counts and
            // IsCrawling false.
            CrawlStatus status = new CrawlStatus();
            System.Threading.Monitor.Enter(this);
            if (pDataSource != null) {
                // A zeroed stack buffer receives the native download status; it begins with a
                // DString that holds the current URL.
                byte* s = stackalloc byte[112];
                for (int i = 0; i < 112; i++) s[i] = 0;
                Module1.WebSourceGetDownloadStatus(pDataSource, (HttpReader.DownloadStatus*) s);
                // A null native string becomes "".
                status.CurrentUrl = (((DString*) s)->fStr != null) ? new string(((DString*) s)->fStr) : "";
                status.CurrentItemSize = *(int*)(s + 36);
                status.CurrentItemBytesDownloaded = *(int*)(s + 40);
                status.TotalBytesDownloaded = *(long*)(s + 48);
                // The item count comes from the native source itself, not from the status buffer.
                status.TotalItemsDownloaded = *(int*)((byte*)pDataSource + 2528 + 704);
                status.IsCrawling = *((byte*)pDataSource + 6720) != 0;
                // Destroys the DString in the buffer once its text has been copied out.
                Module1.DStringDestroy((DString*) s);
            }
            System.Threading.Monitor.Exit(this);
            return status;
        }

        /// <summary>
        /// Reads the year as a ushort, then month, day, hour, minute and second as signed bytes. A
        /// year of 0 or 1 yields DateTime.MinValue. Invalid parts such as month 0 throw, are
        /// caught, and also give MinValue.
        /// </summary>
        protected unsafe static DateTime MakeNetDate(dtsFileDate *fd) {
            try {
                ushort year = *(ushort *)(fd);
                if (year > 1) {
                    return new DateTime(year, *(sbyte*)((byte *)fd + 2), *(sbyte*)((byte *)fd + 3), *(sbyte*)((byte *)fd + 4), *(sbyte*)((byte *)fd + 5), *(sbyte*)((byte *)fd + 6), 0);
                }
            } catch (ArgumentOutOfRangeException) {
            } catch (ArgumentException) {
            }
            return new DateTime(1, 1, 1, 0, 0, 0, 0);
        }

        /// <summary>
        /// Does nothing when A_0 is false; native memory is released only on the explicit Dispose
        /// path.
        /// </summary>
        protected virtual void Dispose(Boolean A_0) {
            if (A_0) {
                ReleaseResources();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
