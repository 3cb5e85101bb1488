/*
 * Defines plain data carriers that implement the customer, contact, invoice, project, result-unit,
 * user, time-recording and result interfaces from the two imported domain namespaces. Each class
 * stores its values in private fields behind get/set properties and does no validation or
 * conversion, so whatever a caller assigns is returned unchanged. The only computed members are
 * the Success properties on the three result classes, which derive from ErrorCode. The
 * PMSetUserResult three-argument constructor is the only member that fills in an error state. The
 * classes do not share state; they link only through the PMCustomer.Contacts, PMInvoice.Rows and
 * PMProject2.Customer properties.
 */
using System;
using TELVIRIX.Domain;
using PM.EcoSyncModule.Domain;

namespace BRANODEX.EcoSyncModule.Domain
{
    /// <summary>
    /// Contact record whose name parts start as empty strings, not null, so callers can concatenate
    /// or trim them without a null check even before they are set.
    /// </summary>
    public class PMContact : IAGSContact
    {
        private string m_title = "";
        private string m_firstName = "";
        private string m_lastName = "";



        /// <summary>
        /// Plain pass-through properties; assigning null overrides the empty-string default, so the
        /// never-null guarantee holds only until a caller stores null.
        /// </summary>
        public string Title { get { return m_title; } set { m_title = value; } }
        public string FirstName { get { return m_firstName; } set { m_firstName = value; } }
        public string LastName { get { return m_lastName; } set { m_lastName = value; } }
    }





    /// <summary>
    /// Customer record in which every string starts as "" and both integers start at -1. A new
    /// PMCustomer therefore reports ID -1 and Export -1 until they are assigned, and code that
    /// checks only for 0 will not recognise an unassigned value.
    /// </summary>
    public class PMCustomer : IAGSCustomer
    {
        private int m_id = -1;
        private string m_customerNo = "";
        private string m_name = "";
        private string m_organisationNo = "";
        private string m_addressLine1 = "";
        private string m_addressLine2 = "";
        private string m_addressLine3 = "";
        private string m_zipCode = "";
        private string m_city = "";
        private string m_country = "";
        private string m_phone = "";
        private string m_fax = "";
        private string m_cellPhone = "";
        private string m_email = "";
        private string m_www = "";
        private int m_export = -1;
        /// <summary>
        /// The only field left without an initializer, so Contacts is null until assigned. Code
        /// that reads it must handle null as well as an empty array.
        /// </summary>
        private IAGSContact[] m_contacts;




        public int ID { get { return m_id; } set { m_id = value; } }
        public string CustomerNo { get { return m_customerNo; } set { m_customerNo = value; } }
        public string Name { get { return m_name; } set { m_name = value; } }
        public string OrganisationNo { get { return m_organisationNo; } set { m_organisationNo = value; } }
        public string AddressLine1 { get { return m_addressLine1; } set { m_addressLine1 = value; } }
        public string AddressLine2 { get { return m_addressLine2; } set { m_addressLine2 = value; } }
        public string AddressLine3 { get { return m_addressLine3; } set { m_addressLine3 = value; } }
        public string ZipCode { get { return m_zipCode; } set { m_zipCode = value; } }
        public string City { get { return m_city; } set { m_city = value; } }
        public string Country { get { return m_country; } set { m_country = value; } }
        public string Phone { get { return m_phone; } set { m_phone = value; } }
        public string Fax { get { return m_fax; } set { m_fax = value; } }
        public string CellPhone { get { return m_cellPhone; } set { m_cellPhone = value; } }
        public string EMail { get { return m_email; } set { m_email = value; } }
        public string WWW { get { return m_www; } set { m_www = value; } }
        public int Export { get { return m_export; } set { m_export = value; } }
        /// <summary>
        /// The getter returns the stored array reference itself, so changing an element through the
        /// returned array changes this customer's contacts too.
        /// </summary>
        public IAGSContact[] Contacts { get { return m_contacts; } set { m_contacts = value; } }
    }




