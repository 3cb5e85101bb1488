/*
 * Represents a membership user built on MembershipUser, holding profile fields, optional dates,
 * named attributes, groups and roles. Role checks look at the user's own roles and then at each
 * group's roles. Checks by name fall back to the configured role provider only when no own roles
 * are loaded. The provider name and the provider's role names are fetched once and cached on the
 * instance. Other helpers read and set attribute values by name, increment a trailing number in
 * the login name, and export the user as XML in one of three layouts.
 */
using System;
using System.Web;
using System.Web.Security;

using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;


namespace Rentara.Domain
{
	[Serializable]
    public class NBUser : MembershipUser
	{

		#region Member Variables

        /// <summary>
        /// Filled from the default Membership provider on the first ProviderName read and kept
        /// afterwards.
        /// </summary>
        private string m_providerName = null;

		private int m_id;
		private bool m_isLoaded;
        /// <summary>
        /// Starts empty, so DisplayName falls back to first and last name until a value is set.
        /// </summary>
        private string m_displayName = "";
		private string m_firstName;
		private string m_lastName;
		private string m_loginName;
		private string m_passWord;
        private DateTime? m_isActiveDate;
        private DateTime? m_createDate;
        private DateTime? m_deleteDate;
		private DateTime? m_loginDate;
		private NBAttributeList m_attributes = null;
		private NBUserGroupList m_userGroups;
		private NBRoleList m_roles;
        /// <summary>
        /// Provider role names, fetched once by ActiveRoles and not refreshed if memberships change
        /// later.
        /// </summary>
        private string[] m_activeRoles = null;

		private bool m_isNew;
		private bool m_isSelected;
		private bool m_isSaved;

        private int m_ldapID = -1;

		#endregion

		#region Public Properties

        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// The integer Id, boxed, serves as the provider's key for this user.
        /// </summary>
        public override object ProviderUserKey
        {
            get { return m_id; }
        }

        public override string ProviderName
        {
            get
            {
                if (m_providerName == null) m_providerName = Membership.Provider.Name;
                return m_providerName;
            }
        }

		public bool IsLoaded
		{
			get { return m_isLoaded; }
			set { m_isLoaded = value; }
		}

        public string FirstName
        {
            get { return m_firstName; }
            set { m_firstName = value; }
        }

        public string LastName
        {
            get { return m_lastName; }
            set { m_lastName = value; }
        }

        public string DisplayName
        {
            get
            {
                try
                {
                    // When empty, the result is FirstName, a space and LastName, with null parts
                    // as empty text, so a FirstName of x alone yields "x ". A null value makes
                    // Length throw; the catch swallows it and null is returned.
                    if (m_displayName.Length == 0)
                    {
                        return FirstName + " " + LastName;
                    }
                }
                catch { }

                return m_displayName;
            }
            set { m_displayName = value; }
        }

        [Obsolete("Use Email instead")]
        public string EmailAddress
        {
            get { return Email; }
            set { Email = value; }
        }

		public string LoginName
		{
			get { return m_loginName; }
			set { m_loginName = value; }
		}

		public string PassWord
		{
			get { return m_passWord; }
			set { m_passWord = value; }
		}

        public DateTime? IsActiveDate
        {
            get { return m_isActiveDate; }
            set { m_isActiveDate = value; }
        }

        /// <summary>
        /// Both date strings use the current culture and are empty when no activation date is set.
        /// </summary>
        public string IsActiveDateShort
        {
            get
            {
                if (IsActiveDate.HasValue)
                    return IsActiveDate.Value.ToShortDateString();
                else
                    return "";
            }
        }

        public string IsActiveDateString
        {
            get
            {
                if (IsActiveDate.HasValue)
                    return IsActiveDate.Value.ToString();
                else
                    return "";
            }
        }

        public bool IsActive
        {
            // Active means an activation date exists. Setting true keeps an existing date or
            // stamps the current local time, and setting false clears the date.
            get { return m_isActiveDate.HasValue; }
            set
            {
                if (value && !IsActive) m_isActiveDate = DateTime.Now;
                else if (!value) m_isActiveDate = null;
            }
        }

        public DateTime? CreateDate
        {
            get { return m_createDate; }
            set { m_createDate = value; }
        }

        public string CreateDateString
        {
            get
            {
                return m_createDate.HasValue ? m_createDate.Value.ToString() : "";
            }
        }

        public DateTime? DeleteDate
        {
            get { return m_deleteDate; }
            set { m_deleteDate = value; }
        }

        public string DeleteDateString
        {
            get
            {
                return m_deleteDate.HasValue ? m_deleteDate.Value.ToString() : "";
            }
        }

        public DateTime? LoginDate
        {
            get { return m_loginDate; }
            set { m_loginDate = value; }
        }

