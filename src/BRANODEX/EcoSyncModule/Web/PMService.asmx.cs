/*
 * Exposes project, user, time-registration, lock-date and module-listing operations as SOAP web
 * methods, each of which passes its arguments unchanged to a TELVIRIXService instance and returns
 * that service's result as is. The constructor creates that instance, so every method depends on
 * it having run first.
 */
using System;
using System.Web;

namespace BRANODEX.EcoSyncModule.Web
{
    public partial class PMService : System.Web.Services.WebService
    {
        [System.Web.Services.WebMethod(Description = "Gets a list of BRANODEX projects.")]
        public TELVIRIX.Server.Domain.TELVIRIXResponse<TELVIRIX.Server.Domain.Project[]> GetProjects(TELVIRIX.Server.Domain.TELVIRIXRequest request, TELVIRIX.Server.Domain.GetProjectsCriteria criteria)
        {
            // Forwards to GetProjects2, not to a method named GetProjects, so changes to project
            // retrieval belong there.
            return this.telvirixService.GetProjects2(request, criteria);
        }

        [System.Web.Services.WebMethod(Description = "Adds or updates a list of BRANODEX projects.")]
        public TELVIRIX.Server.Domain.SetProjectResult[] SetProjects(TELVIRIX.Server.Domain.TELVIRIXRequest request, TELVIRIX.Server.Domain.Project[] projects)
        {
            return this.telvirixService.SetProjects(request, projects);
        }

        [System.Web.Services.WebMethod(Description = "Adds or updates a list of BRANODEX users.")]
        public TELVIRIX.Server.Domain.SetUserResult[] SetUsers(TELVIRIX.Server.Domain.TELVIRIXRequest request, TELVIRIX.Server.Domain.User[] users)
        {
            return this.telvirixService.SetUsers(request, users);
        }

        [System.Web.Services.WebMethod(Description = "Gets BRANODEX time registrations.")]
        public TELVIRIX.Server.Domain.TELVIRIXResponse<TELVIRIX.Server.Domain.TimeRecording[]> GetTimeRecordings(TELVIRIX.Server.Domain.TELVIRIXRequest request, TELVIRIX.Server.Domain.GetTimeRecordingsCriteria criteria)
        {
            return this.telvirixService.GetTimeRecordings(request, criteria);
        }

        /// <summary>
        /// The empty Description leaves this method without help text on the generated service
        /// page.
        /// </summary>
        [System.Web.Services.WebMethod(Description = "")]
        public TELVIRIX.Server.Domain.SetLockDateResult SetLockDate(TELVIRIX.Server.Domain.TELVIRIXRequest request, DateTime lockDate)
        {
            return this.telvirixService.SetLockDate(request, lockDate);
        }

        /// <summary>
        /// Unlike the other methods, this takes no request object, so no caller context reaches the
        /// service here.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public TELVIRIX.Server.Domain.TELVIRIXModuleInfo[] ListModules()
        {
            return this.telvirixService.ListModules();
        }

        public PMService()
        {
            // ASMX builds a new service object for each call, so a fresh TELVIRIXService is
            // created for every incoming request.
            this.telvirixService = new TELVIRIX.Server.TELVIRIXService();
        }
    }
}
