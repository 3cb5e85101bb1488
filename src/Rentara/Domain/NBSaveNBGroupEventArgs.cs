/*
 * Carries a group and the DbCommand used to save it; a handler may attach a PostSave action, which
 * TriggerPostSave runs after the save.
 */
using System;
using System.Data.Common;

namespace Rentara.Domain
{
    public class NBSaveNBGroupEventArgs
    {
        private NBUserGroup m_Group;
        public NBUserGroup Group
        {
            get { return m_Group; }
            private set { m_Group = value; }
        }

        private DbCommand m_Cmd;
        public DbCommand Cmd
        {
            get { return m_Cmd; }
            private set { m_Cmd = value; }
        }

        private Action m_PostSave;
        public Action PostSave
        {
            get { return m_PostSave; }
            set { m_PostSave = value; }
        }

        public NBSaveNBGroupEventArgs(NBUserGroup group, DbCommand cmd)
        {
            Group = group;
            Cmd = cmd;
            PostSave = null;
        }

        /// <summary>
        /// Does nothing when no action is set, and swallows any exception the action throws, so a
        /// failing action never reaches the caller.
        /// </summary>
        public void TriggerPostSave()
        {
            try
            {
                if (PostSave != null)
                    PostSave();
            }
            catch { }
        }
    }
}
