/*
 * Lists every user-group-to-role pair from BASE_UserGroups_Roles and deletes all the pairs of one
 * group.
 */
using Rentara.Domain.Relations;

namespace Rentara.Repository.Relations
{
    /// <summary>
    /// The roles given to user groups (BASE_UserGroups_Roles).
    /// </summary>
    public class NBUserGroupRoleRelationRepository : NBRepository
    {
        private static NBUserGroupRoleRelationRepository m_current = null;
        public static NBUserGroupRoleRelationRepository Current
        {
            get
            {
                if (m_current == null) m_current = new NBUserGroupRoleRelationRepository();
                return m_current;
            }
        }

        public NBUserGroupRoleRelationList GetRelations()
        {
            NBUserGroupRoleRelationList relations = new NBUserGroupRoleRelationList();
            // Has no filter: the roles of every group come back in one read, in whatever order the
            // database returns them.
            foreach (object[] row in ReadRows("SELECT userGroupId, roleId FROM BASE_UserGroups_Roles"))
                relations.Add(ObjToInt(row[0]), ObjToInt(row[1]));
            return relations;
        }

        public void RemoveUserGroup(int userGroupId)
        {
            // Removes only the group's role links; the group's own row in other tables is not
            // touched by this statement.
            Execute("DELETE FROM BASE_UserGroups_Roles WHERE userGroupId = ?", userGroupId);
        }
    }
}
