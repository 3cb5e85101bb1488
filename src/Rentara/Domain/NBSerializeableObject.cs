/*
 * Generic XML persistence base. A type derives from it with itself as T and gains a static loader
 * and an instance saver built on XmlSerializer. NBConnectionCollection uses it to keep its
 * connection list in an XML file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Rentara.Domain {

	public class NBSerializeableObject<T> {
		/// <summary>
		/// Returns false, with result at default(T), when the file is missing or deserialization
		/// throws.
		/// </summary>
		public static bool LoadFromFile(string filename, out T result) {
			bool ret = false;
			result = default(T);
			if (File.Exists(filename)) {
				XmlSerializer xs = new XmlSerializer(typeof(T));
				XmlTextReader xtr = new XmlTextReader(filename);
				// A null resolver keeps the reader from fetching external DTDs or entities.
				xtr.XmlResolver = null;
				try {
					result = (T)xs.Deserialize(xtr);
					ret = true;
				}
				catch {
				}
				finally {
					xtr.Close();
				}
			}
			return ret;
		}

		public void SaveToFile(string filename) {
			XmlSerializer xs = new XmlSerializer(typeof(T));
			XmlTextWriter xtw = new XmlTextWriter(filename, Encoding.UTF8);
			xs.Serialize(xtw, this);
			xtw.Flush();
			xtw.Close();
		}
	}

	[Serializable]
	public class NBConnectionCollection : NBSerializeableObject<NBConnectionCollection> {
		/// <summary>
		/// Created empty on first read, so Connections is never null unless null is assigned.
		/// </summary>
		private List<NBConnection> m_connections = null;

		public List<NBConnection> Connections {
			get {
				if (m_connections == null) { m_connections = new List<NBConnection>(); }
				return m_connections;
			}
			set {
				m_connections = value;
			}
		}

	}
}
