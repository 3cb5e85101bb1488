/*
 * Serializable types for a project with its customer, manager and result unit, for a result unit,
 * and for a voucher, as the sync service returns them. The project and result unit types copy any
 * IAGSProject or IAGSResultUnit through their constructors. TELVIRIXVoucher has only its default
 * constructor and is filled property by property.
 */
using System;
using TELVIRIX.Domain;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class TELVIRIXProjectResult : IAGSProject
	{
		/// <summary>
		/// Start and End are non-nullable, so here they stay at DateTime.MinValue until set.
		/// </summary>
		public TELVIRIXProjectResult() { }

		public TELVIRIXProjectResult(IAGSProject project)
		{
			ProjectID = project.ProjectID;
			ProjectExtID = project.ProjectExtID;
			Title = project.Title;
			OrderNo = project.OrderNo;
			Start = project.Start;
			End = project.End;
			// The TELVIRIXProjectStatus value is copied as is, with no mapping.
			Status = project.Status;
			CustomerID = project.CustomerID;
			CustomerNo = project.CustomerNo;
			CustomerName = project.CustomerName;
			ManagerID = project.ManagerID;
			ManagerName = project.ManagerName;
			ResultUnitID = project.ResultUnitID;
			ResultUnitName = project.ResultUnitName;
		}

		public int ProjectID { get; set; }
		public string ProjectExtID { get; set; }
		public string Title { get; set; }
		public string OrderNo { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public TELVIRIXProjectStatus Status { get; set; }
		public int CustomerID { get; set; }
		public string CustomerNo { get; set; }
		public string CustomerName { get; set; }
		public int ManagerID { get; set; }
		public string ManagerName { get; set; }
		public string ResultUnitID { get; set; }
		public string ResultUnitName { get; set; }
	}

	[Serializable]
	public class TELVIRIXResultUnit : IAGSResultUnit
	{
		public TELVIRIXResultUnit() { }

		public TELVIRIXResultUnit(IAGSResultUnit unit)
		{
			ID = unit.ID;
			Name = unit.Name;
		}

		public string ID { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// Has no copy constructor, unlike the other types here, so every property must be set one by
	/// one.
	/// </summary>
	[Serializable]
	public class TELVIRIXVoucher : IAGSVoucher
	{
		public int ID { get; set; }
		public int TransNo { get; set; }
		public DateTime Date { get; set; }
		public string Name { get; set; }
		public int ProjectID { get; set; }
		public double Amount { get; set; }
		public double Price { get; set; }
		public string Unit { get; set; }
	}
}
