/*
 * Pairs a user id with an attribute id and that user's string value for it. The ids default to 0
 * and the value to an empty string until set.
 */
using System;

namespace Rentara.Domain.Relations
{
	[Serializable]
	public class NBUserAttributeRelation
	{
		private int m_userId = 0;
		private int m_attributeId = 0;
		private string m_value = string.Empty;

		public NBUserAttributeRelation() { }

		public NBUserAttributeRelation(int userId, int attributeId, string value)
		{
			UserId = userId;
			AttributeId = attributeId;
			Value = value;
		}

		public int UserId
		{
			get { return m_userId; }
			set { m_userId = value; }
		}

		public int AttributeId
		{
			get { return m_attributeId; }
			set { m_attributeId = value; }
		}

		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}
}
