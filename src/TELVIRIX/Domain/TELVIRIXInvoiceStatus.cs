/*
 * Invoice status with two values, Open and Closed; Open is the default zero value.
 */
namespace TELVIRIX.Domain
{
    public enum TELVIRIXInvoiceStatus
    {
        Open,
        Closed
    }
}