    /// <summary>
    /// Declared with no access modifier, so the class is internal. Code outside this assembly can
    /// reach instances only through ICustomer, for example via PMProject2.Customer.
    /// </summary>
    class PMCustomer2 : ICustomer
    {
        /// <summary>
        /// Unlike PMCustomer, these string fields have no initializer and start as null. Every text
        /// property of a new instance therefore returns null, and calling string methods on one
        /// throws a NullReferenceException until a value is assigned.
        /// </summary>
        private string m_customerNo;
        private string m_customerName;
        private string m_orgNumber;
        private string m_folderName;
        private string m_address;
        private string m_visitAddress;
        private string m_city;
        private string m_zipCode;
        private string m_country;
        private string m_phoneNo;
        private string m_faxNo;
        private string m_cellPhoneNo;
        private string m_url;
        private string m_department;
        /// <summary>
        /// The numeric fields start at -1. A PricePerHour or CostPerHour of -1 cannot be told apart
        /// from an assigned -1, and these fields are never checked for that value here.
        /// </summary>
        private int m_countryGroup = -1;
        private double m_pricePerHour = -1;
        private double m_costPerHour = -1;
        private string m_info;




        /// <summary>
        /// Accessors store and return values as given; no trimming, format check or null
        /// replacement happens.
        /// </summary>
        public string CustomerNo { get { return m_customerNo; } set { m_customerNo = value; } }
        public string CustomerName { get { return m_customerName; } set { m_customerName = value; } }
        public string OrgNumber { get { return m_orgNumber; } set { m_orgNumber = value; } }
        public string FolderName { get { return m_folderName; } set { m_folderName = value; } }
        public string Address { get { return m_address; } set { m_address = value; } }
        public string VisitAddress { get { return m_visitAddress; } set { m_visitAddress = value; } }
        public string City { get { return m_city; } set { m_city = value; } }
        public string ZipCode { get { return m_zipCode; } set { m_zipCode = value; } }
        public string Country { get { return m_country; } set { m_country = value; } }
        public string PhoneNo { get { return m_phoneNo; } set { m_phoneNo = value; } }
        public string FaxNo { get { return m_faxNo; } set { m_faxNo = value; } }
        public string CellPhoneNo { get { return m_cellPhoneNo; } set { m_cellPhoneNo = value; } }
        public string URL { get { return m_url; } set { m_url = value; } }
        public string Department { get { return m_department; } set { m_department = value; } }
        public int CountryGroup { get { return m_countryGroup; } set { m_countryGroup = value; } }
        public double PricePerHour { get { return m_pricePerHour; } set { m_pricePerHour = value; } }
        public double CostPerHour { get { return m_costPerHour; } set { m_costPerHour = value; } }
        public string Info { get { return m_info; } set { m_info = value; } }
    }





    /// <summary>
    /// Invoice header. It combines customer address lines, references and project data with an
    /// array of rows, and the class never computes a total from them.
    /// </summary>
    public class PMInvoice : IAGSInvoice
    {
        /// <summary>
        /// The integer fields ID, InvoiceNo and ProjectID start at -1 and Created starts at
        /// DateTime.MinValue. A fresh instance has InvoiceNo -1 and Created 0001-01-01 00:00:00
        /// until a caller fills them in.
        /// </summary>
        private int m_id = -1;
        private string m_prefix = "";
        private DateTime m_created = DateTime.MinValue;
        private int m_invoiceNo = -1;
        private string m_ourReference = "";
        private string m_yourReference = "";
        private int m_projectID = -1;
        private string m_resultUnitID = "";
        private string m_orderNo = "";
        private string m_yourOrderNo = "";
        private string m_customerNo = "";
        private string m_addressLine1 = "";
        private string m_addressLine2 = "";
        private string m_addressLine3 = "";
        private string m_zipCode = "";
        private string m_city = "";
        private string m_country = "";
        /// <summary>
        /// Rows starts as null, not as an empty array, so any loop over Rows has to check for null
        /// first.
        /// </summary>
        private IAGSInvoiceRow[] m_rows = null;
        /// <summary>
        /// VATPercent and ListFormat start at 0. An unassigned VATPercent is indistinguishable from
        /// a rate explicitly set to zero.
        /// </summary>
        private double m_vatPercent = 0;
        private int m_listFormat = 0;



