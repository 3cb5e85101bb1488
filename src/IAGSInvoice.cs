/// <summary>
/// Full invoice: the base header fields plus the array of its rows.
/// </summary>
public interface IAGSInvoice : IAGSInvoiceBase
{
    IAGSInvoiceRow[] Rows { get; }
}
