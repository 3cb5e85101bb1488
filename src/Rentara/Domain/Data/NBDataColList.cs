/*
 * Stores a list of NBDataCol values as a Base64 string and rebuilds the list from such a string.
 * Serialize writes the whole list with BinaryFormatter. LoadFromSerializedString replaces the
 * current contents. Its nested binder limits the types allowed in the stream to the list, its
 * column type and a fixed set of core value types.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Rentara.Domain.Data
{
    [Serializable]
    public class NBDataColList : List<NBDataCol>
    {
        public string Serialize()
        {
			string serializedString = null;
			
			BinaryFormatter format = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			
			using (stream)
			{
				format.Serialize(stream, this);
				serializedString = Convert.ToBase64String(stream.ToArray());
				stream.Close();
			}

			return serializedString;
        }
        public void LoadFromSerializedString (string line)
        {
			// Cleared first, so a string that fails to decode or deserialize leaves the list empty
			// rather than holding the old rows.
			Clear();
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(line));
			using (stream)
			{
				BinaryFormatter format = new BinaryFormatter();
				format.Binder = new DataColBinder();
				NBDataColList rows = (NBDataColList)format.Deserialize(stream);
				stream.Close();
				this.AddRange(rows);
				// Only the temporary list is emptied; its column objects are still held by this
				// list.
				rows.Clear();
			}
        }

		private sealed class DataColBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Type.GetType returns null for a name it cannot resolve, and the check below
				// rejects that as not allowed.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				Type element = type;
				// Array types are checked by their innermost element type, so NBDataCol[] passes
				// because NBDataCol does.
				while (element != null && element.IsArray)
					element = element.GetElementType();
				if (element == null || !IsAllowed(element))
					throw new SerializationException("Type not allowed: " + typeName);
				return type;
			}
			private static bool IsAllowed(Type t)
			{
				if (t == typeof(NBDataColList) || t == typeof(NBDataCol)) return true;
				// Any other type from outside the core library is refused.
				if (t.Assembly != typeof(object).Assembly) return false;
				return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
					|| t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(DBNull);
			}
		}
    }
}
