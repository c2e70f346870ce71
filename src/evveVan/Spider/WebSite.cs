/*
 * Holds one site's crawl settings: start URL, limits, timeouts, filters and user agent, plus
 * proxy, login and form-login details. HttpDataSource.AddSite reads these into a native crawl
 * spec. The copy constructor and Copy write into this object's own nested instances rather than
 * taking the source's.
 */
using System;

namespace evveVan.Spider
{

    [Serializable]
    public class WebSite {
        public string Url;
        public bool IgnoreRobotsTxt;
        public int CrawlDepth;
        public int MaxItemsToIndex;
        /// <summary>
        /// Written into the native spec as a long.
        /// </summary>
        public int MaxSizeToIndex;
        /// <summary>
        /// Passed to the spec unscaled, while PageTimeoutSeconds is multiplied by 1000.
        /// </summary>
        public int SiteTimeoutSeconds;
        public int PageTimeoutSeconds;
        public int WaitBetweenPagesMillis;
        /// <summary>
        /// Free text that AddSite splits on spaces, commas, semicolons, tabs and line breaks.
        /// </summary>
        public string IncludeFilters;
        public string ExcludeFilters;
        public string ServerFilters;
        public string UserAgent;

        public ProxyInfo Proxy;
        public AuthenticationInfo Authentication;
        public FormAuthenticationInfo FormAuthentication;

        /// <summary>
        /// this() runs first so the nested objects exist before Copy writes into them.
        /// </summary>
        public WebSite(WebSite other) : this() {
            Copy(other);
        }

        public WebSite() {
            Proxy = new ProxyInfo();
            Authentication = new AuthenticationInfo();
            FormAuthentication = new FormAuthenticationInfo();
        }

        public void Copy(WebSite other) {
            Url = other.Url;
            IgnoreRobotsTxt = other.IgnoreRobotsTxt;
            CrawlDepth = other.CrawlDepth;
            MaxItemsToIndex = other.MaxItemsToIndex;
            MaxSizeToIndex = other.MaxSizeToIndex;
            SiteTimeoutSeconds = other.SiteTimeoutSeconds;
            PageTimeoutSeconds = other.PageTimeoutSeconds;
            WaitBetweenPagesMillis = other.WaitBetweenPagesMillis;
            ServerFilters = other.ServerFilters;
            UserAgent = other.UserAgent;
            IncludeFilters = other.IncludeFilters;
            ExcludeFilters = other.ExcludeFilters;
            Proxy.Copy(other.Proxy);
            // other.Authentication and other.FormAuthentication must not be null, because their
            // Copy methods read the fields directly.
            Authentication.Copy(other.Authentication);
            FormAuthentication.Copy(other.FormAuthentication);
            GC.KeepAlive(this);
        }
    }
}
