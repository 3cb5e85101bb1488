/*
 * Read-only time entry: transaction type and date, employee, result unit, project, customer, phase
 * and activity as ID and name, time code, minutes and comment.
 */
using System;

public interface ITimeRecording
{
    int TimeRecordID { get; }
    int TransType { get; }
    DateTime TransDate { get; }
    string EmployeeNo { get; }
    string ResultUnit { get; }
    string ProjectID { get; }
    string CustomerNumber { get; }
    int PhaseID { get; }
    string Phase { get; }
    int ActivityID { get; }
    string Activity { get; }
    string TimeCode { get; }
    int Minutes { get; }
    string Comment { get; }
}
