/*
 * Reads payroll data for the salary export from the database and maps each result row onto the
 * salary module's domain objects. Every public method records whether the shared connection was
 * already open, opens it, and in its finally block closes it only if it was closed on entry, so
 * one public method can call another without closing the caller's connection.
 * GetSalaryDetailReport is the main entry point. It makes one PMSalaryDetails per distinct user,
 * then fills it from three queries: absences, time registrations summed per day and salary expense
 * articles. The Read* helpers rely on the exact column order of the SQL constants they are paired
 * with.
 */
using System;
using System.Collections.Generic;
using PM.SalaryModule.Domain;
using PM.SalaryModule.Domain.Time;
using Rentara.Repository;
using System.Data.Common;
using PM.SalaryModule.Domain.Sys;
using PM.SalaryModule.Domain.Report;

namespace PM.SalaryModule.Repository
{
    public class PMRepository : NBRepository
    {
        /// <summary>
        /// Returns the LanguageID of the row flagged as both active and default; GetTimeCodes uses
        /// it when the caller gives no language.
        /// </summary>
        internal const string sql_getDefaultLanguage = "SELECT LanguageID FROM TELVIRIX_Languages WHERE Is_Active = 1 AND Is_Default = 1";
        /// <summary>
        /// Has no user or date filter of its own, so callers append further AND clauses. Column 0
        /// is the user ID, which the caller reads; ReadSalaryVacancy reads columns 1 to 4 in this
        /// order.
        /// </summary>
        internal const string sql_getUserVacancy = "SELECT " +
                "uh.UserID, " +
                "uh.DateFrom, " +
                "uh.DateTo,  " +
                "uh.UserText, " +
                "tt.SalaryType " +
            "FROM " +
                "PM_UserHolidays uh, " +
                "PM_TimeTypes tt " +
            "WHERE " +
                "uh.TimeTypeID = tt.TimeTypeID";
        /// <summary>
        /// Must be followed by any extra AND filters and then by sql_getUserTimeReportGroupBy,
        /// because the Sum column needs the GROUP BY. The result is one row per user, day and
        /// salary type.
        /// </summary>
        internal const string sql_getUserTimeReport = "SELECT " +
                "tr.UserID, " +
                "tr.RegDate, " +
                "Sum(tr.RegTime), " +
                "tt.SalaryType " +
            "FROM " +
                "PM_TimeRegistrations tr, " +
                "PM_TimeTypes tt " +
            "WHERE " +
                "tt.TimeTypeID = tr.TimeTypeID " +
                "AND tt.OnSalary <> 0";
        internal const string sql_getUserTimeReportGroupBy = " GROUP BY " +
                "tr.UserID, tr.RegDate, tt.SalaryType";
        /// <summary>
        /// The single placeholder is bound to the language ID. ReadTimeCode relies on these seven
        /// columns in this order.
        /// </summary>
        internal const string sql_getTimeCodes = "SELECT " +
                "tt.TimeTypeID, " +
                "ttn.TimeTypeName, " +
                "tt.SalaryType,  " +
                "tt.CostPercent, " +
                "tt.CostPerHour, " +
                "tt.IsDebitable, " +
                "tt.OnSalary " +
            "FROM " +
                "PM_TimeTypes tt, " +
                "PM_TimeTypeNames ttn " +
            "WHERE " +
                "tt.TimeTypeID = ttn.TimeTypeID " +
                "AND ttn.LanguageID = ?";
        /// <summary>
        /// Column 2 is a literal empty string, so ReadUser's Password slot gets that value and
        /// never the stored password. The columns line up with ReadUser's sequential reads from
        /// index 0 to 25.
        /// </summary>
        internal const string sql_getUserWithoutPassword =
            "SELECT " +
                "au.UserID, au.UserName, '', " +
                "au.User_FName, au.User_LName, au.Address, " +
                "au.Zipcode, au.City, au.Country, " +
                "au.Phonenumber, au.Cellphonenumber, au.Fax, " +
                "au.Email, au.Active_Status, au.Language, " +
                "au.Personal_Code_Number, au.CompID, " +
                "pu.UserRole, pu.Active_Status, pu.ProjectOrder, " +
                "pu.DepartmentID, pu.ResultUnit, pu.CostPerHour, " +
                "pu.PricePerHour, pu.UserRights, pu.EmployeNumber " +
            "FROM " +
                "TELVIRIX_Users au, " +
                "PM_Users pu " +
            "WHERE " +
                "au.UserID = pu.UserID";
        
