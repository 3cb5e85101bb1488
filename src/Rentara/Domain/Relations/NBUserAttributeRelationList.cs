using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Rentara.Domain.Relations
{
	/// <summary>
	/// Relation between <see cref="NBUser"/> and <see cref="NBAttribute"/>.
	/// </summary>
	/// <remarks>
	/// This relation is implemented as a collection of type <see cref="NBUserAttributeRelation"/> containing the IDs of <see cref="NBUser"/> and <see cref="NBAttribute"/> and an integration value.
	/// </remarks>
	public class NBUserAttributeRelationList : List<NBUserAttributeRelation>
	{
		#region Public Methods

		/// <summary>
		/// Get attribute relation for specified user.
		/// </summary>
		/// <param name="userId">User ID</param>
		/// <returns>A new <see cref="NBUserAttributeRelationList"/> with all attributes which are assigned to the specified user.</returns>
		public NBUserAttributeRelationList PerUser(int userId)
		{
			// The order of this list is kept. An unknown user gives an empty list, never null.
			NBUserAttributeRelationList list = new NBUserAttributeRelationList();
			foreach(NBUserAttributeRelation relation in this)
				if (relation.UserId == userId)
					list.Add(relation);

			return list;
		}

		/// <summary>
		/// Get user relation for specified attribute.
		/// </summary>
		/// <param name="attributeId">Attribute ID.</param>
		/// <returns>A new <see cref="NBUserAttributeRelationList"/> with all users which uses the specified attribute.</returns>
		public NBUserAttributeRelationList PerAttribute(int attributeId)
		{
			// The order of this list is kept. An unknown attribute gives an empty list, never
			// null.
			NBUserAttributeRelationList list = new NBUserAttributeRelationList();
			foreach(NBUserAttributeRelation relation in this)
				if (relation.AttributeId == attributeId)
					list.Add(relation);

			return list;
		}

		/// <summary>
		/// Add a <see cref="NBUserAttributeRelation"/>.
		/// </summary>
		/// <param name="userId">User ID.</param>
		/// <param name="attributeId">Attribute ID.</param>
		/// <param name="value">Relation value, e.g. accesslevel for access relation.</param>
		public void Add(int userId, int attributeId, string value)
		{
			// Existing pairs are not checked, so adding the same user and attribute twice keeps
			// both entries.
			Add(new NBUserAttributeRelation(userId, attributeId, value));
		}
		#endregion
	}
}
