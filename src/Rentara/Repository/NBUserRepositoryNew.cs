/*
 * Reads and writes user accounts in BASE_Users and its related tables for membership-style work:
 * lookup, search, role checks, creating and updating users, password checks and changes, and soft
 * deletion. Each method that opens the shared Connection closes it in finally only if it was
 * closed on entry. Calls can therefore nest without closing the caller's connection, as when
 * ChangePassword calls ValidateUser or GetUser(username, password) calls _GetUsers. User rows come
 * through sql_getUser, whose column order ReadUser depends on. _GetUsers then fills attribute
 * values from a lazily loaded list of USER attribute definitions. Passwords are stored as
 * lowercase hex MD5 of the password XORed with an optional configured seed, unless plain-text mode
 * is asked for.
 */
using System;
using System.Web.Security;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Text;
using System.Web.Configuration;
using System.Collections.Generic;

using Rentara.Domain;
using Rentara.Domain.Data;
using Rentara.Domain.Exceptions;
using Rentara.Domain.Relations;
using Rentara.Repository;
using Rentara.Repository.Relations;

namespace Rentara.Repository
{
    /// <summary>
    /// Repository for user records built on the inherited Connection,
    /// OpenConnection/CloseConnection, CreateCommand and NewParameter helpers; every query uses
    /// positional '?' placeholders, so parameters must be added in exactly the order the
    /// placeholders appear.
    /// </summary>
    public class NBUserRepositoryNew : NBRepository
    {

        /// <summary>
        /// Base user query with no WHERE clause; _GetUsers appends a filter to it. The ten columns
        /// must stay in this order because ReadUser reads them by index 0 to 9, and GetUsersInRole
        /// repeats the same list.
        /// </summary>
        internal const string sql_getUser = "SELECT " +
                                                      "  userId" +
                                                      ", userDisplayName" +
                                                      ", userFirstName" +
                                                      ", userLastName" +
                                                      ", userLoginName" +
                                                      ", userEmailAddress" +
                                                      ", userLdapID" +
                                                      ", userIsActive" +
                                                      ", userCreateDate" +
                                                      ", userDeleteDate" +
                                                      " FROM " +
                                                      "  BASE_Users";

        #region Attributes Management

        /// <summary>
        /// UserAttributes declared as a property so that it can be lazy load.
        /// </summary>
        protected NBAttributeList UserAttributes
        {
            // Loads the definitions on first access and then keeps them for the life of this
            // repository instance, so definitions added to the database later are not seen by the
            // same instance.
            get
            {
                if (m_userAttributes == null)
                    m_userAttributes = _GetUserAttributes();
                return m_userAttributes;
            }
        }
        /// <summary>
        /// Stays null until UserAttributes is first read.
        /// </summary>
        private NBAttributeList m_userAttributes = null;

        /// <summary>
        /// Result is a list of all user attributes
        /// </summary>
        private NBAttributeList _GetUserAttributes()
        {
            NBAttributeList ret = new NBAttributeList();

            // Records whether the connection was closed on entry, so the finally block closes only
            // a connection this method opened itself; an already-open connection from an outer
            // call is left open.
            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                string sql =
                        "SELECT " +
                        "  attributeId" +
                        ", attributeTypeId" +
                        ", attributeName" +
                        ", attributeDescription" +
                        ", attributeOrder" +
                        " FROM " +
                        "  BASE_Attributes" +
                        " WHERE " +
                        "  attributeTypeId = ?" +
                        " ORDER BY attributeOrder";
                // Only definitions whose type is USER are loaded, ordered by attributeOrder, so
                // the list and every clone of it follow that order.
                DbCommand comm = CreateCommand(sql, new DbParameter[] {                                                                            
                                                                                NewParameter(Domain.AttributeType.USER)                                                                                
                                                                        });
                DbDataReader reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    // Null columns fall back to -1 for the id and order, USER for the type and
                    // empty strings for the name and description, so a definition is still added
                    // for every row.
                    ret.Add(new NBAttribute(ObjToInt(reader[0], -1)
                                                    , ObjToEnum<AttributeType>(reader[1], AttributeType.USER)
                                                    , IsNull<string>(reader[2], "")
                                                    , IsNull<string>(reader[3], "")
                                                    , ObjToInt(reader[4], -1) ));
                }
                // The reader is closed before the finally block so that the connection is free for
                // the next command or for closing.
                reader.Close();
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }

