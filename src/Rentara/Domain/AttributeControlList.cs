/*
 * Keeps attribute controls in a serializable list and adds a lookup by attribute id.
 */
using System;
using System.Web;
using System.Collections.Generic;

namespace Rentara.Domain
{
    [Serializable]
    public class AttributeControlList : List<AttributeControl>
    {

        #region Public Methods

        /// <summary>
        /// Scans the list in order and returns the first control whose AttributeId matches, or null
        /// when none does.
        /// </summary>
        public AttributeControl GetAttribute(int attributeId)
        {
            AttributeControl retAttr = null;

            foreach (AttributeControl attr in this)
            {
                if (attr.AttributeId == attributeId)
                {
                    retAttr = attr;
                    break;
                }
            }
            return retAttr;
        }

        #endregion
    }
}
