/*
 * Exception for an expired license, with a fixed English message.
 */
using System;


namespace Rentara.Domain.Exceptions
{
	public class NBLicenseExpired : Exception
	{
		public NBLicenseExpired()
			: base("License has expired.")
		{
		}
	}
}
