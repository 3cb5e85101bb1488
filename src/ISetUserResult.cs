/// <summary>
/// Result of setting a user, adding the employee number, property and data involved.
/// </summary>
public interface ISetUserResult : IResult
{
    string EmployeeNo { get; }
    string Property { get; }
    string Data { get; }
}
