/*
 * Serves salary data as a downloadable XML file with a ".tlu" extension. ProcessRequest stores the
 * HttpContext first, because every lazy property reads its request value through it. It then
 * checks the license for the requested application and resolves the user from the SessionID
 * parameter, and only then dispatches on the "type" parameter; "SPCS" is the only handled type.
 * ProcessSPCS builds the whole document in memory from repository data and writes it to the
 * response once at the end. Any exception, including a failed license or user check, is reported
 * as a small HTML page with a JavaScript alert.
 */
using System;
using System.Text;
using System.Web;
using PM.SalaryModule.Repository;
using PM.SalaryModule.Domain.Sys;
using PM.SalaryModule.Domain;
using PM.SalaryModule.Domain.Report;
using PM.SalaryModule.Domain.Time;
using DallaRio;

namespace PM.SalaryModule.Web
{
    public class TimeExportHandler : IHttpHandler
    {
        /// <summary>
        /// Set by ProcessRequest before any property is read.
        /// </summary>
        private HttpContext m_context;
        private string m_keyNameID;
        private PMUser m_currentUser;
        private TELVIRIXSettings m_settings;
        private PMRepository m_repository;
        private DateTime? m_fromDate = null;
        private DateTime? m_toDate = null;
        private bool m_currentApplicationIsSet = false;
        private ApplicationName m_currentApplication = ApplicationName.PM;

        public HttpContext Context
        {
            get { return m_context; }
        }
        
        /// <summary>
        /// Read once from the request and cached; an absent parameter becomes an empty string,
        /// which then selects the settings.
        /// </summary>
        public string KeyNameID
        {
            get
            {
                if (m_keyNameID == null)
                {
                    m_keyNameID = Context.Request["KeyNameID"];
                    if (m_keyNameID == null) m_keyNameID = "";
                }
                return m_keyNameID;
            }
        }
        /// <summary>
        /// Passing null for the IP means the session ID alone identifies the user. While the result
        /// is null, every read queries the database again.
        /// </summary>
        public PMUser CurrentUser
        {
            get
            {
                if (m_currentUser == null)
                {
                    m_currentUser = Repository.GetUserBySession(Context.Request["SessionID"], null);
                }
                return m_currentUser;
            }
        }
        public TELVIRIXSettings Settings
        {
            get
            {
                if (m_settings == null)
                {
                    m_settings = new TELVIRIXSettings(KeyNameID);
                }
                return m_settings;
            }
        }
        /// <summary>
        /// Created lazily, using the factory and connection from Settings, so the KeyNameID request
        /// value decides which database is used.
        /// </summary>
        public PMRepository Repository
        {
            get
            {
                if (m_repository == null)
                {
                    m_repository = new PMRepository();
                    m_repository.Factory = Settings.Factory;
                    m_repository.Connection = Settings.Connection;
                }
                return m_repository;
            }
        }
        /// <summary>
        /// Parsed with the server's culture on first use. A missing or malformed "fromdate" makes
        /// DateTime.Parse throw, and ProcessRequest shows that as an alert.
        /// </summary>
        public DateTime FromDate
        {
            get
            {
                if (m_fromDate == null)
                {
                    m_fromDate = DateTime.Parse(Context.Request["fromdate"]);
                }
                return m_fromDate.Value;
            }
        }
        public DateTime ToDate
        {
            get
            {
                if (m_toDate == null)
                {
                    m_toDate = DateTime.Parse(Context.Request["todate"]);
                }
                return m_toDate.Value;
            }
        }
        /// <summary>
        /// Case-insensitive: "time" maps to TIME, while a missing or any other value maps to PM.
        /// </summary>
        public ApplicationName CurrentApplication
        {
            get
            {
                if (!m_currentApplicationIsSet)
                {
                    string application = Context.Request["applicationName"];
                    if (application == null) application = "PM";
                    switch (application.ToUpper())
                    {
                        case "PM": m_currentApplication = ApplicationName.PM; break;
                        case "TIME": m_currentApplication = ApplicationName.TIME; break;
                        default: m_currentApplication = ApplicationName.PM; break;
                    }
                }
                return m_currentApplication;
            }
        }

