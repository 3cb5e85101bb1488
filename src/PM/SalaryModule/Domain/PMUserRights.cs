/*
 * Bit-flag set of user permissions over invoices, customer, supplier and product data, other
 * users, working hours, verification, reports and salary data. A user's rights are one integer
 * that ORs together the bits they hold, and a right is tested by masking that bit.
 */
using System;
namespace PM.SalaryModule.Domain
{
	/// <summary>
	/// Lets ToString print a combined value as a comma-separated list of the names it contains.
	/// </summary>
	[Flags]
	public enum PMUserRights
	{
        /// <summary>
        /// Zero is the empty set; HasFlag(None) returns true for every value.
        /// </summary>
        None = 0,
        /// <summary>
        /// For example, EditOwnInvoiceDetails | EditOwnInvoices gives 1 | 4 = 5.
        /// </summary>
        EditOwnInvoiceDetails = 1,
        EditAllInvoiceDetails = 2,
        EditOwnInvoices = 4,
        EditAllInvoices = 8,
        EditInvoiceJournals = 16, // 0x10
        ViewCustomerInformation = 64, // 0x40
        EditCustomerInformation = 128, // 0x80
        ViewSupplierInformation = 256, // 0x100
        EditSupplierInformation = 512, // 0x200
        ViewProductsServicesInformation = 1024, // 0x400
        EditProductsServicesInformation = 2048, // 0x800
        EditProjectPhasesAndActivities = 4096, // 0x1000
        ViewTheInformationOfOtherUsers = 8192, // 0x2000
        EditTheInformationOfOtherUsers = 16384, // 0x4000
        EditTheRightsOfOtherUsers = 32768, // 0x8000
        InsertNormalWorkingHours = 65536, // 0x10000
        EditOwnWorkingHours = 131072, // 0x20000
        EditAllUsersWorkingHours = 262144, // 0x40000
        EditOwnNormalWorkingHours = 524288, // 0x80000
        EditAllUsersNormalWorkingHours = 1048576, // 0x100000
        VerifyTimeRegistrations = 2097152, // 0x200000
        VerifyRegistrationsOfProductsServices = 4194304, // 0x400000
        RegisterTimeAndProductsServicesForOtherUsers = 8388608, // 0x800000
        VerifyFlextime = 16777216, // 0x1000000
        CreatePublicReports = 16777216, // 0x1000000
        SeeAllUsersRegistrations = 33554432, // 0x2000000
        SeeProjectsNotMemberOf = 67108864, // 0x4000000
        SeeOwnSalaryDetails = 134217728, // 0x8000000
        SeeAllUsersSalaryDetails = 268435456, // 0x10000000
        /// <summary>
        /// Highest value is 0x20000000, which fits the default int underlying type.
        /// </summary>
        SeeControlInformation = 536870912, // 0x20000000
	}
}
