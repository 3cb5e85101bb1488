/*
 * Serializable user record that SetUsers passes to the module; the copy constructor builds one
 * from any IAGSUser by copying all nineteen properties. Each property carries a
 * DefaultValueAttribute equal to its field's initial value: null for strings and -1 for role,
 * access and the hourly rates. XML serialization, which ASMX web services use, omits a member
 * whose value equals its DefaultValue, so unset members are left out of the message.
 */
using System;

using TELVIRIX.Domain;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class User : IAGSUser
	{
		/// <summary>
		/// Must stay equal to m_employeeNo's initializer below; if they differ, a
		/// default-constructed user would serialize this member even though nothing set it.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(null)]
		public string EmployeeNo
		{
			get { return m_employeeNo; }
			set { m_employeeNo = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string FirstName
		{
			get { return m_firstName; }
			set { m_firstName = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string FamilyName
		{
			get { return m_familyName; }
			set { m_familyName = value; }
		}

		/// <summary>
		/// Held as a string, not a DateTime, so its format is whatever the source supplies.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(null)]
		public string BirthDate
		{
			get { return m_birthDate; }
			set { m_birthDate = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string Address
		{
			get { return m_address; }
			set { m_address = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string PostalCode
		{
			get { return m_postalCode; }
			set { m_postalCode = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string Town
		{
			get { return m_town; }
			set { m_town = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string PhoneNo
		{
			get { return m_phoneNo; }
			set { m_phoneNo = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string FaxNo
		{
			get { return m_faxNo; }
			set { m_faxNo = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string MobileNo
		{
			get { return m_mobileNo; }
			set { m_mobileNo = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string EmailAddress
		{
			get { return m_emailAddress; }
			set { m_emailAddress = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string Username
		{
			get { return m_username; }
			set { m_username = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string Password
		{
			get { return m_password; }
			set { m_password = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string Language
		{
			get { return m_language; }
			set { m_language = value; }
		}

		/// <summary>
		/// -1 is the unset value for UserRole and UserAccess; a -1 is left out of the XML, and the
		/// round trip still holds because the field initializer restores -1 on the receiving side.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(-1)]
		public int UserRole
		{
			get { return m_userRole; }
			set { m_userRole = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(-1)]
		public int UserAccess
		{
			get { return m_userAccess; }
			set { m_userAccess = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(null)]
		public string ResultUnit
		{
			get { return m_resultUnit; }
			set { m_resultUnit = value; }
		}

		/// <summary>
		/// The attribute value is written as the integer -1 for this double property, paired with
		/// the field's -1 initializer.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(-1)]
		public double CostPerHour
		{
			get { return m_costPerHour; }
			set { m_costPerHour = value; }
		}

		[System.ComponentModel.DefaultValueAttribute(-1)]
		public double PricePerHour
		{
			get { return m_pricePerHour; }
			set { m_pricePerHour = value; }
		}

		/// <summary>
		/// Backing fields, declared after the properties; their initializers define the state of a
		/// default-constructed User and are the values the DefaultValue attributes above repeat.
		/// </summary>
		private string	m_employeeNo			= null;
		private string	m_firstName				= null;
		private string	m_familyName			= null;
		private string	m_birthDate				= null;
		private string	m_address				= null;
		private string	m_postalCode			= null;
		private string	m_town					= null;
		private string	m_phoneNo				= null;
		private string	m_faxNo					= null;
		private string	m_mobileNo				= null;
		private string	m_emailAddress			= null;
		private string	m_username				= null;
		private string	m_password				= null;
		private string	m_language				= null;
		private int		m_userRole				= -1;
		private int		m_userAccess			= -1;
		private string	m_resultUnit			= null;
		private double	m_costPerHour			= -1;
		private double	m_pricePerHour			= -1;

		public User()
		{
		}

		/// <summary>
		/// Copies through the setters in declaration order, so a null source string stays null and
		/// equals the default value.
		/// </summary>
		public User(IAGSUser user)
		{
			EmployeeNo = user.EmployeeNo;
			FirstName = user.FirstName;
			FamilyName = user.FamilyName;
			BirthDate = user.BirthDate;
			Address = user.Address;
			PostalCode = user.PostalCode;
			Town = user.Town;
			PhoneNo = user.PhoneNo;
			FaxNo = user.FaxNo;
			MobileNo = user.MobileNo;
			EmailAddress = user.EmailAddress;
			Username = user.Username;
			Password = user.Password;
			Language = user.Language;
			UserRole = user.UserRole;
			UserAccess = user.UserAccess;
			ResultUnit = user.ResultUnit;
			CostPerHour = user.CostPerHour;
			PricePerHour = user.PricePerHour;
		}
	}
}
