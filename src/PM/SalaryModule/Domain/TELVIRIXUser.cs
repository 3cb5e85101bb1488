/*
 * Base user record that PMUser extends; it only stores login, contact and company values, with
 * defaults set in the constructor.
 */
using System;

namespace PM.SalaryModule.Domain 
{
    /// <summary>
    /// This class represents the user object.
    /// </summary>
    [Serializable]
    public class TELVIRIXUser
    {
        public int ID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PersonalNo { get; set; }
        public string Address { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string CellPhone { get; set; }
        public string Fax { get; set; }
        public string EMail { get; set; }
        public string Language { get; set; }
        public int CompID { get; set; }
        public bool ActiveTELVIRIX { get; set; }

        public TELVIRIXUser()
        {
            // ID and CompID start at -1; PMUserCollection.GetUser(int) only searches for ids above
            // -1, so a user still holding the default ID is never found by id.
            this.ID = -1;
            // Strings start empty rather than null, and GetUser(string) rejects an empty username,
            // so a user with the default Username is never matched.
            this.Username = "";
            this.Password = "";
            this.FirstName = "";
            this.LastName = "";
            this.PersonalNo = "";
            this.Address = "";
            this.ZipCode = "";
            this.City = "";
            this.Country = "";
            this.Phone = "";
            this.CellPhone = "";
            this.Fax = "";
            this.EMail = "";
            this.Language = "";
            this.CompID = -1;
            this.ActiveTELVIRIX = true;
        }
    }
}
