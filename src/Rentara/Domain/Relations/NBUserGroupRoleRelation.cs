/*
 * Links one user group id to one role id. Both default to 0, and the two-argument constructor sets
 * them together.
 */
using System;


namespace Rentara.Domain.Relations
{
	[Serializable]
	public class NBUserGroupRoleRelation
	{
		private int m_userGroupId = 0;
		public int UserGroupId
		{
			get
			{
				return m_userGroupId;
			}
			set
			{
				m_userGroupId = value;
			}
		}
		private int m_roleId = 0;
		public int RoleId
		{
			get
			{
				return m_roleId;
			}
			set
			{
				m_roleId = value;
			}
		}
		public NBUserGroupRoleRelation()
		{
		}
		public NBUserGroupRoleRelation(int userGroupId, int roleId)
		{
			this.UserGroupId = userGroupId;
			this.RoleId = roleId;
		}
	}
}
