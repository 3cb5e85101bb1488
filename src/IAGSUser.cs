/// <summary>
/// Read-only user record passed to SetUsers: personal and contact details, username, password and
/// language, integer role and access codes, result unit and hourly cost and price.
/// </summary>
public interface IAGSUser
{
    string EmployeeNo { get; }
    string FirstName { get; }
    string FamilyName { get; }
    /// <summary>
    /// BirthDate is held as a string, not a DateTime.
    /// </summary>
    string BirthDate { get; }
    string Address { get; }
    string PostalCode { get; }
    string Town { get; }
    string PhoneNo { get; }
    string FaxNo { get; }
    string MobileNo { get; }
    string EmailAddress { get; }
    string Username { get; }
    string Password { get; }
    string Language { get; }
    int UserRole { get; }
    int UserAccess { get; }
    string ResultUnit { get; }
    double CostPerHour { get; }
    double PricePerHour { get; }
}
