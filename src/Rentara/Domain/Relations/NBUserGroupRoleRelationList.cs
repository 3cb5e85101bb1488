/*
 * List of group-to-role links with filters that return a new list of matching links, by group or
 * by role, and an Add that builds a link from the two ids.
 */
using System.Collections.Generic;


namespace Rentara.Domain.Relations
{
	public class NBUserGroupRoleRelationList : List<NBUserGroupRoleRelation>
	{
		/// <summary>
		/// Returns a new list, possibly empty, that shares the matching relation objects with this
		/// one; duplicate links are kept.
		/// </summary>
		public NBUserGroupRoleRelationList PerUserGroup(int userGroupId)
		{
			NBUserGroupRoleRelationList roles = new NBUserGroupRoleRelationList();
			foreach (NBUserGroupRoleRelation relation in this)
				if (relation.UserGroupId == userGroupId)
					roles.Add(relation);
			return roles;
		}
		public NBUserGroupRoleRelationList PerRole(int roleId)
		{
			NBUserGroupRoleRelationList roles = new NBUserGroupRoleRelationList();
			foreach (NBUserGroupRoleRelation relation in this)
				if (relation.RoleId == roleId)
					roles.Add(relation);
			return roles;
		}
		public void Add(int userGroupId, int roleId)
		{
			this.Add(new NBUserGroupRoleRelation(userGroupId,roleId));
		}
	}
}
