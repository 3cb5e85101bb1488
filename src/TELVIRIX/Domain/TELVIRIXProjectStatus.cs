/*
 * Project status with four values; All is the default zero value.
 */
namespace TELVIRIX.Domain
{
    public enum TELVIRIXProjectStatus
    {
        All,
        Planned,
        Active,
        Finished
    }
}
