using System;

namespace TELVIRIX.Server.Domain
{
	/// <summary>
	/// The answer of a sync service call: its result, or an error code with its description.
	/// </summary>
	[Serializable]
	public class TELVIRIXResponse<T> : IResult
	{
		private string m_description = String.Empty;

		public TELVIRIXResponse() { }

		public T Result { get; set; }
		public int ErrorCode { get; set; }
		public string Description { get { return m_description; } set { m_description = value; } }
		/// <summary>
		/// Derived from ErrorCode alone. When ErrorCode is set, Result keeps its default, which is
		/// null for arrays.
		/// </summary>
		public bool Success { get { return ErrorCode == 0; } }
	}
}
