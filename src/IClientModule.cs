/*
 * Client module contract: Initialize takes a site index and returns a bool, Get methods read
 * projects, result units, customers and vouchers, and Sync methods send data and return an int.
 */
using System;

public interface IClientModule
{
    string ModuleName { get; }
    Version VersionInfo { get; }
    bool Initialize(int selectedSiteIndex);
    IAGSProject[] GetProjects(IAGSGetProjectParam parameters);
    IAGSResultUnit[] GetResultUnits(IAGSGetProjectParam parameters);
    IAGSCustomer[] GetCustomers();
    IAGSVoucher[] GetVouchers();
    int SyncResultUnits(IAGSResultUnit[] resultUnits);
    int SyncProjects(IAGSProject[] projects);
    int SyncCustomers(IAGSCustomer[] customers);
    int SyncInvoice(IAGSInvoice invoice);
    /// <summary>
    /// Takes an integer error code, the same type that SyncInvoice returns.
    /// </summary>
    string GetInvoiceErrorMessage(int errorCode);
}