        /// <summary>
        /// Writes the SalaryData document: a header, optional time codes, empty project and result
        /// unit sections, and then one Employee element per selected user. The "version" parameter,
        /// when given, replaces "1.0" as the ExportVersion.
        /// </summary>
        private void ProcessSPCS()
        {
            string exportVersion = "1.0";
            if (!string.IsNullOrEmpty(Context.Request["version"]))
            {
                exportVersion = Context.Request["version"];
            }
            StringBuilder document = new StringBuilder();

            // Add header
            document.AppendFormat("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><SalaryData ProgramName='{0}' Version='{1}' ExportVersion='{2}' Created='{3:yyyy-MM-dd}' Type='SalaryData' Language='Swedish' Imported='0'>", 
                "Project Manager", "3.1", exportVersion, DateTime.Now);

            // Add time codes
            document.Append("<TimeCodes>");
            // The TimeCodes element is always written, but it is filled only when includeTimeCodes
            // is exactly "1".
            if (Context.Request["includeTimeCodes"] == "1")
            {
                PMTimeCodeList timecodes = Repository.GetTimeCodes();
                foreach (PMTimeCode timecode in timecodes)
                {
                    // AbsenceType and RegularworkingTime are opposites: a debitable code writes 0
                    // and 1, and any other code writes 1 and 0.
                    document.AppendFormat("<TimeCode Code='{0}' TimeCodeName='{1}' AbsenceType='{2}' RegularworkingTime='{3}' ConversionFactorTime='{4}' Active='1'/>", timecode.SalaryType.Trim(), Context.Server.HtmlEncode(timecode.Name), timecode.IsDebitable ? 0 : 1, timecode.IsDebitable ? 1 : 0, timecode.CostPerHour);
                }
            }
            document.Append("</TimeCodes>");

            // projects
            document.Append("<Projects></Projects>");

            // resultunits
            document.Append("<ResultUnits></ResultUnits>");

            // Output salarydata;
            document.AppendFormat("<SalaryDataEmployee FromDate='{0:yyyy-MM-dd}' ToDate='{1:yyyy-MM-dd}'>", FromDate, ToDate);

            // Get employees info
            PMUserCollection users = Repository.GetUsers();
            // A comma-separated "employees" value selects users by employment number among the
            // active users; without it, all active users are exported.
            PMUserCollection givenUsers = null;
            string s = Context.Request["employees"];
            if (!string.IsNullOrEmpty(s))
            {
                givenUsers = new PMUserCollection();
                string[] given = s.Split(',');
                foreach (string emp in given)
                {
                    givenUsers.AddUser(users.GetUserByEmpNo(emp));
                }
            }
            else
            {
                givenUsers = users;
            }

            // A "users" value of comma-separated numeric IDs replaces whatever the employees
            // parameter selected, so it wins when both are given.
            s = Context.Request["users"];
            if (!string.IsNullOrEmpty(s))
            {
                givenUsers = new PMUserCollection();
                string[] given = s.Split(',');
                foreach (string sid in given)
                {
                    givenUsers.AddUser(users.GetUser(int.Parse(sid)));
                }
            }

            // Get salary details
            PMSalaryDetailsList details = Repository.GetSalaryDetailReport(givenUsers, FromDate, ToDate);
            // The VAT article code read here is used for the extra VAT outlay rows written below.
            string vatCode = Repository.GetVatCode();
            foreach (PMSalaryDetails detail in details)
            {
                // The signature is the two initials; for example, a first name starting with A and
                // a last name starting with B give "AB", and a missing name part is left out.
                string signature = "";
                if (!string.IsNullOrEmpty(detail.Employee.FirstName))
                {
                    signature += detail.Employee.FirstName.Substring(0, 1);
                }
                if (!string.IsNullOrEmpty(detail.Employee.LastName))
                {
                    signature += detail.Employee.LastName.Substring(0, 1);
                }
                // HourlyWage is taken from PricePerHour, and EmplCategory is always 0.
                document.AppendFormat("<Employee EmploymentNo='{0}' Signature='{1}' FirstName='{2}' Name='{3}' PersonalNo='{4}' HourlyWage='{5}' EmplCategory='{6}' FromDate='{7:yyyy-MM-dd}' ToDate='{8:yyyy-MM-dd}'>",
                    detail.Employee.EmployeNumber.Trim(), signature, Context.Server.HtmlEncode(detail.Employee.FirstName), Context.Server.HtmlEncode(detail.Employee.LastName), detail.Employee.PersonalNo, detail.Employee.PricePerHour, 0, FromDate, ToDate);

                document.Append("<NormalWorkingTimes>");
                // One empty NormalWorkingTime element per day of the inclusive period, so a
                // seven-day range writes seven elements.
                for (DateTime date = FromDate; date <= ToDate; date = date.AddDays(1))
                {
                    document.AppendFormat("<NormalWorkingTime DateOfReport='{0:yyyy-MM-dd}' NormalWorkingTimeHours='' FlexTimeHours=''/>", date);
                }
                document.Append("</NormalWorkingTimes>");

                // Times
                document.Append("<Times>");
                foreach (PMSalaryVacancy vac in detail.Vacancy)
                {
                    // Absences without both dates are skipped. Others are clipped to the requested
                    // period, because the query returns any absence that overlaps it.
                    if (vac.DateFrom != null && vac.DateTo != null)
                    {
                        DateTime fromDate = vac.DateFrom.Value;
                        if (fromDate < FromDate) fromDate = FromDate;
                        DateTime toDate = vac.DateTo.Value;
                        if (toDate > ToDate) toDate = ToDate;

                        // Each clipped day, weekends included, is written as 8.00 hours under the
                        // absence's salary type.
                        for (DateTime date = fromDate; date <= toDate; date = date.AddDays(1))
                        {
                            document.AppendFormat("<Time DateOfReport='{0:yyyy-MM-dd}' TimeCode='{1}' SumOfHours='8.00' TimeStart='' TimeEnd=''/>", date, vac.TimeCode.Trim());
                        }
                    }
                }
                foreach (PMSalaryTimeRegistration reg in detail.TimeRegistrations)
                {
                    // The date is checked again against the period. Minutes become hours with two
                    // decimals and a period as the separator whatever the culture, so 450 minutes
                    // gives "7.50".
                    if (reg.Date >= FromDate && reg.Date <= ToDate)
                    {
                        document.AppendFormat("<Time DateOfReport='{0:yyyy-MM-dd}' TimeCode='{1}' SumOfHours='{2}' TimeStart='' TimeEnd=''/>",
                            reg.Date, reg.TimeCode.Trim(), string.Format("{0:f2}", reg.Minutes / 60.0).Replace(",", "."));
                    }
                }

                document.Append("</Times>");

                // Time adjustement
                document.Append("<TimeAdjustments></TimeAdjustments>");
                document.Append("<TimeBalances><TimeBalance TimeCode='##SumComp##' PeriodRegHours='' ConvPeriodRegHours='0.00' AccRegHours='' ConvAccRegHours='0.00'/></TimeBalances>");

                // Book distribution
                document.Append("<BookDistributionProjects></BookDistributionProjects>");
                document.Append("<BookDistributionResultUnits></BookDistributionResultUnits>");

                // OutLays
                document.Append("<RegOutlays>");
                foreach (PMSalaryArticleRegistration reg in detail.ArticleRegistrations)
                {
                    if (reg.Date >= FromDate && reg.Date <= ToDate)
                    {
                        // NoOfPrivate carries the quantity only when bit 2 of OnSalary is set.
                        // SumOfPrivate is Cost times Count, so a cost of 25 and a count of 4 give
                        // "100". SumOfPrivateTax is written only when the VAT cost is positive.
                        document.AppendFormat("<RegOutlay DateOfReport='{0:yyyy-MM-dd}' OutlayCode='{1}' OutlayCodeName='{2}' OutlayType='{3}' NoOfPrivate='{4}' Unit='{5}' SumOfPrivate='{6}' SumOfPrivateTax='{7}' InternNode='' ProjectCode='' ResultUnitCode='' />",
                            reg.Date, reg.Code, reg.CodeName, System.Security.SecurityElement.Escape(reg.Name), (reg.OnSalary & 2) == 2 ? reg.Count.ToString() : "", reg.Unit, (reg.Cost * reg.Count).ToString().Replace(',', '.'), reg.VatCost > 0 ? reg.VatCost.ToString().Replace(',', '.') : "");
                        // When VAT is present and bit 2 is clear, the VAT also goes out as its own
                        // outlay row under the VAT setting's code.
                        if (reg.VatCost > 0 && (reg.OnSalary & 2) == 0)
                        {
                            document.AppendFormat("<RegOutlay DateOfReport='{0:yyyy-MM-dd}' OutlayCode='{1}' OutlayCodeName='{2}' OutlayType='{3}' NoOfPrivate='{4}' Unit='{5}' SumOfPrivate='{6}' SumOfPrivateTax='{7}' InternNode='' ProjectCode='' ResultUnitCode='' />",
                                reg.Date, vatCode, "", vatCode, "", reg.Unit, reg.VatCost.ToString().Replace(',', '.'), "");
                        }
                    }
                }
                document.Append("</RegOutlays>");
                document.Append("</Employee>");
            }
            document.Append("</SalaryDataEmployee>");
            document.Append("</SalaryData>");

            // Send to browser
            Context.Response.ContentType = "application/xml";
            // Matches the ISO-8859-1 declared in the XML header, so the file's bytes agree with
            // its declaration.
            Context.Response.ContentEncoding = Encoding.GetEncoding("ISO-8859-1");
            // The file name is today's date in yyyy-MM-dd form, with the ".tlu" extension.
            Context.Response.AddHeader("content-disposition", "attachment;filename=\"" + DateTime.Today.ToString("yyyy-MM-dd") + ".tlu\"");
            Context.Response.Write(document.ToString());
        }

