using System;

namespace Rentara.Domain.Data
{
	/// <summary>
	/// Not an Exception subtype, so it cannot be thrown; it only records the type name and message
	/// of a parse failure.
	/// </summary>
	[Serializable]
	public class NBDataFileParseException
	{
		string m_exceptionType;
		string m_message;

		public NBDataFileParseException()
		{
		}

		/// <summary>
		/// Gets or sets the type of exception that was thrown when attempting to parse a data file.
		/// </summary>
		public string ExceptionType
		{
			get { return m_exceptionType; }
			set { m_exceptionType = value; }
		}

		/// <summary>
		/// Gets or sets the message of the exception that was thrown when attempting to parse a data file.
		/// </summary>
		public string Message
		{
			get { return m_message ;}
			set { m_message = value ;}
		}
	}
}
