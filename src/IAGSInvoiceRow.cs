/// <summary>
/// One read-only invoice line: article identity, account, unit, amount, price and discount, with
/// its own project and result unit IDs.
/// </summary>
public interface IAGSInvoiceRow
{
    int ArticleID { get; }
    string ArticleNo { get; }
    string ArticleName { get; }
    string AccountNo { get; }
    string Unit { get; }
    double Amount { get; }
    double Price { get; }
    double Discount { get; }
    int ProjectID { get; }
    string ResultUnitID { get; }
}
