using System;
using TELVIRIX.Domain;

namespace TELVIRIX.Server.Domain
{
	/// <summary>
	/// Selects projects by project id and project leader (GetProjects2).
	/// </summary>
	[Serializable]
	public class GetProjectsCriteria : IGetProjectsCriteria
	{
		/// <summary>
		/// The bounds go to the module as they are. This class checks neither their order nor null.
		/// </summary>
		public string ProjectIDFrom { get; set; }
		public string ProjectIDTo { get; set; }
		public string ProjectLeaderFrom { get; set; }
		public string ProjectLeaderTo { get; set; }
		/// <summary>
		/// Like the other criteria, only public settable properties and the implicit parameterless
		/// constructor, as the XML serializer of the web service needs.
		/// </summary>
		public int TransferInternal { get; set; }
	}

	/// <summary>
	/// Selects projects and pending invoices by date, id, external id and status.
	/// </summary>
	[Serializable]
	public class TELVIRIXGetProjectParam : IAGSGetProjectParam
	{
		public bool GetAll { get; set; }
		public TELVIRIXRange<DateTime> Date { get; set; }
		public TELVIRIXRange<int> ProjectID { get; set; }
		public TELVIRIXRange<string> ProjectExtID { get; set; }
		public TELVIRIXProjectStatus Status { get; set; }
	}

	/// <summary>
	/// Selects time recordings by date, project and employee.
	/// </summary>
	[Serializable]
	public class GetTimeRecordingsCriteria : IAGSGetTimeRecordingsCriteria
	{
		/// <summary>
		/// A null date leaves that end of the range for the module to decide.
		/// </summary>
		public DateTime? DateFrom { get; set; }
		public DateTime? DateTo { get; set; }
		public string ProjectIDFrom { get; set; }
		public string ProjectIDTo { get; set; }
		public string EmpIDFrom { get; set; }
		public string EmpIDTo { get; set; }
		public int TransferAll { get; set; }
		public int TransferInternal { get; set; }
	}
}
