/*
 * Serializable time entry returned by GetTimeRecordings, which builds one from each ITimeRecording
 * the module returns. It records the employee and result unit, the project, customer, phase and
 * activity, the transaction date and type, a time code, the minutes and a comment.
 */
using System;
using TELVIRIX.Domain;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class TimeRecording : ITimeRecording
	{
		/// <summary>
		/// -1 marks an unset identifier here and in PhaseID and ActivityID.
		/// </summary>
		private int m_timeRecordID = -1;
		/// <summary>
		/// Starts at 0, not at -1 like the identifier fields.
		/// </summary>
		private int m_transType = 0;
		/// <summary>
		/// DateTime.MinValue stands for no date until the copy constructor replaces it with the
		/// source's TransDate.
		/// </summary>
		private DateTime m_transDate = DateTime.MinValue;
		private string m_employeeNo = String.Empty;
		private string m_resultUnit = String.Empty;
		private string m_projectID = String.Empty;
		private string m_customerNumber = String.Empty;
		private int m_phaseID = -1;
		private string m_phase = String.Empty;
		private int m_activityID = -1;
		private string m_activity = String.Empty;
		private string m_timeCode = String.Empty;
		private int m_minutes = 0;
		private string m_comment = String.Empty;

		public TimeRecording()
		{
		}

		/// <summary>
		/// Copies all fourteen fields, each through its property setter, with no defaulting, so a
		/// null string in the source stays null here.
		/// </summary>
		public TimeRecording(ITimeRecording timeRecording)
		{
			TimeRecordID = timeRecording.TimeRecordID;
			TransType = timeRecording.TransType;
			TransDate = timeRecording.TransDate;
			EmployeeNo = timeRecording.EmployeeNo;
			ResultUnit = timeRecording.ResultUnit;
			ProjectID = timeRecording.ProjectID;
			CustomerNumber = timeRecording.CustomerNumber;
			PhaseID = timeRecording.PhaseID;
			Phase = timeRecording.Phase;
			ActivityID = timeRecording.ActivityID;
			Activity = timeRecording.Activity;
			TimeCode = timeRecording.TimeCode;
			Minutes = timeRecording.Minutes;
			Comment = timeRecording.Comment;
		}

		public int TimeRecordID
		{
			get { return m_timeRecordID; }
			set { m_timeRecordID = value; }
		}

		public int TransType
		{
			get { return m_transType; }
			set { m_transType = value; }
		}

		public DateTime TransDate
		{
			get { return m_transDate; }
			set { m_transDate = value; }
		}

		public string EmployeeNo
		{
			get { return m_employeeNo; }
			set { m_employeeNo = value; }
		}

		public string ResultUnit
		{
			get { return m_resultUnit; }
			set { m_resultUnit = value; }
		}

		public string ProjectID
		{
			get { return m_projectID; }
			set { m_projectID = value; }
		}

		public string CustomerNumber
		{
			get { return m_customerNumber; }
			set { m_customerNumber = value; }
		}

		public int PhaseID
		{
			get { return m_phaseID; }
			set { m_phaseID = value; }
		}

		public string Phase
		{
			get { return m_phase; }
			set { m_phase = value; }
		}

		public int ActivityID
		{
			get { return m_activityID; }
			set { m_activityID = value; }
		}

		public string Activity
		{
			get { return m_activity; }
			set { m_activity = value; }
		}

		public string TimeCode
		{
			get { return m_timeCode; }
			set { m_timeCode = value; }
		}

		public int Minutes
		{
			get { return m_minutes; }
			set { m_minutes = value; }
		}

		public string Comment
		{
			get { return m_comment; }
			set { m_comment = value; }
		}
	}
}
