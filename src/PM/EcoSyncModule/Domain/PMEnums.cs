/*
 * Declares three enums: one naming the kind of each invoice print row, and two flag sets, for
 * invoice layout options and for cost option sources, whose values combine bitwise.
 */
using System;

namespace PM.EcoSyncModule.Domain
{
    /// <summary>
    /// Define rows on invoice print
    /// </summary>
    public enum PMLineType
    {
        /// <summary>
        /// Zero, so it is the default value of an unassigned PMLineType.
        /// </summary>
        HDR_NONE = 0,
        HDR_PROJECT = 1,
        HDR_PHASE = 2,
        HDR_PART = 3,
        LINE_TIME = 4,
        LINE_ARTICLE = 5,
        LINE_USER = 6,
        SUM_PART = 7,
        SUM_PHASE = 8,
        SUM_PROJECT = 9,
        SUM_INVOICE = 10,
        SUM_VAT = 11,
        SUM_ROUND_OF = 12,
        SUM_TO_PAY = 13,
        SUM_VAT_IN = 14,
        HDR_EXTRA = 15,
        SUM_EXTRA = 16,
        TOTAL_EXTRA = 17,
        HDR_USER = 18,
        SUM_EXPENSE = 19,
    }

    /// <summary>
    /// Each value is a distinct power of two, so options combine, e.g. Detailed | Show_User = 17.
    /// </summary>
    [Flags]
    public enum PMInvoiceFormat
    {
        Detailed = 1,
        Sum_Project = 2,
        Sum_Phase = 4,
        Sum_Part = 8,
        Show_User = 16,
        Show_Account = 32,
        Sum_Timetype = 64,
        Sum_Article = 128
    }

    [Flags]
    public enum PMDefaultCostOption
    {
        None = 0x00000,
        Default = 0x00001,
        ProjectType = 0x00002,
        Phase = 0x00004,
        Part = 0x00008,
        /// <summary>
        /// This has its own bit (0x10), distinct from ProjectType | Phase (0x06).
        /// </summary>
        ProjectType_Phase = 0x00010,
        ProjectType_Part = 0x00020,
        Customer = 0x00040,
        Activity = 0x00080,
        User = 0x00100,
    }
}
