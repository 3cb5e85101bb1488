using System;
using System.Collections.Generic;

namespace Rentara.Domain.Data
{
	/// <summary>
	/// Result of parsing one data file: Success and ParseException report the outcome, while
	/// ColumnNames and Rows hold the data.
	/// </summary>
	[Serializable]
	public class NBDataFile
	{
		private string m_fileName = "";
		private bool m_success;
		NBDataFileParseException m_parseException = null;
		List<string> m_columnNames = null;
		NBDataRowList m_rows = null;

		public NBDataFile() { }

		public string FileName
		{
			get { return m_fileName; }
			set { m_fileName = value; }
		}

		/// <summary>
		/// Gets or sets a boolean value indicating whether the parsing operation succeeded.
		/// </summary>
		public bool Success
		{
			get { return m_success; }
			set { m_success = value; }
		}

		/// <summary>
		/// Gets or sets the NBDataFileParseException object associated with this data file object.
		/// </summary>
		public NBDataFileParseException ParseException
		{
			get { return m_parseException; }
			set { m_parseException = value; }
		}

		/// <summary>
		/// Gets or sets the list of columns names for the data file.
		/// </summary>
		public List<string> ColumnNames
		{
			// Created on first read, so callers never get null, even after setting null.
			get {
				if (m_columnNames == null) { m_columnNames = new List<string>(); }
				return m_columnNames;
			}
			set { m_columnNames = value; }
		}

		/// <summary>
		/// Gets or sets the rows of data in this data file
		/// </summary>
		public NBDataRowList Rows
		{
			// Same lazy creation as ColumnNames.
			get {
				if (m_rows == null) { m_rows = new NBDataRowList(); }
				return m_rows; 
			}
			set { m_rows = value; }
		}
	}
}
