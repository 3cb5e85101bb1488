/*
 * Project query parameters: a get-all switch, date and ID ranges, and a status filter.
 */
using System;
using TELVIRIX.Domain;

public interface IAGSGetProjectParam
{
    bool GetAll { get; }
    TELVIRIXRange<DateTime> Date { get; }
    TELVIRIXRange<int> ProjectID { get; }
    TELVIRIXRange<string> ProjectExtID { get; }
    TELVIRIXProjectStatus Status { get; }
}
