/*
 * A named, typed attribute with a string value and a sort position; the base NBObject supplies Id,
 * Name and Description.
 */
using System;


namespace Rentara.Domain
{
	[Serializable]
	public class NBAttribute : NBObject, INameValue
	{
		private AttributeType m_type = AttributeType.USER;
		private string m_value;
		private int m_order;
		public AttributeType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}
		public string Value
		{
			get
			{
				return m_value;
			}
			set
			{
				m_value = value;
			}
		}
		public int Order
		{
			get
			{
				return m_order;
			}
			set
			{
				m_order = value;
			}
		}
		public NBAttribute()
		{
			this.Id = -1;
			// Id -1 and Order int.MaxValue make an attribute built this way sort after every
			// attribute with an explicit order under AttributeSorter.
			this.Order = int.MaxValue;
		}
		public NBAttribute(int id, AttributeType type, string name, string description, int order)
			: base(id, name, description)
		{
			Type = type;
			Order = order;
		}
		/// <summary>
		/// Copies Id, Type, Name, Description and Order through the full constructor, then copies
		/// Value into the new instance.
		/// </summary>
		public NBAttribute Clone()
		{
			NBAttribute att = new NBAttribute(this.Id, this.Type, this.Name, this.Description, this.Order);
			att.Value = this.Value;
			return att;
		}
	}
}
