/*
 * Serializable customer record used on the wire: GetCustomers builds one from each module
 * IAGSCustomer, and SyncCustomers wraps incoming ones in TELVIRIXServerCustomer before handing
 * them to the module. It holds identity, address and phone fields plus an array of
 * TELVIRIXContact. The copy constructor writes the backing fields directly and converts each
 * module contact into a TELVIRIXContact.
 */
using System;
using System.Collections.Generic;
using TELVIRIX.Domain;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class TELVIRIXCustomer : IAGSCustomerBase
	{
		/// <summary>
		/// -1 marks an ID that has not been set; the copy constructor overwrites it with the
		/// source's ID.
		/// </summary>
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
		/// <summary>
		/// Starts at -1 like ID and is copied unchanged from the source customer.
		/// </summary>
		private int m_export = -1;
		/// <summary>
		/// Null for a default instance but an empty array after the copy constructor when the
		/// source has no contacts, so callers must handle both.
		/// </summary>
		private TELVIRIXContact[] m_contacts = null;


		public TELVIRIXCustomer()
		{
		}

		public TELVIRIXCustomer(IAGSCustomer result)
		{
			m_addressLine1 = result.AddressLine1;
			m_addressLine2 = result.AddressLine2;
			m_addressLine3 = result.AddressLine3;
			m_cellPhone = result.CellPhone;
			m_city = result.City;
			m_country = result.Country;
			m_customerNo = result.CustomerNo;
			m_email = result.EMail;
			m_export = result.Export;
			m_fax = result.Fax;
			m_id = result.ID;
			m_name = result.Name;
			m_organisationNo = result.OrganisationNo;
			m_phone = result.Phone;
			m_www = result.WWW;
			m_zipCode = result.ZipCode;

			// Each IAGSContact becomes a new TELVIRIXContact; with three source contacts the
			// result holds three new objects in the same order.
			List<TELVIRIXContact> list = new List<TELVIRIXContact>();
			if (result.Contacts != null)
			{
				foreach (IAGSContact contact in result.Contacts)
				{
					list.Add(new TELVIRIXContact(contact));
				}
			}

			m_contacts = list.ToArray();
		}

		public int ID
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public string CustomerNo
		{
			get { return m_customerNo; }
			set { m_customerNo = value; }
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public string OrganisationNo
		{
			get { return m_organisationNo; }
			set { m_organisationNo = value; }
		}

		public string AddressLine1
		{
			get { return m_addressLine1; }
			set { m_addressLine1 = value; }
		}

		public string AddressLine2
		{
			get { return m_addressLine2; }
			set { m_addressLine2 = value; }
		}

		public string AddressLine3
		{
			get { return m_addressLine3; }
			set { m_addressLine3 = value; }
		}

		public string ZipCode
		{
			get { return m_zipCode; }
			set { m_zipCode = value; }
		}

		public string City
		{
			get { return m_city; }
			set { m_city = value; }
		}

		public string Country
		{
			get { return m_country; }
			set { m_country = value; }
		}

		public string Phone
		{
			get { return m_phone; }
			set { m_phone = value; }
		}

		public string Fax
		{
			get { return m_fax; }
			set { m_fax = value; }
		}

		public string CellPhone
		{
			get { return m_cellPhone; }
			set { m_cellPhone = value; }
		}

		public string EMail
		{
			get { return m_email; }
			set { m_email = value; }
		}

		public string WWW
		{
			get { return m_www; }
			set { m_www = value; }
		}

		public int Export
		{
			get { return m_export; }
			set { m_export = value; }
		}

		/// <summary>
		/// Typed as the concrete TELVIRIXContact[]; TELVIRIXClientCustomer and
		/// TELVIRIXServerCustomer each declare their own IAGSContact[] Contacts that hides this
		/// one.
		/// </summary>
		public TELVIRIXContact[] Contacts
		{
			get { return m_contacts; }
			set { m_contacts = value; }
		}
	}
}
