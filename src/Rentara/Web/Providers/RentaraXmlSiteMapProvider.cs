/*
 * Grants access to a site map node only if the node and each of its ancestors lists no roles,
 * lists "*", or lists a role the current user is in.
 */
using System.Web;
using System.Web.Security;


namespace Rentara.Web.Providers
{
    public class RentaraXmlSiteMapProvider : System.Web.XmlSiteMapProvider
    {
        public override bool IsAccessibleToUser(HttpContext context, SiteMapNode node)
        {

            bool userHaveAccess = true;

            // The loop stops at the first node that denies access. For example, an unrestricted
            // child under a parent limited to {"Admin"} is denied to non-admins.
            // Roles.IsUserInRole checks the current user, not the context argument.
            for (SiteMapNode s = node; s != null && userHaveAccess != false; s = s.ParentNode)
            {
                userHaveAccess = s.Roles.Count == 0;
                foreach (string role in s.Roles)
                {
                    if (role == "*" || Roles.IsUserInRole(role))
                    {
                        userHaveAccess = true;
                        break;
                    }
                }
            }
            return userHaveAccess;
        }
    }
}
