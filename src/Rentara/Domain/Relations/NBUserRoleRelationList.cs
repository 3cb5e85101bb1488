/*
 * List of user-to-role links with filters by user or by role that return new lists, and an Add
 * that takes the two ids.
 */
using System.Collections.Generic;


namespace Rentara.Domain.Relations
{
    public class NBUserRoleRelationList : List<NBUserRoleRelation>
    {
        /// <summary>
        /// A user with no links gets an empty list, never null; the relation objects are shared
        /// with this list, not copied.
        /// </summary>
        public NBUserRoleRelationList PerUser(int userId)
        {
            NBUserRoleRelationList roles = new NBUserRoleRelationList();
            foreach (NBUserRoleRelation relation in this)
                if (relation.UserId == userId)
                    roles.Add(relation);
            return roles;
        }
        public NBUserRoleRelationList PerRole(int roleId)
        {
            NBUserRoleRelationList roles = new NBUserRoleRelationList();
            foreach (NBUserRoleRelation relation in this)
                if (relation.RoleId == roleId)
                    roles.Add(relation);
            return roles;
        }
    	/// <summary>
    	/// The user id comes first and the role id second, and both are passed on in that order.
    	/// </summary>
    	public void Add(int userId, int roleId)
    	{
    		this.Add(new NBUserRoleRelation(userId, roleId));
    	}
    }
}
