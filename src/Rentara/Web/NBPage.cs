/*
 * Gives pages a CurrentUser resolved at most once per page instance: from the field, else session
 * key "CurrentUser", else, for authenticated requests, loaded by identity name and cached in
 * session. Anonymous requests get null.
 */
using Rentara.Repository;
using System.Web;
using Rentara.Domain;

namespace Rentara.Web
{
    public class NBPage : System.Web.UI.Page
    {
        private NBUser m_user;
        public NBUser CurrentUser
        {
            get
            {
                if (m_user == null)
                {
                    m_user = Session["CurrentUser"] as NBUser;
                    if (m_user == null && HttpContext.Current.User.Identity.IsAuthenticated)
                    {
                        m_user = NBUserRepository.Current.GetUser(HttpContext.Current.User.Identity.Name);
                        Session["CurrentUser"] = m_user;
                    }
                }
                return m_user;

            }
        }
    }
}
