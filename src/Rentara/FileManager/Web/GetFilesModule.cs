/*
 * Blocks anonymous requests for anything under the folder named by the ProtectFolder app setting.
 * After authorization the request path is mapped to a physical path; if that path lies inside the
 * folder and the user is not authenticated, a short HTML page is sent and the request ends.
 * Nothing happens when the setting is empty or the folder does not exist.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.IO;
using System.Web.SessionState;

namespace Rentara.FileManager.Web
{
    internal class GetFilesModule : IHttpModule, IReadOnlySessionState, IRequiresSessionState 
    {
        void context_EndRequest(object sender, EventArgs e)
        {
            HttpContext context = (sender as HttpApplication).Context;

        }

        void context_PostAuthorizeRequest(object sender, EventArgs e)
        {
            HttpContext context = (sender as HttpApplication).Context;
            string protFolder = WebConfigurationManager.AppSettings["ProtectFolder"];
            if (!String.IsNullOrEmpty( protFolder))
            {
                string filPath = context.Server.MapPath(protFolder);
                DirectoryInfo dir = new DirectoryInfo(filPath);

                if (dir.Exists)
                {
                    string req = context.Server.MapPath(context.Request.Url.AbsolutePath);

                    FileInfo fil = new FileInfo(req.ToLower());
                    // The trailing separator keeps a sibling folder such as protected2 from
                    // matching a protect folder named protected; the comparison ignores case.
                    string dirPath = dir.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (fil.FullName.StartsWith(dirPath, StringComparison.OrdinalIgnoreCase))
                    {
                        if (!context.User.Identity.IsAuthenticated)
                        {
                            context.Response.Clear();
                            context.Response.ContentType = "text/html";
                            context.Response.Write("<html><head><title>Missing credentials</title></head><body>You must be logged on to download content</body></html>");
                            context.Response.Flush();
                            // Ends the request so that the protected file is not served.
                            context.Response.End();
                        }
                    }
                }
            }            
        }

        void IHttpModule.Dispose()
        {
        }

        void IHttpModule.Init(HttpApplication context)
        {
            context.EndRequest += new EventHandler(context_EndRequest);
            context.PostAuthorizeRequest += new EventHandler(context_PostAuthorizeRequest);
        }
    }
}
