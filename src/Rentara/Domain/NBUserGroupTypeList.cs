/*
 * Holds user group types and finds one by Id with a linear scan, returning the first match or
 * null.
 */
using System;
using System.Collections.Generic;

namespace Rentara.Domain
{
    [Serializable]
    public class NBUserGroupTypeList : List<NBUserGroupType>
    {
        public NBUserGroupTypeList() { }

        /// <summary>
        /// An overload that takes an int; object.GetType() stays available.
        /// </summary>
        public NBUserGroupType GetType(int id)
        {
            foreach (NBUserGroupType ugt in this)
            {
                if (ugt.Id == id)
                    return ugt;
            }
            return null;
        }
    }
}
