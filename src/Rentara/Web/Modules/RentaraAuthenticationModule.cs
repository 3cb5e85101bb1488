/*
 * An HTTP module that, at each request's authentication step, wraps an already authenticated
 * user's name in an encrypted forms ticket, stores it in a cookie, and then redirects. The cookie
 * name and the redirect target are read from appSettings on first use, with fallbacks when they
 * are empty. The cookie setting uses the same key that RentaraSecurityModule reads when it
 * restores a user from the cookie.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Configuration;

namespace Rentara.Web.Modules
{
    public class RentaraAuthenticationModule : IHttpModule
    {
        /// <summary>
        /// Null means the setting has not been read yet. Because empty settings are replaced by
        /// defaults, neither value is null after its first read.
        /// </summary>
        private string m_cookieName, m_authRedirect;

        public string CookieName
        {
            get
            {
                if (m_cookieName == null)
                {
                    m_cookieName = ConfigurationManager.AppSettings["NBSecurity_Cookie"];
                    if (string.IsNullOrEmpty(m_cookieName))
                    {
                        m_cookieName = "NBIntranetCookie";
                    }
                }
                return m_cookieName;
            }
        }

        public string AuthRedirect
        {
            get
            {
                if (m_authRedirect == null)
                {
                    m_authRedirect = ConfigurationManager.AppSettings["NBSecurity_AuthRedirect"];
                    if (string.IsNullOrEmpty(m_authRedirect))
                    {
                        m_authRedirect = "../";
                    }
                }
                return m_authRedirect;
            }
        }

        public void Init(HttpApplication context)
        {
            context.AuthenticateRequest += new EventHandler(AuthenticateRequest);
        }

        void AuthenticateRequest(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;

            // The ticket is non-persistent and expires one day after it is issued; the final "/"
            // argument is the ticket's user data.
            if (app.Context.User != null && app.User.Identity.IsAuthenticated)
            {
                //Create forms authentication ticket
                FormsAuthenticationTicket fat = new FormsAuthenticationTicket(
                    1,
                    app.Context.User.Identity.Name,
                    DateTime.Now,
                    DateTime.Now.AddDays(1),
                    false,
                    "/");
                //Encrypt it
                string strEncryptedTicket = FormsAuthentication.Encrypt(fat);
                //Set this ticket to the cookie
                HttpCookie c = new HttpCookie(CookieName, strEncryptedTicket);
                //Add it to the current response
                app.Response.Cookies.Add(c);
            }
            //Redirect back to the original URL which will pick up the FormsAuthenticationTicket
            app.Response.ContentType = "text/html";
            // This runs on every request, whether or not a cookie was added. Response.Redirect
            // with its default arguments ends the response here.
            app.Response.Redirect(AuthRedirect);
        }

        public void Dispose()
        {

        }
    }
}
