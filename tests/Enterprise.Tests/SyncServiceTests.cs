/*
 * Holds two test classes. SyncServiceTests posts hand-built SOAP envelopes to the site's services
 * and checks that the module list and service info answer while licensed calls are refused.
 * SyncModuleTests skips that licence check: it builds a PMModule through reflection, with the
 * private fields an accepted Initialize would fill. It then drives users, projects, customers,
 * invoices, vouchers and time recordings against the database. A random tag marks each test's
 * rows, and assertions read the tables back through TestDatabase.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using PM.EcoSyncModule;
using PM.EcoSyncModule.Repository;
using TELVIRIX.Domain;
using TELVIRIX.Server.Domain;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The TELVIRIX sync SOAP services on the site, and the PM module's jobs behind its licence check.
    /// </summary>
    public class SyncServiceTests
    {
        /// <summary>
        /// Every element of the services' answers, both the result wrappers and their fields, is
        /// looked up in this namespace.
        /// </summary>
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        /// <summary>
        /// Builds a SOAP 1.1 envelope by hand, with the body wrapped in an element named after the
        /// method and the same method in SOAPAction. The answer must hold exactly one element named
        /// after the method plus Result; an error status makes GetResponse throw and fails the
        /// test.
        /// </summary>
        private static XElement Soap(string service, string method, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(TestDatabase.SiteUrl + "/" + service);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"http://tempuri.org/" + method + "\"");
            byte[] data = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + method + " xmlns=\"http://tempuri.org/\">" + body + "</" + method + "></soap:Body></soap:Envelope>");
            request.GetRequestStream().Write(data, 0, data.Length);
            using (WebResponse response = request.GetResponse())
                return XElement.Load(response.GetResponseStream()).Descendants(Tempuri + (method + "Result")).Single();
        }

        /// <summary>
        /// Credentials for the module the services list; tests swap the module name to reach the
        /// unknown-module answers.
        /// </summary>
        private const string Request = "<request><Module><Name>Velvetix PM</Name></Module><Credentials><LicenseKey>key</LicenseKey>"
            + "<Site>rentara</Site><Username>admin</Username><Password>secret</Password><Language>UK</Language></Credentials></request>";

        [Fact]
        public void ModulesAndServiceInfoAnswerOverSoap()
        {
            XElement modules = Soap("TELVIRIXService.asmx", "ListModules", "");
            Assert.Equal("Velvetix PM", modules.Element(Tempuri + "TELVIRIXModuleInfo").Element(Tempuri + "Name").Value);
            Assert.Equal("1.0.0.0", modules.Element(Tempuri + "TELVIRIXModuleInfo").Element(Tempuri + "VersionInfo").Value);
            Assert.Single(Soap("PMService.asmx", "ListModules", "").Elements());
            Assert.StartsWith("Northwind Sync Service v", Soap("TELVIRIXService.asmx", "GetServiceInfo", "").Value);
        }

        [Fact]
        public void CallsAreRefusedWithoutALicence()
        {
            // Without a licence, GetProjects2 answers with error code 100 and a description
            // carrying -4.
            XElement projects = Soap("TELVIRIXService.asmx", "GetProjects2", Request + "<criteria/>");
            Assert.Equal("100", projects.Element(Tempuri + "ErrorCode").Value);
            Assert.Equal("Error while trying to initialize PM module. (-4)", projects.Element(Tempuri + "Description").Value);

            // SetUsers carries the refusal inside its list of user results, so the code is read
            // through Descendants.
            XElement users = Soap("PMService.asmx", "SetUsers", Request + "<users><User><EmployeeNo>E1</EmployeeNo><Username>e1</Username></User></users>");
            Assert.Equal("100", users.Descendants(Tempuri + "ErrorCode").Single().Value);

            // The same -4 is the whole result of ValidateModule and SyncCustomers. An unknown
            // module name gives -1 there, while GetProjects2 answers 100 for it as well.
            Assert.Equal("-4", Soap("TELVIRIXService.asmx", "ValidateModule", Request).Value);
            Assert.Equal("-4", Soap("TELVIRIXService.asmx", "SyncCustomers", Request + "<customers/>").Value);
            Assert.Equal("-1", Soap("TELVIRIXService.asmx", "SyncCustomers", Request.Replace("Velvetix PM", "Other") + "<customers/>").Value);
            Assert.Equal("100", Soap("TELVIRIXService.asmx", "GetProjects2", Request.Replace("Velvetix PM", "Other") + "<criteria/>")
                .Element(Tempuri + "ErrorCode").Value);
            Assert.Empty(Soap("TELVIRIXService.asmx", "GetCustomers", Request).Elements());
        }
    }

    public class SyncModuleTests
    {
        /// <summary>
        /// Six hex characters from a fresh Guid mark every row a test writes, so each test finds
        /// its own rows in shared tables.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly PMRepository repository = new PMRepository("telvirix", "rentara", "rentara");

        /// <summary>
        /// The PM module as Initialize leaves it once the licence and plugin key are accepted and the user is valid.
        /// </summary>
        private PMModule Module(int maxNumberOfUsers)
        {
            // No Initialize call is made; reflection sets the private fields it would fill.
            // GetField returns null for a renamed field, so renaming one in PMModule shows up here
            // as a NullReferenceException.
            PMModule module = new PMModule();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(PMModule).GetField("repository", flags).SetValue(module, repository);
            typeof(PMModule).GetField("credentials", flags).SetValue(module, new TELVIRIXCredentials { Site = "rentara", Language = "UK" });
            typeof(PMModule).GetField("isInitialized", flags).SetValue(module, true);
            // maxNumberOfUsers caps new users only; known users are still updated above it, as the
            // first test shows.
            typeof(PMModule).GetField("maxNumberOfUsers", flags).SetValue(module, maxNumberOfUsers);
            return module;
        }

        private User NewUser(string employeeNo)
        {
            // Every field is derived from employeeNo and the tag; the result unit and PricePerHour
            // 700 are what later queries look for.
            return new User { EmployeeNo = employeeNo, Username = "user" + employeeNo, Password = "pw" + employeeNo, FirstName = "First", FamilyName = "Last" + employeeNo, UserRole = 2, ResultUnit = "RU" + tag, PricePerHour = 700 };
        }

        private int Count(string sql)
        {
            return Convert.ToInt32(TestDatabase.Scalar(sql));
        }

        [Fact]
        public void UsersAreSetWithinTheLicencesCapAndValidated()
        {
            // The cap is the current number of active users plus one, so one new user fits. For
            // example, with 40 active users the cap is 41: A brings the count to 41, and B would
            // make it 42.
            PMModule module = Module(Count("SELECT COUNT(*) FROM PM_Users WHERE Active_Status = 1") + 1);
            // The middle user has an empty EmployeeNo and is rejected with that property named.
            SetUserResult[] results = module.SetUsers(new IAGSUser[] { NewUser("A" + tag), new User { EmployeeNo = "" }, NewUser("B" + tag) })
                .Select(r => new SetUserResult(r)).ToArray();
            Assert.Equal(0, results[0].ErrorCode);
            Assert.Equal(410, results[1].ErrorCode);
            Assert.Equal("EmployeeNo", results[1].Property);
            // B finds the cap already filled by A and is not written.
            Assert.Equal(420, results[2].ErrorCode);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM PM_Users WHERE EmployeNumber = 'A" + tag + "' AND PricePerHour = 700"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM PM_Users WHERE EmployeNumber = 'B" + tag + "'"));

            User changed = NewUser("A" + tag);
            changed.FamilyName = "Changed";
            // A known user is updated in place, and the change shows in TELVIRIX_Users, found by
            // user name.
            Assert.True(module.SetUsers(new IAGSUser[] { changed })[0].Success);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM TELVIRIX_Users WHERE User_LName = 'Changed' AND UserName = 'userA" + tag + "'"));

            // A licence that gives no users (cap below 0): no new user, a known one is still updated.
            PMModule none = Module(-1);
            Assert.Equal(420, new SetUserResult(none.SetUsers(new IAGSUser[] { NewUser("C" + tag) })[0]).ErrorCode);
            changed.FamilyName = "Again";
            Assert.True(none.SetUsers(new IAGSUser[] { changed })[0].Success);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM TELVIRIX_Users WHERE User_LName = 'Again' AND UserName = 'userA" + tag + "'"));

            // ValidateUser checks both the name and the stored password: a wrong password or an
            // unknown name gives false.
            Assert.True(repository.ValidateUser("userA" + tag, "pwA" + tag));
            Assert.False(repository.ValidateUser("userA" + tag, "wrong"));
            Assert.False(repository.ValidateUser("nobody" + tag, "pwA" + tag));
        }

        [Fact]
        public void FieldsThatAreNotSentKeepWhatTheRowHolds()
        {
            PMModule module = Module(int.MaxValue);
            string row = "SELECT COUNT(*) FROM TELVIRIX_Users t, PM_Users p WHERE t.UserID = p.UserID AND p.EmployeNumber = 'N" + tag + "' AND ";
            // A user sent with only EmployeeNo and Username is stored with the defaults the first
            // query expects.
            module.SetUsers(new IAGSUser[] { new User { EmployeeNo = "N" + tag, Username = "userN" + tag } });
            Assert.Equal(1, Count(row + "p.UserRole = 3 AND p.UserRights = 0 AND p.CostPerHour = 0 AND p.PricePerHour = 0"));

            module.SetUsers(new IAGSUser[] { NewUser("N" + tag) });
            // After a full user, a partial one changes only the email; names, role, rights and
            // price stay as the full send left them.
            module.SetUsers(new IAGSUser[] { new User { EmployeeNo = "N" + tag, Username = "userN" + tag, EmailAddress = "n@example.com" } });
            Assert.Equal(1, Count(row + "t.Email = 'n@example.com' AND t.User_FName = 'First' AND t.User_LName = 'LastN" + tag
                + "' AND p.UserRole = 2 AND p.UserRights = 0 AND p.PricePerHour = 700"));
        }

        [Fact]
        public void ProjectsAreSetAndReadBothWays()
        {
            PMModule module = Module(int.MaxValue);
            // The leader must exist as a user first, since a project's leader is checked against
            // the users.
            module.SetUsers(new IAGSUser[] { NewUser("L" + tag) });
            // The result unit's name is stored for language UK, the language Module puts in the
            // credentials, and that is how ResultUnitName is found below.
            TestDatabase.Execute("INSERT INTO PM_ResultUnits VALUES ('RU" + tag + "', 'Sales') ; INSERT INTO PM_ResultUnitNames VALUES ('RU" + tag + "', 'UK', 'Sales UK')");

            Project project = new Project
            {
                ProjectID = "P" + tag, ProjectName = "Bridge", Status = 2, ProjectLeader = "L" + tag, ResultUnit = "RU" + tag,
                StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 12, 31), FixedPrice = 1000,
                Customer = new ProjectCustomer { CustomerNo = "C" + tag, CustomerName = "Acme", City = "Lund" },
            };
            Project bad = new Project { ProjectID = "Q" + tag, ProjectName = "Tunnel", ProjectLeader = "nobody" };
            // The empty project is reported on ProjectID although its leader is empty too; the
            // project with an unknown leader is reported on ProjectLeader.
            SetProjectResult[] results = module.SetProjects(new IProject[] { new ServerProject(project), new ServerProject(bad), new ServerProject(new Project()) })
                .Select(r => new SetProjectResult(r)).ToArray();
            Assert.True(results[0].Success);
            Assert.Equal("ProjectLeader", results[1].Property);
            Assert.Equal("ProjectID", results[2].Property);

            Project read = module.GetProjects(new GetProjectsCriteria { ProjectIDFrom = "P" + tag, ProjectIDTo = "P" + tag })
                .Select(p => new Project(p)).Single();
            Assert.Equal("Bridge", read.ProjectName);
            Assert.Equal("L" + tag, read.ProjectLeader);
            Assert.Equal(1000, read.FixedPrice);
            Assert.Equal("Acme", read.Customer.CustomerName);
            Assert.Equal(new DateTime(2026, 12, 31), read.EndDate);
            Assert.Empty(module.GetProjects(new GetProjectsCriteria { ProjectLeaderFrom = "nobody", ProjectLeaderTo = "nobody" }));

            // HasValue turns each range into a filter. The date range lies inside the project's
            // span, and the project saved with Status 2 is returned for Active.
            TELVIRIXGetProjectParam param = new TELVIRIXGetProjectParam
            {
                ProjectExtID = new TELVIRIXRange<string> { From = "P" + tag, To = "P" + tag, HasValue = true },
                Date = new TELVIRIXRange<DateTime> { From = new DateTime(2026, 6, 1), To = new DateTime(2026, 6, 30), HasValue = true },
                Status = TELVIRIXProjectStatus.Active,
            };
            TELVIRIXProjectResult result = module.GetProjects(param).Select(p => new TELVIRIXProjectResult(p)).Single();
            Assert.Equal("Bridge", result.Title);
            Assert.Equal("Acme", result.CustomerName);
            Assert.Equal("First LastL" + tag, result.ManagerName);
            Assert.Equal("Sales UK", result.ResultUnitName);
            param.Status = TELVIRIXProjectStatus.Finished;
            Assert.Empty(module.GetProjects(param));
            // A date range after the project's end gives nothing even with status All, yet GetAll
            // returns the project anyway. Contains is used because GetAll may return other
            // projects too.
            param.Date = new TELVIRIXRange<DateTime> { From = new DateTime(2027, 1, 1), To = new DateTime(2027, 2, 1), HasValue = true };
            param.Status = TELVIRIXProjectStatus.All;
            Assert.Empty(module.GetProjects(param));
            param.GetAll = true;
            Assert.Contains(module.GetProjects(param), p => p.ProjectExtID == "P" + tag);

            Assert.Contains(module.GetResultUnits().Select(u => new TELVIRIXResultUnit(u)), u => u.ID == "RU" + tag && u.Name == "Sales UK");
        }

        [Fact]
        public void CustomersAreSyncedWithTheirContacts()
        {
            // Customers are not checked against the user cap, so a cap of -1 does not stop them.
            PMModule module = Module(-1);
            TELVIRIXCustomer customer = new TELVIRIXCustomer { CustomerNo = "K" + tag, Name = "Beta AB", City = "Malmö", Export = 1,
                Contacts = new[] { new TELVIRIXContact { FirstName = "Eva", LastName = "Lind" } } };
            module.SyncCustomers(new IAGSCustomer[] { new TELVIRIXServerCustomer(customer) });
            customer.Name = "Beta Group AB";
            customer.Contacts = new[] { new TELVIRIXContact { FirstName = "Olle", LastName = "Berg" }, new TELVIRIXContact { FirstName = "Eva", LastName = "Lind" } };
            // A second sync with the same CustomerNo updates the customer in place. The name
            // changes, and the contacts become the second list, with the contact sent both times
            // held only once.
            module.SyncCustomers(new IAGSCustomer[] { new TELVIRIXServerCustomer(customer) });

            TELVIRIXCustomer read = module.GetCustomers().Select(c => new TELVIRIXCustomer(c)).Single(c => c.CustomerNo == "K" + tag);
            Assert.Equal("Beta Group AB", read.Name);
            Assert.Equal("Malmö", read.City);
            Assert.Equal(new[] { "Berg", "Lind" }, read.Contacts.Select(c => c.LastName));
        }

        [Fact]
        public void InvoicesArePendingUntilExported()
        {
            PMModule module = Module(-1);
            // Customer, projects, invoice and rows are written straight to the tables. The invoice
            // belongs to the main project, while its rows point at both projects.
            TestDatabase.Execute("INSERT INTO PM_Customers (CustomerNo, Name, OrganisationNo) VALUES ('I" + tag + "', 'Gamma', '556000-1111')");
            TestDatabase.Execute("INSERT INTO PM_Projects (ProjectExtID, Title, ResultUnitID) VALUES ('IP" + tag + "', 'Main', 'R1'), ('IQ" + tag + "', 'Extra', 'R2')");
            int main = Count("SELECT ProjectID FROM PM_Projects WHERE ProjectExtID = 'IP" + tag + "'");
            int extra = Count("SELECT ProjectID FROM PM_Projects WHERE ProjectExtID = 'IQ" + tag + "'");
            TestDatabase.Execute("INSERT INTO PM_Invoices (Prefix, InvoiceNo, Created, ProjectID, CustomerNo, City, VATPercent) VALUES ('F', 77, '2026-05-02', " + main + ", 'I" + tag + "', 'Ystad', 25)");
            int id = Count("SELECT MAX(InvoiceID) FROM PM_Invoices");
            TestDatabase.Execute(string.Format("INSERT INTO PM_InvoiceRows (InvoiceID, RowNo, LineType, ArticleNo, ArticleName, Unit, Amount, Price, ProjectID) VALUES " +
                "({0}, 1, 4, 'T1', 'Consulting', 'h', 10, 900, {1}), ({0}, 2, 5, 'A1', 'Travel', 'km', 120, 2.5, {2})", id, main, extra));

            TELVIRIXGetProjectParam param = new TELVIRIXGetProjectParam { ProjectID = new TELVIRIXRange<int> { From = main, To = main, HasValue = true } };
            TELVIRIXPendingInvoice pending = module.GetPendingInvoices(param).Select(i => new TELVIRIXPendingInvoice(i)).Single();
            Assert.Equal(77, pending.InvoiceNo);
            Assert.Equal("Gamma", pending.Name);
            Assert.Equal("Main", pending.ProjectName);
            // The pending invoice lists the projects its rows point at, together with their result
            // units.
            Assert.Equal(new[] { main, extra }, pending.ReqProjectIDs);
            Assert.Equal(new[] { "R1", "R2" }, pending.ReqResultUnits);

            TELVIRIXInvoice invoice = new TELVIRIXInvoice(module.GetInvoice(id));
            Assert.Equal("Ystad", invoice.City);
            Assert.Equal(new[] { "Consulting", "Travel" }, invoice.Rows.Select(r => r.ArticleName));
            Assert.Equal(2.5, invoice.Rows[1].Price);
            // An unknown invoice id gives null rather than an exception.
            Assert.Null(module.GetInvoice(-5));

            // Setting the exported number takes the invoice out of the pending list; for an
            // unknown id the call returns false.
            Assert.True(module.SetExportedInvoiceNo(id, 5001));
            Assert.Empty(module.GetPendingInvoices(param));
            Assert.False(module.SetExportedInvoiceNo(-5, 1));
        }

        [Fact]
        public void VouchersLockDateAndTimeRecordings()
        {
            PMModule module = Module(int.MaxValue);
            module.SetUsers(new IAGSUser[] { NewUser("T" + tag) });
            int user = Count("SELECT UserID FROM PM_Users WHERE EmployeNumber = 'T" + tag + "'");
            TestDatabase.Execute("INSERT INTO PM_Projects (ProjectExtID, Title) VALUES ('TP" + tag + "', 'Timed'); INSERT INTO PM_Projects (ProjectExtID, Title, IsInternal) VALUES ('TI" + tag + "', 'Internal', 1)");
            int project = Count("SELECT ProjectID FROM PM_Projects WHERE ProjectExtID = 'TP" + tag + "'");
            int internalProject = Count("SELECT ProjectID FROM PM_Projects WHERE ProjectExtID = 'TI" + tag + "'");

            // string.GetHashCode is randomized per process on modern .NET, so the ids change per
            // run. The remainder keeps them below a million: a hash of -1234567890 gives -567890,
            // and Abs makes it 567890.
            int voucherId = Math.Abs(tag.GetHashCode() % 1000000);
            string[] errors = module.SyncVouchers(new IAGSVoucher[]
            {
                new TELVIRIXVoucher { ID = voucherId, TransNo = 1, Date = new DateTime(2026, 4, 1), Name = "Hotel", ProjectID = project, Amount = 2, Price = 950, Unit = "night" },
                new TELVIRIXVoucher { ID = voucherId + 1, TransNo = 2, Date = new DateTime(2026, 4, 1), Name = "Taxi", ProjectID = -1 },
            });
            // A voucher with an unknown project is not an exception: it comes back as one message,
            // and the other voucher is still stored, with 2 × 950 = 1900.
            Assert.Equal(new[] { "Voucher " + (voucherId + 1) + ": unknown project -1." }, errors);
            Assert.Equal(1900, Convert.ToDouble(TestDatabase.Scalar("SELECT Amount * Price FROM PM_Vouchers WHERE VoucherID = " + voucherId)));

            // The lock date falls the day before the vouchers and recordings, and it is kept as
            // yyyy-MM-dd text in PM_Settings under LockDate.
            SetLockDateResult locked = new SetLockDateResult(module.SetLockDate(new DateTime(2026, 3, 31)));
            Assert.True(locked.Success);
            Assert.Equal("2026-03-31", TestDatabase.Scalar("SELECT SettingValue FROM PM_Settings WHERE SettingName = 'LockDate'"));

            int timeType = Convert.ToInt32(TestDatabase.Scalar("INSERT INTO PM_TimeTypes (SalaryType) VALUES ('W" + tag + "') RETURNING TimeTypeID"));
            TestDatabase.Execute(string.Format("INSERT INTO PM_TimeTypeNames VALUES ({0}, 'UK', 'Work')", timeType));
            // Three recordings: one on the normal project inside the criteria's month, one on the
            // internal project in that month, and one on the normal project after the month.
            TestDatabase.Execute(string.Format("INSERT INTO PM_TimeRegistrations (UserID, RegDate, RegTime, TimeTypeID, ProjectID, Comment) VALUES " +
                "({0}, '2026-04-02', 120, {1}, {2}, 'Design'), ({0}, '2026-04-03', 60, {1}, {3}, 'Meeting'), ({0}, '2026-05-01', 30, {1}, {2}, 'Later')",
                user, timeType, project, internalProject));

            GetTimeRecordingsCriteria criteria = new GetTimeRecordingsCriteria { DateFrom = new DateTime(2026, 4, 1), DateTo = new DateTime(2026, 4, 30), EmpIDFrom = "T" + tag, EmpIDTo = "T" + tag };
            // Only Design comes back, because Meeting is on an internal project and Later falls
            // outside the range. ProjectID holds the project's external id, TimeCode the salary
            // type, and Activity its name in the credentials' language.
            TimeRecording[] times = module.GetTimeRecordings(criteria).Select(t => new TimeRecording(t)).ToArray();
            Assert.Equal("Design", times.Single().Comment);
            Assert.Equal(120, times[0].Minutes);
            Assert.Equal("TP" + tag, times[0].ProjectID);
            Assert.Equal("W" + tag, times[0].TimeCode);
            Assert.Equal("Work", times[0].Activity);

            // A second read with the same criteria comes back empty, so the first read leaves its
            // recordings out of later ones.
            Assert.Empty(module.GetTimeRecordings(criteria));
            criteria.TransferAll = 1;
            criteria.TransferInternal = 1;
            // TransferAll brings back recordings already read, and TransferInternal those on
            // internal projects; Later stays out because of its date.
            Assert.Equal(new[] { "Design", "Meeting" }, module.GetTimeRecordings(criteria).Select(t => t.Comment));
        }
    }
}