        public string GetDefaultLanguage()
        {
            // "UK" is passed to IsNull as the default, and that value is returned when the query
            // yields no row or a null LanguageID.
            string langId = "UK";

            // Remembering the prior state lets the finally block leave a connection that some
            // caller opened untouched.
            bool cnOpen = Connection.State == System.Data.ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = CreateCommand(sql_getDefaultLanguage);
                langId = IsNull<string>(cmd.ExecuteScalar(), langId);
            }
            finally { if (!cnOpen) CloseConnection(); }

            return langId;
        }
        public string GetVatCode()
        {
            string vatCode = "";

            bool cnOpen = Connection.State == System.Data.ConnectionState.Open;
            OpenConnection();
            try
            {
                // The setting name goes in as a parameter; an empty string is the fallback when no
                // such setting row exists.
                DbCommand cmd = CreateCommand("SELECT SettingValue FROM PM_Settings WHERE " +
                    "SettingName = ?", NewParameter("SalaryTypeVAT"));
                vatCode = IsNull<string>(cmd.ExecuteScalar(), "");
            }
            finally { if (!cnOpen) CloseConnection(); }

            return vatCode;
        }
		/// <summary>
		/// Returns one PMSalaryDetails per distinct user in the list, in first-seen order, with
		/// absences, daily time totals and expense articles attached. A null list selects all
		/// active users; an empty list returns an empty result without running any query.
		/// </summary>
		public PMSalaryDetailsList GetSalaryDetailReport(
            PMUserCollection users, DateTime fromDate, DateTime toDate)
		{
            PMSalaryDetailsList lst = new PMSalaryDetailsList();

            bool cnOpen = Connection.State == System.Data.ConnectionState.Open;
            OpenConnection();
            try
            {
                // GetUsers runs on the connection opened above, so it does not close it.
                if (users == null) users = GetUsers();

                if (users.Count > 0)
                {
                    string sUsers = "";
                    int userid;
                    PMSalaryDetails detail;
                    Dictionary<int, PMSalaryDetails> dicUsers = new Dictionary<int, PMSalaryDetails>();
                    

                    foreach (PMUser user in users)
                    {
                        // The dictionary drops duplicate user IDs and later routes each result row
                        // to its user's details object.
                        if (!dicUsers.ContainsKey(user.ID))
                        {
                            sUsers += ", " + user.ID;
                            detail = new PMSalaryDetails();
                            detail.DateFrom = fromDate;
                            detail.DateTo = toDate;
                            detail.Employee = user;
                            lst.Add(detail);
                            dicUsers.Add(user.ID, detail);
                        }
                    }
                    // TrimStart strips the leading comma and space. For example, IDs 12 and 15
                    // build ", 12, 15", which becomes "12, 15" for the IN lists below.
                    sUsers = sUsers.TrimStart(", ".ToCharArray());

                    // Get absence
                    DbCommand cmd = CreateCommand(sql_getUserVacancy +
                        " AND uh.UserID IN (" + sUsers + ")" +
                        " AND uh.DateTo > ? AND uh.DateFrom < ?",
                        NewParameter(fromDate), NewParameter(toDate));
                    // The command carries fromDate and toDate as its two parameters. An absence
                    // counts when it overlaps the period strictly: it must end after fromDate and
                    // start before toDate.
                    DbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // Rows whose user ID reads as -1, or that belong to no requested user, are
                        // skipped.
                        userid = ObjToInt(reader[0], -1);
                        if (userid > -1 && dicUsers.ContainsKey(userid))
                        {
                            dicUsers[userid].Vacancy.Add(ReadSalaryVacancy(reader));
                        }
                    }
                    reader.Close();

                    // Get time registrations
                    cmd.CommandText = sql_getUserTimeReport +
                        " AND tr.UserID IN (" + sUsers + ")" +
                        " AND tr.RegDate >= ? AND tr.RegDate <= ?" +
                        sql_getUserTimeReportGroupBy;
                    // Only CommandText changes here. The same two parameters stay bound, so the
                    // inclusive RegDate range uses the same fromDate and toDate.
                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        userid = ObjToInt(reader[0], -1);
                        if (userid > -1 && dicUsers.ContainsKey(userid))
                        {
                            dicUsers[userid].TimeRegistrations.Add(ReadSalaryTimeRegistration(reader));
                        }
                    }
                    reader.Close();

                    // Expences
                    cmd.CommandText = "SELECT " +
                            "a.UserID, " +
                            "a.RegDate, " +
                            "b.SalaryType, " +
                            "a.Article, " +
                            "a.Quantity, " +
                            "a.Unit, " +
                            "b.Unit, " +
                            "a.Cost, " +
                            "a.VatCost, " +
                            "b.OnSalary " +
                        "FROM " +
                            "PM_ArticleRegistrations a, " +
                            "PM_Articles b " +
                        "WHERE " +
                            "a.ArtID = b.ArtID " +
                            "AND b.OnSalary > 0 " +
                            "AND a.UserID IN (" + sUsers + ") " +
                            "AND a.RegDate >= ? " +
                            "AND a.RegDate <= ?";
                    // Same reuse of the two date parameters. Only articles whose OnSalary is above
                    // zero are returned, and each row keeps its OnSalary flags for the export.
                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        userid = ObjToInt(reader[0], -1);
                        if (userid > -1 && dicUsers.ContainsKey(userid))
                        {
                            dicUsers[userid].ArticleRegistrations.Add(ReadSalaryArticleRegistration(reader));
                        }
                    }
                    reader.Close();
                }
            }
            finally { if (!cnOpen) CloseConnection(); }
            return lst;
		}
        /// <summary>
        /// Column 0 (the user ID) was already read by the caller. The reader's columns map onto
        /// date, salary type, article text, quantity, unit, cost, VAT cost and OnSalary.
        /// </summary>
        private PMSalaryArticleRegistration ReadSalaryArticleRegistration(DbDataReader reader)
        { 
            PMSalaryArticleRegistration reg = new PMSalaryArticleRegistration();
            reg.Date = ObjTo<DateTime>(reader[1], DateTime.Today);
            reg.Code = IsNull<string>(reader[2], "");
            reg.Name = IsNull<string>(reader[3], "");
            reg.Count = ObjToInt(reader[4], 0);
            // The registration's own unit comes first; if it is null, the article's default unit
            // from column 6 is used.
            reg.Unit = IsNull<string>(reader[5], IsNull<string>(reader[6], ""));
            reg.Cost = ObjTo<double>(reader[7], 0.0);
            reg.VatCost = ObjTo<double>(reader[8], 0.0);
            reg.OnSalary = ObjToInt(reader[9], 0);
            return reg;
        }
        /// <summary>
        /// Starts at column 1 because the caller consumed the user ID at column 0. Each property's
        /// initial value is passed as its default.
        /// </summary>
        internal PMSalaryVacancy ReadSalaryVacancy(DbDataReader reader)
        {
            PMSalaryVacancy vac = new PMSalaryVacancy();
            int pos = 1;
            vac.DateFrom = IsNull<DateTime?>(reader[pos++], vac.DateFrom);
            vac.DateTo = IsNull<DateTime?>(reader[pos++], vac.DateTo);
            vac.Text = IsNull<string>(reader[pos++], vac.Text);
            vac.TimeCode = IsNull<string>(reader[pos++], vac.TimeCode);
            return vac;
        }
        internal PMSalaryTimeRegistration ReadSalaryTimeRegistration(DbDataReader reader)
        { 
            PMSalaryTimeRegistration reg = new PMSalaryTimeRegistration();
            int pos = 1;
            reg.Date = IsNull<DateTime>(reader[pos++], reg.Date);
            // Minutes receives the summed RegTime for that day and salary type; the export divides
            // it by 60 to get hours.
            reg.Minutes = ObjToInt(reader[pos++], reg.Minutes);
            reg.TimeCode = IsNull<string>(reader[pos++], reg.TimeCode);
            return reg;
        }
		public PMTimeCodeList GetTimeCodes()
		{
            return GetTimeCodes(null);
		}
        /// <summary>
        /// A null or empty languageId is replaced by the default language. The default lookup runs
        /// on this method's open connection.
        /// </summary>
        public PMTimeCodeList GetTimeCodes(string languageId)
        {
            PMTimeCodeList lst = new PMTimeCodeList();

            bool cnOpen = Connection.State == System.Data.ConnectionState.Open;
            OpenConnection();
            try
            {
                if (string.IsNullOrEmpty(languageId)) languageId = GetDefaultLanguage();
                string sqlStatement = sql_getTimeCodes;

                DbCommand cmd = CreateCommand(sqlStatement, NewParameter(languageId));
                DbDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    lst.Add(ReadTimeCode(reader));
                }
                reader.Close();
            }
            finally { if (!cnOpen) CloseConnection(); }

            return lst;
        }
        /// <summary>
        /// Builds the time code from the columns in query order. IsDebitable becomes true for any
        /// nonzero value, and OnSalary is passed on as an int.
        /// </summary>
        internal PMTimeCode ReadTimeCode(DbDataReader reader)
        {
            int idIndex = 0;
            return new PMTimeCode(ObjToInt(reader[idIndex++], -1), IsNull<string>(reader[idIndex++], ""),
                IsNull<string>(reader[idIndex++], ""), IsNull<double>(reader[idIndex++], 0.0),
                IsNull<double>(reader[idIndex++], 0.0), ObjToInt(reader[idIndex++], 0) != 0, ObjToInt(reader[idIndex++], 0));
        }
		/// <summary>
		/// Returns only users who are active both in TELVIRIX_Users and in PM_Users.
		/// </summary>
		public PMUserCollection GetUsers()
		{
            PMUserCollection users = new PMUserCollection();

            bool cnOpen = Connection.State == System.Data.ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = CreateCommand(sql_getUserWithoutPassword + 
                    " AND au.Active_Status = 1 AND pu.Active_Status = 1");
                DbDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    users.AddUser(ReadUser(reader));
                }
                reader.Close();
            }
            finally { if (!cnOpen) CloseConnection(); }

            return users;
		}
		/// <summary>
		/// Returns null when no user with that ID exists or when the user is inactive in either
		/// table; only the first row is read.
		/// </summary>
		public PMUser GetUser(int id)
		{
            PMUser user = null;

            bool cnOpen = Connection.State == System.Data.ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = CreateCommand(sql_getUserWithoutPassword +
                        " AND au.Active_Status = 1 AND pu.Active_Status = 1 AND au.UserID = ?", NewParameter(id));
                DbDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    user = ReadUser(reader);
                }
                reader.Close();
            }
            finally { if (!cnOpen) CloseConnection(); }

            return user;
		}
		/// <summary>
		/// A null or empty ip means no IP filter, so the session ID alone selects the user. A
		/// missing session gives -1 and a null result, and an inactive user also yields null
		/// through GetUser.
		/// </summary>
		public PMUser GetUserBySession(string sessionId, string ip)
		{
            PMUser user = null;

            bool cnOpen = Connection.State == System.Data.ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = CreateCommand("SELECT UserID FROM TELVIRIX_UserSessions WHERE SessionID = ?", NewParameter(sessionId));
                if (!string.IsNullOrEmpty(ip))
                {
                    cmd.CommandText += " AND IPAddress = ?";
                    cmd.Parameters.Add(NewParameter(ip));
                }
                int id = ObjToInt(cmd.ExecuteScalar(), -1);
                if (id > -1)
                {
                    user = GetUser(id);
                }
            }
            finally { if (!cnOpen) CloseConnection(); }

            return user;
		}

        /// <summary>
        /// Reads columns strictly in sql_getUserWithoutPassword order through the running pos
        /// counter, so adding or reordering a column there means changing this method too.
        /// </summary>
        internal PMUser ReadUser(DbDataReader reader)
        {
            PMUser user = new PMUser();

            int pos = 0;

            user.ID = ObjToInt(reader[pos++], user.ID);
            user.Username = IsNull<string>(reader[pos++], user.Username);
            // Column 2 is the query's empty string literal.
            user.Password = IsNull<string>(reader[pos++], user.Password);
            user.FirstName = IsNull<string>(reader[pos++], user.FirstName);
            user.LastName = IsNull<string>(reader[pos++], user.LastName);
            user.Address = IsNull<string>(reader[pos++], user.Address);
            user.ZipCode = IsNull<string>(reader[pos++], user.ZipCode);
            user.City = IsNull<string>(reader[pos++], user.City);
            user.Country = IsNull<string>(reader[pos++], user.Country);
            user.Phone = IsNull<string>(reader[pos++], user.Phone);
            user.CellPhone = IsNull<string>(reader[pos++], user.CellPhone);
            user.Fax = IsNull<string>(reader[pos++], user.Fax);
            user.EMail = IsNull<string>(reader[pos++], user.EMail);
            // au.Active_Status becomes a flag, where any nonzero value counts as active; the PM
            // table's status at column 18 is mapped the same way below.
            user.ActiveTELVIRIX = ObjToInt(reader[pos++], 0) != 0;
            user.Language = IsNull<string>(reader[pos++], user.Language);
            user.PersonalNo = IsNull<string>(reader[pos++], user.PersonalNo);
            user.CompID = ObjToInt(reader[pos++], user.CompID);
            user.UserRole = ObjToEnum<PMUserRole>(reader[pos++], user.UserRole);
            user.ActivePM = ObjToInt(reader[pos++], 0) != 0;
            user.ProjectOrder = ObjToEnum<PMProjectSortOrder>(reader[pos++], user.ProjectOrder);
            user.DepartmentID = ObjToInt(reader[pos++], user.DepartmentID);
            user.ResultUnit = IsNull<string>(reader[pos++], user.ResultUnit);
            user.CostPerHour = IsNull<double>(reader[pos++], user.CostPerHour);
            user.PricePerHour = IsNull<double>(reader[pos++], user.PricePerHour);
            user.UserRights = ObjToEnum<PMUserRights>(reader[pos++], user.UserRights);
            user.EmployeNumber = IsNull<string>(reader[pos++], user.EmployeNumber);

            return user;
        }
    }
}
