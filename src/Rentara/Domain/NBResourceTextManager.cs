/*
 * Looks up localized strings for one resource class and caches them per key and culture, returning
 * them HTML-encoded by default. The Culture property resolves the culture once: it uses the
 * language given to the constructor, or falls back to the thread's UI culture. The indexer builds
 * a cache key from the resource key and that culture and fetches from the global resources only on
 * a miss. PreCache warms the cache by reading each key through the indexer.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Globalization;

namespace Rentara.Domain
{
    public class NBResourceTextManager
    {
        private Dictionary<string, string> localCache = new Dictionary<string, string>();

        private bool m_htmlEncode = true;
        public bool HtmlEncode
        {
            get { return m_htmlEncode; }
            set { m_htmlEncode = value; }
        }

        /// <summary>
        /// Set on first read of Culture and never reset, so a later change to the thread's UI
        /// culture has no effect on this instance.
        /// </summary>
        private System.Globalization.CultureInfo _culture = null;


        protected System.Globalization.CultureInfo Culture
        {
            get
            {

                // An unknown language name makes GetCultureInfo throw; the exception is swallowed
                // and the thread-culture fallback below applies.
                if ((_culture == null) && _language != null)
                {
                    try
                    {
                        _culture = System.Globalization.CultureInfo.GetCultureInfo(_language);
                    }
                    catch { }
                }
                if (_culture == null)
                    _culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                return _culture;
            }
        }

        /// <summary>
        /// Returns "" for a null or empty key without touching the cache. Strings are cached raw
        /// and encoded on each read, so changing HtmlEncode affects later reads of cached entries
        /// too.
        /// </summary>
        public string this[string resourceKey]
        {
            get
            {
                string returnResourceString = "";
                if (!String.IsNullOrEmpty(resourceKey))
                {
                    // For key "Title" under culture "de-DE" the cache key is "Title-de-DE", so one
                    // key can be cached once per culture.
                    string myKey = String.Format("{0}-{1}", resourceKey, Culture.Name);
                    if (!localCache.ContainsKey(myKey))
                    {
                        try
                        {
                            try
                            {
                                // If the culture-specific lookup throws, the lookup is retried
                                // without a culture; if that also throws, the result stays "".
                                returnResourceString = HttpContext.GetGlobalResourceObject(classKey, resourceKey, Culture) as string;
                            }
                            catch
                            {
                                returnResourceString = HttpContext.GetGlobalResourceObject(classKey, resourceKey) as string;
                            }
                        }
                        catch { }
                        // Missing or non-string resources are stored as "", so a failed key is not
                        // looked up again.
                        if (returnResourceString == null) returnResourceString = "";
                        localCache.Add(myKey, returnResourceString);
                    }
                    else returnResourceString = localCache[myKey];
                }

                if (HtmlEncode)
                    return HttpUtility.HtmlEncode(returnResourceString);
                else
                    return returnResourceString;
            }
        }

        private string classKey = "";
        private string _language = null;

        public NBResourceTextManager(string classKey)
        {
            this.classKey = classKey;
        }

        public NBResourceTextManager(string classKey, string language)
        {
            this.classKey = classKey;
            _language = language;
        }

        /// <summary>
        /// Reads each key only for its side effect of filling the cache; the value is discarded,
        /// and null or empty entries are skipped by the indexer.
        /// </summary>
        public void PreCache(params string[] resourceKeys)
        {
            if (resourceKeys != null)
                foreach (var resourceKey in resourceKeys)
                {
                    var myString = this[resourceKey];
                }
        }
    }
}
