/*
 * Holds a site's login name, domain and password plus flags for which HTTP login schemes may be
 * used. HttpDataSource.AddSite writes these into a native crawl spec, and WebSite duplicates them
 * through Copy.
 */
using System;

namespace evveVan.Spider
{
    [Serializable]
    public class AuthenticationInfo {
        public String User;
        public String Domain;
        public String Password;
        public bool HaveData;
        public bool AllowBasicAuthentication;
        public bool AllowIntranetAutologon;

        /// <summary>
        /// other must not be null, because Copy reads its fields directly.
        /// </summary>
        public AuthenticationInfo(AuthenticationInfo other) {
            Copy(other);
        }

        public AuthenticationInfo() {
            HaveData = false;
        }

        public void Copy(AuthenticationInfo other) {
            User = other.User;
            Password = other.Password;
            Domain = other.Domain;
            HaveData = other.HaveData;
            AllowBasicAuthentication = other.AllowBasicAuthentication;
            AllowIntranetAutologon = other.AllowIntranetAutologon;
        }

    }
}
