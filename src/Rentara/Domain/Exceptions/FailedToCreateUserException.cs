/*
 * Exception type for a failed user creation, optionally carrying a message.
 */
using System;


namespace Rentara.Domain.Exceptions
{
	public class FailedToCreateUserException : Exception
	{
		public FailedToCreateUserException()
		{}
		public FailedToCreateUserException(string message):base(message)
		{}
	}
}
