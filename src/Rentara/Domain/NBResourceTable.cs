using System;

namespace Rentara.Domain
{
	/// <summary>
	/// A table whose texts are translated as resources (BASE_ResourceTables).
	/// </summary>
	[Serializable]
	public class NBResourceTable
	{
		public int Id { get; set; }
		public string TableName { get; set; }
		/// <summary>Key columns, separated by "," or ";".</summary>
		public string KeyFields { get; set; }
		public string LanguageField { get; set; }
		public string TextField { get; set; }
		/// <summary>An SQL condition that selects the rows to translate.</summary>
		public string Filter { get; set; }
		/// <summary>
		/// IsEditable is false and TextMaxLength is 0 until set; this class does not check texts
		/// against the length.
		/// </summary>
		public bool IsEditable { get; set; }
		public int TextMaxLength { get; set; }
		public string DataModifiedField { get; set; }
		public string DataModifiedDateField { get; set; }
	}
}
