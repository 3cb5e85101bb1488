/*
 * List of user-to-group links that can be filtered by user or by group into new lists, with an Add
 * that builds a link from the two ids.
 */
using System.Collections.Generic;


namespace Rentara.Domain.Relations
{
	public class NBUserUserGroupRelationList : List<NBUserUserGroupRelation>
	{
		/// <summary>
		/// Returns the group links for one user; an unknown id gives an empty list rather than
		/// null.
		/// </summary>
		public NBUserUserGroupRelationList PerUser(int userId)
		{
			NBUserUserGroupRelationList groups = new NBUserUserGroupRelationList();
			foreach (NBUserUserGroupRelation relation in this)
				if (relation.UserId == userId)
					groups.Add(relation);
			return groups;
		}
		public NBUserUserGroupRelationList PerUserGroup(int userGroupId)
		{
			NBUserUserGroupRelationList users = new NBUserUserGroupRelationList();
			foreach (NBUserUserGroupRelation relation in this)
				if (relation.UserGroupId == userGroupId)
					users.Add(relation);
			return users;
		}
		/// <summary>
		/// Takes the user id first and the group id second.
		/// </summary>
		public void Add(int userId, int userGroupId)
		{
			this.Add(new NBUserUserGroupRelation(userId, userGroupId));
		}
	}
}
