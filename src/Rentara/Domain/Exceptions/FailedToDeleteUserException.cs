/*
 * Exception that carries only a message, for a failed user deletion.
 */
using System;

namespace Rentara.Domain.Exceptions
{
	public class FailedToDeleteUserException : Exception {

		public FailedToDeleteUserException(string message) : base(message) {
		}

	}
}
