using System;
using System.Web;
using System.Configuration;
using System.Security.Principal;
using System.Web.Security;

using Rentara.Repository;
using Rentara.Domain;

namespace Rentara.Web.Modules
{
    /// <summary>
    /// When nothing else has set a user, this takes one from a forms ticket in a configured cookie.
    /// It can then send requests for .aspx pages that the site map does not allow to the login
    /// page.
    /// </summary>
    internal class RentaraSecurityModule : IHttpModule
    {
        /// <summary>
        /// Null until first read. After that the setting is cached for this module instance.
        /// </summary>
        private bool? m_enableSecurityTrimming = null;
        private string m_cookieName;

        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        public bool EnableSecurityTrimming
        {
            get
            {
                if (!m_enableSecurityTrimming.HasValue)
                {
                    string enableSecString = ConfigurationManager.AppSettings["NBSecurity_EnableTrimming"];
                    bool enableSecValue = false;
                    // bool.TryParse ignores case, so "True" works. A value such as "yes" counts as
                    // false, the same as a missing one.
                    if (!string.IsNullOrEmpty(enableSecString) && bool.TryParse(enableSecString,out enableSecValue))
                    {
                        m_enableSecurityTrimming = enableSecValue;
                    }
                    else
                    {
                        m_enableSecurityTrimming = false;
                    }
                }
                return m_enableSecurityTrimming.Value;
            }
        }

        public string CookieName
        {
            get
            {
                if (m_cookieName == null)
                {
                    m_cookieName = ConfigurationManager.AppSettings["NBSecurity_Cookie"];
                    // A missing or empty setting falls back to the default cookie name.
                    if(string.IsNullOrEmpty(m_cookieName))
                    {
                        m_cookieName="NBIntranetCookie";
                    }
                }
                return m_cookieName;
            }
        }
                
        public void Init(HttpApplication context)
        {
            // Running at AuthenticateRequest means the principal is set before authorization and
            // page code use it.
            context.AuthenticateRequest += new EventHandler(AuthenticateRequest);
        }

        /// <summary>
        /// Override the user right creation in ASP.Net. 
        /// Look at the custom cookie specified in the web.config to identify the user
        /// Continue through the normal request pipeline
        /// </summary>
        void AuthenticateRequest(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            HttpRequest request = app.Context.Request;
            HttpResponse response = app.Context.Response;

            bool userHaveAccess = true;


            //Identify user
            if (app.Context.User != null)
            {
                //If user identified, then continue
                if (app.Context.User.Identity.IsAuthenticated)
                {
                    //User identified through i.a. Http Authentication
                }
            }
            else
            {
                //If a user is not yet set, go find it through the backdoor cookie
                HttpCookie authCookie = request.Cookies[CookieName];
                FormsAuthenticationTicket authTicket = null;
                if (authCookie != null)
                    try { authTicket = FormsAuthentication.Decrypt(authCookie.Value); }
                    catch { } // a damaged cookie, or one of another machine key: no user
                // Expired or undecryptable tickets leave the request anonymous.
                if (authTicket != null && !authTicket.Expired)
                {
                    FormsIdentity currentIdentity = new FormsIdentity(authTicket);
                    GenericPrincipal currentPrincipal = new GenericPrincipal(currentIdentity, NBRoleRepository.Current.GetRolesForUser(authTicket.Name)); // Mono's FormsIdentity is no ClaimsIdentity: its Name is the ticket's

                    app.Context.User = currentPrincipal;

                    //Check if we've actually got an identified user
                    if (app.User.Identity.IsAuthenticated)
                    {
                    }
                }
                else
                {
                    //No valid cookie
                    //Probably the session has expired, and the user has to log in again.
                    //Do nothing - continue through pipeline
                }
            }

            //Security Trimming?
            if (EnableSecurityTrimming)
            {
                //Check if we've got to the logon-page. In that case continue
                string currentUrl = request.Url.AbsolutePath.ToLower();
                // The login and access-denied pages are exempt. Otherwise a denied user would be
                // redirected to the login page over and over.
                if (currentUrl == FormsAuthentication.LoginUrl.ToLower() || currentUrl.EndsWith("accessdenied.aspx"))
                {
                    return;
                }

                //Check if user have access to page
                SiteMapNode sn = SiteMap.CurrentNode;
                // Only .aspx pages are checked, so other files pass through. An .aspx page with no
                // site map node is denied.
                if (currentUrl.EndsWith(".aspx"))
                {
                    userHaveAccess = false;
                    if (sn != null)
                    {
                        userHaveAccess = sn.IsAccessibleToUser(app.Context);
                    }
                }
                if (!userHaveAccess)
                {
                    // Redirect(url) ends the response here.
                    response.Redirect(FormsAuthentication.LoginUrl);
                }
            }
        }

        public void Dispose()
        {
            
        }
    }
}
