/*
 * A read-only role provider. GetAllRoles, GetRolesForUser and IsUserInRole are answered from
 * NBRoleRepository, while every other member, including both accessors of ApplicationName, throws.
 */
using System;
using System.Web;

using Rentara.Repository;
using Rentara.Domain;

namespace Rentara.Web.Providers
{
    public class RentaraRoleProvider : System.Web.Security.RoleProvider
    {

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ApplicationName
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public override void CreateRole(string roleName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string[] GetAllRoles()
        {
            return NBRoleRepository.Current.GetRoleNames();
        }

        public override string[] GetRolesForUser(string username)
        {
            return NBRoleRepository.Current.GetRolesForUser(username);
        }

        public override string[] GetUsersInRole(string roleName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Compares ignoring case and stops at the first match. For example, roles {"Admin",
        /// "Editors"} and roleName "admin" give true. The user's full role list is fetched on every
        /// call.
        /// </summary>
        public override bool IsUserInRole(string username, string roleName)
        {
            bool inRole = false;
            foreach(string r in NBRoleRepository.Current.GetRolesForUser(username))
            {
                //If match is found, then break and return found
                if (string.Compare(r, roleName, true) == 0) 
                {
                    inRole = true;
                    break;
                }
            }
            return inRole;
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override bool RoleExists(string roleName)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
