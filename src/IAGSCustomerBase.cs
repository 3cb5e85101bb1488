/// <summary>
/// Customer identity, address, phone and web fields plus an integer Export; ID is the only member
/// with a setter, every other member is read-only.
/// </summary>
public interface IAGSCustomerBase
{
    int ID { get; set; }
    string CustomerNo { get; }
    string Name { get; }
    string OrganisationNo { get; }
    string AddressLine1 { get; }
    string AddressLine2 { get; }
    string AddressLine3 { get; }
    string ZipCode { get; }
    string City { get; }
    string Country { get; }
    string Phone { get; }
    string Fax { get; }
    string CellPhone { get; }
    string EMail { get; }
    string WWW { get; }
    int Export { get; }
}
