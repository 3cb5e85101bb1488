/*
 * Links a user id to a user group id. Both start at 0 and are set through the two-argument
 * constructor or the properties.
 */
using System;

namespace Rentara.Domain.Relations
{
	[Serializable]
	public class NBUserUserGroupRelation
	{
		private int m_userId = 0;
		private int m_userGroupId = 0;

		public NBUserUserGroupRelation() { }

		public NBUserUserGroupRelation(int userId, int userGroupId)
		{
			UserId = userId;
			UserGroupId = userGroupId;
		}

		public int UserId
		{
			get { return m_userId; }
			set { m_userId = value; }
		}

		public int UserGroupId
		{
			get { return m_userGroupId; }
			set { m_userGroupId = value; }
		}
	}
}
