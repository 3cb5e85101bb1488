/*
 * Ways a project list can be ordered: number, name, ID, or recent use.
 */
namespace PM.SalaryModule.Domain
{
    public enum PMProjectSortOrder
    {
        ByNumber,
        ByName,
        ByID,
        ByRecentlyUsed
    }
}
