/*
 * List of NBAttribute with linear lookups by id or by name and a clone that copies each element.
 */
using System;
using System.Collections.Generic;


namespace Rentara.Domain
{
	[Serializable]
	public class NBAttributeList : List<NBAttribute>
	{
		public NBAttribute FindAttribute(int id)
		{
			foreach (NBAttribute a in this)
				if (a.Id == id) return a;
			return null;
		}
		/// <summary>
		/// The name match ignores case, so "Color" and "COLOR" find the same attribute; the first
		/// match wins.
		/// </summary>
		public NBAttribute FindAttribute(string name)
		{
			foreach (NBAttribute a in this)
				if (string.Compare(a.Name, name, true) == 0) return a;
			return null;
		}
		public NBAttributeList()
		{
		}

		/// <summary>
		/// Each element is cloned, so changing values in the copy does not touch this list's
		/// attributes.
		/// </summary>
		public NBAttributeList Clone()
		{
			NBAttributeList attList = new NBAttributeList();
			foreach (NBAttribute att in this)
				attList.Add(att.Clone());
			return attList;
		}
		/// <summary>
		/// Same first-match search by Id as FindAttribute(int).
		/// </summary>
		public NBAttribute GetAttribute (int attributeId)
		{
			foreach (NBAttribute attr in this)
			{
				if (attr.Id == attributeId) return attr;
			}
			return null;
		}
	}
}
