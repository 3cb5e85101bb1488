/*
 * Adds an integer active flag to the base id, name and description object. Its clone copies all
 * four values.
 */
using System;

namespace Rentara.Domain {
	[Serializable]
	public class GenSelectObject : NBObject {

		private int m_isActive;

		public virtual int IsActive {
			get {
				return m_isActive;
			}
			set {
				m_isActive = value;
			}
		}

		protected GenSelectObject() { }

		protected GenSelectObject(int id, string name, string desc, int isActive): base(id, name, desc) {
			IsActive = isActive;
		}

		/// <summary>
		/// This uses 'new' rather than override, so a call through an NBObject reference runs the
		/// base Clone and the copy loses IsActive.
		/// </summary>
		public virtual new GenSelectObject Clone() {
			GenSelectObject n = new GenSelectObject();
			n.Id = Id;
			n.Name = Name;
			n.Description = Description;
			n.IsActive = IsActive;
			return n;
		}
	}
}
