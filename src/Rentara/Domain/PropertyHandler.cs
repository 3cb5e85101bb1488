/*
 * Copies public property values between objects by reflection. The four-argument overload matches
 * source and target properties by name. The other overloads copy each property of one type onto a
 * second object of that type, with the generic and Type overloads collecting the properties and
 * passing them to the three-argument one.
 */
using System;
using System.Reflection;

namespace Rentara.Domain
{
	[Serializable]
	public class PropertyHandler
	{
		public static void CopyProperties(PropertyInfo[] fromFields, PropertyInfo[] toFields, object fromRecord, object toRecord)
		{
			PropertyInfo fromField = null;
			PropertyInfo toField = null;

			try
			{
				// Null property arrays copy nothing.
				if (fromFields == null) { return; }
				if (toFields == null) { return; }

				for (int x = 0; x < fromFields.Length; x++)
				{

					fromField = fromFields[x];
					for (int ii = 0; ii < toFields.Length; ii++)
					{

						toField = toFields[ii];
						// Matching is by name only; if the value type does not fit the target
						// property, SetValue throws.
						if (fromField.Name == toField.Name)
						{
							if (toField.CanWrite)
							{
								toField.SetValue(toRecord, fromField.GetValue(fromRecord, null), null);
							}
							// Stops at the first same-named target, even a read-only one, so that
							// property is skipped.
							break;
						}

					}
				}
			}
			catch (Exception e) { throw; }
		}

		public static void CopyProperties(PropertyInfo[] fromFields, object fromRecord, object toRecord)
		{
			PropertyInfo fromField = null;
			try
			{
				if (fromFields == null) { return; }

				for (int x = 0; x < fromFields.Length; x++)
				{
					fromField = fromFields[x];
					if (fromField.CanWrite)
					{
						fromField.SetValue(toRecord, fromField.GetValue(fromRecord, null), null);
					}
				}
			}
			catch (Exception e) { throw; }
		}

		public static void CopyProperties(Type t, object fromRecord, object toRecord)
		{
			PropertyInfo[] fromFields = null;
			// Parameterless GetProperties returns public instance and static properties.
			fromFields = t.GetProperties();
			CopyProperties(fromFields, fromRecord, toRecord);
		}

		public static void CopyProperties<T>(T fromRecord, T toRecord)
		{
			CopyProperties(typeof(T), fromRecord, toRecord);
		}

	}
}
