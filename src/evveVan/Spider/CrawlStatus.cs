/*
 * Plain snapshot of crawl progress that HttpDataSource.GetCrawlStatus fills from the native
 * reader.
 */
namespace evveVan.Spider
{
    public class CrawlStatus {
        public string CurrentUrl;
        public int CurrentItemSize;
        public int CurrentItemBytesDownloaded;
        public long TotalBytesDownloaded;
        public int TotalItemsDownloaded;
        public bool IsCrawling;

    }

}
