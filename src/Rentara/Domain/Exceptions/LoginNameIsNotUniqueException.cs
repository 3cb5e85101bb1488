/*
 * Exception that carries the non-unique login name alongside its message.
 */
using System;

namespace Rentara.Domain.Exceptions
{
	public class LoginNameIsNotUniqueException : Exception
	{
		#region Public Properties

		public string LoginName
		{
			get	{ return m_loginName; }
			set	{ m_loginName = value; }
		}
		private string m_loginName = string.Empty;
		#endregion

		#region Constructors

		/// <summary>
		/// The given loginName replaces the empty default, even when it is null.
		/// </summary>
		public LoginNameIsNotUniqueException(string message, string loginName): base(message)
		{
			LoginName = loginName;
		}
		#endregion
	}
}