        public int ID { get { return m_id; } set { m_id = value; } }
        /// <summary>
        /// Prefix is a separate string from the integer InvoiceNo, and this class never combines
        /// the two into one invoice identifier.
        /// </summary>
        public string Prefix { get { return m_prefix; } set { m_prefix = value; } }
        public DateTime Created { get { return m_created; } set { m_created = value; } }
        public int InvoiceNo { get { return m_invoiceNo; } set { m_invoiceNo = value; } }
        public string OurReference { get { return m_ourReference; } set { m_ourReference = value; } }
        public string YourReference { get { return m_yourReference; } set { m_yourReference = value; } }
        public int ProjectID { get { return m_projectID; } set { m_projectID = value; } }
        public string ResultUnitID { get { return m_resultUnitID; } set { m_resultUnitID = value; } }
        public string OrderNo { get { return m_orderNo; } set { m_orderNo = value; } }
        public string YourOrderNo { get { return m_yourOrderNo; } set { m_yourOrderNo = value; } }
        public string CustomerNo { get { return m_customerNo; } set { m_customerNo = value; } }
        public string AddressLine1 { get { return m_addressLine1; } set { m_addressLine1 = value; } }
        public string AddressLine2 { get { return m_addressLine2; } set { m_addressLine2 = value; } }
        public string AddressLine3 { get { return m_addressLine3; } set { m_addressLine3 = value; } }
        public string ZipCode { get { return m_zipCode; } set { m_zipCode = value; } }
        public string City { get { return m_city; } set { m_city = value; } }
        public string Country { get { return m_country; } set { m_country = value; } }
        /// <summary>
        /// Returns the stored array reference itself, so rows replaced through the returned array
        /// appear in this invoice as well.
        /// </summary>
        public IAGSInvoiceRow[] Rows { get { return m_rows; } set { m_rows = value; } }
        public double VATPercent { get { return m_vatPercent; } set { m_vatPercent = value; } }
        public int ListFormat { get { return m_listFormat; } set { m_listFormat = value; } }
    }





    /// <summary>
    /// Single invoice line holding quantity, price and discount as separate doubles. No line amount
    /// is derived from them here, so callers must do any arithmetic themselves.
    /// </summary>
    public class PMInvoiceRow : IAGSInvoiceRow
    {
        /// <summary>
        /// ArticleID and ProjectID start at -1 while Amount, Price and Discount start at 0. A fresh
        /// row therefore has the values ArticleID -1, Amount 0, Price 0 and Discount 0.
        /// </summary>
        private int m_articleID = -1;
        private string m_articleNo = "";
        private string m_articleName = "";
        private string m_accountNo = "";
        private string m_unit = "";
        private double m_amount = 0;
        private double m_price = 0;
        private double m_discount = 0;
        private int m_projectID = -1;
        private string m_resultUnitID = "";
        /// <summary>
        /// No initializer, so LineType holds the PMLineType value whose underlying number is 0
        /// until it is assigned.
        /// </summary>
        private PMLineType m_lineType;
        private string m_text = "";



        public int ArticleID { get { return m_articleID; } set { m_articleID = value; } }
        public string ArticleNo { get { return m_articleNo; } set { m_articleNo = value; } }
        public string ArticleName { get { return m_articleName; } set { m_articleName = value; } }
        public string AccountNo { get { return m_accountNo; } set { m_accountNo = value; } }
        public string Unit { get { return m_unit; } set { m_unit = value; } }
        /// <summary>
        /// Stored as a double, so fractional quantities such as 1.5 are kept exactly as given, with
        /// no rounding.
        /// </summary>
        public double Amount { get { return m_amount; } set { m_amount = value; } }
        public double Price { get { return m_price; } set { m_price = value; } }
        public double Discount { get { return m_discount; } set { m_discount = value; } }
        public int ProjectID { get { return m_projectID; } set { m_projectID = value; } }
        public string ResultUnitID { get { return m_resultUnitID; } set { m_resultUnitID = value; } }
        public PMLineType LineType { get { return m_lineType; } set { m_lineType = value; } }
        public string Text { get { return m_text; } set { m_text = value; } }
    }





    /// <summary>
    /// Pending-invoice summary. It keeps one project ID, name and result unit plus three arrays of
    /// further project IDs, names and result units.
    /// </summary>
    public class PMPendingInvoice : IAGSPendingInvoice
    {
        private int m_id = -1;
        private string m_prefix = "";
        private DateTime m_created = DateTime.MinValue;
        private int m_invoiceNo = -1;
        private string m_name = "";
        private string m_companyNo = "";
        private int m_projectID = -1;
        private string m_projectName = "";
        private string m_resultUnit = "";
        /// <summary>
        /// The three arrays start as null and are set independently. Nothing here keeps their
        /// lengths equal, so code that pairs ReqProjectIDs[i] with ReqProjectNames[i] must check
        /// the lengths itself.
        /// </summary>
        private int[] m_reqProjectIDs = null;
        private string[] m_reqProjectNames = null;
        private string[] m_reqResultUnits = null;



