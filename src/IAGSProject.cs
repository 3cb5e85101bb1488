/*
 * Read-only project record that carries its customer, manager and result unit both as IDs and as
 * names, with start and end dates and a TELVIRIXProjectStatus.
 */
using System;
using TELVIRIX.Domain;

public interface IAGSProject
{
    int ProjectID { get; }
    string ProjectExtID { get; }
    string Title { get; }
    string OrderNo { get; }
    DateTime Start { get; }
    DateTime End { get; }
    /// <summary>
    /// Uses the same enum as the Status filter in IAGSGetProjectParam.
    /// </summary>
    TELVIRIXProjectStatus Status { get; }
    int CustomerID { get; }
    string CustomerNo { get; }
    string CustomerName { get; }
    int ManagerID { get; }
    string ManagerName { get; }
    string ResultUnitID { get; }
    string ResultUnitName { get; }
}
