/// <summary>
/// Read-only contact person with a title, first name and last name.
/// </summary>
public interface IAGSContact
{
    string Title { get; }
    string FirstName { get; }
    string LastName { get; }
}