        #region IHttpHandler Members

        /// <summary>
        /// False, so ASP.NET creates a fresh handler per request and the cached per-request fields
        /// start empty each time.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
        public void ProcessRequest(HttpContext context)
        {
            m_context = context;

            try
            {
                // The license is checked first; the session lookup runs only when the license
                // check passes. An unknown type value produces an empty response.
                if (Settings.ValidateLicense(CurrentApplication))
                {
                    if (CurrentUser != null)
                    {
                        string type = Context.Request["type"];
                        if (!string.IsNullOrEmpty(type))
                        {
                            switch (type.ToUpper())
                            {
                                case "SPCS": ProcessSPCS(); break;
                            }
                        }
                    }
                    else
                    {
                        throw new UnauthorizedAccessException("Invalid User.");
                    }
                }
                else
                {
                    throw new UnauthorizedAccessException("Invalid License.");
                }
            }
            catch (Exception ex)
            {
                // Single quotes are escaped and line breaks turned into spaces so that the message
                // fits inside the JavaScript string literal.
                Context.Response.Write("<html><head></head><body><script type=\"text/javascript\">alert('" + ex.Message.Replace("'", "\\'").Replace("\n", " ").Replace("\r", " ") + "');</script></body></html>");
            }
        }

        #endregion
    }
}
