/*
 * Holds the login-form address, the form data and whether it is sent by POST.
 * HttpDataSource.AddSite writes these into the native crawl spec.
 */
using System;

namespace evveVan.Spider
{
    [Serializable]
    public class FormAuthenticationInfo {
        public String FormAuthenticationUrl;
        public String FormAuthenticationData;
        public bool AuthenticateViaPost;
        public bool HaveData;

        public FormAuthenticationInfo(FormAuthenticationInfo other) {
            Copy(other);
        }

        public FormAuthenticationInfo() {
            AuthenticateViaPost = false;
            HaveData = false;
        }

        /// <summary>
        /// FormAuthenticationData is kept whole here; AddSite later splits it on '&amp;', so
        /// "user=a&amp;pass=b" becomes two entries.
        /// </summary>
        public void Copy(FormAuthenticationInfo other) {
            FormAuthenticationUrl = other.FormAuthenticationUrl;
            FormAuthenticationData = other.FormAuthenticationData;
            AuthenticateViaPost = other.AuthenticateViaPost;
            HaveData = other.HaveData;
        }

    }
}
