/*
 * A mutable, serializable record of one action: its id, the user's id, an optional date, an
 * integer action code and a name/value property bag.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Collections.Specialized;

namespace Rentara.Domain
{
	[Serializable]
	public class NBDbAction
	{
		/// <summary>
		/// Both ids start at -1 until they are assigned.
		/// </summary>
		private int m_id = -1;
		private int m_userID = -1;
        private DateTime? m_actionDate = null;
        private int m_action = 0;
        private NameValueCollection m_properties = null;

		public NBDbAction()
		{
		}

		public int ID
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}

		public int UserID
		{
			get
			{
				return m_userID;
			}
			set
			{
				m_userID = value;
			}
		}

        public DateTime? ActionDate
        {
			get
			{
				return m_actionDate;
			}
			set
			{
				m_actionDate = value;
			}
		}

        public int Action
        {
			get
			{
				return m_action;
			}
			set
			{
				m_action = value;
			}
		}

        public NameValueCollection Properties
        {
			get
			{
                // The collection is created on first read, so the getter never returns null;
                // assigning null makes the next read create a fresh empty collection.
                if (m_properties == null) m_properties = new NameValueCollection();
				return m_properties;
			}
			set
			{
				m_properties = value;
			}
        }
    }
}
