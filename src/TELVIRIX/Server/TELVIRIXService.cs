/*
 * Exposes the sync operations as ASMX web methods that follow one path: the request's Module is
 * looked up with ModuleManager.GetModule, the module is initialized with the request's
 * Credentials, and only when Initialize returns 0 is the operation run and its results copied into
 * serializable types. No module instance is kept between calls; each method looks up and
 * initializes one for itself. Failures are reported differently per method: an empty array, a
 * single result or response with ErrorCode 100, the raw Initialize code, false, or null.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Reflection;

using TELVIRIX.Domain;
using TELVIRIX.Server;
using TELVIRIX.Server.Domain;

namespace TELVIRIX.Server
{
    public class TELVIRIXService : System.Web.Services.WebService
    {
        [WebMethod]
        public TELVIRIXProjectResult[] GetProjects(TELVIRIXRequest request, TELVIRIXGetProjectParam parameters)
        {
            // An empty array, not null, comes back when the module is missing or Initialize fails,
            // so callers cannot tell that apart from a module with no projects.
            List<TELVIRIXProjectResult> resultList = new List<TELVIRIXProjectResult>();

            IServerModule module = ModuleManager.GetModule(request.Module);

            // The && short-circuits, so Initialize runs only on a found module, and any nonzero
            // code from it counts as failure.
            if (module != null && module.Initialize(request.Credentials) == 0)
            {
                IAGSProject[] projectList = module.GetProjects(parameters);

                foreach (IAGSProject project in projectList)
                {
                    // Each IAGSProject is copied into the serializable TELVIRIXProjectResult
                    // before returning.
                    resultList.Add(new TELVIRIXProjectResult(project));
                }
            }

            return resultList.ToArray();
        }

        [WebMethod]
        public TELVIRIXResultUnit[] GetResultUnits(TELVIRIXRequest request)
        {
            // Same pattern as GetProjects: failures give an empty array.
            List<TELVIRIXResultUnit> resultList = new List<TELVIRIXResultUnit>();

            IServerModule module = ModuleManager.GetModule(request.Module);

            if (module != null && module.Initialize(request.Credentials) == 0)
            {
                IAGSResultUnit[] unitList = module.GetResultUnits();

                foreach (IAGSResultUnit unit in unitList)
                {
                    resultList.Add(new TELVIRIXResultUnit(unit));
                }
            }

            return resultList.ToArray();
        }

        [WebMethod]
        public TELVIRIXCustomer[] GetCustomers(TELVIRIXRequest request)
        {
            List<TELVIRIXCustomer> resultList = new List<TELVIRIXCustomer>();

            IServerModule module = ModuleManager.GetModule(request.Module);

            if (module != null && module.Initialize(request.Credentials) == 0)
            {
                IAGSCustomer[] resultCustomers = module.GetCustomers();

                foreach (IAGSCustomer result in resultCustomers)
                {
                    // Converts each module customer, contacts included, through TELVIRIXCustomer's
                    // copy constructor.
                    resultList.Add(new TELVIRIXCustomer(result));
                }
            }

            return resultList.ToArray();
        }

		// ============================================================================================
		//	SetProjects
		// ============================================================================================
		[WebMethod]
		public SetProjectResult[] SetProjects(TELVIRIXRequest request, Project[] projects)
		{
			// On failure the list holds exactly one SetProjectResult with ErrorCode 100 and no
			// ProjectID or Property set, so a caller sending five projects then gets one result
			// back instead of five.
			List<SetProjectResult> resultList = new List<SetProjectResult>();

			IServerModule module = ModuleManager.GetModule(request.Module);

			if (module != null)
			{
				int retVal = module.Initialize(request.Credentials);
				if (retVal == 0)
				{
					List<ServerProject> serverProjectList = new List<ServerProject>();

					foreach (Project project in projects)
					{
						// The module receives ServerProject objects built from the incoming ones,
						// not the Project objects themselves.
						serverProjectList.Add(new ServerProject(project));
					}

					ISetProjectResult[] result = module.SetProjects(serverProjectList.ToArray());

					foreach (ISetProjectResult projectResult in result)
					{
						// Results are returned in the order the module produced them.
						resultList.Add(new SetProjectResult(projectResult));
					}
				}
				else
				{
					SetProjectResult projectResult = new SetProjectResult();
					// 100 is the only error code the service itself assigns; the two failure
					// branches differ only in description.
					projectResult.ErrorCode = 100;
					projectResult.Description = "Error while trying to initialize PM module.";
					resultList.Add(projectResult);
				}
			}
			else
			{
				SetProjectResult projectResult = new SetProjectResult();
				projectResult.ErrorCode = 100;
				projectResult.Description = "Could not find PM module.";
				resultList.Add(projectResult);
			}

			return resultList.ToArray();
		}

		// ============================================================================================
		//	GetProjects2
		// ============================================================================================
		[WebMethod]
		public TELVIRIXResponse<Project[]> GetProjects2(TELVIRIXRequest request, GetProjectsCriteria criteria)
		{
			// Result is assigned only on success; on failure ErrorCode and Description are set
			// instead.
			TELVIRIXResponse<Project[]> response = new TELVIRIXResponse<Project[]>();
			List<Project> projectResult = new List<Project>();

			IServerModule module = ModuleManager.GetModule(request.Module);

			if (module != null)
			{
				int initResult = module.Initialize(request.Credentials);
				if (initResult == 0)
				{
					IProject[] result = module.GetProjects(criteria);

					foreach (IProject project in result)
					{
						projectResult.Add(new Project(project));
					}

					response.Result = projectResult.ToArray();
				}
				else
				{
					response.ErrorCode = 100;
					// Appends the Initialize code, so a return of 3 gives "Error while trying to
					// initialize PM module. (3)", unlike the other methods, which drop it.
					response.Description = string.Format("Error while trying to initialize PM module. ({0})", initResult);
				}
			}
			else
			{
				response.ErrorCode = 100;
				response.Description = "Could not find PM module.";
			}

			return response;
		}

		// ============================================================================================
		//	SetUsers
		// ============================================================================================
		[WebMethod]
		public SetUserResult[] SetUsers(TELVIRIXRequest request, User[] users)
		{
			// Mirrors SetProjects, except that the User array goes to the module unchanged, with
			// no conversion step.
			List<SetUserResult> resultList = new List<SetUserResult>();

			IServerModule module = ModuleManager.GetModule(request.Module);

			if (module != null)
			{
				int retVal = module.Initialize(request.Credentials);
				if (retVal == 0)
				{
					ISetUserResult[] result = module.SetUsers(users);

					foreach (ISetUserResult setUserResult in result)
					{
						resultList.Add(new SetUserResult(setUserResult));
					}
				}
				else
				{
					SetUserResult setUserResult = new SetUserResult();
					setUserResult.ErrorCode = 100;
					setUserResult.Description = "Error while trying to initialize PM module.";
					resultList.Add(setUserResult);
				}
			}
			else
			{
				SetUserResult setUserResult = new SetUserResult();
				setUserResult.ErrorCode = 100;
				setUserResult.Description = "Could not find PM module.";
				resultList.Add(setUserResult);
			}

			return resultList.ToArray();
		}

        // ========================================================================================
        //	GetTimeRecordings
        // ========================================================================================
        [WebMethod]
        public TELVIRIXResponse<TimeRecording[]> GetTimeRecordings(TELVIRIXRequest request, GetTimeRecordingsCriteria criteria)
        {
            // Uses the same response shape as GetProjects2, but its init-failure description
            // leaves out the Initialize code.
            TELVIRIXResponse<TimeRecording[]> response = new TELVIRIXResponse<TimeRecording[]>();
            List<TimeRecording> servResult = new List<TimeRecording>();

            IServerModule module = ModuleManager.GetModule(request.Module);

            if (module != null)
            {
                int initResult = module.Initialize(request.Credentials);
                if (initResult == 0)
                {
                    ITimeRecording[] result = module.GetTimeRecordings(criteria);

                    foreach (ITimeRecording timeRec in result)
                    {
                        // Each ITimeRecording becomes a TimeRecording copy, so the response holds
                        // only the serializable type.
                        servResult.Add(new TimeRecording(timeRec));
                    }

                    response.Result = servResult.ToArray();
                }
                else
                {
                    response.ErrorCode = 100;
                    response.Description = "Error while trying to initialize PM module.";
                }
            }
            else
            {
                response.ErrorCode = 100;
                response.Description = "Could not find PM module.";
            }

            return response;
        }


		// ========================================================================================
		//	SetLockDate
		// ========================================================================================
		[WebMethod]
		public SetLockDateResult SetLockDate(TELVIRIXRequest request, DateTime lockDate)
		{
			// Starts as an empty result that the failure branches fill in; on success it is
			// replaced by one built from the module's IResult.
			SetLockDateResult response = new SetLockDateResult();
			IServerModule module = ModuleManager.GetModule(request.Module);

			if (module != null)
			{
				int initResult = module.Initialize(request.Credentials);
				if (initResult == 0)
				{
					IResult result = module.SetLockDate(lockDate);
					response = new SetLockDateResult(result);
				}
				else
				{
					response.ErrorCode = 100;
					response.Description = "Error while trying to initialize PM module.";
				}
			}
			else
			{
				response.ErrorCode = 100;
				response.Description = "Could not find PM module.";
			}

			return response;
		}
        // ========================================================================================
		//	SyncCustomers
		// ========================================================================================
        [WebMethod]
        public int SyncCustomers(TELVIRIXRequest request, TELVIRIXCustomer[] customers)
        {
            // -1 remains only when no module is found; otherwise the Initialize code is kept, so 0
            // means the module initialized, whatever its SyncCustomers did.
            int result = -1;

            IServerModule module = ModuleManager.GetModule(request.Module);

            // The assignment inside the condition stores Initialize's return before the
            // comparison, so a nonzero code is what the caller receives.
            if (module != null && (result = module.Initialize(request.Credentials)) == 0)
            {
                // A null customers array skips syncing yet still returns 0.
                if (customers != null)
                {
                    List<IAGSCustomer> customerList = new List<IAGSCustomer>();
                    foreach (TELVIRIXCustomer customer in customers)
                    {
                        // Wrapping gives each customer the IAGSCustomer interface the list
                        // requires, since TELVIRIXCustomer itself implements only
                        // IAGSCustomerBase.
                        customerList.Add(new TELVIRIXServerCustomer(customer));
                    }

                    module.SyncCustomers(customerList.ToArray());
                }
            }

            return result;
        }

		// ========================================================================================
		//	SetExportedInvoiceNo
		// ========================================================================================
		[WebMethod]
		public bool SetExportedInvoiceNo(TELVIRIXRequest request, int invoiceId, int exportedInvoiceNo)
		{
			// false covers both a missing or uninitialized module and a false answer from the
			// module.
			bool result = false;

			IServerModule module = ModuleManager.GetModule(request.Module);

			if (module != null && module.Initialize(request.Credentials) == 0)
			{
				result = module.SetExportedInvoiceNo(invoiceId, exportedInvoiceNo);
			}

			return result;
		}

		// ========================================================================================
		//	SyncVouchers
		// ========================================================================================
		[WebMethod]
		public string[] SyncVouchers(TELVIRIXRequest request, TELVIRIXVoucher[] vouchers)
		{
			// null is returned when the module is missing or Initialize fails; otherwise the
			// module's string array passes through as is.
			string[] result = null;

			IServerModule module = ModuleManager.GetModule(request.Module);

			if (module != null && module.Initialize(request.Credentials) == 0)
			{
				// Vouchers go to the module without conversion.
				result = module.SyncVouchers(vouchers);
			}

			return result;
		}

        // ========================================================================================
		//	GetPendingInvoices
		// ========================================================================================
        [WebMethod]
		public TELVIRIXPendingInvoice[] GetPendingInvoices(TELVIRIXRequest request, TELVIRIXGetProjectParam parameters)
        {
            // Same empty-array-on-failure pattern as GetProjects, with the same
            // TELVIRIXGetProjectParam filter type.
            List<TELVIRIXPendingInvoice> resultList = new List<TELVIRIXPendingInvoice>();

			IServerModule module = ModuleManager.GetModule(request.Module);

			if (module != null && module.Initialize(request.Credentials) == 0)
			{
				IAGSPendingInvoice[] pendingInvoices = module.GetPendingInvoices(parameters);

				foreach (IAGSPendingInvoice pendingInvoice in pendingInvoices)
				{
					resultList.Add(new TELVIRIXPendingInvoice(pendingInvoice));
				}
			}

			return resultList.ToArray();
		}

        // ========================================================================================
        //	GetInvoice
        // ========================================================================================
        [WebMethod]
        public TELVIRIXInvoice GetInvoice(TELVIRIXRequest request, int invoiceId)
        {
            // null means no module, a failed Initialize, or no invoice for invoiceId; the caller
            // cannot tell which.
            TELVIRIXInvoice invoice = null;

            IServerModule module = ModuleManager.GetModule(request.Module);

            if (module != null && module.Initialize(request.Credentials) == 0)
            {
                IAGSInvoice resultInvoice = module.GetInvoice(invoiceId);
                if (resultInvoice != null)
                    invoice = new TELVIRIXInvoice(resultInvoice);
            }

            return invoice;
        }

        [WebMethod]
        public int ValidateModule(TELVIRIXRequest request)
        {
            // Returns Initialize's code directly; -1 comes back when no module was found or
            // Initialize threw, and also if Initialize itself returns -1.
            int result = -1;

            IServerModule module = ModuleManager.GetModule(request.Module);

            if (module != null)
            {
                // An exception from Initialize is caught here so validation reports -1 instead of
                // faulting the call.
                try
                {
                    result = module.Initialize(request.Credentials);
                }
                catch
                {
                }
            }

            return result;
        }

		[WebMethod]
		public TELVIRIXModuleInfo[] ListModules()
		{
			// Returns whatever ModuleManager reports, with no module initialization.
			return ModuleManager.ListModules();
		}

        [WebMethod]
        public string GetServiceInfo()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            return String.Format("Northwind Sync Service v{0}.{1}", version.Major, version.Minor);
        }
    }
}
