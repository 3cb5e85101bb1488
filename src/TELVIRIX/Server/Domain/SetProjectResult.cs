/*
 * Carries the outcome of one project write from SetProjects back to the caller: the project,
 * property and data involved, plus an error code and description. Success is derived from
 * ErrorCode. The copy constructor turns a module's ISetProjectResult into this serializable type.
 */
using System;
using TELVIRIX.Domain;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class SetProjectResult : ISetProjectResult
	{
		private string m_projectID = String.Empty;
		private string m_property = String.Empty;
		private string m_data = String.Empty;
		private int m_errorCode = 0;
		private string m_description = String.Empty;

		public SetProjectResult()
		{
		}

		public SetProjectResult(ISetProjectResult result)
		{
			ProjectID = result.ProjectID;
			Property = result.Property;
			Data = result.Data;
			ErrorCode = result.ErrorCode;
			Description = result.Description;
		}

		public string ProjectID
		{
			get { return m_projectID; }
			set { m_projectID = value; }
		}

		public string Property
		{
			get { return m_property; }
			set { m_property = value; }
		}

		public string Data
		{
			get { return m_data; }
			set { m_data = value; }
		}

		public int ErrorCode
		{
			get { return m_errorCode; }
			set { m_errorCode = value; }
		}

		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		/// <summary>
		/// True only when ErrorCode is 0; since the field starts at 0, a new instance reports
		/// success until an error code such as the service's 100 is set.
		/// </summary>
		public bool Success
		{
			get { return m_errorCode == 0; }
		}
	}
}
