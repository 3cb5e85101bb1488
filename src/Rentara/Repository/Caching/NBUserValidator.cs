using System;

namespace Rentara.Repository.Caching
{
    /// <summary>
    /// A user row read for a log-in check: valid while the user exists and is not deleted.
    /// </summary>
    public class NBUserValidator
    {
        public NBUserValidator(int id, string loginName, DateTime? deleteDate)
        {
            ID = id;
            LoginName = loginName;
            DeleteDate = deleteDate;
        }

        public int ID { get; private set; }
        public string LoginName { get; private set; }
        public DateTime? DeleteDate { get; private set; }

        public bool IsValid
        {
            // A delete date in the future keeps the user valid until it passes; an ID of 0 or less
            // or an empty login name is never valid.
            get { return ID > 0 && !string.IsNullOrEmpty(LoginName) && (!DeleteDate.HasValue || DeleteDate.Value > DateTime.Now); }
        }
    }
}
