/*
 * Holds a user group list, which stays null until assigned, with no lazy creation.
 */
using System;

namespace Rentara.Domain
{
	[Serializable]
	public class NBUserGroupManager
	{
		NBUserGroupList m_userGroups;

		public NBUserGroupManager() { }

		public NBUserGroupList UserGroups
		{
			get { return m_userGroups; }
			set { m_userGroups = value; }
		}
	}
}
