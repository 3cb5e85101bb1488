/// <summary>
/// Project base fields plus the ICustomer record it is linked to.
/// </summary>
public interface IProject: IProjectBase
{
    ICustomer Customer { get; }
}
