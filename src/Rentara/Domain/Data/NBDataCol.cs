using System;



namespace Rentara.Domain.Data
{
    /// <summary>
    /// Describe class representing data column.
    /// </summary>
    [Serializable]
    public class NBDataCol
    {
        /// <summary>
        /// Value property.
        /// </summary>
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }
        /// <summary>
        /// Any object may be stored here, and the value is null until one is set.
        /// </summary>
        object m_value = null;	
    }
}