        /// <summary>
        /// ID, InvoiceNo and ProjectID return -1 and Created returns DateTime.MinValue until
        /// assigned, the same defaults that PMInvoice uses.
        /// </summary>
        public int ID { get { return m_id; } set { m_id = value; } }
        public string Prefix { get { return m_prefix; } set { m_prefix = value; } }
        public DateTime Created { get { return m_created; } set { m_created = value; } }
        public int InvoiceNo { get { return m_invoiceNo; } set { m_invoiceNo = value; } }
        public string Name { get { return m_name; } set { m_name = value; } }
        public string CompanyNo { get { return m_companyNo; } set { m_companyNo = value; } }
        public int ProjectID { get { return m_projectID; } set { m_projectID = value; } }
        public string ProjectName { get { return m_projectName; } set { m_projectName = value; } }
        public string ResultUnit { get { return m_resultUnit; } set { m_resultUnit = value; } }
        public int[] ReqProjectIDs { get { return m_reqProjectIDs; } set { m_reqProjectIDs = value; } }
        public string[] ReqProjectNames { get { return m_reqProjectNames; } set { m_reqProjectNames = value; } }
        public string[] ReqResultUnits { get { return m_reqResultUnits; } set { m_reqResultUnits = value; } }
    }





    /// <summary>
    /// Project record with an integer ProjectID, unlike PMProject2, whose ProjectID is a string.
    /// The two types are not converted into each other here.
    /// </summary>
    public class PMProject : IAGSProject
    {
        private int m_projectID = -1;
        private string m_projectExtID = "";
        private string m_title = "";
        private string m_orderNo = "";
        /// <summary>
        /// Start and End both default to DateTime.MinValue, and End is never compared with Start.
        /// An instance can therefore hold an End earlier than its Start.
        /// </summary>
        private DateTime m_start = DateTime.MinValue;
        private DateTime m_end = DateTime.MinValue;
        /// <summary>
        /// No initializer, so Status holds the TELVIRIXProjectStatus value whose underlying number
        /// is 0 until it is assigned.
        /// </summary>
        private TELVIRIXProjectStatus m_status;
        /// <summary>
        /// CustomerID and ManagerID start at -1, while the matching number and name strings start
        /// as "". A fresh instance carries no customer or manager link.
        /// </summary>
        private int m_customerID = -1;
        private string m_customerNo = "";
        private string m_customerName = "";
        private int m_managerID = -1;
        private string m_managerName = "";
        private string m_resultUnitID = "";
        private string m_resultUnitName = "";



        public int ProjectID { get { return m_projectID; } set { m_projectID = value; } }
        public string ProjectExtID { get { return m_projectExtID; } set { m_projectExtID = value; } }
        public string Title { get { return m_title; } set { m_title = value; } }
        public string OrderNo { get { return m_orderNo; } set { m_orderNo = value; } }
        public DateTime Start { get { return m_start; } set { m_start = value; } }
        public DateTime End { get { return m_end; } set { m_end = value; } }
        /// <summary>
        /// The setter accepts any enum value, including one that is not a defined member of
        /// TELVIRIXProjectStatus, because C# enums do not check their range.
        /// </summary>
        public TELVIRIXProjectStatus Status { get { return m_status; } set { m_status = value; } }
        public int CustomerID { get { return m_customerID; } set { m_customerID = value; } }
        public string CustomerNo { get { return m_customerNo; } set { m_customerNo = value; } }
        public string CustomerName { get { return m_customerName; } set { m_customerName = value; } }
        public int ManagerID { get { return m_managerID; } set { m_managerID = value; } }
        public string ManagerName { get { return m_managerName; } set { m_managerName = value; } }
        public string ResultUnitID { get { return m_resultUnitID; } set { m_resultUnitID = value; } }
        public string ResultUnitName { get { return m_resultUnitName; } set { m_resultUnitName = value; } }
    }





