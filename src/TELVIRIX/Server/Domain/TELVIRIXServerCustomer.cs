/*
 * Server-side counterpart of TELVIRIXClientCustomer that adds an IAGSContact[] Contacts to
 * TELVIRIXCustomer, letting SyncCustomers pass incoming customers to the module as IAGSCustomer.
 * Scalars are copied through the inherited setters.
 */
using System.Collections.Generic;
using TELVIRIX.Domain;

namespace TELVIRIX.Server.Domain
{
    public class TELVIRIXServerCustomer : TELVIRIXCustomer, IAGSCustomer
    {
        /// <summary>
        /// Hides the base class's TELVIRIXContact[] Contacts; the copy constructor fills only this
        /// field and leaves the inherited one null.
        /// </summary>
        private IAGSContact[] m_contacts = null;

        public TELVIRIXServerCustomer()
        {
        }

        public TELVIRIXServerCustomer(TELVIRIXCustomer result)
        {
            AddressLine1 = result.AddressLine1;
            AddressLine2 = result.AddressLine2;
            AddressLine3 = result.AddressLine3;
            CellPhone = result.CellPhone;
            City = result.City;
            Country = result.Country;
            CustomerNo = result.CustomerNo;
            EMail = result.EMail;
            Export = result.Export;
            Fax = result.Fax;
            ID = result.ID;
            Name = result.Name;
            OrganisationNo = result.OrganisationNo;
            Phone = result.Phone;
            WWW = result.WWW;
            ZipCode = result.ZipCode;

            List<IAGSContact> list = new List<IAGSContact>();

            if (result.Contacts != null)
            {
                foreach (TELVIRIXContact contact in result.Contacts)
                {
                    // Unlike TELVIRIXClientCustomer, which builds a new TELVIRIXContact from each
                    // entry, this adds the source contact itself.
                    list.Add((TELVIRIXContact) contact);
                }
            }

            m_contacts = list.ToArray();
        }

        public IAGSContact[] Contacts
        {
            get { return m_contacts; }
            set { m_contacts = value; }
        }
    }
}
