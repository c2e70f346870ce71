using System;
using System.Security;
using evveVan.Engine;

namespace evveVan.Spider {
    public class HttpDataSource : evveVan.Engine.DataSource, IDisposable {

        public string CacheFolder;
        public string LinkTraceFilename;

        protected unsafe HttpReader.CWebDataSource *pDataSource;
        protected unsafe CrawlList *crawlList = (CrawlList*) 0;
        protected Boolean bDisposed = false;

        public unsafe HttpDataSource() {
            pDataSource = (HttpReader.CWebDataSource*) 0;
            // 768 bytes must match the size passed to NativeHeap.Delete and the native layout of
            // CrawlList.
            CrawlList* memory = (CrawlList*) NativeHeap.New(768u);
            bool constructed = false;
            CrawlList* list;
            try {
                // If construction throws, the raw block is freed in finally; on success ownership
                // passes to crawlList.
                list = (memory != null) ? CrawlList.Construct(memory, 32) : (CrawlList*) 0;
                constructed = true;
            } finally {
                if (!constructed) NativeHeap.Delete(memory, 768u);
            }
            crawlList = list;
            GC.KeepAlive(this);
        }

        private unsafe void ReleaseResources() {
            // Double-checked under the monitor so concurrent Dispose calls release the native list
            // only once.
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

        public override Boolean Rewind() {
            // Rewind starts a crawl only when none is running; otherwise it returns true and lets
            // the current crawl continue.
            if( ! IsCrawling() ) StartCrawl();
            return true;
        }

        public unsafe Boolean IsCrawling() {
            System.Threading.Monitor.Enter(this);
            Boolean b = false;
            if (pDataSource != null)
                b = b || ((*((byte*)pDataSource + 6720) != 0));
            System.Threading.Monitor.Exit(this);
            return b;
        }

        // Until the sites of a crawl reach a native CWebDataSource (the crawl job), pDataSource
        // stays null: no crawl starts, there is nothing to clean up and no page to hand out.
        protected unsafe void StartCrawl() {
            if (pDataSource != null) Module1.gra(pDataSource);
        }

        protected unsafe void CleanupSpider() {
            pDataSource = (HttpReader.CWebDataSource*) 0;
        }

        public override Boolean GetNextDoc() {
            return false;
        }

        protected unsafe static DateTime MakeNetDate(dtsFileDate *fd) {
            try {
                ushort year = *(ushort *)(fd);
                // Years 0 and 1 mean no date; invalid fields fall through to DateTime.MinValue
                // instead of throwing.
                if (year > 1) {
                    return new DateTime(year, *(sbyte*)((byte *)fd + 2), *(sbyte*)((byte *)fd + 3), *(sbyte*)((byte *)fd + 4), *(sbyte*)((byte *)fd + 5), *(sbyte*)((byte *)fd + 6), 0);
                }
            } catch (ArgumentOutOfRangeException) {
            } catch (ArgumentException) {
            }
            return new DateTime(1, 1, 1, 0, 0, 0, 0);
        }

        /// <summary>
        /// Native memory is released only on explicit Dispose; without a finalizer an undisposed
        /// instance leaks it.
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
