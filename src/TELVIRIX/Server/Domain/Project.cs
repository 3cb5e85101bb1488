/*
 * Carries a project between the sync service and the modules in both directions. The
 * Project(IProject) constructor copies an IProject field by field into a serializable Project and
 * turns its customer into a ProjectCustomer. ServerProject wraps a received Project so that
 * modules can read it as an IProject again. Project itself does not implement IProject.
 * ServerProject keeps the reference and reads each property from it on every call, so later
 * changes to the wrapped Project show through.
 */
using System;

namespace TELVIRIX.Server.Domain
{
	/// <summary>
	/// A project as the sync service sends and receives it (IProject, with a customer that can be serialized).
	/// </summary>
	[Serializable]
	public class Project
	{
		/// <summary>
		/// Leaves every property at its default: null strings and dates, zero numbers and a null
		/// Customer.
		/// </summary>
		public Project() { }

		/// <summary>
		/// Reads project without a null check, so a null argument throws a NullReferenceException
		/// on the first property.
		/// </summary>
		public Project(IProject project)
		{
			ProjectID = project.ProjectID;
			ProjectName = project.ProjectName;
			ProjectGroup = project.ProjectGroup;
			ProjectType = project.ProjectType;
			Status = project.Status;
			ProjectLeader = project.ProjectLeader;
			SuperDirector = project.SuperDirector;
			ResultUnit = project.ResultUnit;
			CostModel = project.CostModel;
			PriceModel = project.PriceModel;
			FixedPrice = project.FixedPrice;
			NoOfPayment = project.NoOfPayment;
			StartDate = project.StartDate;
			EndDate = project.EndDate;
			Probability = project.Probability;
			// Customer stays null when the source has none. Otherwise the source's ICustomer,
			// which may be of any type, is copied into a [Serializable] ProjectCustomer, so a
			// Project holds only serializable types.
			if (project.Customer != null)
				Customer = new ProjectCustomer(project.Customer);
		}

		public string ProjectID { get; set; }
		public string ProjectName { get; set; }
		public string ProjectGroup { get; set; }
		public string ProjectType { get; set; }
		public int Status { get; set; }
		public string ProjectLeader { get; set; }
		public string SuperDirector { get; set; }
		public string ResultUnit { get; set; }
		public int CostModel { get; set; }
		public int PriceModel { get; set; }
		public double FixedPrice { get; set; }
		public int NoOfPayment { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }
		public double Probability { get; set; }
		public ProjectCustomer Customer { get; set; }
	}

	/// <summary>
	/// The customer of a Project.
	/// </summary>
	[Serializable]
	public class ProjectCustomer : ICustomer
	{
		/// <summary>
		/// Leaves every property at its default, with CountryGroup, PricePerHour and CostPerHour at
		/// 0.
		/// </summary>
		public ProjectCustomer() { }

		/// <summary>
		/// Copies every ICustomer property. A null customer throws here, which is why Project
		/// checks for null before calling this.
		/// </summary>
		public ProjectCustomer(ICustomer customer)
		{
			CustomerNo = customer.CustomerNo;
			CustomerName = customer.CustomerName;
			OrgNumber = customer.OrgNumber;
			FolderName = customer.FolderName;
			Address = customer.Address;
			VisitAddress = customer.VisitAddress;
			City = customer.City;
			ZipCode = customer.ZipCode;
			Country = customer.Country;
			PhoneNo = customer.PhoneNo;
			FaxNo = customer.FaxNo;
			CellPhoneNo = customer.CellPhoneNo;
			URL = customer.URL;
			Department = customer.Department;
			CountryGroup = customer.CountryGroup;
			PricePerHour = customer.PricePerHour;
			CostPerHour = customer.CostPerHour;
			Info = customer.Info;
		}

		public string CustomerNo { get; set; }
		public string CustomerName { get; set; }
		public string OrgNumber { get; set; }
		public string FolderName { get; set; }
		public string Address { get; set; }
		public string VisitAddress { get; set; }
		public string City { get; set; }
		public string ZipCode { get; set; }
		public string Country { get; set; }
		public string PhoneNo { get; set; }
		public string FaxNo { get; set; }
		public string CellPhoneNo { get; set; }
		public string URL { get; set; }
		public string Department { get; set; }
		public int CountryGroup { get; set; }
		public double PricePerHour { get; set; }
		public double CostPerHour { get; set; }
		public string Info { get; set; }
	}

	/// <summary>
	/// A received Project as the modules take it (IProject).
	/// </summary>
	public class ServerProject : IProject
	{
		/// <summary>
		/// Set once in the constructor and never replaced. If it was given null, every getter below
		/// throws.
		/// </summary>
		private readonly Project m_project;

		/// <summary>
		/// Wraps rather than copies, so each getter reflects the Project's current values.
		/// </summary>
		public ServerProject(Project project)
		{
			m_project = project;
		}

		public string ProjectID { get { return m_project.ProjectID; } }
		public string ProjectName { get { return m_project.ProjectName; } }
		public string ProjectGroup { get { return m_project.ProjectGroup; } }
		public string ProjectType { get { return m_project.ProjectType; } }
		public int Status { get { return m_project.Status; } }
		public string ProjectLeader { get { return m_project.ProjectLeader; } }
		public string SuperDirector { get { return m_project.SuperDirector; } }
		public string ResultUnit { get { return m_project.ResultUnit; } }
		public int CostModel { get { return m_project.CostModel; } }
		public int PriceModel { get { return m_project.PriceModel; } }
		public double FixedPrice { get { return m_project.FixedPrice; } }
		public int NoOfPayment { get { return m_project.NoOfPayment; } }
		public DateTime? StartDate { get { return m_project.StartDate; } }
		public DateTime? EndDate { get { return m_project.EndDate; } }
		public double Probability { get { return m_project.Probability; } }
		/// <summary>
		/// Returns the Project's own ProjectCustomer instance, not a copy, and gives null when the
		/// Project has no customer.
		/// </summary>
		public ICustomer Customer { get { return m_project.Customer; } }
	}
}
