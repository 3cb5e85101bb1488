/*
 * Links a user id to a role id. Both are 0 until set by the constructor or properties.
 */
using System;

namespace Rentara.Domain.Relations
{
	[Serializable]
	public class NBUserRoleRelation
	{
		private int m_userId = 0;
		private int m_roleId = 0;

		public NBUserRoleRelation() { }

		public NBUserRoleRelation(int userId, int roleId) {
			UserId = userId;
			RoleId = roleId;
		}

		public int UserId
		{
			get { return m_userId; }
			set { m_userId = value; }
		}

		public int RoleId
		{
			get { return m_roleId; }
			set { m_roleId = value; }
		}
	}
}
