using System.Web.UI;
using TELVIRIX.HelpModule.Web;

namespace PM.HelpModule.Web
{
    /// <summary>
    /// Help page of Project Manager (application prefix "PM").
    /// </summary>
    public class PMHelpBasePage : HelpBasePage
    {
        /// <summary>
        /// Passes the application prefix "PM" to the help base page; the pages of this module are
        /// identified by it.
        /// </summary>
        public PMHelpBasePage() : base("PM")
        {
        }

        /// <summary>
        /// The TELVIRIX session of the user (request ArtSessionID).
        /// </summary>
        public string ArtSessionID
        {
            get { return Request["ArtSessionID"]; }
        }
    }

    /// <summary>
    /// User control of the help pages.
    /// </summary>
    public class PMHelpBaseUserControl : UserControl
    {
        public PMHelpBasePage HelpBasePage
        {
            // Throws InvalidCastException when the control sits on a page that does not derive
            // from PMHelpBasePage.
            get { return (PMHelpBasePage)Page; }
        }
    }
}