        public NBAttributeList Attributes
        {
            get
            {
                // Created on demand, so assigning null just makes the next read start a new empty
                // list.
                if (m_attributes == null) m_attributes = new NBAttributeList();
                return m_attributes;
            }
            set { m_attributes = value; }
        }

		public NBUserGroupList UserGroups
		{
            get { return m_userGroups; }
            set { m_userGroups = value; }
		}

		public NBRoleList Roles
		{
            get { return m_roles; }
            set { m_roles = value; }
		}

        public string[] ActiveRoles
        {
            get
            {
                // Asks the configured role provider for LoginName's roles; a null result is not
                // cached, so the lookup repeats on later reads.
                if (m_activeRoles == null) m_activeRoles = System.Web.Security.Roles.GetRolesForUser(m_loginName);
                return m_activeRoles;
            }
        }

		public bool IsNew
		{
			get { return m_isNew; }
			set { m_isNew = value; }
		}

		public bool IsSelected
		{
			get { return m_isSelected; }
			set { m_isSelected = value; }
		}

		public bool IsSaved
		{
			get { return m_isSaved; }
			set { m_isSaved = value; }
		}

        public int LdapID
        {
            get { return m_ldapID; }
            set { m_ldapID = value; }
        }
		#endregion


		#region Constructors

		/// <summary>
		/// The collections are created up front so the role and group loops can iterate without
		/// null checks; this constructor always marks the user as new.
		/// </summary>
		public NBUser()
		{
			IsSaved = false;
			IsNew = true;
			Roles = new NBRoleList();
			Attributes = new NBAttributeList();
			UserGroups = new NBUserGroupList();
		}

		public NBUser(int userId)
		{
			IsSaved = false;
			// An id of zero or below marks a user that has not been stored.
			IsNew = (userId <= 0);
			Roles = new NBRoleList();
			Attributes = new NBAttributeList();
			UserGroups = new NBUserGroupList();
			Id = userId;
		}
		#endregion

        #region Helper Methods

        public NBAttribute Attribute(string attrName)
        {
            // Returns the first attribute whose name matches exactly, compared case-sensitively,
            // or null.
            foreach (NBAttribute attr in Attributes)
            {
                if (attr.Name == attrName)
                    return attr;
            }
            return null;
        }

        public string AttributeValue(string attrName, string defaultValue)
        {
            NBAttribute attr = Attribute(attrName);
            if (attr != null)
                return attr.Value;
            else
                return defaultValue;
        }

		public bool IsInGroup(int groupId)
		{
            foreach (NBUserGroup group in UserGroups)
            {
                if (group.Id == groupId)
                    return true;
            }

			return false;
		}

		public bool IsInGroup(string groupName)
		{
			foreach(NBUserGroup group in UserGroups)
			{
				if (group.Name == groupName)
					return true;
			}

			return false;
		}

		/// <summary>
		/// role must not be null, since its Id is read.
		/// </summary>
		public bool IsInRole(NBRole role)
		{
			return IsInRole(role.Id);
		}

		public bool IsInRole(NBRoleList roles)
		{
			foreach (NBRole role in roles)
			{
				if (IsInRole(role.Id))
					return true;
			}

			return false;
		}

