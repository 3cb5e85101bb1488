using System.Web;

namespace PM.CommonModule
{
    /// <summary>
    /// The application class of the site; ASP.global_asax derives from it.
    /// </summary>
    public class Global : HttpApplication
    {
    }
}
