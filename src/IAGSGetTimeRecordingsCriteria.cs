/*
 * Time recording filter: optional date bounds, string ranges of project and employee IDs, and two
 * integer transfer options.
 */
using System;

public interface IAGSGetTimeRecordingsCriteria
{
    DateTime? DateFrom { get; }
    DateTime? DateTo { get; }
    string ProjectIDFrom { get; }
    string ProjectIDTo { get; }
    string EmpIDFrom { get; }
    string EmpIDTo { get; }
    int TransferAll { get; }
    int TransferInternal { get; }
}