    /// <summary>
    /// Second project shape with string identifiers, integer codes for status and models, and a
    /// nested ICustomer. No mapping to or from PMProject exists in these classes.
    /// </summary>
    public class PMProject2 : IProject
    {
        /// <summary>
        /// Status, CostModel, PriceModel and NoOfPayment start at -1, and FixedPrice and
        /// Probability start at -1.0. None of these values is range-checked when it is assigned.
        /// </summary>
        private int m_status = -1;
        private string m_projectID;
        private string m_projectName;
        private string m_projectGroup;
        private string m_projectType;
        private string m_projectLeader;
        private string m_superDirector;
        private string m_resultUnit;
        private int m_costModel = -1;
        private int m_priceModel = -1;
        private double m_fixedPrice = -1;
        private int m_noOfPayment = -1;
        /// <summary>
        /// Dates are nullable and start as null, whereas PMProject uses DateTime.MinValue. Callers
        /// reading StartDate or EndDate must test HasValue before they use .Value, which throws
        /// InvalidOperationException when the value is null.
        /// </summary>
        private DateTime? m_startDate = null;
        private DateTime? m_endDate = null;
        private double m_probability = -1;
        /// <summary>
        /// Customer starts as null. Because it is typed as ICustomer, it can hold a PMCustomer2 or
        /// any other implementation of that interface.
        /// </summary>
        private ICustomer m_customer = null;



        public string ProjectID { get { return m_projectID; } set { m_projectID = value; } }
        public string ProjectName { get { return m_projectName; } set { m_projectName = value; } }
        public string ProjectGroup { get { return m_projectGroup; } set { m_projectGroup = value; } }
        public string ProjectType { get { return m_projectType; } set { m_projectType = value; } }
        public int Status { get { return m_status; } set { m_status = value; } }
        public string ProjectLeader { get { return m_projectLeader; } set { m_projectLeader = value; } }
        public string SuperDirector { get { return m_superDirector; } set { m_superDirector = value; } }
        public string ResultUnit { get { return m_resultUnit; } set { m_resultUnit = value; } }
        public int CostModel { get { return m_costModel; } set { m_costModel = value; } }
        public int PriceModel { get { return m_priceModel; } set { m_priceModel = value; } }
        public double FixedPrice { get { return m_fixedPrice; } set { m_fixedPrice = value; } }
        public int NoOfPayment { get { return m_noOfPayment; } set { m_noOfPayment = value; } }
        public DateTime? StartDate { get { return m_startDate; } set { m_startDate = value; } }
        public DateTime? EndDate { get { return m_endDate; } set { m_endDate = value; } }
        /// <summary>
        /// Stored as a plain double with no clamping, so a value outside any expected range is kept
        /// exactly as given.
        /// </summary>
        public double Probability { get { return m_probability; } set { m_probability = value; } }
        public ICustomer Customer { get { return m_customer; } set { m_customer = value; } }
    }





    /// <summary>
    /// Result-unit pair with a string ID, which matches the string ResultUnitID properties on
    /// PMInvoice, PMInvoiceRow and PMProject.
    /// </summary>
    public class PMResultUnit : IAGSResultUnit
    {
        private string m_id = "";
        private string m_name = "";



        public string ID { get { return m_id; } set { m_id = value; } }
        public string Name { get { return m_name; } set { m_name = value; } }
    }





    /// <summary>
    /// Among the classes in this file, this result is the only one marked [Serializable]. Runtime
    /// serialization that requires the attribute rejects the other result types.
    /// </summary>
    [Serializable]
    public class PMSetLockDateResult : IResult
    {
        /// <summary>
        /// No initializer, so ErrorCode starts at 0 and a new instance reports Success as true
        /// before anything is assigned.
        /// </summary>
        private int m_errorCode;
        private string m_description = string.Empty;



        public int ErrorCode { get { return m_errorCode; } set { m_errorCode = value; } }
        public string Description { get { return m_description; } set { m_description = value; } }
        /// <summary>
        /// Success is derived on every read and has no setter. ErrorCode 0 gives true, and any
        /// other value, such as 410 or -1, gives false.
        /// </summary>
        public bool Success { get { return m_errorCode == 0; } }
    }





    /// <summary>
    /// Outcome of setting one property on one project. It records which project, which property and
    /// what data, together with an error code and a description.
    /// </summary>
    public class PMSetProjectResult : ISetProjectResult
    {
        private string m_projectID = string.Empty;
        private string m_property = string.Empty;
        private string m_data = string.Empty;
        /// <summary>
        /// ErrorCode defaults to 0, so an instance made with the parameterless constructor counts
        /// as successful until a non-zero code is assigned.
        /// </summary>
        private int m_errorCode;
        private string m_description = string.Empty;



