using System;
using System.Data.Common;

namespace Rentara.Repository.Exceptions
{
    #region NBRepositoryException
	/// <summary>
	/// Exception class for the repository level.
	/// </summary>
	[Serializable]
	public class NBRepositoryException : Exception
	{
        private string message;

		/// <summary>
		/// Construct the custom excpetion.
		/// </summary>
		/// <param name="e">Original exception</param>
		/// <param name="cmd">Sql command which caused exception</param>
		/// <param name="method">Method where exception occured</param>
		public NBRepositoryException( Exception e, DbCommand cmd, string method ):base(e.Message,e)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.AppendLine(e.Message);
			if (!string.IsNullOrEmpty(method))
				sb.AppendFormat("Method: {0}\n", method);

			if (cmd != null) {
				sb.AppendFormat("SQL Query: {0}\n", cmd.CommandText);

				int i = 0;
				foreach (DbParameter param in cmd.Parameters) {
					// Numbered from 0 in collection order; a null value prints as ''.
					sb.AppendFormat("SQL Param #{0}: [{1}] - '{2}'\n", i++, param.DbType.ToString(), Convert.ToString(param.Value));
				}
			}
			sb.AppendLine();

            this.message = sb.ToString();
		}

        /// <summary>
        /// Hides the e.Message passed to the base, so callers get the composed text with the
        /// method, SQL and parameters.
        /// </summary>
        public override string Message
        {
            get
            {
                return message;
            }
        }
	}
	#endregion
}
