/*
 * Reads and writes the PM database for the sync service through positional ODBC parameters: each
 * query is built as SQL text plus a list of values whose order must match the order of its "?"
 * marks. Reads turn rows of object arrays into the PM domain objects by column position. Most
 * writes are upserts: an UPDATE, with an INSERT when the row is missing or the UPDATE returns 0,
 * or an INSERT of a bare key row followed by one UPDATE of all fields. Customers are found or
 * created through CustomerId, which both customer writers share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BRANODEX.EcoSyncModule.Domain;
using PM.EcoSyncModule.Domain;
using TELVIRIX.Domain;

namespace PM.EcoSyncModule.Repository
{
    /// <summary>
    /// The PM database of the EcoSync module (ODBC DSN from the registry): projects, customers, result units,
    /// invoices, vouchers, users and time registrations (PM_* and TELVIRIX_* tables).
    /// </summary>
    public class PMRepository : PM.Module.Repository.Repository
    {
        /// <summary>
        /// The only "?" sits in the join on the language, ahead of the WHERE, so every caller's
        /// value list must start with the language id. "WHERE 1 = 1" lets each filter just append "
        /// AND ..." without checking whether a condition came before. The readers pick the 24
        /// columns by position (0 ProjectID to 23 Probability), so adding or moving a column shifts
        /// every index below it.
        /// </summary>
        private const string sql_projects =
            "SELECT p.ProjectID, p.ProjectExtID, p.Title, p.OrderNo, p.StartDate, p.EndDate, p.Status, " +
            "p.CustomerID, c.CustomerNo, c.Name, p.ManagerID, au.User_FName, au.User_LName, p.ResultUnitID, " +
            "COALESCE(rn.Name, r.Name), p.ProjectGroup, p.ProjectType, pu.EmployeNumber, p.SuperDirector, " +
            "p.CostModel, p.PriceModel, p.FixedPrice, p.NoOfPayment, p.Probability " +
            "FROM PM_Projects p " +
            "LEFT JOIN PM_Customers c ON c.CustomerID = p.CustomerID " +
            "LEFT JOIN TELVIRIX_Users au ON au.UserID = p.ManagerID " +
            "LEFT JOIN PM_Users pu ON pu.UserID = p.ManagerID " +
            "LEFT JOIN PM_ResultUnits r ON r.ResultUnitID = p.ResultUnitID " +
            "LEFT JOIN PM_ResultUnitNames rn ON rn.ResultUnitID = p.ResultUnitID AND rn.LanguageID = ? " +
            "WHERE 1 = 1";

        /// <summary>
        /// ReadCustomer2 and GetCustomers read these 22 columns by position (0 CustomerID, 1
        /// CustomerNo, ... 21 Info); GetProjects(IGetProjectsCriteria) uses it without ORDER BY,
        /// GetCustomers with one.
        /// </summary>
        private const string sql_customers =
            "SELECT CustomerID, CustomerNo, Name, OrganisationNo, AddressLine1, AddressLine2, AddressLine3, ZipCode, City, " +
            "Country, Phone, Fax, CellPhone, EMail, WWW, Export, FolderName, Department, CountryGroup, PricePerHour, " +
            "CostPerHour, Info FROM PM_Customers";

        /// <summary>
        /// Builds the ODBC connection string from a DSN name and credentials; the connection itself
        /// is owned by the base Repository.
        /// </summary>
        public PMRepository(string server, string login, string pwd)
        {
            Connection.ConnectionString = String.Format("DSN={0};UID={1};PWD={2}", server, login, pwd);
        }

        #region Users and settings

        /// <summary>
        /// True only when exactly this name and password match a user who is active in both
        /// TELVIRIX_Users and PM_Users; a user active in just one of the two tables fails.
        /// </summary>
        public bool ValidateUser(string username, string password)
        {
            // Null name or password is sent as an empty string, so the query still gets both
            // parameters.
            return ObjToInt(ReadRows("SELECT COUNT(*) FROM TELVIRIX_Users au, PM_Users pu WHERE au.UserID = pu.UserID " +
                "AND au.UserName = ? AND au.Password = ? AND au.Active_Status = 1 AND pu.Active_Status = 1",
                username ?? "", password ?? "")[0][0], 0) > 0;
        }

        /// <summary>
        /// Takes the first matching row; a missing setting and a NULL value both give defaultValue.
        /// </summary>
        public string GetSettingValue(string name, string defaultValue)
        {
            List<object[]> rows = ReadRows("SELECT SettingValue FROM PM_Settings WHERE SettingName = ?", name);
            return rows.Count > 0 ? IsNull<string>(rows[0][0], defaultValue) : defaultValue;
        }

        /// <summary>
        /// Passing null as the default makes a missing or NULL setting reach int.TryParse as null,
        /// which fails, so defaultValue is returned: "15" gives 15, "abc" or no row gives
        /// defaultValue.
        /// </summary>
        public int GetSettingValueAsInt(string name, int defaultValue)
        {
            int value;
            return int.TryParse(GetSettingValue(name, null), out value) ? value : defaultValue;
        }

        /// <summary>
        /// Upsert: when the UPDATE returns 0 the setting is inserted, so the first write creates
        /// the row and later writes change it.
        /// </summary>
        private void SetSettingValue(string name, string value)
        {
            if (Execute("UPDATE PM_Settings SET SettingValue = ? WHERE SettingName = ?", value, name) == 0)
                Execute("INSERT INTO PM_Settings (SettingName, SettingValue) VALUES (?, ?)", name, value);
        }

        /// <summary>
        /// Adds or updates users by employee number; a new user is refused when the licence's number of users is reached
        /// (maxUsers below 0: a licence that gives none). A field that is not sent (null, or -1: TELVIRIX.Server.Domain.User's
        /// defaults, which its XML leaves out) keeps what the row holds; a new user gets the table's defaults.
        /// </summary>
        public ISetUserResult[] SetUsers(IAGSUser[] users, int maxUsers)
        {
            // One result per input user, in input order, whether it was saved or refused.
            List<ISetUserResult> results = new List<ISetUserResult>();
            foreach (IAGSUser user in users)
            {
                // EmployeeNo is checked before Username, so a user missing both reports only the
                // EmployeeNo field.
                if (String.IsNullOrEmpty(user.EmployeeNo))
                {
                    results.Add(new PMSetUserResult(user.EmployeeNo, "EmployeeNo", user.EmployeeNo));
                    continue;
                }
                if (String.IsNullOrEmpty(user.Username))
                {
                    results.Add(new PMSetUserResult(user.EmployeeNo, "Username", user.Username));
                    continue;
                }

                // Employee number is the key that joins incoming users to rows; an existing user
                // is updated even if the licence count has already been reached.
                List<object[]> found = ReadRows("SELECT UserID FROM PM_Users WHERE EmployeNumber = ?", user.EmployeeNo);
                int userId;
                if (found.Count > 0)
                {
                    userId = ObjToInt(found[0][0], -1);
                }
                else
                {
                    int activeUsers = ObjToInt(ReadRows("SELECT COUNT(*) FROM PM_Users WHERE Active_Status = 1")[0][0], 0);
                    // Only a new user counts against the licence. With maxUsers 10: 9 active users
                    // lets the new one in, 10 refuses it with code 420.
                    if (maxUsers < 0 || activeUsers >= maxUsers)
                    {
                        results.Add(new PMSetUserResult { EmployeeNo = user.EmployeeNo, ErrorCode = 420,
                            Description = String.Format("The licence allows {0} users.", maxUsers) });
                        continue;
                    }
                    // The new TELVIRIX_Users row gets only the name here; all other fields come
                    // from UpdateSent below.
                    Execute("INSERT INTO TELVIRIX_Users (UserName) VALUES (?)", user.Username);
                    // MAX(UserID) for this name takes the row just inserted even when older rows
                    // share the same user name.
                    userId = ObjToInt(ReadRows("SELECT MAX(UserID) FROM TELVIRIX_Users WHERE UserName = ?", user.Username)[0][0], -1);
                    // Links the PM_Users row to the same UserID, so both tables carry the user
                    // under one id.
                    Execute("INSERT INTO PM_Users (UserID, EmployeNumber) VALUES (?, ?)", userId, user.EmployeeNo);
                }

                // Writes only the fields that were sent; for a new user the rest stay at the table
                // defaults.
                UpdateSent("TELVIRIX_Users", userId, "UserName", user.Username, "User_FName", user.FirstName, "User_LName", user.FamilyName,
                    "Personal_Code_Number", user.BirthDate, "Address", user.Address, "Zipcode", user.PostalCode, "City", user.Town,
                    "Phonenumber", user.PhoneNo, "Fax", user.FaxNo, "Cellphonenumber", user.MobileNo, "Email", user.EmailAddress,
                    "Language", user.Language);
                // An empty or null password leaves the stored password as it is.
                if (!String.IsNullOrEmpty(user.Password))
                    Execute("UPDATE TELVIRIX_Users SET Password = ? WHERE UserID = ?", user.Password, userId);
                UpdateSent("PM_Users", userId, "UserRole", user.UserRole, "UserRights", user.UserAccess, "ResultUnit", user.ResultUnit,
                    "CostPerHour", user.CostPerHour, "PricePerHour", user.PricePerHour);
                results.Add(new PMSetUserResult { EmployeeNo = user.EmployeeNo });
            }
            return results.ToArray();
        }

        /// <summary>
        /// Sets the columns (name, value, name, value, ...) of the user's row whose value was sent: not null, not -1.
        /// </summary>
        private void UpdateSent(string table, int userId, params object[] columnsAndValues)
        {
            // sets and values grow in step so each "column = ?" lines up with its value.
            List<string> sets = new List<string>();
            List<object> values = new List<object>();
            // Walks the arguments two at a time: even index is the column name, odd index its
            // value.
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                object value = columnsAndValues[i + 1];
                // Only a boxed int or double -1 counts as not sent. Example: ("UserRole", -1,
                // "ResultUnit", "R1") builds "UPDATE PM_Users SET ResultUnit = ? WHERE UserID = ?"
                // with values ["R1", userId].
                if (value == null || (value is int && (int)value == -1) || (value is double && (double)value == -1))
                    continue;
                sets.Add(columnsAndValues[i] + " = ?");
                values.Add(value);
            }
            // The user id goes last because its "?" is the last one, in the WHERE clause.
            values.Add(userId);
            // When no column was sent no statement runs at all, since "SET" with nothing after it
            // would not be valid SQL.
            if (sets.Count > 0)
                Execute("UPDATE " + table + " SET " + String.Join(", ", sets.ToArray()) + " WHERE UserID = ?", values.ToArray());
        }

        #endregion

        #region Projects

        /// <summary>
        /// With GetAll set no filter is added and every project is returned, ordered by internal
        /// id.
        /// </summary>
        public IAGSProject[] GetProjects(IAGSGetProjectParam param, string lang)
        {
            string sql = sql_projects;
            // The language comes first because it fills the "?" in sql_projects' join, before any
            // filter value.
            List<object> values = new List<object> { lang ?? "" };
            if (!param.GetAll)
            {
                // Overlap test: a project from day 10 to day 20 matches a range from day 15 to day
                // 25, since Start 10 <= To 25 and End 20 >= From 15. To is added before From to
                // follow the order of the two "?" marks.
                if (param.Date != null && param.Date.HasValue)
                {
                    sql += " AND p.StartDate <= ? AND p.EndDate >= ?";
                    values.Add(param.Date.To);
                    values.Add(param.Date.From);
                }
                // Both ranges are inclusive at both ends and skipped when not set.
                AddRange(ref sql, values, "p.ProjectID", param.ProjectID);
                AddRange(ref sql, values, "p.ProjectExtID", param.ProjectExtID);
                // TELVIRIXProjectStatus.All adds no status filter; any other value filters on its
                // int value.
                if (param.Status != TELVIRIXProjectStatus.All)
                {
                    sql += " AND p.Status = ?";
                    values.Add((int)param.Status);
                }
            }

            List<IAGSProject> projects = new List<IAGSProject>();
            foreach (object[] row in ReadRows(sql + " ORDER BY p.ProjectID", values.ToArray()))
            {
                // Columns 15 to 23 are read but not used here. The manager name joins first and
                // last name and trims, so "Ann" with no last name gives "Ann" and two NULLs give
                // "".
                projects.Add(new PMProject
                {
                    ProjectID = ObjToInt(row[0], -1),
                    ProjectExtID = IsNull(row[1], ""),
                    Title = IsNull(row[2], ""),
                    OrderNo = IsNull(row[3], ""),
                    Start = IsNull(row[4], DateTime.MinValue),
                    End = IsNull(row[5], DateTime.MinValue),
                    Status = (TELVIRIXProjectStatus)ObjToInt(row[6], 0),
                    CustomerID = ObjToInt(row[7], -1),
                    CustomerNo = IsNull(row[8], ""),
                    CustomerName = IsNull(row[9], ""),
                    ManagerID = ObjToInt(row[10], -1),
                    ManagerName = (IsNull(row[11], "") + " " + IsNull(row[12], "")).Trim(),
                    ResultUnitID = IsNull(row[13], ""),
                    ResultUnitName = IsNull(row[14], ""),
                });
            }
            return projects.ToArray();
        }

        /// <summary>
        /// Here projects are keyed by their external id (ProjectExtID) and leaders by employee
        /// number, unlike the AGS overload, which uses internal ids.
        /// </summary>
        public IProject[] GetProjects(IGetProjectsCriteria criteria, string lang)
        {
            string sql = sql_projects;
            // The language is first in the list for the join's "?" in sql_projects.
            List<object> values = new List<object> { lang ?? "" };
            // Each bound is optional on its own, so only From gives an open range upward and only
            // To an open range downward.
            AddRange(ref sql, values, "p.ProjectExtID", criteria.ProjectIDFrom, criteria.ProjectIDTo);
            AddRange(ref sql, values, "pu.EmployeNumber", criteria.ProjectLeaderFrom, criteria.ProjectLeaderTo);
            // A TransferInternal of 0 leaves internal projects out; any other value keeps them.
            if (criteria.TransferInternal == 0)
                sql += " AND p.IsInternal = 0";

            // All customers are loaded once into a dictionary by CustomerID, so each project row
            // needs a lookup, not a query.
            Dictionary<int, ICustomer> customers = new Dictionary<int, ICustomer>();
            foreach (object[] row in ReadRows(sql_customers))
                customers[ObjToInt(row[0], -1)] = ReadCustomer2(row);

            List<IProject> projects = new List<IProject>();
            foreach (object[] row in ReadRows(sql + " ORDER BY p.ProjectExtID", values.ToArray()))
            {
                ICustomer customer;
                // A project whose customer id is not in the dictionary gets a null Customer, as
                // TryGetValue leaves the out value at its default.
                customers.TryGetValue(ObjToInt(row[7], -1), out customer);
                // Dates stay null when the column is NULL, unlike the AGS overload, which uses
                // DateTime.MinValue.
                projects.Add(new PMProject2
                {
                    ProjectID = IsNull(row[1], ""),
                    ProjectName = IsNull(row[2], ""),
                    StartDate = IsNull<DateTime?>(row[4], null),
                    EndDate = IsNull<DateTime?>(row[5], null),
                    Status = ObjToInt(row[6], 0),
                    ResultUnit = IsNull(row[13], ""),
                    ProjectGroup = IsNull(row[15], ""),
                    ProjectType = IsNull(row[16], ""),
                    ProjectLeader = IsNull(row[17], ""),
                    SuperDirector = IsNull(row[18], ""),
                    CostModel = ObjToInt(row[19], 0),
                    PriceModel = ObjToInt(row[20], 0),
                    FixedPrice = IsNull(row[21], 0.0),
                    NoOfPayment = ObjToInt(row[22], 0),
                    Probability = IsNull(row[23], 0.0),
                    Customer = customer,
                });
            }
            return projects.ToArray();
        }

        /// <summary>
        /// Adds or updates projects by their id (PM_Projects.ProjectExtID), with their customers.
        /// </summary>
        public ISetProjectResult[] SetProjects(IProject[] projects)
        {
            List<ISetProjectResult> results = new List<ISetProjectResult>();
            foreach (IProject project in projects)
            {
                // Each check refuses only this project with code 410 and the field name; the loop
                // goes on with the next one.
                if (String.IsNullOrEmpty(project.ProjectID))
                {
                    results.Add(new PMSetProjectResult(project.ProjectID, "ProjectID", project.ProjectID, 410, "Invalid data."));
                    continue;
                }
                if (String.IsNullOrEmpty(project.ProjectName))
                {
                    results.Add(new PMSetProjectResult(project.ProjectID, "ProjectName", project.ProjectName, 410, "Invalid data."));
                    continue;
                }
                // DBNull.Value makes the UPDATE store NULL, so a project sent without a leader
                // loses the manager it had.
                object managerId = DBNull.Value;
                // The leader must already be a PM user, found by employee number; an unknown
                // number refuses the project before anything is written.
                if (!String.IsNullOrEmpty(project.ProjectLeader))
                {
                    List<object[]> leader = ReadRows("SELECT UserID FROM PM_Users WHERE EmployeNumber = ?", project.ProjectLeader);
                    if (leader.Count == 0)
                    {
                        results.Add(new PMSetProjectResult(project.ProjectID, "ProjectLeader", project.ProjectLeader, 410, "Invalid data."));
                        continue;
                    }
                    managerId = leader[0][0];
                }
                // Without a customer number the project's CustomerID is set to NULL; with one, the
                // customer is created or updated first so its id exists for the UPDATE.
                object customerId = DBNull.Value;
                if (project.Customer != null && !String.IsNullOrEmpty(project.Customer.CustomerNo))
                    customerId = SaveCustomer(project.Customer);

                // A missing project first gets a bare row with just its external id, so new and
                // existing projects share the single UPDATE below.
                if (ReadRows("SELECT ProjectID FROM PM_Projects WHERE ProjectExtID = ?", project.ProjectID).Count == 0)
                    Execute("INSERT INTO PM_Projects (ProjectExtID) VALUES (?)", project.ProjectID);
                // Overwrites every listed field with what was sent, null values included.
                Execute("UPDATE PM_Projects SET Title = ?, ProjectGroup = ?, ProjectType = ?, Status = ?, ManagerID = ?, SuperDirector = ?, " +
                    "ResultUnitID = ?, CostModel = ?, PriceModel = ?, FixedPrice = ?, NoOfPayment = ?, StartDate = ?, EndDate = ?, " +
                    "Probability = ?, CustomerID = ? WHERE ProjectExtID = ?",
                    project.ProjectName, project.ProjectGroup, project.ProjectType, project.Status, managerId, project.SuperDirector,
                    project.ResultUnit, project.CostModel, project.PriceModel, project.FixedPrice, project.NoOfPayment,
                    project.StartDate, project.EndDate, project.Probability, customerId, project.ProjectID);
                // Code 0 with empty field and message marks a project as saved.
                results.Add(new PMSetProjectResult(project.ProjectID, "", "", 0, ""));
            }
            return results.ToArray();
        }

        /// <summary>
        /// The project's language name is used when one exists for lang, otherwise the unit's base
        /// name; a null lang is sent as "".
        /// </summary>
        public IAGSResultUnit[] GetResultUnits(string lang)
        {
            List<IAGSResultUnit> units = new List<IAGSResultUnit>();
            foreach (object[] row in ReadRows("SELECT r.ResultUnitID, COALESCE(rn.Name, r.Name) FROM PM_ResultUnits r " +
                "LEFT JOIN PM_ResultUnitNames rn ON rn.ResultUnitID = r.ResultUnitID AND rn.LanguageID = ? ORDER BY r.ResultUnitID", lang ?? ""))
                units.Add(new PMResultUnit { ID = IsNull(row[0], ""), Name = IsNull(row[1], "") });
            return units.ToArray();
        }

        #endregion

        #region Customers

        /// <summary>
        /// Runs one contact query per customer, so the number of queries grows with the number of
        /// customers.
        /// </summary>
        public IAGSCustomer[] GetCustomers()
        {
            List<IAGSCustomer> customers = new List<IAGSCustomer>();
            foreach (object[] row in ReadRows(sql_customers + " ORDER BY CustomerNo"))
            {
                PMCustomer customer = new PMCustomer
                {
                    ID = ObjToInt(row[0], -1), CustomerNo = IsNull(row[1], ""), Name = IsNull(row[2], ""),
                    OrganisationNo = IsNull(row[3], ""), AddressLine1 = IsNull(row[4], ""), AddressLine2 = IsNull(row[5], ""),
                    AddressLine3 = IsNull(row[6], ""), ZipCode = IsNull(row[7], ""), City = IsNull(row[8], ""),
                    Country = IsNull(row[9], ""), Phone = IsNull(row[10], ""), Fax = IsNull(row[11], ""),
                    CellPhone = IsNull(row[12], ""), EMail = IsNull(row[13], ""), WWW = IsNull(row[14], ""), Export = ObjToInt(row[15], 0),
                };
                List<IAGSContact> contacts = new List<IAGSContact>();
                // Contacts are sorted by last name, then first name.
                foreach (object[] c in ReadRows("SELECT Title, FirstName, LastName FROM PM_Contacts WHERE CustomerID = ? ORDER BY LastName, FirstName", customer.ID))
                    contacts.Add(new PMContact { Title = IsNull(c[0], ""), FirstName = IsNull(c[1], ""), LastName = IsNull(c[2], "") });
                customer.Contacts = contacts.ToArray();
                customers.Add(customer);
            }
            return customers.ToArray();
        }

        /// <summary>
        /// Adds or updates customers by customer number, with their contacts.
        /// </summary>
        public void SyncCustomers(IAGSCustomer[] customers)
        {
            foreach (IAGSCustomer customer in customers)
            {
                // Creates the customer row when the number is new, so the UPDATE below always has
                // a row to change.
                int id = CustomerId(customer.CustomerNo);
                Execute("UPDATE PM_Customers SET Name = ?, OrganisationNo = ?, AddressLine1 = ?, AddressLine2 = ?, AddressLine3 = ?, " +
                    "ZipCode = ?, City = ?, Country = ?, Phone = ?, Fax = ?, CellPhone = ?, EMail = ?, WWW = ?, Export = ? WHERE CustomerID = ?",
                    customer.Name, customer.OrganisationNo, customer.AddressLine1, customer.AddressLine2, customer.AddressLine3,
                    customer.ZipCode, customer.City, customer.Country, customer.Phone, customer.Fax, customer.CellPhone,
                    customer.EMail, customer.WWW, customer.Export, id);
                // Contacts are replaced, not merged: all old ones are deleted first, so a customer
                // sent with Contacts null ends with none.
                Execute("DELETE FROM PM_Contacts WHERE CustomerID = ?", id);
                if (customer.Contacts != null)
                {
                    foreach (IAGSContact contact in customer.Contacts)
                        Execute("INSERT INTO PM_Contacts (CustomerID, Title, FirstName, LastName) VALUES (?, ?, ?, ?)",
                            id, contact.Title, contact.FirstName, contact.LastName);
                }
                // Writes the database id back into the caller's object.
                customer.ID = id;
            }
        }

        /// <summary>
        /// Saves the fields of an ICustomer and returns its id for PM_Projects.CustomerID. Address
        /// goes to AddressLine1 and VisitAddress to AddressLine2, the same columns ReadCustomer2
        /// reads them from, so a customer read and saved again keeps both.
        /// </summary>
        private int SaveCustomer(ICustomer customer)
        {
            int id = CustomerId(customer.CustomerNo);
            Execute("UPDATE PM_Customers SET Name = ?, OrganisationNo = ?, FolderName = ?, AddressLine1 = ?, AddressLine2 = ?, City = ?, " +
                "ZipCode = ?, Country = ?, Phone = ?, Fax = ?, CellPhone = ?, WWW = ?, Department = ?, CountryGroup = ?, " +
                "PricePerHour = ?, CostPerHour = ?, Info = ? WHERE CustomerID = ?",
                customer.CustomerName, customer.OrgNumber, customer.FolderName, customer.Address, customer.VisitAddress, customer.City,
                customer.ZipCode, customer.Country, customer.PhoneNo, customer.FaxNo, customer.CellPhoneNo, customer.URL,
                customer.Department, customer.CountryGroup, customer.PricePerHour, customer.CostPerHour, customer.Info, id);
            return id;
        }

        /// <summary>
        /// The id of the customer with this number; a new customer when there is none.
        /// </summary>
        private int CustomerId(string customerNo)
        {
            // If more than one row has this number, the first one read is used.
            List<object[]> rows = ReadRows("SELECT CustomerID FROM PM_Customers WHERE CustomerNo = ?", customerNo);
            if (rows.Count == 0)
            {
                // Inserts only the number and reads the row again to get the id the database
                // assigned; the caller's UPDATE fills the other fields.
                Execute("INSERT INTO PM_Customers (CustomerNo) VALUES (?)", customerNo);
                rows = ReadRows("SELECT CustomerID FROM PM_Customers WHERE CustomerNo = ?", customerNo);
            }
            return ObjToInt(rows[0][0], -1);
        }

        /// <summary>
        /// Maps a row of sql_customers by position; columns 0 (id), 6 (AddressLine3), 13 (EMail)
        /// and 15 (Export) are not read.
        /// </summary>
        private ICustomer ReadCustomer2(object[] row)
        {
            return new PMCustomer2
            {
                CustomerNo = IsNull(row[1], ""), CustomerName = IsNull(row[2], ""), OrgNumber = IsNull(row[3], ""),
                Address = IsNull(row[4], ""), VisitAddress = IsNull(row[5], ""), ZipCode = IsNull(row[7], ""),
                City = IsNull(row[8], ""), Country = IsNull(row[9], ""), PhoneNo = IsNull(row[10], ""), FaxNo = IsNull(row[11], ""),
                CellPhoneNo = IsNull(row[12], ""), URL = IsNull(row[14], ""), FolderName = IsNull(row[16], ""),
                Department = IsNull(row[17], ""), CountryGroup = ObjToInt(row[18], 0), PricePerHour = IsNull(row[19], 0.0),
                CostPerHour = IsNull(row[20], 0.0), Info = IsNull(row[21], ""),
            };
        }

        #endregion

        #region Invoices and vouchers

        /// <summary>
        /// The invoices that are not exported yet, with the projects of their rows.
        /// </summary>
        public IAGSPendingInvoice[] GetPendingInvoices(IAGSGetProjectParam param)
        {
            // The customer is joined by number, not by id. No "?" comes before the WHERE, so the
            // value list starts empty.
            string sql = "SELECT i.InvoiceID, i.Prefix, i.Created, i.InvoiceNo, c.Name, c.OrganisationNo, i.ProjectID, p.Title, i.ResultUnitID " +
                "FROM PM_Invoices i LEFT JOIN PM_Customers c ON c.CustomerNo = i.CustomerNo LEFT JOIN PM_Projects p ON p.ProjectID = i.ProjectID " +
                "WHERE i.ExportedInvoiceNo IS NULL";
            List<object> values = new List<object>();
            // A null param or GetAll adds no filters, giving every invoice not yet exported.
            if (param != null && !param.GetAll)
            {
                // Both ranges are BETWEEN, inclusive at both ends, and skipped when null or empty.
                AddRange(ref sql, values, "i.Created", param.Date);
                AddRange(ref sql, values, "i.ProjectID", param.ProjectID);
            }

            List<IAGSPendingInvoice> invoices = new List<IAGSPendingInvoice>();
            foreach (object[] row in ReadRows(sql + " ORDER BY i.InvoiceID", values.ToArray()))
            {
                PMPendingInvoice invoice = new PMPendingInvoice
                {
                    ID = ObjToInt(row[0], -1), Prefix = IsNull(row[1], ""), Created = IsNull(row[2], DateTime.MinValue),
                    InvoiceNo = ObjToInt(row[3], -1), Name = IsNull(row[4], ""), CompanyNo = IsNull(row[5], ""),
                    ProjectID = ObjToInt(row[6], -1), ProjectName = IsNull(row[7], ""), ResultUnit = IsNull(row[8], ""),
                };
                // The three lists are parallel: the same index holds one project's id, title and
                // result unit.
                List<int> ids = new List<int>();
                List<string> names = new List<string>(), units = new List<string>();
                // DISTINCT gives each project once even when several invoice rows point to it,
                // ordered by project id.
                foreach (object[] p in ReadRows("SELECT DISTINCT p.ProjectID, p.Title, p.ResultUnitID FROM PM_InvoiceRows r, PM_Projects p " +
                    "WHERE r.ProjectID = p.ProjectID AND r.InvoiceID = ? ORDER BY p.ProjectID", invoice.ID))
                {
                    ids.Add(ObjToInt(p[0], -1));
                    names.Add(IsNull(p[1], ""));
                    units.Add(IsNull(p[2], ""));
                }
                invoice.ReqProjectIDs = ids.ToArray();
                invoice.ReqProjectNames = names.ToArray();
                invoice.ReqResultUnits = units.ToArray();
                invoices.Add(invoice);
            }
            return invoices.ToArray();
        }

        /// <summary>
        /// Null when the invoice id is unknown; otherwise the header with its rows in RowNo order.
        /// </summary>
        public IAGSInvoice GetInvoice(int invoiceId)
        {
            List<object[]> rows = ReadRows("SELECT InvoiceID, Prefix, InvoiceNo, Created, OurReference, YourReference, ProjectID, ResultUnitID, " +
                "OrderNo, YourOrderNo, CustomerNo, AddressLine1, AddressLine2, AddressLine3, ZipCode, City, Country, VATPercent, ListFormat " +
                "FROM PM_Invoices WHERE InvoiceID = ?", invoiceId);
            if (rows.Count == 0)
                return null;
            object[] i = rows[0];
            PMInvoice invoice = new PMInvoice
            {
                ID = ObjToInt(i[0], -1), Prefix = IsNull(i[1], ""), InvoiceNo = ObjToInt(i[2], -1), Created = IsNull(i[3], DateTime.MinValue),
                OurReference = IsNull(i[4], ""), YourReference = IsNull(i[5], ""), ProjectID = ObjToInt(i[6], -1), ResultUnitID = IsNull(i[7], ""),
                OrderNo = IsNull(i[8], ""), YourOrderNo = IsNull(i[9], ""), CustomerNo = IsNull(i[10], ""), AddressLine1 = IsNull(i[11], ""),
                AddressLine2 = IsNull(i[12], ""), AddressLine3 = IsNull(i[13], ""), ZipCode = IsNull(i[14], ""), City = IsNull(i[15], ""),
                Country = IsNull(i[16], ""), VATPercent = IsNull(i[17], 0.0), ListFormat = ObjToInt(i[18], 0),
            };
            List<IAGSInvoiceRow> lines = new List<IAGSInvoiceRow>();
            // RowNo sets the order of the lines.
            foreach (object[] r in ReadRows("SELECT ArticleID, ArticleNo, ArticleName, AccountNo, Unit, Amount, Price, Discount, ProjectID, " +
                "ResultUnitID, LineType, Text FROM PM_InvoiceRows WHERE InvoiceID = ? ORDER BY RowNo", invoiceId))
            {
                lines.Add(new PMInvoiceRow
                {
                    ArticleID = ObjToInt(r[0], -1), ArticleNo = IsNull(r[1], ""), ArticleName = IsNull(r[2], ""), AccountNo = IsNull(r[3], ""),
                    Unit = IsNull(r[4], ""), Amount = IsNull(r[5], 0.0), Price = IsNull(r[6], 0.0), Discount = IsNull(r[7], 0.0),
                    ProjectID = ObjToInt(r[8], -1), ResultUnitID = IsNull(r[9], ""), LineType = (PMLineType)ObjToInt(r[10], 0), Text = IsNull(r[11], ""),
                });
            }
            invoice.Rows = lines.ToArray();
            return invoice;
        }

        /// <summary>
        /// Once a number is set, GetPendingInvoices no longer returns the invoice, since it only
        /// reads invoices whose ExportedInvoiceNo is NULL. False when no invoice has this id.
        /// </summary>
        public bool SetExportedInvoiceNo(int invoiceId, int exportedInvoiceNo)
        {
            return Execute("UPDATE PM_Invoices SET ExportedInvoiceNo = ? WHERE InvoiceID = ?", exportedInvoiceNo, invoiceId) > 0;
        }

        /// <summary>
        /// Adds or updates vouchers by id; returns a message for each voucher that was refused.
        /// </summary>
        public string[] SyncVouchers(IAGSVoucher[] vouchers)
        {
            List<string> errors = new List<string>();
            foreach (IAGSVoucher voucher in vouchers)
            {
                // The project must exist by internal ProjectID; a voucher for an unknown project
                // is skipped and reported, and the others are still saved.
                if (ReadRows("SELECT ProjectID FROM PM_Projects WHERE ProjectID = ?", voucher.ProjectID).Count == 0)
                {
                    errors.Add(String.Format("Voucher {0}: unknown project {1}.", voucher.ID, voucher.ProjectID));
                    continue;
                }
                // Upsert by VoucherID: when the UPDATE returns 0 the voucher is inserted with the
                // id sent. VoucherID is last in both statements, so both take the same argument
                // order.
                if (Execute("UPDATE PM_Vouchers SET TransNo = ?, VoucherDate = ?, Name = ?, ProjectID = ?, Amount = ?, Price = ?, Unit = ? WHERE VoucherID = ?",
                        voucher.TransNo, voucher.Date, voucher.Name, voucher.ProjectID, voucher.Amount, voucher.Price, voucher.Unit, voucher.ID) == 0)
                    Execute("INSERT INTO PM_Vouchers (TransNo, VoucherDate, Name, ProjectID, Amount, Price, Unit, VoucherID) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                        voucher.TransNo, voucher.Date, voucher.Name, voucher.ProjectID, voucher.Amount, voucher.Price, voucher.Unit, voucher.ID);
            }
            return errors.ToArray();
        }

        #endregion

        #region Time

        /// <summary>
        /// The time registrations that the criteria select; without TransferAll only those not transferred before,
        /// which are then marked as transferred.
        /// </summary>
        public ITimeRecording[] GetTimeRecordings(IAGSGetTimeRecordingsCriteria criteria, string lang)
        {
            // Inner joins to PM_Users and PM_TimeTypes drop registrations whose user or time type
            // has no row. The project and customer joins are outer, so a registration without a
            // project is kept with empty project fields, and its result unit falls back to the
            // user's.
            string sql = "SELECT tr.TimeRegID, tr.TransType, tr.RegDate, pu.EmployeNumber, COALESCE(p.ResultUnitID, pu.ResultUnit), " +
                "p.ProjectExtID, c.CustomerNo, tr.PhaseID, tr.Phase, tr.TimeTypeID, ttn.TimeTypeName, tt.SalaryType, tr.RegTime, tr.Comment " +
                "FROM PM_TimeRegistrations tr JOIN PM_Users pu ON pu.UserID = tr.UserID " +
                "JOIN PM_TimeTypes tt ON tt.TimeTypeID = tr.TimeTypeID " +
                "LEFT JOIN PM_TimeTypeNames ttn ON ttn.TimeTypeID = tr.TimeTypeID AND ttn.LanguageID = ? " +
                "LEFT JOIN PM_Projects p ON p.ProjectID = tr.ProjectID LEFT JOIN PM_Customers c ON c.CustomerID = p.CustomerID WHERE 1 = 1";
            // The language fills the "?" in the time-type name join and must be the first value.
            List<object> values = new List<object> { lang ?? "" };
            if (criteria.DateFrom.HasValue)
            {
                sql += " AND tr.RegDate >= ?";
                values.Add(criteria.DateFrom.Value);
            }
            if (criteria.DateTo.HasValue)
            {
                sql += " AND tr.RegDate <= ?";
                values.Add(criteria.DateTo.Value);
            }
            // Project and employee filters go on the external id and employee number and are
            // open-ended when one bound is empty.
            AddRange(ref sql, values, "p.ProjectExtID", criteria.ProjectIDFrom, criteria.ProjectIDTo);
            AddRange(ref sql, values, "pu.EmployeNumber", criteria.EmpIDFrom, criteria.EmpIDTo);
            // TransferAll 0 keeps only registrations not transferred before.
            if (criteria.TransferAll == 0)
                sql += " AND tr.Transferred = 0";
            // IS NULL is needed because of the outer project join: without it, registrations
            // without a project would be dropped by the internal filter.
            if (criteria.TransferInternal == 0)
                sql += " AND (p.IsInternal IS NULL OR p.IsInternal = 0)";

            List<ITimeRecording> recordings = new List<ITimeRecording>();
            // Sorted by date, then id, so registrations of the same day keep a stable order.
            foreach (object[] row in ReadRows(sql + " ORDER BY tr.RegDate, tr.TimeRegID", values.ToArray()))
            {
                recordings.Add(new PMTimeRecording
                {
                    TimeRecordID = ObjToInt(row[0], -1), TransType = ObjToInt(row[1], 0), TransDate = IsNull(row[2], DateTime.MinValue),
                    EmployeeNo = IsNull(row[3], ""), ResultUnit = IsNull(row[4], ""), ProjectID = IsNull(row[5], ""),
                    CustomerNumber = IsNull(row[6], ""), PhaseID = ObjToInt(row[7], 0), Phase = IsNull(row[8], ""),
                    ActivityID = ObjToInt(row[9], 0), Activity = IsNull(row[10], ""), TimeCode = IsNull(row[11], "").Trim(),
                    Minutes = ObjToInt(row[12], 0), Comment = IsNull(row[13], ""),
                });
                // Every returned row is marked, one UPDATE per row, also when TransferAll asked
                // for rows already transferred, so the next call without TransferAll no longer
                // returns them.
                Execute("UPDATE PM_TimeRegistrations SET Transferred = 1 WHERE TimeRegID = ?", ObjToInt(row[0], -1));
            }
            return recordings.ToArray();
        }

        /// <summary>
        /// Time before the lock date can no longer be changed (PM_Settings LockDate).
        /// </summary>
        public IResult SetLockDate(DateTime lockDate)
        {
            // The invariant culture and a fixed pattern store the date the same way whatever the
            // server's culture; the setting is created on first use.
            SetSettingValue("LockDate", lockDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            return new PMSetLockDateResult();
        }

        #endregion

        /// <summary>
        /// A null or unset range adds nothing; otherwise both ends are inclusive. From is added
        /// before To to match BETWEEN's two "?" marks.
        /// </summary>
        private static void AddRange<T>(ref string sql, List<object> values, string column, TELVIRIXRange<T> range)
        {
            if (range != null && range.HasValue)
            {
                sql += " AND " + column + " BETWEEN ? AND ?";
                values.Add(range.From);
                values.Add(range.To);
            }
        }

        /// <summary>
        /// Each bound is checked on its own and an empty string counts as not set, so From "100"
        /// with empty To gives only "column &gt;= ?".
        /// </summary>
        private static void AddRange(ref string sql, List<object> values, string column, string from, string to)
        {
            if (!String.IsNullOrEmpty(from))
            {
                sql += " AND " + column + " >= ?";
                values.Add(from);
            }
            if (!String.IsNullOrEmpty(to))
            {
                sql += " AND " + column + " <= ?";
                values.Add(to);
            }
        }
    }
}
