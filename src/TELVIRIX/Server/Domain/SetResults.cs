/*
 * Serializable results for setting a user property and a lock date. Each can copy another
 * ISetUserResult or IResult, and reports Success only when ErrorCode is 0.
 */
using System;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class SetUserResult : ISetUserResult
	{
		/// <summary>
		/// Description starts empty rather than null, so a result that never gets a description
		/// still gives a string. A null assigned later is kept as null.
		/// </summary>
		private string m_description = String.Empty;

		public SetUserResult() { }

		public SetUserResult(ISetUserResult result)
		{
			EmployeeNo = result.EmployeeNo;
			Property = result.Property;
			Data = result.Data;
			ErrorCode = result.ErrorCode;
			Description = result.Description;
		}

		public string EmployeeNo { get; set; }
		public string Property { get; set; }
		public string Data { get; set; }
		public int ErrorCode { get; set; }
		public string Description { get { return m_description; } set { m_description = value; } }
		public bool Success { get { return ErrorCode == 0; } }
	}

	[Serializable]
	public class SetLockDateResult : IResult
	{
		private string m_description = String.Empty;

		public SetLockDateResult() { }

		public SetLockDateResult(IResult result)
		{
			ErrorCode = result.ErrorCode;
			Description = result.Description;
		}

		public int ErrorCode { get; set; }
		public string Description { get { return m_description; } set { m_description = value; } }
		public bool Success { get { return ErrorCode == 0; } }
	}
}
