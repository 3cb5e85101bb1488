/// <summary>
/// Customer record that adds an array of contacts to the base customer fields.
/// </summary>
public interface IAGSCustomer : IAGSCustomerBase
{
    IAGSContact[] Contacts { get; }
}
