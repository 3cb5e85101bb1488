/// <summary>
/// Result of setting a project, adding the project ID, property and data involved.
/// </summary>
public interface ISetProjectResult: IResult
{
    string ProjectID { get; }
    string Property { get; }
    string Data { get; }
}
