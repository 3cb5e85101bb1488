/// <summary>
/// Outcome of an operation: an integer error code, a description and a success flag.
/// </summary>
public interface IResult
{
    int ErrorCode { get; }
    string Description { get; }
    bool Success { get; }
}
