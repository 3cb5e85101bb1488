namespace BRANODEX.EcoSyncModule.Web
{
    public partial class PMService
    {
        /// <summary>
        /// The sync service that PMService's methods hand on to.
        /// </summary>
        private TELVIRIX.Server.TELVIRIXService telvirixService;
    }
}
