/*
 * Backs role-provider operations with stored procedures called through ODBC call escape syntax.
 * Each public static method creates a new repository instance and runs one private implementation
 * method. FindUsersInRole and IsUserInRole are built on GetUsersInRole and filter the returned
 * names in memory, without case sensitivity. Each implementation method records whether the
 * connection was already open before opening it, and closes it in finally only if it opened it.
 */
namespace Rentara.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;

    public class RoleproviderRepository : NBRepository
    {
        #region interface
        /// <summary>
        /// Runs the add procedure once for each user and role pair, so 2 users and 3 roles make 6
        /// calls, each on the same connection.
        /// </summary>
        public static void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            RoleproviderRepository repository = new RoleproviderRepository();
            repository.AddUsersToRolesInt(usernames, roleNames);
        }
        public static void CreateRole(string roleName)
        {
            RoleproviderRepository repository = new RoleproviderRepository();
            repository.CreateRoleInt(roleName);
        }
        public static bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            RoleproviderRepository repository = new RoleproviderRepository();
            return repository.DeleteRoleInt(roleName, throwOnPopulatedRole);
        }
        public static string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            // Keeps the names that contain usernameToMatch after both are lowercased. An empty
            // usernameToMatch matches every user, because IndexOf returns 0 for an empty string.
            List<string> v_FilteredUser = new List<string>();
            string[] v_users = RoleproviderRepository.GetUsersInRole(roleName);

            foreach (string v_user in v_users)
                if (v_user.ToLower().IndexOf(usernameToMatch.ToLower()) >= 0)
                    v_FilteredUser.Add(v_user);

            return v_FilteredUser.ToArray();
        }
        public static string[] GetAllRoles()
        {
            RoleproviderRepository repository = new RoleproviderRepository();
            return repository.GetAllRolesInt();
        }
        public static string[] GetRolesForUser(string username)
        {
            RoleproviderRepository repository = new RoleproviderRepository();
            return repository.GetRolesForUserInt(username);
        }
        public static string[] GetUsersInRole(string roleName)
        {
            RoleproviderRepository repository = new RoleproviderRepository();
            return repository.GetUsersInRoleInt(roleName);
        }
        public static bool IsUserInRole(string username, string roleName)
        {
            // Fetches every user in the role and compares lowercased names, returning on the first
            // match. A role with no users gives false.
            string[] usernames = RoleproviderRepository.GetUsersInRole(roleName);
            foreach (string v_username in usernames)
                if (v_username.ToLower() == username.ToLower())
                    return true;
            return false;
        }
        public static void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            RoleproviderRepository repository = new RoleproviderRepository();
            repository.RemoveUsersFromRolesInt(usernames, roleNames);
        }
        public static bool RoleExists(string roleName)
        {
            RoleproviderRepository repository = new RoleproviderRepository();
            return repository.RoleExistsInt(roleName);
        }
        #endregion

        #region implementation
        private void AddUsersToRolesInt(string[] usernames, string[] roleNames)
        {
            // The flag is read before OpenConnection so that a connection the caller already had
            // open is not closed here.
            bool localConnection = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = this.CreateCommand("{call sp_BASE_RoleProvider_AddUserToRole(?,?)}");
                cmd.CommandType = CommandType.StoredProcedure;
                foreach (string username in usernames)
                {
                    foreach (string roleName in roleNames)
                    {
                        // Parameters are rebuilt by name for every call, so the previous pair must
                        // be cleared first.
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(NewParameter(username, "@userName"));
                        cmd.Parameters.Add(NewParameter(roleName, "@roleName"));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }
        }
        private void CreateRoleInt(string roleName)
        {
            bool localConnection = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = this.CreateCommand("{call sp_BASE_RoleProvider_CreateRole(?)}", NewParameter(roleName, "@roleName"));
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }
        }
        private bool DeleteRoleInt(string roleName, bool throwOnPopulatedRole)
        {
            // Returns false without deleting when the role does not exist. When
            // throwOnPopulatedRole is set and the role has users, it throws with the user count.
            // Otherwise it reports whether the procedure's scalar result is nonzero. The finally
            // block also runs on the early return.
            int countOfDeletedRoles = 0;
            bool localConnection = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                if (!RoleExistsInt(roleName))
                    return false;

                if (throwOnPopulatedRole)
                {
                    // The static GetUsersInRole creates a separate repository instance to read the
                    // members.
                    string[] users = GetUsersInRole(roleName);
                    if (users.Length > 0)
                        throw new Exception(String.Format("Role {0} is populated by {1} users", roleName, users.Length));
                }

                DbCommand cmd = this.CreateCommand("{call sp_BASE_RoleProvider_DeleteRole(?)}", NewParameter(roleName, "@roleName"));
                cmd.CommandType = CommandType.StoredProcedure;
                // The scalar result is taken as the number of deleted roles.
                countOfDeletedRoles = ObjToInt(cmd.ExecuteScalar());
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }

            return countOfDeletedRoles != 0;
        }
        private string[] GetUsersInRoleInt(string roleName)
        {
            List<string> usernames = new List<string>();
            bool localConnection = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = this.CreateCommand("{call sp_BASE_RoleProvider_GetUsersInRole(?)}", NewParameter(roleName, "@roleName"));
                cmd.CommandType = CommandType.StoredProcedure;
                // The first column of each row is read as the user name with GetString, with no
                // null fallback.
                DbDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                    usernames.Add(reader.GetString(0));
                reader.Close();
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }
            return usernames.ToArray();
        }
        private string[] GetAllRolesInt()
        {
            List<string> roles = new List<string>();
            bool localConnection = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = this.CreateCommand("{call sp_BASE_RoleProvider_GetAllRoles()}");
                cmd.CommandType = CommandType.StoredProcedure;
                DbDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                    roles.Add(IsNull<string>(reader[0], ""));
                reader.Close();
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }
            return roles.ToArray();
        }
        private string[] GetRolesForUserInt(string username)
        {
            List<string> roles = new List<string>();
            bool localConnection = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                // The parameter name here is "@username", in lower case, unlike the "@userName"
                // used in the add and remove calls.
                DbCommand cmd = this.CreateCommand("{call sp_BASE_RoleProvider_GetRolesForUser(?)}", NewParameter(username, "@username"));
                cmd.CommandType = CommandType.StoredProcedure;
                DbDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                    roles.Add(reader.GetString(0));
                reader.Close();
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }
            return roles.ToArray();
        }
        private void RemoveUsersFromRolesInt(string[] usernames, string[] roleNames)
        {
            bool localConnection = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                // Mirrors AddUsersToRolesInt, running the remove procedure once for each user and
                // role pair.
                DbCommand cmd = this.CreateCommand("{call sp_BASE_RoleProvider_RemoveUserFromRole(?,?)}");
                cmd.CommandType = CommandType.StoredProcedure;
                foreach (string username in usernames)
                {
                    foreach (string roleName in roleNames)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(NewParameter(username, "@userName"));
                        cmd.Parameters.Add(NewParameter(roleName, "@roleName"));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }
        }
        private bool RoleExistsInt(string roleName)
        {
            int countOfRoles = 0;
            bool localConnection = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = this.CreateCommand("{call sp_BASE_RoleProvider_RoleExists(?)}", NewParameter(roleName, "@roleName"));
                cmd.CommandType = CommandType.StoredProcedure;
                // Any nonzero count returned by the procedure means the role exists.
                countOfRoles = ObjToInt(cmd.ExecuteScalar());
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }
            return countOfRoles != 0;
        }
        #endregion
    }
}
