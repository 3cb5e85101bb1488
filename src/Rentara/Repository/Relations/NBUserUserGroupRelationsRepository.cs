/*
 * Keeps the memberships in BASE_Users_UserGroups. It lists all pairs, adds or removes single
 * memberships, and rewrites a user's memberships either completely or only within one branch of
 * the group tree. SaveRelationsBelowRoot loads the group hierarchy through
 * NBHierarchicalRepository on this repository's connection and uses it to find the groups under a
 * root.
 */
using System.Data;
using System.Data.Common;
using Rentara.Domain;
using Rentara.Domain.Relations;

namespace Rentara.Repository.Relations
{
    /// <summary>
    /// The user groups that users belong to (BASE_Users_UserGroups).
    /// </summary>
    public class NBUserUserGroupRelationsRepository : NBRepository
    {
        private static NBUserUserGroupRelationsRepository m_current = null;
        public static NBUserUserGroupRelationsRepository Current
        {
            get
            {
                if (m_current == null) m_current = new NBUserUserGroupRelationsRepository();
                return m_current;
            }
        }

        public NBUserUserGroupRelationList GetRelations()
        {
            NBUserUserGroupRelationList relations = new NBUserUserGroupRelationList();
            foreach (object[] row in ReadRows("SELECT userId, userGroupId FROM BASE_Users_UserGroups"))
                relations.Add(new NBUserUserGroupRelation(ObjToInt(row[0]), ObjToInt(row[1])));
            return relations;
        }

        public void SaveRelations(NBUser user)
        {
            SaveRelations(user, user.UserGroups);
        }

        /// <summary>
        /// The user belongs to the given groups and to no other.
        /// </summary>
        public void SaveRelations(NBUser user, NBUserGroupList groups)
        {
            // Deleting every membership first makes the list the complete set; an empty list takes
            // the user out of all groups.
            Execute("DELETE FROM BASE_Users_UserGroups WHERE userId = ?", user.Id);
            foreach (NBUserGroup group in groups)
                AddUserToGroup(user.Id, group.Id);
        }

        /// <summary>
        /// Replaces the user's memberships in the root group and the groups below it with the user's groups.
        /// </summary>
        public void SaveRelationsBelowRoot(NBUser user, int rootId)
        {
            // Remembers whether the connection was already open, so that finally closes it only if
            // this method opened it and leaves a caller's open connection as it was.
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                NBHierarchical tree = NBHierarchicalRepository.GetHierarchy(CreateCommand("SELECT userGroupId, userGroupParent FROM BASE_UserGroups"));
                // An unknown rootId gives null; then nothing is removed, but the user's groups are
                // still added below.
                NBHierarchicalItem root = tree.FindItem(rootId);
                if (root != null)
                {
                    NBHierarchicalItemList below = new NBHierarchicalItemList();
                    below.Add(root);
                    // Removes the user from the root and from the groups below it, as given by the
                    // ids of CompleteList.
                    foreach (int groupId in below.CompleteList().IDs)
                        RemoveUserFromGroup(user.Id, groupId);
                }
                foreach (NBUserGroup group in user.UserGroups)
                {
                    // Removing before adding keeps one row per membership, so a group outside the
                    // branch that the user already belonged to is not inserted a second time.
                    RemoveUserFromGroup(user.Id, group.Id);
                    AddUserToGroup(user.Id, group.Id);
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
        }

        public void AddUserToGroup(int userId, int userGroupId)
        {
            Execute("INSERT INTO BASE_Users_UserGroups (userId, userGroupId) VALUES (?,?)", userId, userGroupId);
        }

        public void RemoveUserFromGroup(int userId, int userGroupId)
        {
            Execute("DELETE FROM BASE_Users_UserGroups WHERE userId = ? AND userGroupId = ?", userId, userGroupId);
        }

        public void RemoveUserGroup(int userGroupId)
        {
            Execute("DELETE FROM BASE_Users_UserGroups WHERE userGroupId = ?", userGroupId);
        }
    }
}
