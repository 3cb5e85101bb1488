/*
 * Server module contract: Initialize takes credentials and returns an int; other methods read
 * projects, customers, invoices and time recordings, and write projects, users, customers,
 * vouchers and a lock date.
 */
using System;

public interface IServerModule
{
    string ModuleName { get; }
    Version VersionInfo { get; }
    int Initialize(IAGSCredentials credentials);
    IAGSProject[] GetProjects(IAGSGetProjectParam param);
    IAGSResultUnit[] GetResultUnits();
    IAGSCustomer[] GetCustomers();
    IAGSPendingInvoice[] GetPendingInvoices(IAGSGetProjectParam param);
    IAGSInvoice GetInvoice(int invoiceId);
    ISetProjectResult[] SetProjects(IProject[] projects);
    /// <summary>
    /// Overload of GetProjects: this one takes IGetProjectsCriteria and returns IProject records,
    /// the other takes IAGSGetProjectParam and returns IAGSProject records.
    /// </summary>
    IProject[] GetProjects(IGetProjectsCriteria criteria);
    ISetUserResult[] SetUsers(IAGSUser[] users);
    ITimeRecording[] GetTimeRecordings(IAGSGetTimeRecordingsCriteria criteria);
    IResult SetLockDate(DateTime lockDate);
    void SyncCustomers(IAGSCustomer[] customers);
    bool SetExportedInvoiceNo(int invoiceId, int exportedInvoiceNo);
    string[] SyncVouchers(IAGSVoucher[] vouchers);

}
