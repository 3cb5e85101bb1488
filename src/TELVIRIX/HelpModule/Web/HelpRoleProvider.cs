/*
 * Role provider that keeps no roles. Every query answers with an empty array or false, and the
 * methods that would add, create, delete or assign roles do nothing. Only ApplicationName holds
 * state; it is stored in a field and returned as set.
 */
using System.Configuration.Provider;
using System.Data.SqlClient;
using System.Web;
using System.Web.Management;
using System.Web.Security;
using System.Web.Configuration;

namespace TELVIRIX.HelpModule.Web
{
    public class HelpRoleProvider : RoleProvider
    {
        private string m_applicationName;

        /// <summary>
        /// Ignored; no role assignment is stored anywhere.
        /// </summary>
        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            
        }
        public override string ApplicationName
        {
            get
            {
                return m_applicationName;
            }
            set
            {
                m_applicationName = value;
            }
        }
        public override void CreateRole(string roleName)
        {
            
        }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            return false;
        }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            return new string[] { };
        }
        public override string[] GetAllRoles()
        {
            return new string[] { };
        }
        public override string[] GetRolesForUser(string username)
        {
            return new string[] { };
        }
        public override string[] GetUsersInRole(string roleName)
        {
            return new string[] { };
        }
        public override bool IsUserInRole(string username, string roleName)
        {
            // Always false, so any membership check against this provider is denied.
            return false;
        }
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            
        }
        public override bool RoleExists(string roleName)
        {
            return false;
        }
    }
}
