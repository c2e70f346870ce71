using System;

namespace evveVan.Spider
{
    /// <summary>
    /// Proxy of a WebSite. The native proxy record (HttpReader.CHttpProxyInfo) holds the server
    /// string at +8 and three ints at +0, +4 and +44 whose meaning the code does not show, so only
    /// the server and the HaveData switch of the sibling settings are kept here.
    /// </summary>
    [Serializable]
    public class ProxyInfo {
        public String Server;
        public bool HaveData;

        /// <summary>
        /// Copy constructor; other must not be null.
        /// </summary>
        public ProxyInfo(ProxyInfo other) {
            Copy(other);
        }

        public ProxyInfo() {
            HaveData = false;
        }

        public void Copy(ProxyInfo other) {
            Server = other.Server;
            HaveData = other.HaveData;
        }

    }
}
