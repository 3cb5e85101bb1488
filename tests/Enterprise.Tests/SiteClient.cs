using System;
using System.Collections.Generic;
using System.Diagnostics;
using Rentara.Domain;
using Rentara.Repository;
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
        /// <summary>
        /// The sign-in cookie lives here. Other clients can copy it to act as the same user.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();
        public NBUser User;

        /// <summary>
        /// A client signed in through /login/ as a new user with these roles.
        /// </summary>
        public static SiteClient SignedIn(params string[] roles)
        {
            // Two accounts are needed under one login name. The htpasswd line lets the login
            // application accept the password. The database user carries the roles. A good sign-in
            // answers 302.
            SiteClient client = new SiteClient { User = NewUser(roles) };
            AddAccount(client.User.LoginName, "pw");
            client.SignIn(client.User.LoginName, "pw");
            Assert.Equal(HttpStatusCode.Found, client.Status);
            return client;
        }

        /// <summary>
        /// Adds a sign-in account of the login application as the README does: openssl passwd -apr1, into .run/htpasswd.
        /// </summary>
        public static void AddAccount(string name, string password)
        {
            // The password is passed as a single argument, so it must not contain spaces. The
            // -apr1 hash uses a random salt, so each call appends a different line, even for a
            // repeated name.
            ProcessStartInfo openssl = new ProcessStartInfo("openssl", "passwd -apr1 " + password) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(openssl))
                File.AppendAllText(Path.Combine(TestDatabase.SiteFolder, "..", ".run", "htpasswd"), name + ":" + process.StandardOutput.ReadToEnd().Trim() + "\n");
        }

        /// <summary>
        /// Signs in at /login/ with the name and password that the browser's sign-in dialog sends.
        /// </summary>
        public void SignIn(string name, string password)
        {
            // The header is set for this one request only. Later requests are identified by the
            // cookie that the login answer sets.
            Authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(name + ":" + password));
            Get("login/");
            Authorization = null;
        }

        public static NBUser NewUser(params string[] roles)
        {
            TestDatabase.UseRequest();
            // Unique per call, for example "site3f2a9c1b", so users from earlier runs never
            // collide.
            string login = "site" + Guid.NewGuid().ToString("N").Substring(0, 8);
            NBUser user = NBUserRepository.Current.CreateUser(login, "pw", null, null, null, false);
            foreach (string role in roles)
            {
                // The role is created only when it is missing, because creating an existing role
                // is not allowed.
                if (!RoleproviderRepository.RoleExists(role)) RoleproviderRepository.CreateRole(role);
                RoleproviderRepository.AddUsersToRoles(new[] { login }, new[] { role });
            }
            return user;
        }

        public HttpStatusCode Status;
        public string Body;
        public string Location;
        public string Url;
        /// <summary>The Host header to send (the site's host when null).</summary>
        public string Host;
        /// <summary>The Authorization header to send, if any.</summary>
        public string Authorization;
        /// <summary>Whether a postback is an UpdatePanel's partial one (the answer is the delta of the panels sent back).</summary>
        public bool Partial;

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
            // Matches only when type, name and value appear in that order. Checkboxes, radio
            // buttons and other attribute orders are not posted. Values are HTML-decoded here and
            // URL-encoded below.
            foreach (Match m in Regex.Matches(Body, "<input[^>]*type=\"(?:hidden|text|password)\"[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"[^>]*>"))
                all[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            foreach (Match m in Regex.Matches(Body, "<select name=\"([^\"]+)\"[^>]*>.*?<option selected=\"selected\" value=\"([^\"]*)\"", RegexOptions.Singleline))
                all[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            // Given fields override the scraped ones.
            foreach (KeyValuePair<string, string> f in fields)
                all[f.Key] = f.Value;
            StringBuilder data = new StringBuilder();
            foreach (KeyValuePair<string, string> f in all)
                data.Append(data.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value));
            // Posts to the address of the last request, as a form without an action attribute
            // does.
            return Send("POST", Url, Encoding.UTF8.GetBytes(data.ToString()), "application/x-www-form-urlencoded");
        }

        /// <summary>
        /// Posts the form of the last page back as multipart/form-data, with a file.
        /// </summary>
        public string PostFile(Dictionary<string, string> fields, string fileField, string fileName, byte[] content)
        {
            // A fresh random boundary, so it cannot clash with the content.
            string boundary = "----rentara" + Guid.NewGuid().ToString("N");
            MemoryStream data = new MemoryStream();
            Action<string> write = text => { byte[] b = Encoding.UTF8.GetBytes(text); data.Write(b, 0, b.Length); };
            // Only hidden fields are scraped here. They are added to the caller's dictionary,
            // which is therefore changed, and the caller's own values take precedence.
            foreach (Match m in Regex.Matches(Body, "<input[^>]*type=\"hidden\"[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"[^>]*>"))
                if (!fields.ContainsKey(m.Groups[1].Value)) fields[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            data.Write(content, 0, content.Length);
            // The CRLF ends the file part before the closing boundary.
            write("\r\n--" + boundary + "--\r\n");
            return Send("POST", Url, data.ToArray(), "multipart/form-data; boundary=" + boundary);
        }

        /// <summary>
        /// The name of the submit button with this text in the last page (in the control whose name starts so).
        /// </summary>
        public string Button(string text, string namePrefix = "")
        {
            // The text is inserted as a regex fragment, not escaped. Returns "" when no button
            // matches.
            return Regex.Match(Body, "<input[^>]*type=\"submit\"[^>]*name=\"(" + Regex.Escape(namePrefix) + "[^\"]*)\"[^>]*value=\"" + text + "\"").Groups[1].Value;
        }

        public string Send(string method, string path, byte[] data, string contentType)
        {
            // Absolute addresses, such as a Location header, are used as given. "/login/" becomes
            // SiteUrl + "/login/".
            Url = path.StartsWith("http") ? path : TestDatabase.SiteUrl + "/" + path.TrimStart('/');
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = method;
            // Redirects are not followed, so tests can see the 302 and its Location.
            request.AllowAutoRedirect = false;
            request.CookieContainer = Cookies;
            if (Host != null) request.Host = Host;
            if (Authorization != null) request.Headers["Authorization"] = Authorization;
            if (Partial) request.Headers["X-MicrosoftAjax"] = "Delta=true";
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
                // HttpWebRequest throws on 4xx and 5xx. The response is kept so that Status reads
                // 401 and so on. Failures with no response still propagate.
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                // Every request overwrites Status, Location and Body. Location is null when
                // absent.
                Status = response.StatusCode;
                Location = response.Headers["Location"];
                Body = reader.ReadToEnd();
            }
            return Body;
        }
    }
}
