/*
 * Static helpers that turn objects into XML and back with XmlSerializer. They also deep-copy an
 * object through an XML round trip and copy same-named public properties between objects of two
 * types by reflection.
 */
using System;
using System.Web;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;

namespace Rentara.Domain
{
	public static class RentaraSerializer
	{
		public static T FromXml<T>(string s)
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver stops external references in the input from being fetched while the
			// XML loads.
			doc.XmlResolver = null;
			doc.LoadXml(s);

			return FromXml<T>(doc);
		}
		public static string ToXmlString<T>(T obj)
		{
			XmlDocument doc = ToXml<T>(obj);
			return doc.InnerXml;
		}
		public static string ToXmlStringTry<T>(T obj)
		{
			try
			{
				return ToXmlString<T>(obj);
			}
			catch (Exception e)
			{
				// On failure the exception message is returned in place of XML, so callers cannot
				// tell the two apart by type.
				return e.Message;
			}
		}
		public static T FromXml<T>(XmlDocument doc)
		{
			MemoryStream ms = new MemoryStream();
			doc.Save(ms);

			ms.Seek(0, System.IO.SeekOrigin.Begin);
			
			XmlTextReader reader = new XmlTextReader(ms);
			reader.XmlResolver = null;
			XmlSerializer ser = new XmlSerializer(typeof(T));

			T obj = (T)ser.Deserialize(reader);
			reader.Close();
			return obj;
		}
		public static XmlDocument ToXml<T>(T obj)
		{
			XmlSerializer ser = new XmlSerializer(typeof(T));
			MemoryStream ms = new MemoryStream();
			ser.Serialize(ms, obj);

			XmlDocument doc = new XmlDocument();
			ms.Seek(0, System.IO.SeekOrigin.Begin);
			doc.Load(ms);
			ms.Close();
			return doc;
		}
		/// <summary>
		/// Only members that XmlSerializer writes, such as public read/write properties, survive
		/// the copy; all others come back at their defaults.
		/// </summary>
		public static T Clone<T>(T obj)
		{
			return FromXml<T>(ToXml<T>(obj));
		}
		/// <summary>
		/// Uses the static types T and U, not the runtime types. Properties that are missing on U,
		/// read-only there, or that fail to read or convert are skipped without any error.
		/// </summary>
		public static U CopyObj<T, U>(T fromObj, U toObj)
		{
			Type t1 = typeof(T);
			Type t2 = typeof(U);
			foreach (PropertyInfo t1Prop in t1.GetProperties())
			{
				PropertyInfo t2Prop = t2.GetProperty(t1Prop.Name);
				if (t2Prop == null) continue;
				if (t2Prop.GetSetMethod() == null) continue;
				try
				{
					t2Prop.SetValue(toObj, t1Prop.GetValue(fromObj, null), null);
				}
				catch
				{
				}
			}
			return toObj;
		}

	}
}
