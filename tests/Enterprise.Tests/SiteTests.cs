using System;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using Rentara.Domain;
using Rentara.Repository;
using Rentara.Web.Modules;
using Rentara.Web.Providers;
using Xunit;

namespace Enterprise.Tests
{
    public class SiteTests
    {
        public SiteTests()
        {
            TestDatabase.UseRequest();
        }

        [Fact]
        public void DefaultPageAnswersWithTheApplicationClass()
        {
            SiteClient site = new SiteClient();
            site.Get("Default.aspx");
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains("Application: ASP.global_asax", site.Body);
        }

        [Fact]
        public void ResourcesComeFromTheDatabaseWithCultureFallback()
        {
            string cls = "Res" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NBResourceRepository.Current.SetResource(cls, "Title", "", "Title");
            NBResourceRepository.Current.SetResource(cls, "Title", "sv", "Rubrik");
            NBResourceRepository.Current.SetResource(cls, "Only", "", "Neutral only");

            Assert.Equal("Rubrik", HttpContext.GetGlobalResourceObject(cls, "Title", new System.Globalization.CultureInfo("sv-SE")));
            Assert.Equal("Title", HttpContext.GetGlobalResourceObject(cls, "Title", new System.Globalization.CultureInfo("de-DE")));
            Assert.Equal("Neutral only", HttpContext.GetGlobalResourceObject(cls, "Only", new System.Globalization.CultureInfo("sv-SE")));
            System.Globalization.CultureInfo ui = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("sv-FI");
            try
            {
                Assert.Equal("Rubrik", NBResourceExpressionBuilder.GetResource(cls, "Title"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = ui;
            }
        }

        [Fact]
        public void AMissingResourceOfAResourceClassIsStored()
        {
            string key = "Key" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.Equal("[AccessDenied." + key + "]", ValroDor.AccessDenied.Get(key));
            Assert.Equal("No access", ValroDor.AccessDenied.Get(key, "No access"));
            Assert.Equal("No access", TestDatabase.Scalar(
                "SELECT ResourceValue FROM BASE_Resources WHERE ResourceClass = 'AccessDenied' AND ResourceName = '" + key + "' AND ResourceLanguage = ''"));
        }

        [Fact]
        public void RolesComeThroughTheConfiguredProviders()
        {
            NBUser user = SiteClient.NewUser("Editors");
            Assert.Contains("Editors", Roles.GetRolesForUser(user.LoginName));
            Assert.True(Roles.IsUserInRole(user.LoginName, "Editors"));
            Assert.False(Roles.IsUserInRole(user.LoginName, "Administrators"));
            Assert.True(Roles.Providers["RentaraRoleProvider"].IsUserInRole(user.LoginName, "editors"));
            Assert.Contains("Editors", Roles.GetAllRoles());
        }

        [Fact]
        public void ASiteMapNodeNeedsItsRole()
        {
            NBUser admin = SiteClient.NewUser("Administrators");
            NBUser other = SiteClient.NewUser("Editors");

            SiteClient anonymous = new SiteClient();
            anonymous.Get("Users.aspx");
            Assert.Equal(HttpStatusCode.Found, anonymous.Status);
            Assert.EndsWith("/Default.aspx", anonymous.Location);

            SiteClient editor = new SiteClient();
            editor.Cookies.Add(new Cookie("NBIntranetCookie", SiteClient.SignIn(other.LoginName).Value, "/", "127.0.0.1"));
            editor.Get("Users.aspx");
            Assert.Equal(HttpStatusCode.Found, editor.Status);

            SiteClient administrator = new SiteClient();
            administrator.Cookies.Add(new Cookie("NBIntranetCookie", SiteClient.SignIn(admin.LoginName).Value, "/", "127.0.0.1"));
            administrator.Get("Users.aspx");
            Assert.Equal(HttpStatusCode.OK, administrator.Status);
            Assert.Contains("Signed in as " + admin.LoginName, administrator.Body);
        }

        [Fact]
        public void TheAuthenticationModuleWritesTheTicketThatTheSecurityModuleReads()
        {
            NBUser user = SiteClient.NewUser("Administrators");
            HttpCookie cookie = SiteClient.SignIn(user.LoginName);
            FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(cookie.Value);
            Assert.Equal(user.LoginName, ticket.Name);
            Assert.True(ticket.Expiration > DateTime.Now.AddHours(23));

            // Anonymous request without a Windows user: no cookie, only the redirect.
            TestDatabase.UseRequest("http://localhost/login/");
            HttpApplication app = new HttpApplication();
            typeof(HttpApplication).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app, HttpContext.Current);
            try
            {
                typeof(RentaraAuthenticationModule).GetMethod("AuthenticateRequest", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new RentaraAuthenticationModule(), new object[] { app, EventArgs.Empty });
            }
            catch (TargetInvocationException) { }
            Assert.DoesNotContain("NBIntranetCookie", HttpContext.Current.Response.Cookies.AllKeys);
        }
    }
}
