/*
 * Reads all roles from BASE_Roles, works out a user's role names from the user's direct roles plus
 * those of the user's groups, and rewrites the role set of one user group. Current creates one
 * instance on first use and hands it to every caller; the inherited Connection still gives each
 * request its own connection.
 */
using System.Collections.Generic;
using Rentara.Domain;

namespace Rentara.Repository
{
    /// <summary>
    /// Roles (BASE_Roles), and the roles of users directly and through their user groups.
    /// </summary>
    public class NBRoleRepository : NBRepository
    {
        private static NBRoleRepository m_current = null;
        public static NBRoleRepository Current
        {
            get
            {
                if (m_current == null) m_current = new NBRoleRepository();
                return m_current;
            }
        }

        public NBRoleList GetRoles()
        {
            NBRoleList roles = new NBRoleList();
            // The name column fills both the constructor's second argument and RoleName; the third
            // argument is always empty here.
            foreach (object[] row in ReadRows("SELECT roleId, roleName FROM BASE_Roles ORDER BY roleName"))
                roles.Add(new NBRole(ObjToInt(row[0]), IsNull(row[1], ""), "") { RoleName = IsNull(row[1], "") });
            return roles;
        }

        public string[] GetRoleNames()
        {
            List<string> names = new List<string>();
            // Goes through GetRoles, so the names come out in the same roleName order.
            foreach (NBRole role in GetRoles())
                names.Add(role.RoleName);
            return names.ToArray();
        }

        public string[] GetRolesForUser(string userName)
        {
            List<string> names = new List<string>();
            // The user name fills both placeholders, first the direct-role subquery and then the
            // group one. A role held both ways appears once, because the outer query picks roles
            // with IN. An unknown login gives an empty array.
            foreach (object[] row in ReadRows(@"SELECT r.roleName FROM BASE_Roles r WHERE r.roleId IN (
                SELECT ur.roleId FROM BASE_Users_Roles ur, BASE_Users u WHERE ur.userId = u.userId AND u.userLoginName = ?
                UNION SELECT gr.roleId FROM BASE_UserGroups_Roles gr, BASE_Users_UserGroups ug, BASE_Users u
                  WHERE gr.userGroupId = ug.userGroupId AND ug.userId = u.userId AND u.userLoginName = ?)
                ORDER BY r.roleName", userName, userName))
                names.Add(IsNull(row[0], ""));
            return names.ToArray();
        }

        /// <summary>
        /// Stores the roles of the user group.
        /// </summary>
        public void Save(NBUserGroup userGroup)
        {
            // Deleting first leaves the group with exactly the roles in userGroup.Roles; an empty
            // list leaves it with none.
            Execute("DELETE FROM BASE_UserGroups_Roles WHERE userGroupId = ?", userGroup.Id);
            foreach (NBRole role in userGroup.Roles)
                Execute("INSERT INTO BASE_UserGroups_Roles (userGroupId, roleId) VALUES (?,?)", userGroup.Id, role.Id);
        }
    }
}
