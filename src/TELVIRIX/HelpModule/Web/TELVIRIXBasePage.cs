using System.Data.Common;
using System.Web.UI;
using PM.SalaryModule.Domain;

namespace TELVIRIX.HelpModule.Web
{
    /// <summary>
    /// Base page of the TELVIRIX applications (EZ, PM, TIME): the application's prefix, its database through the
    /// TELVIRIX settings of the site key (request KeyNameID), and the page's language (request lang, lower case).
    /// </summary>
    public class TELVIRIXBasePage : Page
    {
        private TELVIRIXSettings m_settings;

        public TELVIRIXBasePage(string applicationPrefix)
        {
            ApplicationPrefix = applicationPrefix;
        }

        public string ApplicationPrefix { get; private set; }

        /// <summary>
        /// Prefix of the application's own tables, such as "PM_".
        /// </summary>
        public string ApplicationTablePrefix
        {
            get { return ApplicationPrefix + "_"; }
        }

        /// <summary>
        /// Built from the request's KeyNameID on first use and then cached for the page's lifetime.
        /// A missing KeyNameID is passed as an empty string, not null.
        /// </summary>
        private TELVIRIXSettings Settings
        {
            get
            {
                if (m_settings == null)
                    m_settings = new TELVIRIXSettings(Request["KeyNameID"] ?? "");
                return m_settings;
            }
        }

        /// <summary>
        /// Both come from the same cached settings, so they always belong to the same site key.
        /// </summary>
        public DbProviderFactory Factory
        {
            get { return Settings.Factory; }
        }

        public DbConnection Connection
        {
            get { return Settings.Connection; }
        }

        /// <summary>
        /// Read on every call and not cached. Falls back to "uk" when lang is absent or empty; for
        /// example lang=EN gives "en".
        /// </summary>
        public string Language
        {
            get
            {
                string lang = Request.QueryString["lang"];
                return string.IsNullOrEmpty(lang) ? "uk" : lang.ToLower();
            }
        }
    }
}
