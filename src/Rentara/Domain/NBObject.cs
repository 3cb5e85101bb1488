/*
 * Base entity with an id, name and description held in virtual properties, plus a Clone that
 * copies the three values into a new base instance.
 */
using System;

namespace Rentara.Domain {
	[Serializable]
	public class NBObject {

		private int m_id;
		private string m_name;
		private string m_description;

		public virtual int Id {
			get {
				return m_id;
			}
			set {
				m_id = value;
			}
		}

		public virtual string Name {
			get {
				return m_name;
			}
			set {
				m_name = value;
			}
		}

		public virtual string Description {
			get {
				return m_description;
			}
			set {
				m_description = value;
			}
		}

		/// <summary>
		/// Constructors are protected, so outside code obtains instances only through subclasses or
		/// Clone.
		/// </summary>
		protected NBObject() { }

		protected NBObject(int id, string name, string desc) {
			Id = id;
			Name = name;
			Description = desc;
		}

		public virtual NBObject Clone() {
			NBObject n = new NBObject();
			n.Id = Id;
			n.Name = Name;
			n.Description = Description;
			return n;
		}

	}
}
