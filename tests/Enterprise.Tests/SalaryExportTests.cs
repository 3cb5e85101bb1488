/*
 * Tests a salary export handler against the PM and user tables. xUnit builds a new instance for
 * each test, so the constructor adds fresh time types, articles, two users and their
 * registrations, all marked with a random tag that keeps codes and employee numbers unique in the
 * shared database. Export wraps the query in a fake HttpContext whose response writes into a
 * StringWriter. It sets the handler's private context field and invokes the private export method
 * by reflection, and the tests parse the XML it writes. Other tests check how employees and users
 * select who is exported, how a session id resolves to a user, and that the running site refuses
 * the export.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web;
using System.Xml.Linq;
using PM.SalaryModule.Web;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The SPCS salary export of TimeExportHandler, on the PM tables.
    /// </summary>
    public class SalaryExportTests
    {
        /// <summary>
        /// Adds a base user and its PM row and returns the new UserID.
        /// </summary>
        private static int NewPmUser(string first, string last, string employeeNo, double price)
        {
            // The employee number is appended to the stored last name, which keeps the row unique
            // per run while its first letter stays unchanged.
            TestDatabase.Execute(string.Format("INSERT INTO TELVIRIX_Users (UserName, User_FName, User_LName, Personal_Code_Number) VALUES ('{0}{1}', '{0}', '{1}', '19800101-1234')", first, last + employeeNo));
            int id = Convert.ToInt32(TestDatabase.Scalar("SELECT MAX(UserID) FROM TELVIRIX_Users"));
            // InvariantCulture writes the hourly price with a dot as the decimal separator,
            // whatever the thread culture is.
            TestDatabase.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "INSERT INTO PM_Users (UserID, EmployeNumber, PricePerHour) VALUES ({0}, '{1}', {2})", id, employeeNo, price));
            return id;
        }

        /// <summary>
        /// Runs an insert, then returns the id that the given query reads back.
        /// </summary>
        private static int Insert(string sql, string idSql)
        {
            TestDatabase.Execute(sql);
            return Convert.ToInt32(TestDatabase.Scalar(idSql));
        }

        /// <summary>
        /// Runs the handler's SPCS export with this query, past its licence check.
        /// </summary>
        private static string Export(string query)
        {
            TestDatabase.UseRequest();
            StringWriter output = new StringWriter();
            // The request carries only the query string; everything the handler writes to the
            // response ends up in output.
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/TimeExport.axd", query), new HttpResponse(output));
            HttpContext.Current = context;
            TimeExportHandler handler = new TimeExportHandler();
            // The private method is called without the handler's public entry, so its context must
            // be put into m_context by hand first.
            typeof(TimeExportHandler).GetField("m_context", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(handler, context);
            typeof(TimeExportHandler).GetMethod("ProcessSPCS", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(handler, null);
            return output.ToString();
        }

        /// <summary>
        /// Six hex digits from a new Guid; each test instance gets its own, so its rows and the
        /// codes it asserts on are separate from other runs.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly int anna, bert;

        public SalaryExportTests()
        {
            // These rows are shared by every run, so they are inserted only when missing: the 'UK'
            // language and the VAT salary type setting.
            TestDatabase.Execute("INSERT INTO TELVIRIX_Languages (LanguageID, Is_Active, Is_Default) SELECT 'UK', 1, 1 WHERE NOT EXISTS (SELECT 1 FROM TELVIRIX_Languages WHERE LanguageID = 'UK')");
            TestDatabase.Execute("INSERT INTO PM_Settings (SettingName, SettingValue) SELECT 'SalaryTypeVAT', 'MOMS' WHERE NOT EXISTS (SELECT 1 FROM PM_Settings WHERE SettingName = 'SalaryTypeVAT')");
            // The vacation type is not debitable but is on salary; the test later expects
            // AbsenceType "1" for it.
            int vacation = Insert("INSERT INTO PM_TimeTypes (SalaryType, IsDebitable, OnSalary, CostPerHour) VALUES ('SEM" + tag + "', 0, 1, 0)", "SELECT MAX(TimeTypeID) FROM PM_TimeTypes");
            // The work type's salary type ends in two spaces, yet the test expects its code
            // without them, so the export trims codes.
            int work = Insert("INSERT INTO PM_TimeTypes (SalaryType, IsDebitable, OnSalary, CostPerHour) VALUES ('TID" + tag + "  ', 1, 1, 350)", "SELECT MAX(TimeTypeID) FROM PM_TimeTypes");
            // A debitable type with OnSalary 0; its registrations must be left out of the export.
            Insert("INSERT INTO PM_TimeTypes (SalaryType, IsDebitable, OnSalary) VALUES ('INT" + tag + "', 1, 0)", "SELECT MAX(TimeTypeID) FROM PM_TimeTypes");
            // Names are given only in 'UK'. The '&' in the work name checks that the export
            // escapes XML.
            TestDatabase.Execute("INSERT INTO PM_TimeTypeNames VALUES (" + vacation + ", 'UK', 'Vacation " + tag + "'), (" + work + ", 'UK', 'Work & travel " + tag + "')");
            int mileage = Insert("INSERT INTO PM_Articles (SalaryType, Unit, OnSalary) VALUES ('MIL', 'km', 1)", "SELECT MAX(ArtID) FROM PM_Articles");
            int meals = Insert("INSERT INTO PM_Articles (SalaryType, Unit, OnSalary) VALUES ('MEAL', 'st', 3)", "SELECT MAX(ArtID) FROM PM_Articles");

            anna = NewPmUser("Anna", "Ek", "A" + tag, 400);
            bert = NewPmUser("Bert", "Gran", "B" + tag, 500);
            // The holiday runs from before the period into it. The work entries are 90 + 30
            // minutes on one day, 45 on the next, and one April entry outside the period. The
            // second user has one 480-minute day. The outlays are 12 km at 2.5 with VAT 6, and 2
            // lunches at 60, whose text holds an SQL-doubled quote and angle brackets.
            TestDatabase.Execute(string.Format(@"
                INSERT INTO PM_UserHolidays VALUES ({0}, '2026-02-27', '2026-03-03', 'Ski', {1});
                INSERT INTO PM_TimeRegistrations VALUES ({0}, '2026-03-05', 90, {2}), ({0}, '2026-03-05', 30, {2}), ({0}, '2026-03-06', 45, {2}),
                    ({0}, '2026-04-01', 60, {2}), ({3}, '2026-03-10', 480, {2});
                INSERT INTO PM_ArticleRegistrations (UserID, RegDate, Article, Quantity, Unit, Cost, VatCost, ArtID) VALUES
                    ({0}, '2026-03-05', 'Trip to Lund', 12, NULL, 2.5, 6, {4}),
                    ({3}, '2026-03-11', 'Kid''s <lunch>', 2, 'st', 60, 0, {5});",
                anna, vacation, work, bert, mileage, meals));
            // The highest TimeTypeID is the off-salary type inserted last above, so this entry
            // must not appear.
            TestDatabase.Execute(string.Format("INSERT INTO PM_TimeRegistrations SELECT {0}, '2026-03-12', 30, MAX(TimeTypeID) FROM PM_TimeTypes", anna));
        }

        [Fact]
        public void TheSpcsExportHoldsEmployeesTimesAndOutlays()
        {
            // includeTimeCodes=1 fills the TimeCodes element; users selects both users by their
            // ids.
            XElement data = XElement.Parse(Export("type=SPCS&fromdate=2026-03-01&todate=2026-03-31&includeTimeCodes=1&users=" + anna + "," + bert));

            XElement[] codes = data.Element("TimeCodes").Elements("TimeCode").ToArray();
            XElement vacation = codes.Single(c => (string)c.Attribute("Code") == "SEM" + tag);
            Assert.Equal("Vacation " + tag, (string)vacation.Attribute("TimeCodeName"));
            Assert.Equal("1", (string)vacation.Attribute("AbsenceType"));
            Assert.Equal("Work & travel " + tag, (string)codes.Single(c => (string)c.Attribute("Code") == "TID" + tag).Attribute("TimeCodeName"));

            XElement[] employees = data.Element("SalaryDataEmployee").Elements("Employee").ToArray();
            Assert.Equal(2, employees.Length);
            XElement a = employees.Single(e => (string)e.Attribute("EmploymentNo") == "A" + tag);
            Assert.Equal("AE", (string)a.Attribute("Signature"));
            Assert.Equal("400", (string)a.Attribute("HourlyWage"));
            // One NormalWorkingTimes entry for each of the 31 days in the period.
            Assert.Equal(31, a.Element("NormalWorkingTimes").Elements().Count());

            XElement[] times = a.Element("Times").Elements("Time").ToArray();
            // Vacation 27 Feb - 3 Mar: 8 hours on each day of the period, 1 to 3 March.
            Assert.Equal(new[] { "2026-03-01", "2026-03-02", "2026-03-03" },
                times.Where(t => (string)t.Attribute("TimeCode") == "SEM" + tag).Select(t => (string)t.Attribute("DateOfReport")));
            Assert.All(times.Where(t => (string)t.Attribute("TimeCode") == "SEM" + tag), t => Assert.Equal("8.00", (string)t.Attribute("SumOfHours")));
            // Work: 90 + 30 minutes on 5 March, 45 on 6 March; April and time types off salary are left out.
            Assert.Equal(new[] { "2026-03-05:2.00", "2026-03-06:0.75" },
                times.Where(t => (string)t.Attribute("TimeCode") == "TID" + tag).Select(t => t.Attribute("DateOfReport").Value + ":" + t.Attribute("SumOfHours").Value).OrderBy(s => s));
            // 3 vacation days plus 2 work days make 5. The April entry and the off-salary entry
            // add nothing.
            Assert.Equal(5, times.Length);

            XElement[] outlays = a.Element("RegOutlays").Elements("RegOutlay").ToArray();
            Assert.Equal(2, outlays.Length);
            // 12 × 2.5 gives 30. The registration's Unit is NULL, so "km" comes from the article.
            Assert.Equal("30", (string)outlays[0].Attribute("SumOfPrivate"));
            Assert.Equal("km", (string)outlays[0].Attribute("Unit"));
            Assert.Equal("6", (string)outlays[0].Attribute("SumOfPrivateTax"));
            // The VAT of 6 also comes out as a separate outlay, whose code is the SalaryTypeVAT
            // setting "MOMS".
            Assert.Equal("MOMS", (string)outlays[1].Attribute("OutlayCode"));
            Assert.Equal("6", (string)outlays[1].Attribute("SumOfPrivate"));

            XElement b = employees.Single(e => (string)e.Attribute("EmploymentNo") == "B" + tag);
            // 480 minutes ÷ 60 gives "8.00".
            Assert.Equal("8.00", (string)b.Element("Times").Element("Time").Attribute("SumOfHours"));
            XElement lunch = b.Element("RegOutlays").Elements("RegOutlay").Single();
            Assert.Equal("2", (string)lunch.Attribute("NoOfPrivate"));
            // Quantity 2 × cost 60 gives 120.
            Assert.Equal("120", (string)lunch.Attribute("SumOfPrivate"));
            // After XML parsing, the SQL-doubled quote and the angle brackets come back as plain
            // characters.
            Assert.Equal("Kid's <lunch>", (string)lunch.Attribute("OutlayType"));
        }

        [Fact]
        public void EmployeesAndUsersSelectWhoIsExported()
        {
            // employees filters by employee number. Without includeTimeCodes, the TimeCodes
            // element is present but empty.
            XElement data = XElement.Parse(Export("type=SPCS&fromdate=2026-03-01&todate=2026-03-31&employees=B" + tag));
            Assert.Equal(new[] { "B" + tag }, data.Element("SalaryDataEmployee").Elements("Employee").Select(e => (string)e.Attribute("EmploymentNo")));
            Assert.Empty(data.Element("TimeCodes").Elements());

            // When users is given too, it decides: the first user is exported although employees
            // names the second.
            data = XElement.Parse(Export("type=SPCS&fromdate=2026-03-01&todate=2026-03-31&employees=B" + tag + "&users=" + anna));
            Assert.Equal(new[] { "A" + tag }, data.Element("SalaryDataEmployee").Elements("Employee").Select(e => (string)e.Attribute("EmploymentNo")));

            // An employee number that matches no one gives an empty employee list, not an error.
            data = XElement.Parse(Export("type=SPCS&fromdate=2026-03-01&todate=2026-03-31&employees=nobody"));
            Assert.Empty(data.Element("SalaryDataEmployee").Elements());
        }

        [Fact]
        public void ASessionFindsItsUserAndAnUnknownOneNone()
        {
            string session = "S" + tag;
            // Ties a session id to the first user, as the handler's session lookup expects.
            TestDatabase.Execute("INSERT INTO TELVIRIX_UserSessions (SessionID, UserID, IPAddress) VALUES ('" + session + "', " + anna + ", '10.0.0.1')");
            TestDatabase.UseRequest();
            TimeExportHandler handler = new TimeExportHandler();
            FieldInfo context = typeof(TimeExportHandler).GetField("m_context", BindingFlags.Instance | BindingFlags.NonPublic);
            // Only CurrentUser is read, so the response goes to TextWriter.Null. The user is
            // resolved from the SessionID in the request held by m_context.
            context.SetValue(handler, new HttpContext(new HttpRequest("", "http://localhost/TimeExport.axd", "SessionID=" + session), new HttpResponse(TextWriter.Null)));
            Assert.Equal(anna, handler.CurrentUser.ID);

            handler = new TimeExportHandler();
            context.SetValue(handler, new HttpContext(new HttpRequest("", "http://localhost/TimeExport.axd", "SessionID=unknown"), new HttpResponse(TextWriter.Null)));
            // An unknown session id gives null rather than an exception.
            Assert.Null(handler.CurrentUser);
        }

        [Fact]
        public void TheSiteRefusesTheExportWithoutALicence()
        {
            // Goes through the running site. The refusal comes back as status 200 with a script
            // alert and no export data.
            SiteClient site = new SiteClient();
            site.Get("TimeExport.axd?type=SPCS&fromdate=2026-03-01&todate=2026-03-31&SessionID=S" + tag);
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains("alert('Invalid License.')", site.Body);
            Assert.DoesNotContain("SalaryData", site.Body);
        }
    }
}