        /// <summary>
        /// Direct roles are checked first, then every group's roles; the first id match returns
        /// true.
        /// </summary>
        public bool IsInRole(int roleId)
        {
            foreach (NBRole role in Roles)
            {
                if (role.Id == roleId)
                    return true;
            }

            foreach (NBUserGroup group in UserGroups)
            {
                foreach (NBRole role in group.Roles)
                {
                    if (role.Id == roleId)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Own roles, when any are loaded, replace the provider lookup rather than add to it: with
        /// a loaded role named A, asking for B skips ActiveRoles entirely. With no own roles, the
        /// provider's names are compared instead. Group roles are searched in both cases.
        /// </summary>
        public bool IsInRole(string roleName)
        {
            if (Roles.Count > 0)
            {
                foreach (NBRole role in Roles)
                {
                    if (role.Name == roleName)
                        return true;
                }
            }
            else if (ActiveRoles != null)
            {
                foreach (string rolename in ActiveRoles)
                {
                    if (rolename == roleName)
                        return true;
                }
            }

            foreach (NBUserGroup group in UserGroups)
            {
                foreach (NBRole role in group.Roles)
                {
                    if (role.Name == roleName)
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Id 0 marks the record as unsaved; IsActive keeps an existing activation date or stamps
        /// the current time.
        /// </summary>
        public void PrepareForCreate()
        {
            Id = 0;
            IsActive = true;
        }

        public string RebuildLoginName()
        {
            NBUser.RebuildLoginName(this);
            return LoginName;
        }

        /// <summary>
        /// Increments the run of trailing digits in LoginName, or appends 1 when there is none.
        /// "name9" becomes "name10", "a099" becomes "a100" because the parsed 99 is rewritten
        /// without its leading zero, and "abc" becomes "abc1". A run too long for int fails to
        /// parse and gets 1 appended. A null LoginName throws inside the try and leaves the name
        /// empty.
        /// </summary>
        public static void RebuildLoginName(NBUser u)
        {
            try
            {
                string x = string.Empty;
                int y;

                char[] chars = u.LoginName.ToCharArray();

                for (int i = chars.Length - 1; i >= 0; i--)
                {
                    if (int.TryParse(chars[i].ToString(), out y))
                        x = y.ToString() + x;
                    else
                        break;
                }

                if (int.TryParse(x, out y))
                    u.LoginName = u.LoginName.Substring(0, u.LoginName.Length - x.Length) + (y + 1).ToString();
                else
                    u.LoginName += "1";
            }
            catch
            {
                u.LoginName = "";
            }

        }

		public XmlDocument ToXML()
		{
			return ToXML(XMLUserAttributeStyle.Default);
		}

        /// <summary>
        /// Default delegates to RentaraSerializer.ToXml; Flat and Collection build a user element
        /// by hand with fixed child names.
        /// </summary>
        public XmlDocument ToXML(XMLUserAttributeStyle attributeStyle)
        {
			if (attributeStyle == XMLUserAttributeStyle.Default)
			{
				return RentaraSerializer.ToXml(this);
			}
			else
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml("<?xml version=\"1.0\"?><user/>");

				// The first child is the XML declaration, so its next sibling is the user element.
				XmlNode userNode = xmlDoc.FirstChild.NextSibling;

				XmlNode newElement = xmlDoc.CreateElement("Id");
				newElement.InnerText = Id.ToString();
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("FirstName");
				newElement.InnerText = FirstName;
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("LastName");
				newElement.InnerText = LastName;
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("CreateDate");
				// Null dates render as empty text, since ToString on an empty nullable returns an
				// empty string.
				newElement.InnerText = CreateDate.ToString();
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("DeleteDate");
				newElement.InnerText = DeleteDate.ToString();
				userNode.AppendChild(newElement);

                newElement = xmlDoc.CreateElement("DisplayName");
				newElement.InnerText = DisplayName;
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("EmailAddress");
				newElement.InnerText = EmailAddress;
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("IsActiveDate");
				newElement.InnerText = IsActiveDate.ToString();
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("IsLoaded");
				newElement.InnerText = IsLoaded.ToString();
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("IsNew");
				newElement.InnerText = IsNew.ToString();
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("IsSaved");
				newElement.InnerText = IsSaved.ToString();
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("IsSelected");
				newElement.InnerText = IsSelected.ToString();
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("LoginName");
				newElement.InnerText = LoginName;
				userNode.AppendChild(newElement);

				newElement = xmlDoc.CreateElement("PassWord");
				newElement.InnerText = PassWord;
				userNode.AppendChild(newElement);

                XmlNode insertWhere = userNode;

				// Flat puts attribute elements straight under user; Collection groups them under
				// an attributes element.
				if (attributeStyle == XMLUserAttributeStyle.Collection)
				{
					newElement = xmlDoc.CreateElement("attributes");
					userNode.AppendChild(newElement);
					insertWhere = newElement;
				}

                foreach (NBAttribute attr in Attributes)
                {
                    // Each attribute's name becomes an element name, so CreateElement throws an
                    // XmlException for a name that is not a valid XML name.
                    newElement = xmlDoc.CreateElement(attr.Name);
                    newElement.InnerText = "";
                    if (attr.Value != null)
                        newElement.InnerText = attr.Value.ToString();
                    insertWhere.AppendChild(newElement);
                }

				return xmlDoc;
			}

        }

        /// <summary>
        /// Uses the default Membership provider and LoginName, not the provider named by
        /// ProviderName.
        /// </summary>
        public override bool ChangePassword(string oldPassword, string newPassword)
        {
            return Membership.Provider.ChangePassword(LoginName, oldPassword, newPassword);
        }

        public void SetAttribute(string attributeName, string value)
        {
            // Only updates an existing attribute; an unknown name is ignored and nothing is added.
            NBAttribute attr = Attributes.FindAttribute(attributeName);
            if (attr != null)
                attr.Value = value;
        }

        public string GetAttribute(string attributeName)
        {
            return GetAttribute(attributeName, null);
        }

        public string GetAttribute(string attributeName, string defaultValue)
        {
            // The default is returned only when no attribute is found; a found attribute's value
            // is returned even when it is null.
            string val = defaultValue;
            NBAttribute attr = Attributes.FindAttribute(attributeName);
            if (attr != null) val = attr.Value;

            return val;
        }

        public override string ToString()
        {
            return DisplayName;
        }
        #endregion

        #region ENUM

        public enum XMLUserAttributeStyle { Default, Flat, Collection };

        #endregion
	}

    /// <summary>
    /// Serializable list of mail messages that adds no members of its own.
    /// </summary>
    [Serializable]
    public class NBMailMessageList : List<NBMailMessage>{}
}
