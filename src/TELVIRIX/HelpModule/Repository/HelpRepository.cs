using System.Data.Common;
using Rentara.Repository;

namespace TELVIRIX.HelpModule.Repository
{
    /// <summary>
    /// The help repository under its TELVIRIX name: NBHelpRepository on the page's connection.
    /// </summary>
    public class HelpRepository : NBHelpRepository
    {
        /// <summary>
        /// ApplicationTablePrefix is not set here; HelpBasePage.Repository sets it after
        /// construction.
        /// </summary>
        public HelpRepository(DbProviderFactory factory, DbConnection connection, string applicationPrefix)
        {
            Factory = factory;
            Connection = connection;
            ApplicationPrefix = applicationPrefix;
        }
    }
}
