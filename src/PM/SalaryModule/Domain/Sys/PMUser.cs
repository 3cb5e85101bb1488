using System;
using System.Collections.Generic;
using System.Linq;

namespace PM.SalaryModule.Domain.Sys
{
    /// <summary>
    ///  This class represents the PMUser object inherited from TELVIRIXUser
    /// </summary>
    [Serializable]
    public class PMUser : TELVIRIXUser
    {
        public string EmployeNumber { get; set; }
        public PMUserRole UserRole { get; set; }
        public bool ActivePM { get; set; }
        public PMProjectSortOrder ProjectOrder { get; set; }
        public int DepartmentID { get; set; }
        public string ResultUnit { get; set; }
        public double CostPerHour { get; set; }
        public double PricePerHour { get; set; }

        public PMUserRights UserRights { get; set; }

        /// <summary>
        /// These defaults are applied after the base constructor has run, so a new user has ID -1
        /// and empty strings, and is active here by default.
        /// </summary>
        public PMUser()
        {
            this.EmployeNumber = "";
            this.UserRole = PMUserRole.None;
            this.ActivePM = true;
            this.ProjectOrder = PMProjectSortOrder.ByNumber;
            // -1 by default, like the ID set in the base constructor.
            this.DepartmentID = -1;
            this.ResultUnit = "";
            this.CostPerHour = 0;
            this.PricePerHour = 0;
            this.UserRights = PMUserRights.None;
        }
    }

    public class PMUserList : List<PMUser>
    {

    }

    /// <summary>
    /// This class holds a whole collection of PMUser Objects
    /// </summary>
    public class PMUserCollection : IEnumerable<PMUser>
    {
        /// <summary>
        /// Created lazily by Users, so read it only through that property.
        /// </summary>
        private PMUserList m_users;


        /// <summary>
        /// Returns a list of PMUser
        /// </summary>
        public PMUserList Users
        {
            get
            {
                if (m_users == null) { m_users = new PMUserList(); }
                return m_users;
            }
        }

        /// <summary>
        /// Returns amount of Users
        /// </summary>
        public int Count
        {
            get { return this.Users.Count; }
        }

        /// <summary>
        /// Adds a PMUser to the Users-collection
        /// </summary>
        /// <param name="user">The PMUser object to add</param>
        public void AddUser(PMUser user)
        {
            // A null user is dropped silently. Duplicates are not checked, so the same user can be
            // added twice.
            if (user != null)
            {
                this.Users.Add(user);
            }
        }

        /// <summary>
        /// Gets a PMUser from the Users List via ID
        /// </summary>
        /// <param name="id">The ID of the requested PMUser</param>
        /// <returns>A PMUser object</returns>
        public PMUser GetUser(int id)
        {
            PMUser returnUser = null;

            // Negative ids return null without scanning, so users still holding the default ID -1
            // are never found.
            if (id > -1)
            {
                // The first match wins, so later users with the same ID cannot be reached.
                foreach (PMUser user in this.Users)
                {
                    if (user.ID == id)
                    {
                        returnUser = user;
                        break;
                    }
                }
            }

            return returnUser;
        }

        /// <summary>
        /// Gets a PMUser from the Users List via the PMLogon Username
        /// </summary>
        /// <param name="username">The PMLogon Username reference of the requested PMUser</param>
        /// <returns>A PMUser object</returns>
        public PMUser GetUser(string username)
        {
            PMUser returnUser = null;

            // A null or empty name returns null, so users left with the default empty Username
            // never match. The comparison is ordinal and case-sensitive.
            if (!string.IsNullOrEmpty(username))
            {
                foreach (PMUser user in this.Users)
                {
                    if (user.Username == username)
                    {
                        returnUser = user;
                        break;
                    }
                }
            }

            return returnUser;
        }

        /// <summary>
        /// Gets a PMUser from the Users List via the Employe Number (PersonalNo)
        /// </summary>
        /// <param name="employeeNo">The Employe Number (PersonalNo) of the requested PMUser</param>
        /// <returns>A PMUser object</returns>
        public PMUser GetUserByEmpNo(string employeeNo)
        {
            PMUser returnUser = null;

            // This follows the same rule as the username lookup: empty input returns null, and
            // matching is exact and case-sensitive.
            if (!string.IsNullOrEmpty(employeeNo))
            {
                foreach (PMUser user in this.Users)
                {
                    if (user.EmployeNumber == employeeNo)
                    {
                        returnUser = user;
                        break;
                    }
                }
            }

            return returnUser;
        }

        #region IEnumerable Members

        /// <summary>
        /// Returns the Users collection iterator
        /// </summary>
        /// <returns>Users iterator</returns>
        public IEnumerator<PMUser> GetEnumerator()
        {
            // Both enumerators walk the live list, so adding a user inside a foreach over the
            // collection throws.
            return Users.GetEnumerator();
        }
        #endregion
        #region IEnumerable Members
        /// <summary>
        /// Returns the Users collection iterator
        /// </summary>
        /// <returns>Users iterator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Users.GetEnumerator();
        }

        #endregion
    }

}
