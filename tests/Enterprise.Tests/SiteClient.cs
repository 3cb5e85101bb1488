using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Principal;
using Rentara.Domain;
using Rentara.Repository;
using Rentara.Web.Modules;
using Xunit;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Enterprise.Tests
{
    /// <summary>
    /// A browser for the running site: keeps its cookies, and posts a page's form back with its hidden fields.
    /// </summary>
    public class SiteClient
    {
        public readonly CookieContainer Cookies = new CookieContainer();
        public NBUser User;

        /// <summary>
        /// A client signed in as a new user with these roles.
        /// </summary>
        public static SiteClient SignedIn(params string[] roles)
        {
            SiteClient client = new SiteClient { User = NewUser(roles) };
            client.Cookies.Add(new Cookie("NBIntranetCookie", SignIn(client.User.LoginName).Value, "/", new Uri(TestDatabase.SiteUrl).Host));
            return client;
        }

        public static NBUser NewUser(params string[] roles)
        {
            TestDatabase.UseRequest();
            string login = "site" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NBUser user = NBUserRepository.Current.CreateUser(login, "pw", null, null, null, false);
            foreach (string role in roles)
            {
                if (!RoleproviderRepository.RoleExists(role)) RoleproviderRepository.CreateRole(role);
                RoleproviderRepository.AddUsersToRoles(new[] { login }, new[] { role });
            }
            return user;
        }

        /// <summary>
        /// What RentaraAuthenticationModule writes for a signed-in (Windows) user: the forms ticket cookie.
        /// </summary>
        public static HttpCookie SignIn(string login)
        {
            TestDatabase.UseRequest("http://localhost/login/");
            HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(login, "Negotiate"), new string[0]);
            HttpApplication app = new HttpApplication();
            typeof(HttpApplication).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app, HttpContext.Current);
            RentaraAuthenticationModule module = new RentaraAuthenticationModule();
            try
            {
                typeof(RentaraAuthenticationModule).GetMethod("AuthenticateRequest", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(module, new object[] { app, EventArgs.Empty });
            }
            catch (TargetInvocationException e) when (e.InnerException is System.Threading.ThreadAbortException || e.InnerException is HttpException)
            {
                // Response.Redirect ends the request; outside a host that throws once the cookie is written.
            }
            Assert.Equal(302, HttpContext.Current.Response.StatusCode);
            return HttpContext.Current.Response.Cookies["NBIntranetCookie"];
        }

        public HttpStatusCode Status;
        public string Body;
        public string Location;
        public string Url;
        /// <summary>The Host header to send (the site's host when null).</summary>
        public string Host;

        public string Get(string path)
        {
            return Send("GET", path, null, null);
        }

        /// <summary>
        /// Posts the form of the last page back as a browser does: its hidden and text fields, selected options, and the given fields.
        /// </summary>
        public string PostBack(Dictionary<string, string> fields)
        {
            Dictionary<string, string> all = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Body, "<input[^>]*type=\"(?:hidden|text|password)\"[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"[^>]*>"))
                all[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            foreach (Match m in Regex.Matches(Body, "<select name=\"([^\"]+)\"[^>]*>.*?<option selected=\"selected\" value=\"([^\"]*)\"", RegexOptions.Singleline))
                all[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                all[f.Key] = f.Value;
            StringBuilder data = new StringBuilder();
            foreach (KeyValuePair<string, string> f in all)
                data.Append(data.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value));
            return Send("POST", Url, Encoding.UTF8.GetBytes(data.ToString()), "application/x-www-form-urlencoded");
        }

        /// <summary>
        /// Posts the form of the last page back as multipart/form-data, with a file.
        /// </summary>
        public string PostFile(Dictionary<string, string> fields, string fileField, string fileName, byte[] content)
        {
            string boundary = "----rentara" + Guid.NewGuid().ToString("N");
            MemoryStream data = new MemoryStream();
            Action<string> write = text => { byte[] b = Encoding.UTF8.GetBytes(text); data.Write(b, 0, b.Length); };
            foreach (Match m in Regex.Matches(Body, "<input[^>]*type=\"hidden\"[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"[^>]*>"))
                if (!fields.ContainsKey(m.Groups[1].Value)) fields[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            data.Write(content, 0, content.Length);
            write("\r\n--" + boundary + "--\r\n");
            return Send("POST", Url, data.ToArray(), "multipart/form-data; boundary=" + boundary);
        }

        /// <summary>
        /// The name of the submit button with this text in the last page (in the control whose name starts so).
        /// </summary>
        public string Button(string text, string namePrefix = "")
        {
            return Regex.Match(Body, "<input[^>]*type=\"submit\"[^>]*name=\"(" + Regex.Escape(namePrefix) + "[^\"]*)\"[^>]*value=\"" + text + "\"").Groups[1].Value;
        }

        public string Send(string method, string path, byte[] data, string contentType)
        {
            Url = path.StartsWith("http") ? path : TestDatabase.SiteUrl + "/" + path.TrimStart('/');
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = method;
            request.AllowAutoRedirect = false;
            request.CookieContainer = Cookies;
            if (Host != null) request.Host = Host;
            if (data != null)
            {
                request.ContentType = contentType;
                using (Stream s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                Status = response.StatusCode;
                Location = response.Headers["Location"];
                Body = reader.ReadToEnd();
            }
            return Body;
        }
    }
}
