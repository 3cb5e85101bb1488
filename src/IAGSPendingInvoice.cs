/*
 * Read-only summary of a pending invoice: prefix, number, creation date, name, company number, one
 * project and result unit, plus arrays of further project IDs, project names and result units.
 */
using System;

public interface IAGSPendingInvoice
{
    int ID { get; }
    string Prefix { get; }
    DateTime Created { get; }
    int InvoiceNo { get; }
    string Name { get; }
    string CompanyNo { get; }
    int ProjectID { get; }
    string ProjectName { get; }
    string ResultUnit { get; }
    int[] ReqProjectIDs { get; }
    string[] ReqProjectNames { get; }
    string[] ReqResultUnits { get; }
}