        public string ProjectID { get { return m_projectID; } set { m_projectID = value; } }
        public string Property { get { return m_property; } set { m_property = value; } }
        public string Data { get { return m_data; } set { m_data = value; } }
        public int ErrorCode { get { return m_errorCode; } set { m_errorCode = value; } }
        public string Description { get { return m_description; } set { m_description = value; } }
        /// <summary>
        /// Derived from ErrorCode on every read: constructing with errorCode 0 gives Success true,
        /// and any other code gives false.
        /// </summary>
        public bool Success { get { return m_errorCode == 0; } }



        /// <summary>
        /// Leaves every string as string.Empty and ErrorCode as 0, which is a success result with
        /// no project or property named.
        /// </summary>
        public PMSetProjectResult() {}

        /// <summary>
        /// Assigns through the properties in order. A null argument replaces the string.Empty
        /// default with null, because the setters do not substitute any value.
        /// </summary>
        public PMSetProjectResult(string projectID, string property, string data, int errorCode, string description)
        {
            ProjectID = projectID;
            Property = property;
            Data = data;
            ErrorCode = errorCode;
            Description = description;
        }
    }





    /// <summary>
    /// Outcome of setting one property on one user. It has the same shape as PMSetProjectResult,
    /// keyed by EmployeeNo instead of a project ID.
    /// </summary>
    public class PMSetUserResult : ISetUserResult
    {
        private string m_employeeNo = string.Empty;
        private string m_property = string.Empty;
        private string m_data = string.Empty;
        private int m_errorCode;
        private string m_description = string.Empty;



        public string EmployeeNo { get { return m_employeeNo; } set { m_employeeNo = value; } }
        public string Property { get { return m_property; } set { m_property = value; } }
        public string Data { get { return m_data; } set { m_data = value; } }
        public int ErrorCode { get { return m_errorCode; } set { m_errorCode = value; } }
        public string Description { get { return m_description; } set { m_description = value; } }
        /// <summary>
        /// ErrorCode 0 gives true. The three-argument constructor always stores 410, so any
        /// instance built that way reports false until ErrorCode is reassigned.
        /// </summary>
        public bool Success { get { return m_errorCode == 0; } }



        /// <summary>
        /// Leaves ErrorCode at 0, so a result created this way reports Success as true.
        /// </summary>
        public PMSetUserResult() {}

        /// <summary>
        /// This constructor has no parameter for an error code or a description. It always marks
        /// the result as failed with code 410 and the text "Invalid data.", echoing back the
        /// employee, property and data that were supplied.
        /// </summary>
        public PMSetUserResult(string employeeNo, string property, string data)
        {
            EmployeeNo = employeeNo;
            Property = property;
            Data = data;
            ErrorCode = 410;
            Description = "Invalid data.";
        }
    }





    /// <summary>
    /// Single time entry. It identifies the employee, project, customer, phase and activity, and
    /// records the worked time as a whole number of minutes.
    /// </summary>
    public class PMTimeRecording : ITimeRecording
    {
        /// <summary>
        /// TimeRecordID starts at -1, while TransType, PhaseID, ActivityID and Minutes start at 0.
        /// A fresh entry therefore records zero minutes rather than an unset marker.
        /// </summary>
        private int m_timeRecordID = -1;
        private int m_transType = 0;
        private DateTime m_transDate = DateTime.MinValue;
        private string m_employeeNo = string.Empty;
        private string m_resultUnit = string.Empty;
        private string m_projectID = string.Empty;
        private string m_customerNumber = string.Empty;
        private int m_phaseID = 0;
        private string m_phase = string.Empty;
        private int m_activityID = 0;
        private string m_activity = string.Empty;
        private string m_timeCode = string.Empty;
        /// <summary>
        /// Time is held in integer minutes. An hour and a half is stored as 90, and any fraction of
        /// a minute must be rounded by the caller before it is assigned.
        /// </summary>
        private int m_minutes = 0;
        private string m_comment = string.Empty;



