/*
 * An empty Control subclass whose only member is a parameterless constructor.
 */
using System.Security.Permissions;
using System.Web.UI;

namespace Rentara.Web.Controls
{
    public class NBControl : Control
    {
        public NBControl()
        { }
    }
}
