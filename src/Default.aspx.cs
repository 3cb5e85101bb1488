/*
 * Page with an empty load handler whose two helpers cast the context's profile to DefaultProfile
 * and the application instance to global_asax; a cast throws on any other type.
 */
using System;
using PM.CommonModule;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;

public partial class _Default : System.Web.UI.Page, IRequiresSessionState
{
    #region -- app's generic properties ---------------
		protected DefaultProfile Profile { get { return (DefaultProfile)this.Context.Profile; } }
		protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
