/*
 * Checks the site in two ways: direct calls to its resource, role and site-map providers, and HTTP
 * requests to the running site through SiteClient. SiteClient does not follow redirects, so a
 * refused page shows up as a Found status whose Location ends in /Default.aspx. Users come from
 * SiteClient.NewUser with a random login, so tests do not share users.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Security;
using Rentara.Domain;
using Rentara.Repository;
using Rentara.Web.Providers;
using Xunit;

namespace Enterprise.Tests
{
    public class SiteTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so TestDatabase.UseRequest runs before every
        /// test rather than once for the class.
        /// </summary>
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
            // ASP.global_asax is the class ASP.NET compiles from Global.asax, so this shows the
            // site runs its own application class.
            Assert.Contains("Application: ASP.global_asax", site.Body);
        }

        [Fact]
        public void ResourcesComeFromTheDatabaseWithCultureFallback()
        {
            string cls = "Res" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NBResourceRepository.Current.SetResource(cls, "Title", "", "Title");
            NBResourceRepository.Current.SetResource(cls, "Title", "sv", "Rubrik");
            NBResourceRepository.Current.SetResource(cls, "Only", "", "Neutral only");

            // sv-SE has no row of its own and gets the sv value. de-DE has neither a de-DE nor a
            // de row, so it falls back to the neutral row stored under the empty language.
            Assert.Equal("Rubrik", HttpContext.GetGlobalResourceObject(cls, "Title", new System.Globalization.CultureInfo("sv-SE")));
            Assert.Equal("Title", HttpContext.GetGlobalResourceObject(cls, "Title", new System.Globalization.CultureInfo("de-DE")));
            Assert.Equal("Neutral only", HttpContext.GetGlobalResourceObject(cls, "Only", new System.Globalization.CultureInfo("sv-SE")));
            NBResourceRepository.Current.SetResource(cls, "Only", "no", "Bare norsk");
            // The value stored under no is found from nb-NO, so the lookup walks the culture's
            // parents beyond the two-letter language.
            Assert.Equal("Bare norsk", HttpContext.GetGlobalResourceObject(cls, "Only", new System.Globalization.CultureInfo("nb-NO")));
            System.Globalization.CultureInfo ui = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // The expression builder takes no culture and reads the thread's UI culture; finally
            // restores the old one so later tests on this thread are not left in sv-FI.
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
            // A name with no stored value comes back as class and name in brackets. When a default
            // is given, it is returned and also written as the neutral row, which the query then
            // finds.
            Assert.Equal("[AccessDenied." + key + "]", Resources.AccessDenied.Get(key));
            Assert.Equal("No access", Resources.AccessDenied.Get(key, "No access"));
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
            // The lower-case role name still matches, so this provider compares role names without
            // regard to case.
            Assert.True(Roles.Providers["RentaraRoleProvider"].IsUserInRole(user.LoginName, "editors"));
            Assert.Contains("Editors", Roles.GetAllRoles());
        }

        [Fact]
        public void TheAdministratorSignsInThroughTheLoginApplication()
        {
            SiteClient wrong = new SiteClient();
            // SignIn sends the name and password as Basic authorization to login/. A wrong
            // password answers Unauthorized and sets no sign-in cookie.
            wrong.SignIn("admin", "not the password");
            Assert.Equal(HttpStatusCode.Unauthorized, wrong.Status);
            Assert.Null(wrong.Cookies.GetCookies(new Uri(TestDatabase.SiteUrl))["NBIntranetCookie"]);

            SiteClient admin = new SiteClient();
            admin.SignIn("admin", Environment.GetEnvironmentVariable("RENTARA_ADMIN_PASSWORD") ?? "admin");
            Assert.Equal(HttpStatusCode.Found, admin.Status);
            // The test decrypts the site's cookie in its own process, which works only when both
            // share the forms-authentication keys.
            Assert.Equal("admin", FormsAuthentication.Decrypt(admin.Cookies.GetCookies(new Uri(TestDatabase.SiteUrl))["NBIntranetCookie"].Value).Name);
            // The redirect is followed by hand; Send uses a Location that starts with http as it
            // is.
            admin.Get(admin.Location);
            admin.Get("Users.aspx");
            Assert.Equal(HttpStatusCode.OK, admin.Status);
            Assert.Contains("Signed in as admin", admin.Body);
        }

        [Fact]
        public void ASiteMapNodeNeedsItsRoleGivenToTheUserOrItsGroup()
        {
            SiteClient anonymous = new SiteClient();
            anonymous.Get("Users.aspx");
            Assert.Equal(HttpStatusCode.Found, anonymous.Status);
            Assert.EndsWith("/Default.aspx", anonymous.Location);

            SiteClient site = SiteClient.SignedIn();
            site.Get("Users.aspx");
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.EndsWith("/Default.aspx", site.Location);

            // The test relies on Save setting group.Id, because the membership below is added with
            // it.
            NBUserGroup group = new NBUserGroup { Id = -1, Name = "Admins", Description = "", ParentId = 0, Type = new NBUserGroupType(1, "Group") };
            group.Roles.Add(NBRoleRepository.Current.GetRoles().GetRole("Administrators"));
            NBUserGroupRepository.Current.Save(group);
            NBUserGroupRepository.Current.AddUserToUserGroup(site.User.Id, group.Id);
            // The same cookie was issued before the group existed and is now admitted, so the
            // group's role is looked up on each request and not fixed at sign-in.
            site.Get("Users.aspx");
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains("Signed in as " + site.User.LoginName, site.Body);
        }

        [Fact]
        public void AnExpiredOrDamagedTicketSignsNobodyIn()
        {
            NBUser user = SiteClient.NewUser("Administrators");
            FormsAuthenticationTicket expired = new FormsAuthenticationTicket(1, user.LoginName, DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-1), false, "");
            foreach (string value in new[] { FormsAuthentication.Encrypt(expired), "damaged" })
            {
                SiteClient browser = new SiteClient();
                // The cookie's domain is the site's host, so the container sends it. Each value
                // must lead to the same redirect as an anonymous request.
                browser.Cookies.Add(new Cookie("NBIntranetCookie", value, "/", new Uri(TestDatabase.SiteUrl).Host));
                browser.Get("Users.aspx");
                Assert.Equal(HttpStatusCode.Found, browser.Status);
                Assert.EndsWith("/Default.aspx", browser.Location);
            }
        }

        [Fact]
        public void TheWildcardRoleOfASiteMapNodeAdmitsEveryUser()
        {
            HttpContext.Current.User = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity("nobody"), new string[0]);
            // A SiteMapNode needs a provider to be built, and NoParents supplies one. The node's
            // role list holds only the wildcard.
            SiteMapNode node = new SiteMapNode(new NoParents(), "all", "/All.aspx", "All", "", new[] { "*" }, null, null, null);
            Assert.True(new RentaraXmlSiteMapProvider().IsAccessibleToUser(HttpContext.Current, node));
        }

        private class NoParents : StaticSiteMapProvider
        {
            public override SiteMapNode BuildSiteMap() { return null; }
            protected override SiteMapNode GetRootNodeCore() { return null; }
        }

        [Fact]
        public void ParallelRequestsOfASignedInUserAllAnswer()
        {
            SiteClient site = SiteClient.SignedIn("Administrators", "NBFMMayEdit");
            // Twelve requests run at once: even indexes go to Users.aspx and odd ones to the file
            // manager page.
            HttpStatusCode[] status = new HttpStatusCode[12];
            System.Threading.Tasks.Parallel.For(0, status.Length, new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = 12 }, i =>
            {
                SiteClient browser = new SiteClient();
                // Each task has its own client holding the signed-in cookies, so all twelve
                // requests run as the same user.
                browser.Cookies.Add(site.Cookies.GetCookies(new Uri(TestDatabase.SiteUrl)));
                browser.Get(i % 2 == 0 ? "Users.aspx" : "NBFileManagerPage.aspx?parent=x");
                status[i] = browser.Status;
            });
            Assert.All(status, s => Assert.Equal(HttpStatusCode.OK, s));
        }
    }
}
