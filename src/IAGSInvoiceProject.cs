/*
 * Read-only project summary with ID, external ID, name, start and end dates.
 */
using System;

public interface IAGSInvoiceProject
{
    int ID { get; }
    string ExtID { get; }
    string Name { get; }
    DateTime Start { get; }
    DateTime End { get; }
}