            return ret;
        }

        #endregion

        #region Users In Role

        /// <summary>
        /// Resolves the role name to its id first. If no role has that name, the scalar falls back
        /// to -1 and an empty list is returned without running the user query. Users returned here
        /// have only their basic columns; unlike _GetUsers, no attribute values are loaded.
        /// </summary>
        public NBUserList GetUsersInRole(string roleName)
        {
            NBUserList ret = new NBUserList();

            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                string sql = "SELECT roleId FROM BASE_Roles WHERE roleName = ?";
                DbCommand comm = CreateCommand(sql, new DbParameter[] {
                                                                                NewParameter(roleName) });

                // A missing role makes ExecuteScalar return nothing, which becomes -1 here and
                // skips the second query.
                int roleId = ObjToInt(comm.ExecuteScalar(), -1);
                if (roleId > -1)
                {
                    // Combines users linked to the role directly with users linked through any of
                    // their user groups. UNION drops duplicate rows, so a user who holds the role
                    // both ways appears once.
                    comm.CommandText =
                                "SELECT " +
                                "  userId" +
                                ", userDisplayName" +
                                ", userFirstName" +
                                ", userLastName" +
                                ", userLoginName" +
                                ", userEmailAddress" +
                                ", userLdapID" +
                                ", userIsActive" +
                                ", userCreateDate" +
                                ", userDeleteDate" +
                                " FROM " +
                                "  BASE_Users" +
                                " WHERE " +
                                "  userId in " +
                                "   (select " +
                                "     userId " +
                                "    from " +
                                "     BASE_Users_Roles " +
                                "    where " +
                                "     roleId = ?" +
                                "   )" +
                                " UNION " +
                                "SELECT " +
                                "  userId" +
                                ", userDisplayName" +
                                ", userFirstName" +
                                ", userLastName" +
                                ", userLoginName" +
                                ", userEmailAddress" +
                                ", userLdapID" +
                                ", userIsActive" +
                                ", userCreateDate" +
                                ", userDeleteDate" +
                                " FROM " +
                                "  BASE_Users" +
                                " WHERE " +
                                "  userId in " +
                                "   (select " +
                                "     a.userId " +
                                "    from " +
                                "     BASE_Users_UserGroups a, BASE_UserGroups_Roles b " +
                                "    where " +
                                "     a.userGroupId = b.userGroupId" +
                                "     and " +
                                "     b.roleId = ?" +
                                "   )";
                    // The same command is reused, so the roleName parameter must be cleared.
                    // roleId is then added twice because each half of the UNION has its own
                    // positional placeholder.
                    comm.Parameters.Clear();
                    comm.Parameters.Add(NewParameter(roleId));
                    comm.Parameters.Add(NewParameter(roleId));

                    DbDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        ret.Add(ReadUser(reader));
                    }
                    reader.Close();
                }
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }
            return ret;
        }

        /// <summary>
        /// Checks the same two paths as GetUsersInRole, directly and through user groups, but for
        /// one user only. It returns true as soon as any row exists, and false when the role name
        /// is unknown.
        /// </summary>
        public bool IsUserInRole(int userId, string roleName)
        {
            bool ret = false;

            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                string sql = "SELECT roleId FROM BASE_Roles WHERE roleName = ?";
                DbCommand comm = CreateCommand(sql, new DbParameter[] {
                                                                                NewParameter(roleName) });

                int roleId = ObjToInt(comm.ExecuteScalar(), -1);
                if (roleId > -1)
                {
                    comm.CommandText =  "SELECT " +
                                        "  userId" +
                                        " FROM " +
                                        "  BASE_Users_Roles " +
                                        " WHERE " +
                                        "  roleId = ?" +
                                        "  AND " +
                                        "   userId = ?" +
                                        " UNION " +
                                        "SELECT " +
                                        "  a.userId" +
                                        " FROM " +
                                        "  BASE_Users_UserGroups a, BASE_UserGroups_Roles b " +
                                        " WHERE " +
                                        "  a.userGroupId = b.userGroupId" +
                                        "  AND" +
                                        "   b.roleId = ?" +
                                        "   AND " +
                                        "   a.userId = ?";
                    // Parameters follow the placeholder order roleId, userId, roleId, userId. For
                    // role 7 and user 12, the values are 7, 12, 7, 12.
                    comm.Parameters.Clear();
                    comm.Parameters.Add(NewParameter(roleId));
                    comm.Parameters.Add(NewParameter(userId));
                    comm.Parameters.Add(NewParameter(roleId));
                    comm.Parameters.Add(NewParameter(userId));

                    DbDataReader reader = comm.ExecuteReader();
                    if (reader.Read())
                        ret = true;
                    reader.Close();
                }
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }
            return ret;
        }

        #endregion

        #region Retrieve Users From DB

        /// <summary>
        /// Retrieve list of all users
        /// </summary>
        public NBUserList GetUsers()
        {
            // userIsActive is compared as a date: only users whose activation time has passed and
            // who have no delete date, or one still in the future, are listed. A NULL
            // userIsActive, as DeleteUser sets it, never satisfies the comparison in SQL, so
            // deleted users drop out.
            string filter = " WHERE userIsActive < ? AND (userDeleteDate IS NULL OR userDeleteDate > ?)";
            DbParameter[] filterParams = new DbParameter[] { NewParameter(DateTime.Now), 
                                                                                    NewParameter(DateTime.Now) };
            return _GetUsers(filter, filterParams);            
        }

        /// <summary>
        /// With text, this matches it as a substring of the login name, display name, first name,
        /// last name or email. With null or empty text, it returns the same rows as GetUsers.
        /// </summary>
        public NBUserList SearchUser(string searchString)
        {
            string filter = "";
            DbParameter[] filterParams = null;
            if (!string.IsNullOrEmpty(searchString))
            {
                filter = " WHERE userIsActive < ? AND (userDeleteDate IS NULL OR userDeleteDate > ?) AND (userLoginName LIKE ? OR userDisplayName LIKE ? OR userFirstName LIKE ? OR userLastName LIKE ? OR userEmailAddress LIKE ?)";
                // Wraps the text for LIKE, so "ann" becomes "%ann%" and matches "Joanna". Any % or
                // _ in the caller's text keeps its LIKE wildcard meaning.
                searchString = "%" + searchString + "%";
                // The two dates come first, then the same pattern five times, once for each LIKE
                // placeholder in order.
                filterParams = new DbParameter[] {  NewParameter(DateTime.Now),
                                                                NewParameter(DateTime.Now),
                                                                NewParameter(searchString),
                                                                NewParameter(searchString),
                                                                NewParameter(searchString),
                                                                NewParameter(searchString),
                                                                NewParameter(searchString) };
            }
            else
            {
                filter = " WHERE userIsActive < ? AND (userDeleteDate IS NULL OR userDeleteDate > ?)";
                filterParams = new DbParameter[] { NewParameter(DateTime.Now), NewParameter(DateTime.Now) };
            }


            return _GetUsers(filter, filterParams);
        }

        /// <summary>
        /// Applies no active or deleted filter. A deleted user's login name has been suffixed by
        /// DeleteUser, so the old name no longer finds it. Returns the first row, or null when none
        /// match.
        /// </summary>
        public NBUser GetUser(string username)
        {
            NBUser ret = null;

            DbParameter[] filterParams = new DbParameter[] { NewParameter(username) };
            NBUserList list = _GetUsers(" WHERE userLoginName = ?", filterParams);
            if (list.Count > 0)
                ret = list[0];

            return ret;
        }

        /// <summary>
        /// Returns the user even if inactive or deleted, or null when the id does not exist.
        /// </summary>
        public NBUser GetUser(int userId)
        {
            NBUser ret = null;

            DbParameter[] filterParams = new DbParameter[] { NewParameter(userId) };
            NBUserList list = _GetUsers(" WHERE userId = ?", filterParams);
            if (list.Count > 0)
                ret = list[0];

            return ret;
        }

        /// <summary>
        /// Several users may share an address; the first row returned is used, and without ORDER BY
        /// the database decides which row comes first.
        /// </summary>
        public NBUser GetUserByEmail(string email)
        {
            NBUser ret = null;

            DbParameter[] filterParams = new DbParameter[] { NewParameter(email) }; 
            NBUserList list = _GetUsers(" WHERE userEmailAddress = ?", filterParams);
            if (list.Count > 0)
                ret = list[0];

            return ret;
        }

        /// <summary>
        /// Retrieve list of users with optional filter.
        /// For example, retrieve a user's information given the username
        /// </summary>
        private NBUserList _GetUsers(string filter, DbParameter[] filterParams)
        {

            // 1. read users into list.
            // 2. read user attributes.
            // 3. assign attributes to user in the list.

            NBUserList ret = new NBUserList();

            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                // The command starts with no parameters; the caller's filter text and parameters
                // are added only when present.
                DbCommand comm = CreateCommand(sql_getUser, new DbParameter[] {});
                // check filter presence
                if (!String.IsNullOrEmpty(filter))
                    comm.CommandText = comm.CommandText + filter;
                if (filterParams != null && filterParams.Length > 0)
                    comm.Parameters.AddRange(filterParams);

                // retrieve user information
                DbDataReader reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    ret.Add(ReadUser(reader));
                }
                // The user reader is closed before the same connection and command run the
                // attribute queries.
                reader.Close();

                // Skipped when no users matched or no USER attribute definitions exist, so those
                // users are returned with Attributes left as NBUser sets it.
                if (ret.Count > 0 && UserAttributes.Count > 0)
                {
                    // prepare attributes query
                    string sqlIn = UserAttributes[0].Id.ToString();
                    for (int iter = 1; iter < UserAttributes.Count; iter++)
                        sqlIn = sqlIn + "," + UserAttributes[iter].Id;
                    // Runs one attribute query per user. Loading N users therefore costs N + 1
                    // queries on top of the one-time definition load.
                    comm.CommandText = "SELECT " +
                                                    "  attributeId" +
                                                    ", attributeValue" +
                                                    " FROM " +
                                                    "  BASE_UserAttributes" +
                                                    " WHERE " +
                                                    "  userId = ?" +
                                                    " AND" +
                                                    "  attributeId" +
                                                    " IN (" + sqlIn + ")";

                    // populate users with attributes
                    foreach (NBUser user in ret)
                    {
                        // Each user gets its own clone of the definition list, which is then
                        // filled with that user's values.
                        user.Attributes = UserAttributes.Clone();
                        // Clears the caller's filter parameters, which the command still holds,
                        // before adding the single user id.
                        comm.Parameters.Clear();
                        comm.Parameters.Add(NewParameter(user.Id));
                        reader = comm.ExecuteReader();
                        while (reader.Read())
                        {
                            // Rows for an attribute id missing from the user's list are ignored. A
                            // NULL stored value becomes an empty string.
                            NBAttribute attrib = user.Attributes.FindAttribute(ObjToInt(reader[0], -1));
                            if (attrib != null)
                                attrib.Value = IsNull<string>(reader[1], "");
                        }
                        reader.Close();
                    }
                }
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }

            return ret;
        }

        /// <summary>
        /// Returns every user, including inactive and deleted ones, keyed by user id.
        /// </summary>
        public Dictionary<int, string> GetUserDisplayNames()
        {
            return GetUserCustomField("userDisplayName");
        }

        /// <summary>
        /// The column name is placed directly in the SQL text, so it is checked first. A name that
        /// fails the check throws ArgumentException before any connection is opened.
        /// </summary>
        public Dictionary<int, string> GetUserCustomField(string column)
        {
            if (!IsValidColumnName(column))
                throw new ArgumentException("Invalid column name.", "column");

            Dictionary<int, string> ret = new Dictionary<int, string>();

            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                // The command is disposed by the using block; rows are added in userId order.
                string sql = "SELECT userId, " + column + " FROM BASE_Users ORDER BY userId";
                using (DbCommand comm = CreateCommand(sql, new DbParameter[] { }))
                {
                    // retrieve user information
                    DbDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                        ret.Add(reader.GetInt32(0), IsNull<string>(reader[1], ""));
                    reader.Close();
                }
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }

            return ret;
        }

        /// <summary>
        /// Accepts only non-empty names made entirely of letters, digits and underscores.
        /// Char.IsLetterOrDigit also accepts non-ASCII letters. "userDisplayName" passes;
        /// "user-name" and "user name" fail.
        /// </summary>
        private static bool IsValidColumnName(string column)
        {
            if (String.IsNullOrEmpty(column))
                return false;
            foreach (char ch in column)
                if (!Char.IsLetterOrDigit(ch) && ch != '_')
                    return false;
            return true;
        }

        /// <summary>
        /// Retrieve user, store in NBUser object
        /// </summary>
        public NBUser GetUser(string username, string password)
        {
            NBUser ret = null;

            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                // Retrieve User
                DbParameter[] filterParams = new DbParameter[] {NewParameter(username),
                                                                                NewParameter(DateTime.Now),
                                                                                NewParameter(DateTime.Now),
                                                                                NewParameter(password)};
                // Parameters are username, now, now and password, matching the four placeholders
                // in order.
                NBUserList users = _GetUsers(" WHERE userLoginName = ?" +
                                                         " AND userIsActive <= ?" +
                                                         " AND (userDeleteDate IS NULL OR userDeleteDate >= ?)" +
                                                         " AND (userPassWord = ? OR userLdapID > 0)", filterParams);

                if (users.Count > 0)
                    ret = users[0];

            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }

            return ret;
        }

        /// <summary>
        /// Populate user basic information
        /// </summary>
        private NBUser ReadUser(DbDataReader reader)
        {
            // Returns null when the first column is NULL or not positive, since the fallback is 0.
            // Otherwise it builds a user from columns 1 to 9 in sql_getUser order.
            NBUser ret = null;
            int readerIndex = ObjToInt(reader[0], 0);
            if (readerIndex > 0)
            {
                ret = new NBUser(readerIndex);
                // readerIndex first holds the user id, then is reused as a column cursor starting
                // after the id column.
                readerIndex = 1;
                ret.DisplayName = IsNull<string>(reader[readerIndex++], "");
                ret.FirstName = IsNull<string>(reader[readerIndex++], "");
                ret.LastName = IsNull<string>(reader[readerIndex++], "");
                ret.LoginName = IsNull<string>(reader[readerIndex++], "");
                ret.Email = IsNull<string>(reader[readerIndex++], "");
                ret.LdapID = ObjToInt(reader[readerIndex++], -1);
                // userIsActive holds an activation date, not a flag; a NULL value here gives a
                // null IsActiveDate.
                ret.IsActiveDate = IsNull<DateTime?>(reader[readerIndex++], null);
                ret.CreateDate = IsNull<DateTime?>(reader[readerIndex++], null);
                ret.DeleteDate = IsNull<DateTime?>(reader[readerIndex++], null);
            }

            return ret;
        }
        #endregion

        #region Create & Save Users

        /// <summary>
        /// An empty password is stored as an empty string. Otherwise it is encoded, or stored raw
        /// in plain-text mode. Through EncodePassword, a hashed-mode password written as "MD5:"
        /// plus text is stored as that text unchanged. The new object is saved without a group
        /// root. This relies on SaveUser's UPDATE matching no row for its Id, which sends it down
        /// the insert path.
        /// </summary>
        public NBUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool usePlainTextPasswords, out MembershipCreateStatus createStatus)
        {
            NBUser user = new NBUser();
            user.LoginName = username;
            if (String.IsNullOrEmpty(password))
                user.PassWord = "";
            else if (!usePlainTextPasswords)
                user.PassWord = EncodePassword( password );
            else
                user.PassWord = password;
            user.Email = email;
            SaveUser(user, out createStatus);

            return user;
        }

        public void SaveUser(NBUser user)
        {
            // -1 as the group root means user-group links are left untouched.
            SaveUser(user, -1);
        }

        public void SaveUser(NBUser user, int userGroupRoot)
        {
            MembershipCreateStatus createStatus;
            // The status is discarded; failures still surface as FailedToCreateUserException.
            SaveUser(user, userGroupRoot, out createStatus);
        }

        private void SaveUser(NBUser user, out MembershipCreateStatus createStatus)
        {
            SaveUser(user, -1, out createStatus);
        }

        /// <summary>
        /// Works as an upsert. It first updates the user row by Id; if no row changes, it inserts a
        /// new user after a duplicate login check. Then it writes every attribute value and, when
        /// userGroupRoot is 0 or more, rewrites the user's links to groups under that root. The
        /// update path changes only the display, first and last names and email; login name,
        /// password and LdapID are written only on insert.
        /// </summary>
        private void SaveUser(NBUser user, int userGroupRoot, out MembershipCreateStatus createStatus)
        {
            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                // Update user information
                string sql = "UPDATE BASE_Users SET" +
                                " userDisplayName = ?" +
                                ", userFirstName = ?" +
                                ", userLastName = ?" +
                                ", userEmailAddress = ?" +
                                " WHERE" +
                                " userId = ?";
                DbCommand comm = CreateCommand(sql, new DbParameter[] {
                                                                        NewParameter(user.DisplayName),
                                                                        NewParameter(user.FirstName),
                                                                        NewParameter(user.LastName),
                                                                        NewParameter(user.Email),
                                                                        NewParameter(user.Id) });
                // if cannot update, create
                if (comm.ExecuteNonQuery() == 0)
                {
                    // assure that username does not exist
                    comm.Parameters.Clear();
                    comm.CommandText = "SELECT userId FROM BASE_Users WHERE userLoginName = ?";
                    comm.Parameters.Add(NewParameter(user.LoginName));
                    // Any existing row with the same login name, including inactive ones, blocks
                    // creation. Deleted users have suffixed names and do not block it.
                    if (ObjToInt(comm.ExecuteScalar(), -1) != -1)
                    {
                        // The status is set before the throw, so the out value is assigned on this
                        // path.
                        createStatus = MembershipCreateStatus.DuplicateUserName;
                        throw new FailedToCreateUserException(String.Format("Username '{0}' is already taken.", user.LoginName));
                    }

                    // create a user record to get an id assigned by the database
                    comm.CommandText = "INSERT INTO BASE_Users" +
                                            " (userDisplayName, userFirstName, userLastName" +
                                            ", userLoginName, userPassWord, userEmailAddress" +
                                            ", userLdapID, userIsActive, userCreateDate" +
                                            ") VALUES" +
                                            " (?, ?, ?" +
                                            ", ?, ?, ?" +
                                            ", ?, ?, ?" +
                                            ")";
                    comm.Parameters.Clear();
                    comm.Parameters.Add(NewParameter(user.DisplayName));
                    comm.Parameters.Add(NewParameter(user.FirstName));
                    comm.Parameters.Add(NewParameter(user.LastName));
                    comm.Parameters.Add(NewParameter(user.LoginName));
                    comm.Parameters.Add(NewParameter(user.PassWord));
                    comm.Parameters.Add(NewParameter(user.Email));
                    comm.Parameters.Add(NewParameter(user.LdapID));
                    // The activation date is set to midnight today, so a new user already passes
                    // the userIsActive < now filter in GetUsers and ValidateUser.
                    comm.Parameters.Add(NewParameter(DateTime.Today));
                    comm.Parameters.Add(NewParameter(DateTime.Now));

                    if (comm.ExecuteNonQuery() == 0)
                    {
                        createStatus = MembershipCreateStatus.ProviderError;
                        throw new FailedToCreateUserException(String.Format("Failed to create record for new user {0}", user.LoginName));
                    }

                    // retrieve new user's Id
                    comm.Parameters.Clear();
                    // Reads back the id as the highest userId with this login name, which the
                    // duplicate check above leaves as the row just inserted. The result falls back
                    // to -1 if nothing is found.
                    comm.CommandText = "SELECT MAX(userId) FROM BASE_Users WHERE userLoginName = ?";
                    comm.Parameters.Add(NewParameter(user.LoginName));
                    user.Id = ObjToInt(comm.ExecuteScalar(), -1);

                    if (user.Id < 0)
                    {
                        createStatus = MembershipCreateStatus.ProviderError;
                        throw new FailedToCreateUserException("Failed to retrieve new id for user");
                    }

                }
                // Success is reported for both the update path and the insert path.
                createStatus = MembershipCreateStatus.Success;

                // Update user attribute
                comm.Parameters.Clear();
                // The user id is added once and stays as the last parameter for every attribute.
                comm.Parameters.Add(NewParameter(user.Id));
                foreach (NBAttribute attrib in user.Attributes)
                {
                    comm.CommandText = "UPDATE BASE_UserAttributes SET" +
                                            " attributeValue = ?" +
                                            " WHERE" +
                                            " attributeId = ?" +
                                            " AND userId = ?";
                    // Value and attribute id are inserted in front of the user id to match the
                    // placeholder order of both the UPDATE and the INSERT. The list goes from
                    // [userId] to [value, attributeId, userId], and the two RemoveAt(0) calls
                    // below restore [userId] for the next attribute.
                    comm.Parameters.Insert(0, NewParameter(attrib.Value));
                    comm.Parameters.Insert(1, NewParameter(attrib.Id));
                    if (comm.ExecuteNonQuery() == 0)
                    {
                        // cannot update ? insert
                        comm.CommandText = "INSERT INTO BASE_UserAttributes" +
                                                " (attributeValue, attributeId, userId)" +
                                                " VALUES" +
                                                " (?, ?, ?)";
                        // The INSERT uses the same three parameters in the same order, so no
                        // re-binding is needed.
                        comm.ExecuteNonQuery();
                    }
                    comm.Parameters.RemoveAt(0);
                    comm.Parameters.RemoveAt(0);
                }

                // Update user groups
                if (userGroupRoot >= 0)
                {
                    comm.Parameters.Clear();
                    comm.CommandText = "SELECT userGroupId, userGroupParent FROM BASE_UserGroups ORDER BY userGroupParent, userGroupId";
                    // Loads the whole user-group tree so the subtree under userGroupRoot can be
                    // found.
                    NBHierarchical groupHierarchy = NBHierarchicalRepository.GetHierarchy(comm);

                    // first clear any entries between user and user groups
                    comm.Parameters.Clear();
                    // User id is the first parameter; p is the second, and its value is set once
                    // per group. Only links to groups returned for the root's subtree are removed,
                    // and links to groups outside it are kept.
                    comm.CommandText = "DELETE FROM BASE_Users_UserGroups WHERE userId = ? AND userGroupId = ?";
                    comm.Parameters.Add(NewParameter(user.Id));
                    DbParameter p = comm.CreateParameter();
                    comm.Parameters.Add(p);
                    foreach (int userGrooupId in groupHierarchy.FindItem(userGroupRoot).ChildrenRecursive.IDs)
                    {
                        p.Value = userGrooupId;
                        comm.ExecuteNonQuery();
                    }

                    // update user's user groups
                    comm.CommandText = "INSERT INTO BASE_Users_UserGroups (userId, userGroupId) VALUES (?,?)";
                    foreach (NBUserGroup group in user.UserGroups)
                    {
                        p.Value = group.Id;
                        comm.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }
        }

        #endregion

        #region Validate User & Change Password

        public bool ValidateUser(string username, string password)
        {
            int userId;
            return ValidateUser(username, password, false, out userId);
        }

        public bool ValidateUser(string username, string password, bool usePlainTextPasswords)
        {
            int userId;
            return ValidateUser(username, password, usePlainTextPasswords, out userId);
        }

        /// <summary>
        /// userId stays -1 unless a matching user is found. A null or empty password fails without
        /// querying.
        /// </summary>
        public bool ValidateUser(string username, string password, bool usePlainTextPasswords, out int userId)
        {
            bool ret = false;

            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                userId = -1;
                // A stored hash ("MD5:" + hash) is no password: only CreateUser takes one
                if (!String.IsNullOrEmpty(password) && (usePlainTextPasswords || !password.ToUpper().StartsWith("MD5:")))
                {
                    Rentara.Repository.Caching.NBUserValidator fetcher;

                    string encPassword = password;
                    if (!usePlainTextPasswords)
                        encPassword = EncodePassword(password);

                    string sql = "SELECT " +
                                    "  userId" +
                                    ", userLoginName" +
                                    ", userDeleteDate" +
                                    ", userPassword" +
                                    " FROM " +
                                    "  BASE_Users" +
                                    " WHERE " +
                                    "  userLoginName = ?" +
                                    " AND" +
                                    "  userPassword = ?" +
                                    " AND" +
                                    "  userIsActive < ?" +
                                    " AND" +
                                    "  (userDeleteDate IS NULL OR userDeleteDate > ?)";
                    // Parameters are username, encoded password, now and now, in placeholder
                    // order. The time filters use strict comparisons, so a NULL userIsActive left
                    // by DeleteUser never matches.
                    DbCommand comm = CreateCommand(sql, new DbParameter[] {
                                                                        NewParameter(username),
                                                                        NewParameter(encPassword),
                                                                        NewParameter(DateTime.Now),
                                                                        NewParameter(DateTime.Now)
                                                                        });
                    DbDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        fetcher = new Caching.NBUserValidator(reader.GetInt32(0), IsNull<string>(reader[1], ""), IsNull<DateTime?>(reader[2], null) );
                        // Besides the validator's IsValid check, the stored password must equal
                        // encPassword by exact ordinal string comparison in code. A database
                        // comparison that ignores case therefore cannot pass on its own. The first
                        // accepted row wins.
                        if( fetcher.IsValid && IsNull<string>(reader[3], null) == encPassword )
                        {
                            ret = true;
                            userId = fetcher.ID;
                            break;
                        }
                    }
                    reader.Close();
                }
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }

            return ret;
        }

        public bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            return ChangePassword(username, oldPassword, newPassword, false);
        }
        /// <summary>
        /// Opens the connection first so that ValidateUser and the update run on the same
        /// connection. Returns false when the old password does not validate or no row is updated.
        /// </summary>
        public bool ChangePassword(string username, string oldPassword, string newPassword, bool usePlainTextPasswords)
        {
            bool ret = false;

            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                int userId;
                // The old password is checked in the same mode as the new one will be stored.
                if (ValidateUser(username, oldPassword, usePlainTextPasswords, out userId))
                {
                    string password = newPassword;
                    // In hashed mode a new password starting with "MD5:" is stored as the text
                    // after the prefix, through EncodePassword.
                    if (!usePlainTextPasswords)
                        password = EncodePassword(newPassword);

                    string sql = "UPDATE BASE_Users SET" +
                                        " userPassWord = ?" +
                                        " WHERE" +
                                        " userId = ?";

                    DbCommand comm = CreateCommand(sql, new DbParameter[] {
                                                                        NewParameter(password),
                                                                        NewParameter(userId)
                                                                        });
                    ret = (comm.ExecuteNonQuery() > 0);
                }
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }

            return ret;
        }

        #endregion

        #region Del Users

        /// <summary>
        /// Marks the user deleted instead of removing the row. The login name gets "-" plus the
        /// current tick count appended, so "jdoe" becomes something like "jdoe-123456". The
        /// original name can then be used again for CreateUser and is no longer found by
        /// GetUser(username). Returns true when a row with that id existed.
        /// </summary>
        public bool DeleteUser(int userId)
        {
            bool ret = false;

            bool doClose = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                // The tick count is a number written into the SQL text. userIsActive is set to
                // NULL so the user drops out of GetUsers, SearchUser and ValidateUser.
                string sql = "UPDATE BASE_Users SET" +
                                    "  userLoginName = userLoginName+'-" + DateTime.Now.Ticks + "'" +
                                    "  , userIsActive = null" +
                                    "  , userDeleteDate = ?" +
                                    " WHERE" +
                                    "  userId = ?";
                DbCommand comm = CreateCommand(sql, new DbParameter[] {
                                                                        NewParameter(DateTime.Now),
                                                                        NewParameter(userId) });

                ret = (comm.ExecuteNonQuery() > 0);
            }
            finally
            {
                if (doClose)
                    CloseConnection();
            }

            return ret;
        }

        #endregion

        #region Encoding Password

        /// <summary>
        /// Input starting with "MD5:", in any case and longer than four characters, is treated as
        /// an already-computed hash and returned without the prefix. Anything else is hashed. A
        /// null password throws at ToUpper.
        /// </summary>
        private string EncodePassword(string password)
        {
            string encPassword = "";

            // Exactly "MD5:" is not longer than four characters, so it falls through and is hashed
            // as literal text.
            if (password.ToUpper().StartsWith("MD5:") && password.Length > 4)
            {
                encPassword = password.Substring(4);
            }
            else
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                // The seed comes from the NBUserPasswordSeed app setting. Stored hashes stay
                // comparable only while this setting keeps the same value.
                string seed = WebConfigurationManager.AppSettings["NBUserPasswordSeed"];
                // Encoding.Default is the machine's ANSI code page in .NET Framework, so non-ASCII
                // passwords give different bytes, and so different hashes, under different code
                // pages.
                byte[] passwordByte = Encoding.Default.GetBytes(password);
                if (!String.IsNullOrEmpty(seed))
                {
                    // encrypt seed if seed is applied
                    byte[] seedByte = Encoding.Default.GetBytes(seed);
                    // Each password byte is XORed with the seed byte at the same position, and the
                    // seed repeats when shorter. For a 2-byte seed and a 3-byte password, bytes 0,
                    // 1 and 2 use seed bytes 0, 1 and 0.
                    for (int i = 0; i < passwordByte.Length; i++)
                        passwordByte[i] = (byte)(passwordByte[i] ^ seedByte[i % seedByte.Length]);
                }
                // MD5 gives 16 bytes, written below as 32 lowercase hex characters, two per byte.
                byte[] hashBytes = md5.ComputeHash(passwordByte);
                // encode bytes
                foreach (byte b in hashBytes)
                    encPassword += String.Format("{0:x2}", b);
                // Releases the hash object's resources once the hex string is built.
                md5.Clear();
            }
            
            return encPassword;
        }

        #endregion

    }

}