        public int TimeRecordID { get { return m_timeRecordID; } set { m_timeRecordID = value; } }
        public int TransType { get { return m_transType; } set { m_transType = value; } }
        public DateTime TransDate { get { return m_transDate; } set { m_transDate = value; } }
        public string EmployeeNo { get { return m_employeeNo; } set { m_employeeNo = value; } }
        public string ResultUnit { get { return m_resultUnit; } set { m_resultUnit = value; } }
        public string ProjectID { get { return m_projectID; } set { m_projectID = value; } }
        public string CustomerNumber { get { return m_customerNumber; } set { m_customerNumber = value; } }
        /// <summary>
        /// Each phase and activity is carried twice, once as a numeric ID and once as a text, and
        /// nothing here keeps the two in agreement.
        /// </summary>
        public int PhaseID { get { return m_phaseID; } set { m_phaseID = value; } }
        public string Phase { get { return m_phase; } set { m_phase = value; } }
        public int ActivityID { get { return m_activityID; } set { m_activityID = value; } }
        public string Activity { get { return m_activity; } set { m_activity = value; } }
        public string TimeCode { get { return m_timeCode; } set { m_timeCode = value; } }
        public int Minutes { get { return m_minutes; } set { m_minutes = value; } }
        public string Comment { get { return m_comment; } set { m_comment = value; } }
    }





    /// <summary>
    /// User record. Unlike most classes in this file, its strings default to null rather than "",
    /// and its numeric fields default to -1.
    /// </summary>
    public class PMUser : IAGSUser
    {
        /// <summary>
        /// Every string starts as null, so reading FirstName or Username before it is assigned
        /// gives null, and string operations on that value throw a NullReferenceException.
        /// </summary>
        private string m_employeeNo = null;
        private string m_firstName = null;
        private string m_familyName = null;
        /// <summary>
        /// BirthDate is kept as a string and is never parsed, so any text, including an empty
        /// string, is accepted and returned unchanged.
        /// </summary>
        private string m_birthDate = null;
        private string m_address = null;
        private string m_postalCode = null;
        private string m_town = null;
        private string m_phoneNo = null;
        private string m_faxNo = null;
        private string m_mobileNo = null;
        private string m_emailAddress = null;
        private string m_username = null;
        private string m_password = null;
        private string m_language = null;
        /// <summary>
        /// UserRole and UserAccess start at -1, and neither is checked against a set of allowed
        /// values when it is assigned.
        /// </summary>
        private int m_userRole = -1;
        private int m_userAccess = -1;
        private string m_resultUnit = null;
        /// <summary>
        /// CostPerHour and PricePerHour start at -1. These are the same defaults PMCustomer2 uses
        /// for its hourly rates, but here they appear in the reverse order.
        /// </summary>
        private double m_costPerHour = -1;
        private double m_pricePerHour = -1;



        public string EmployeeNo { get { return m_employeeNo; } set { m_employeeNo = value; } }
        public string FirstName { get { return m_firstName; } set { m_firstName = value; } }
        public string FamilyName { get { return m_familyName; } set { m_familyName = value; } }
        public string BirthDate { get { return m_birthDate; } set { m_birthDate = value; } }
        public string Address { get { return m_address; } set { m_address = value; } }
        public string PostalCode { get { return m_postalCode; } set { m_postalCode = value; } }
        public string Town { get { return m_town; } set { m_town = value; } }
        public string PhoneNo { get { return m_phoneNo; } set { m_phoneNo = value; } }
        public string FaxNo { get { return m_faxNo; } set { m_faxNo = value; } }
        public string MobileNo { get { return m_mobileNo; } set { m_mobileNo = value; } }
        public string EmailAddress { get { return m_emailAddress; } set { m_emailAddress = value; } }
        public string Username { get { return m_username; } set { m_username = value; } }
        /// <summary>
        /// Returns exactly the string that was assigned, with no transformation applied in this
        /// class.
        /// </summary>
        public string Password { get { return m_password; } set { m_password = value; } }
        public string Language { get { return m_language; } set { m_language = value; } }
        public int UserRole { get { return m_userRole; } set { m_userRole = value; } }
        public int UserAccess { get { return m_userAccess; } set { m_userAccess = value; } }
        public string ResultUnit { get { return m_resultUnit; } set { m_resultUnit = value; } }
        public double CostPerHour { get { return m_costPerHour; } set { m_costPerHour = value; } }
        public double PricePerHour { get { return m_pricePerHour; } set { m_pricePerHour = value; } }
    }
}
