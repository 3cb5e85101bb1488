/*
 * Supplies ASP.NET resource lookups from the resource repository instead of .resx files. The
 * factory creates NBResourceProvider objects keyed by class key. Each provider fetches one
 * dictionary per culture, keeps them in a culture-keyed dictionary that is also stored in the
 * ASP.NET Cache, and resolves a key by falling back from the exact culture through Norwegian
 * variants, then the two-letter language, then the neutral culture. Implicit keys of the form
 * prefix.property are listed from the neutral dictionary through NBResourceReader. The design-time
 * factory returns the same provider type.
 */
using System;
using System.Web;
using System.Resources;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Web.Compilation;
using System.Web.UI.Design;
using System.Globalization;
using System.Configuration.Provider;
using System.Data.Common;
using System.Web.Configuration;
using System.Security.Permissions;
using Rentara.Repository;

namespace Rentara.Web.Providers
{
    /// <summary>
    /// Tells the designer to use NBDesignTimeResourceProviderFactory instead of this runtime
    /// factory.
    /// </summary>
    [DesignTimeResourceProviderFactory(typeof(NBDesignTimeResourceProviderFactory))]
    public class NBResourceProviderFactory : ResourceProviderFactory
    {
        /// <summary>
        /// Get the IResourceProvider to use for global resources.
        /// </summary>
        /// <param name="classKey">The class key of the global resources.</param>
        /// <returns>The resource provider for a particular class key.</returns>
        public override IResourceProvider CreateGlobalResourceProvider(string classKey)
        {
            // Mono's HttpContext.GetGlobalResourceObject passes the class key as "Resources." + classKey.
            if (classKey != null && classKey.StartsWith("Resources.")) classKey = classKey.Substring("Resources.".Length);
            // After the prefix is stripped, "Resources.Strings" and "Strings" both resolve to
            // class key "Strings".
            return new NBResourceProvider(null, classKey);
        }

        // Get a ResourceProvider for .resx files used as App_LocalResources in a
        // page and its user controls and master pages with the same virtualpath.
        public override IResourceProvider
            CreateLocalResourceProvider(string virtualPath)
        {
            // virtualPath is not used, so every page's local resources come from the single set
            // stored under a null class key.
            return new NBResourceProvider(virtualPath, null);
        }
    }
    /// <summary>
    /// A custom ResourceProvider for reading resources from Rentara SOA
    /// </summary>
    public class NBResourceProvider : IResourceProvider, IImplicitResourceProvider
    {
        /// <summary>
        /// The class key, null for local resources; it is appended to the cache key and passed to
        /// the repository.
        /// </summary>
        private string resourceName;
        /// <summary>
        /// Maps culture name to resource dictionary. It is the same object stored in the ASP.NET
        /// Cache, so providers created with the same class key while that entry is cached share it.
        /// </summary>
        private IDictionary resourceCache;
        /// <summary>
        /// Static, so one lock serialises cache reads and repository fetches across all providers
        /// and class keys.
        /// </summary>
        private static object resourceLock = new object();

        private NBResourceReader m_resourceReader;

        private NBResourceProvider() { }

        public NBResourceProvider(string virtualPath, string classKey)
        {
            resourceName = classKey;

        }

