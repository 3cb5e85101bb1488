/*
 * Application class that takes all of its behaviour from Global and adds only a Profile property,
 * which casts the current context's profile to DefaultProfile.
 */
using PM.CommonModule;
using System.Web.UI;

namespace ASP
{
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;
    using PM.CommonModule;
    
    [global::System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class global_asax : Global
    {
        /// <summary>
        /// Set to true by the first instance constructed and never reset; nothing else in this
        /// class reads it.
        /// </summary>
        private static bool __initialized;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global_asax()
        {
            if ((global_asax.__initialized == false))
            {
                global_asax.__initialized = true;
            }
        }
        
        #region -- app's generic properties ---------------
        protected global::System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        #endregion
    }
}
