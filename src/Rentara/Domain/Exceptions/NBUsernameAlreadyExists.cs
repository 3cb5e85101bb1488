/*
 * Exception for a taken username, with a fixed English message.
 */
using System;


namespace Rentara.Domain.Exceptions
{
	public class NBUsernameAlreadyExists : Exception
	{
		public NBUsernameAlreadyExists()
			: base("The username is already taken.")
		{
		}
	}
}
