/*
 * A plain exception type with a parameterless constructor and a message-only constructor; it adds
 * no data of its own.
 */
using System;
using System.Web;
using System.Data.SqlClient;

namespace Rentara.Domain.Exceptions
{
    public class FailedToSaveUserException : Exception
    {
        public FailedToSaveUserException() { }
        public FailedToSaveUserException(string message) : base(message) { }
    }
}
