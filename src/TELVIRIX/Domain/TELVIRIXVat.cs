/*
 * VAT category with three values: Domestic, Europe and Other; Domestic is the default.
 */
namespace TELVIRIX.Domain
{
    public enum TELVIRIXVat
    {
        Domestic,
        Europe,
        Other
    }
}
