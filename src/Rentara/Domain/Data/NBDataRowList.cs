/*
 * Holds row data as a list of rows, each exposing a column list that is created on first read when
 * none has been set.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Rentara.Domain.Data
{
    [Serializable]
    public class NBDataRow 
    {
        public NBDataColList Columns
        {
            get
            {
                // Because of this check, reading Columns never returns null, even after it has
                // been set to null.
                if (m_columns == null)
                    m_columns = new NBDataColList();
                return m_columns;
            }
            set { m_columns = value; }
        }
        private NBDataColList m_columns = null;
    }

    [Serializable]
    public class NBDataRowList : List<NBDataRow>
    {
    }
}
