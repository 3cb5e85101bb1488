using System.Collections.Generic;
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
        public HttpStatusCode Status;
        public string Body;
        public string Location;
        public string Url;

        public string Get(string path)
        {
            return Send("GET", path, null, null);
        }

        /// <summary>
        /// Posts the form of the last page back, with its hidden and given fields.
        /// </summary>
        public string PostBack(Dictionary<string, string> fields)
        {
            Dictionary<string, string> all = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Body, "<input[^>]*type=\"hidden\"[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"[^>]*>"))
                all[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                all[f.Key] = f.Value;
            StringBuilder data = new StringBuilder();
            foreach (KeyValuePair<string, string> f in all)
                data.Append(data.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value));
            return Send("POST", Url, Encoding.UTF8.GetBytes(data.ToString()), "application/x-www-form-urlencoded");
        }

        public string Send(string method, string path, byte[] data, string contentType)
        {
            Url = path.StartsWith("http") ? path : TestDatabase.SiteUrl + "/" + path.TrimStart('/');
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = method;
            request.AllowAutoRedirect = false;
            request.CookieContainer = Cookies;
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
