// Stand-in for IIS Windows authentication, a sign-in service that this host lacks. nginx asks for the name and
// password of an account (auth_basic on /login/, accounts in .run/htpasswd) and hands the signed-in name on as the
// server variable REMOTE_USER; this module makes that name the request's user, as IIS does for a user signed in with
// Windows. The login application (login/web.config) registers it before RentaraAuthenticationModule.
using System;
using System.Security.Principal;
using System.Web;

namespace Stubs.WindowsAuthentication
{
    public class RemoteUserAuthenticationModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.AuthenticateRequest += new EventHandler(AuthenticateRequest);
        }

        void AuthenticateRequest(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            string name = app.Request.ServerVariables["REMOTE_USER"];
            if (!string.IsNullOrEmpty(name))
                app.Context.User = new GenericPrincipal(new GenericIdentity(name, "Negotiate"), new string[0]);
        }

        public void Dispose()
        {
        }
    }
}
