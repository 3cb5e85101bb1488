/*
 * A role provider in which every role operation forwards unchanged to the static
 * RoleproviderRepository; nothing is cached or checked here. ApplicationName is only stored in a
 * field and is never passed to the repository calls, so it does not scope which roles are seen.
 */
using System.Web;
using System.Web.Security;

using Rentara.Repository;
using Rentara.Domain;

namespace Rentara.Web.Providers
{
    /// <summary>
    /// A custom rolesprovider using the connection to Rentara SOA
    /// </summary>
    public class RentaraRoleProvider2 : RoleProvider
    {
        /// <summary>
        /// Stays null until a caller sets ApplicationName.
        /// </summary>
        private string m_applicationName;

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            RoleproviderRepository.AddUsersToRoles(usernames, roleNames);
        }

        public override string ApplicationName
        {
            get
            {
                return m_applicationName;
            }
            set
            {
                m_applicationName=value;
            }
        }

        public override void CreateRole(string roleName)
        {
            RoleproviderRepository.CreateRole(roleName);
        }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            return RoleproviderRepository.DeleteRole(roleName, throwOnPopulatedRole);
        }

        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            return RoleproviderRepository.FindUsersInRole(roleName, usernameToMatch);
        }

        public override string[] GetAllRoles()
        {
            return RoleproviderRepository.GetAllRoles();
        }

        public override string[] GetRolesForUser(string username)
        {
            return RoleproviderRepository.GetRolesForUser(username);
        }

        public override string[] GetUsersInRole(string roleName)
        {
            return RoleproviderRepository.GetUsersInRole(roleName);
        }

        /// <summary>
        /// Unlike RentaraRoleProvider, name matching and case handling here are whatever the
        /// repository applies.
        /// </summary>
        public override bool IsUserInRole(string username, string roleName)
        {
            return RoleproviderRepository.IsUserInRole(username, roleName);
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            RoleproviderRepository.RemoveUsersFromRoles(usernames, roleNames);
        }

        public override bool RoleExists(string roleName)
        {
            return RoleproviderRepository.RoleExists(roleName);
        }
    }
}
