/*
 * Read-only voucher entry with transaction number, date, name, project, amount, price and unit, as
 * passed to SyncVouchers.
 */
using System;

public interface IAGSVoucher
{
    int ID { get; }
    int TransNo { get; }
    DateTime Date { get; }
    string Name { get; }
    int ProjectID { get; }
    double Amount { get; }
    double Price { get; }
    string Unit { get; }
}