        /// <summary>
        /// A null culture is treated as "", the neutral culture. The per-culture map is taken from
        /// the ASP.NET Cache or created there; a missing culture entry is fetched from the
        /// repository and stored. Once resourceCache is set, this provider never rereads the Cache,
        /// so a later eviction affects only providers created afterwards.
        /// </summary>
        private IDictionary GetResourceCache(string cultureName)
        {
            IDictionary resourceDictionary = null;
            if (cultureName == null)
                cultureName = "";

            //Aquire a lock to avoid duplierte retrievals
            lock (resourceLock)
            {
                //First attemp to get resources from memory
                if (resourceCache == null)
                {
                    resourceCache =
                        HttpContext.Current.Cache["NBResourceCache" + this.resourceName] as IDictionary;
                    if (resourceCache == null)
                    {
                        resourceCache = new ListDictionary();
                        // The entry has a sliding 60-minute expiration and no absolute one, so it
                        // stays cached while lookups keep arriving.
                        HttpContext.Current.Cache.Insert("NBResourceCache" + this.resourceName,
                            resourceCache, null, System.Web.Caching.Cache.NoAbsoluteExpiration,
                            TimeSpan.FromMinutes(60));
                    }
                }
                resourceDictionary = resourceCache[cultureName] as IDictionary;

                //Else attempt to get from Rentara SOA
                if (resourceDictionary == null)
                {
                    resourceDictionary = NBResourceRepository.Current.GetResources(resourceName, cultureName);
                    // ListDictionary.Add throws on an existing key, and the key can already be
                    // present with a null value, so any old entry is removed first.
                    if (resourceCache.Contains(cultureName))
                    {
                        resourceCache.Remove(cultureName);
                    }
                    resourceCache.Add(cultureName, resourceDictionary);
                }
            }

            return resourceDictionary;
        }
             
        /// <summary>
        /// For example, cultureName "nb-NO" and key "Title" try "nb-NO" first. Then, as a Norwegian
        /// culture, they try no-no, nn-no, nb-no, no, nn and nb in that order. Then comes the
        /// two-letter "nb", and finally the neutral "". A two-letter culture such as "en" skips the
        /// language step.
        /// </summary>
        private object GetObjectInt(string resourceKey, string cultureName)
        {
            object resource = null;

            IDictionary resourceDictionary = GetResourceCache(cultureName);
            resource = resourceDictionary[resourceKey];
            //Special case for norwegian
            if (resource == null)
            {
                switch (cultureName.ToLower())
                {
                    case "no-no":
                    case "nn-no":
                    case "nb-no":
                    case "no":
                    case "nn":
                    case "nb":
                        resource = GetResourceCache("no-no")[resourceKey] ?? GetResourceCache("nn-no")[resourceKey] ?? GetResourceCache("nb-no")[resourceKey] ?? GetResourceCache("no")[resourceKey] ?? GetResourceCache("nn")[resourceKey] ?? GetResourceCache("nb")[resourceKey];
                        break;
                    default:
                        break;
                }
            }
            //Else try and get it from the local
            if (resource == null && cultureName.Length > 2)
            {
                resourceDictionary = GetResourceCache(cultureName.Substring(0, 2));
                resource = resourceDictionary[resourceKey];
            }

            if (resource == null)
            {
                resourceDictionary = GetResourceCache("");
                resource = resourceDictionary[resourceKey];
            }

            return resource;
        }
        
        public void ClearResourceCache()
        {
            HttpContext.Current.Cache.Remove("NBResourceCache");
            resourceCache.Clear();
        }

        object IResourceProvider.GetObject(string resourceKey, System.Globalization.CultureInfo culture)
        {
            // A null culture falls back to the thread's current UI culture.
            string cultureName = (culture != null ? culture.Name : System.Globalization.CultureInfo.CurrentUICulture.Name);
            return GetObjectInt(resourceKey, cultureName);
        }

        /// <summary>
        /// Returns a reader over the neutral-culture resources.
        /// </summary>
        public IResourceReader ResourceReader
        {
            get
            {
                // Built once from the neutral culture only, so GetImplicitResourceKeys never sees
                // keys that exist only in a specific culture.
                if (m_resourceReader == null)
                    m_resourceReader = new NBResourceReader(GetResourceCache(""));
                return m_resourceReader;
            }
        }

