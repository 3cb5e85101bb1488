using System;
using System.Data.Common;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using Rentara.Infrastructure;

namespace Rentara.Repository
{
    /// <summary>
    /// Base class of the Rentara repositories: the connection and command helpers of the module repository,
    /// with the connection of the site (NBConnectionManager) and the cache of the application.
    /// </summary>
    public class NBRepository : PM.Module.Repository.Repository
    {
        /// <summary>
        /// The site factory is set only inside a request; outside one, the factory of the module
        /// repository stays in use.
        /// </summary>
        public NBRepository()
        {
            if (HttpContext.Current != null)
                Factory = new NBConnectionManager().GetFactory();
        }

        /// <summary>
        /// The current request's own connection: the one set in this request, else one of the site (NBConnectionManager),
        /// since one repository (such as NBRoleRepository.Current) serves several requests at once. Outside a request,
        /// the connection of the module repository.
        /// </summary>
        public override DbConnection Connection
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context == null)
                    return base.Connection;
                // Items is keyed by this repository instance, so each request gets its own
                // connection per repository, and that connection is dropped from Items when the
                // request ends.
                DbConnection connection = context.Items[this] as DbConnection;
                if (connection == null)
                    context.Items[this] = connection = new NBConnectionManager().GetConnection();
                return connection;
            }
            set
            {
                // Matches the getter: inside a request only this request's slot changes, so the
                // connection shared outside requests is left alone.
                if (HttpContext.Current != null)
                    HttpContext.Current.Items[this] = value;
                else
                    base.Connection = value;
            }
        }

        /// <summary>
        /// The session of the current request, or null outside a request.
        /// </summary>
        protected static HttpSessionState Session
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Session; }
        }

        protected int ObjToInt(object o)
        {
            return ObjToInt(o, 0);
        }

        /// <summary>
        /// Null, DBNull, or a value that Convert.ChangeType cannot turn into T all give
        /// defaultValue, and the conversion error is swallowed. For an int, "12" gives 12 and "abc"
        /// gives the default.
        /// </summary>
        protected T ObjTo<T>(object o, T defaultValue)
        {
            try
            {
                if (o != null && !(o is DBNull))
                    defaultValue = (T)Convert.ChangeType(o, typeof(T));
            }
            catch { }

            return defaultValue;
        }

        protected T IsNull<T>(object a)
        {
            return IsNull<T>(a, default(T));
        }

        #region Help texts

        /// <summary>
        /// The published help text of a key in a language (BASE_HelpTexts); "" when there is none.
        /// </summary>
        public string GetHelpText(string applicationPrefix, string key, string language)
        {
            var rows = ReadRows("SELECT HelpText FROM BASE_HelpTexts WHERE AppPrefix = ? AND HelpKey = ? AND Language = ?",
                applicationPrefix, key, language);
            // A row whose HelpText is null also gives "".
            return rows.Count > 0 ? IsNull(rows[0][0], "") : "";
        }

        public void SaveHelpText(string applicationPrefix, string key, string language, string text)
        {
            // Inserts only when the update touched no row.
            if (Execute("UPDATE BASE_HelpTexts SET HelpText = ? WHERE AppPrefix = ? AND HelpKey = ? AND Language = ?",
                    text, applicationPrefix, key, language) == 0)
                Execute("INSERT INTO BASE_HelpTexts (HelpText, AppPrefix, HelpKey, Language) VALUES (?, ?, ?, ?)",
                    text, applicationPrefix, key, language);
        }

        #endregion

        #region Cache helpers

        protected bool GetCached<T>(string key, out T value)
        {
            object o = HttpRuntime.Cache[key];
            // A cached value of another type counts as missing: value is default(T) and the result
            // is false.
            value = o is T ? (T)o : default(T);
            return o is T;
        }

        protected void SetCached(string key, object value)
        {
            // Insert replaces any entry under the key. The expiry is absolute, 20 minutes after
            // insertion, and reads do not extend it.
            HttpRuntime.Cache.Insert(key, value, null, DateTime.Now.AddMinutes(20), Cache.NoSlidingExpiration);
        }

        protected void RemoveCached(string key)
        {
            HttpRuntime.Cache.Remove(key);
        }

        #endregion
    }
}
