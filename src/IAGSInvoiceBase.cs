/*
 * Read-only invoice header: prefix and invoice number, creation date, references, project and
 * result unit, order numbers, customer number and address.
 */
using System;

public interface IAGSInvoiceBase
{
    /// <summary>
    /// ID and InvoiceNo are separate integer members, so the invoice number is not the ID.
    /// </summary>
    int ID { get; }
    string Prefix { get; }
    int InvoiceNo { get; }
    DateTime Created { get; }
    string OurReference { get; }
    string YourReference { get; }
    int ProjectID { get; }
    string ResultUnitID { get; }
    string OrderNo { get; }
    string YourOrderNo { get; }
    string CustomerNo { get; }
    string AddressLine1 { get; }
    string AddressLine2 { get; }
    string AddressLine3 { get; }
    string ZipCode { get; }
    string City { get; }
    string Country { get; }
}
