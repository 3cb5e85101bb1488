/*
 * Lists all user-to-role pairs from BASE_Users_Roles and replaces one user's direct roles with
 * those in the user's Roles list.
 */
using Rentara.Domain;
using Rentara.Domain.Relations;

namespace Rentara.Repository.Relations
{
    /// <summary>
    /// The roles given to users (BASE_Users_Roles).
    /// </summary>
    public class NBUserRoleRelationRepository : NBRepository
    {
        private static NBUserRoleRelationRepository m_current = null;
        public static NBUserRoleRelationRepository Current
        {
            get
            {
                if (m_current == null) m_current = new NBUserRoleRelationRepository();
                return m_current;
            }
        }

        public NBUserRoleRelationList GetRelations()
        {
            NBUserRoleRelationList relations = new NBUserRoleRelationList();
            foreach (object[] row in ReadRows("SELECT userId, roleId FROM BASE_Users_Roles"))
                relations.Add(ObjToInt(row[0]), ObjToInt(row[1]));
            return relations;
        }

        public void SaveRelations(NBUser user)
        {
            // Delete then insert: after the call, the user's direct roles are exactly user.Roles.
            // Roles that reach the user through user groups are kept in other tables and are not
            // affected.
            Execute("DELETE FROM BASE_Users_Roles WHERE userId = ?", user.Id);
            foreach (NBRole role in user.Roles)
                Execute("INSERT INTO BASE_Users_Roles (userId, roleId) VALUES (?,?)", user.Id, role.Id);
        }
    }
}
