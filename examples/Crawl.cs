using System;
using evveVan.Spider;

namespace evveVanExample {
    static partial class Program {
        /// <summary>
        /// Crawls url to depth 1 and prints each page's URL and size, then the crawl status.
        /// </summary>
        internal static void Crawl(string url) {
            using (HttpDataSource source = new HttpDataSource()) {
                source.AddSite(new WebSite { Url = url, CrawlDepth = 1, PageTimeoutSeconds = 10, SiteTimeoutSeconds = 60 });
                // The site has to be added before Rewind, which starts the crawl that GetNextDoc
                // then walks until it returns false.
                source.Rewind();
                while (source.GetNextDoc()) {
                    if (source.WasDocError) Console.WriteLine("{0}  {1}", source.DocName, source.DocError);
                    else Console.WriteLine("{0}  {1} bytes", source.DocName, source.DocBytes.Length);
                }
                // Read after the loop, so the totals cover every page handed out.
                CrawlStatus status = source.GetCrawlStatus();
                Console.WriteLine("{0} pages, {1} bytes downloaded", status.TotalItemsDownloaded, status.TotalBytesDownloaded);
            }
        }
    }
}
