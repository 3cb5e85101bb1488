using System;
using Rentara.Domain;

namespace Rentara.Web.Controls
{
    /// <summary>
    /// The users that UserSearch found; a handler of AfterSearch may cancel the result table.
    /// </summary>
    public class UserSearchResultEventArgs : EventArgs
    {
        private NBUserList m_users;
        public NBUserList Users { get { return m_users; } }

        private bool m_cancelTable;
        public bool CancelTable
        {
            get { return m_cancelTable; }
            set { m_cancelTable = value; }
        }

        public UserSearchResultEventArgs(NBUserList users)
        {
            m_users = users;
            // CancelTable starts false, so the result table is shown unless an AfterSearch handler
            // sets it to true.
            m_cancelTable = false;
        }
    }
}
