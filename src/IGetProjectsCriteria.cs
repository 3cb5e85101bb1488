/// <summary>
/// String ranges of project IDs and project leaders, plus an integer transfer option.
/// </summary>
public interface IGetProjectsCriteria
{
    string ProjectIDFrom { get; }
    string ProjectIDTo { get; }
    string ProjectLeaderFrom { get; }
    string ProjectLeaderTo { get; }
    int TransferInternal { get; }
}