        public ICollection GetImplicitResourceKeys(string keyPrefix)
        {
            List<ImplicitResourceKey> keys = new List<ImplicitResourceKey>();

            if (this.ResourceReader.GetEnumerator() != null)
            {
                foreach (DictionaryEntry entryDE in this.ResourceReader)
                {
                    string fullKey = entryDE.Key as string;
                    // A key is taken only if its first dot sits exactly at the prefix length. For
                    // example, prefix "Button1" with key "Button1.Text" gives property "Text".
                    // Filtered keys such as "ie:Button1.Text" do not start with the prefix and are
                    // not listed.
                    if ((fullKey != null) && fullKey.StartsWith(keyPrefix + ".", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string remainingKey = "";
                        // Excludes a key like "Button1." that has nothing after the dot.
                        if (fullKey.Length > (keyPrefix.Length + 1))
                        {
                            int iDotIndex = fullKey.IndexOf('.');
                            if ((iDotIndex > 0) && (iDotIndex == keyPrefix.Length))
                            {
                                remainingKey = fullKey.Substring(iDotIndex + 1);
                                if (!String.IsNullOrEmpty(remainingKey))
                                {
                                    keys.Add(new ImplicitResourceKey(String.Empty, keyPrefix, remainingKey));
                                }
                            }
                        }
                    }
                }
            }

            return keys;
        }

        public object GetObject(ImplicitResourceKey key, CultureInfo culture)
        {
            string cultureName = (culture != null ? culture.Name : System.Globalization.CultureInfo.CurrentUICulture.Name);
            return GetObjectInt(ConstructFullKey(key), cultureName);
        }

        /// <summary>
        /// Rebuilds the stored key shape: filter "" gives "Button1.Text", while filter "ie" gives
        /// "ie:Button1.Text".
        /// </summary>
        static string ConstructFullKey(ImplicitResourceKey entry)
        {
            string fullKey = entry.KeyPrefix + "." + entry.Property;
            if (entry.Filter.Length > 0)
                fullKey = entry.Filter + ":" + fullKey;

            return fullKey;
        }
    }

    /// <summary>
    /// Exposes a dictionary as an IResourceReader whose enumeration yields its DictionaryEntry
    /// pairs. Close and Dispose do nothing because the reader only wraps the dictionary.
    /// </summary>
    public class NBResourceReader : IResourceReader
    {
        IDictionary resources;

        public NBResourceReader(IDictionary resources)
        {
            this.resources = resources;
        }

        #region IResourceReader Members

        IDictionaryEnumerator IResourceReader.GetEnumerator()
        {
            return this.resources.GetEnumerator();
        }

        void IResourceReader.Close()
        {
        }
        #endregion

        #region IEnumerable Members

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.resources.GetEnumerator();
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }
        #endregion
    }

    /// <summary>
    /// A custom ResourceProvider for designtime only.
    /// </summary>
    public class NBDesignTimeResourceProviderFactory : DesignTimeResourceProviderFactory
    {

        /// <summary>
        /// Create a designtime resource provider for global resources.
        /// </summary>
        /// <param name="serviceProvider">The IServiceProvider.</param>
        /// <param name="classKey">The class key of the global resources.</param>
        public override IResourceProvider CreateDesignTimeGlobalResourceProvider(IServiceProvider serviceProvider, string classKey)
        {
            return new NBResourceProvider(null, classKey);
        }

        /// <summary>
        /// Create a designtime resource provider or App_LocalResources data.
        /// </summary>
        /// <param name="serviceProvider">The IServiceProvider.</param>
        public override IResourceProvider CreateDesignTimeLocalResourceProvider(IServiceProvider serviceProvider)
        {
            // With a null class key, the design-time local provider reads the same set as the
            // runtime local providers.
            return new NBResourceProvider(null, null);
        }

        /// <summary>
        /// Create a IDesignTimeResourceWriter to save App_LocalResources changes
        /// made in the designer.
        /// </summary>
        /// <param name="serviceProvider">The IServiceProvider.</param>
        public override IDesignTimeResourceWriter CreateDesignTimeLocalResourceWriter(IServiceProvider serviceProvider)
        {
            return null;
        }
    }
}
