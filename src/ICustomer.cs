/// <summary>
/// Read-only customer record linked from IProject, with customer and organisation numbers, folder
/// name, postal and visit addresses, phone numbers, department, integer country group, hourly price
/// and cost, and info text.
/// </summary>
public interface ICustomer
{
    string CustomerNo { get; }
    string CustomerName { get; }
    string OrgNumber { get; }
    string FolderName { get; }
    string Address { get; }
    string VisitAddress { get; }
    string City { get; }
    string ZipCode { get; }
    string Country { get; }
    string PhoneNo { get; }
    string FaxNo { get; }
    string CellPhoneNo { get; }
    string URL { get; }
    string Department { get; }
    int CountryGroup { get; }
    double PricePerHour { get; }
    double CostPerHour { get; }
    string Info { get; }
}
