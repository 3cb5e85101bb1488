/*
 * List of NBRole with linear lookups by id or by name, plus the NBRole type itself. ContainsRole
 * and HasRole are yes/no wrappers over the same first-match searches that GetRole uses.
 */
using System;
using System.Collections.Generic;


namespace Rentara.Domain
{
	/// <summary>
	/// Summary description for NBRoleList.
	/// </summary>
	[Serializable]
	public class NBRoleList : List<NBRole>
	{
		public NBRoleList()
		{
		}

		public bool ContainsRole (NBRole role)
		{
			// Compares by Id only, so a different instance with the same Id counts as contained.
			return this.ContainsRole(role.Id);
		}
		public bool ContainsRole (int roleId)
		{
			foreach (NBRole role in this)
				if (role.Id == roleId) return true;
			return false;
		}
		public NBRole GetRole (int roleId)
		{
			foreach (NBRole role in this)
				if (role.Id == roleId) return role;
			return null;
		}
		public NBRole GetRole (string roleName)
		{
			// Matches the base Name exactly and case-sensitively; RoleName is not used here.
			foreach (NBRole role in this)
				if (role.Name == roleName) return role;
			return null;
		}
		public bool HasRole (int roleId)
		{
			return (this.GetRole(roleId) != null);
		}
		public bool HasRole (string roleName)
		{
			return (this.GetRole(roleName) != null);
		}

	}

	[Serializable]
	public class NBRole : NBObject
	{
		/// <summary>
		/// Kept apart from the base Name; none of the list lookups read ApplicationName or
		/// RoleName.
		/// </summary>
		private string m_applicationName;
		private string m_roleName;
		#region Properties
		public string ApplicationName
		{
			get
			{
				return m_applicationName;
			}
			set
			{
				m_applicationName = value;
			}
		}
		public string RoleName
		{
			get
			{
				return m_roleName;
			}
			set
			{
				m_roleName = value;
			}
		}
		#endregion // Properties
        public NBRole()
        {
        }
        public NBRole(int id, string name, string desc)
            : base(id,name,desc)

        {
        }
    }//EOC
}
