/*
 * Serializable implementation of IAGSRange in which each property reads and writes its own private
 * field.
 */
using System;

namespace TELVIRIX.Domain
{
    [Serializable]
    public class TELVIRIXRange<T> : IAGSRange<T>
    {
        #region Variables
        /// <summary>
        /// Both bounds start at default(T), so null for string and 0 for int until set.
        /// </summary>
        private T m_from = default(T);
        private T m_to = default(T);
        /// <summary>
        /// HasValue is not tied to From or To: setting the bounds leaves it false until it is
        /// assigned directly.
        /// </summary>
        private bool m_hasValue = false;
        #endregion

        #region Properties
        public T From
        {
            get { return m_from; }
            set { m_from = value; }
        }

        public T To
        {
            get { return m_to; }
            set { m_to = value; }
        }

        public bool HasValue
        {
            get { return m_hasValue; }
            set { m_hasValue = value; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// The parameterless constructor leaves every field at its initial value.
        /// </summary>
        public TELVIRIXRange()
        {
        }
        #endregion
    }
}
