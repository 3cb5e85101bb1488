/*
 * Reads user attribute values from BASE_UserAttributes, either all of them or narrowed to one user
 * or one attribute, and rewrites all of a user's values from the user's Attributes list.
 */
using System.Collections.Generic;
using Rentara.Domain;
using Rentara.Domain.Relations;

namespace Rentara.Repository.Relations
{
    /// <summary>
    /// The attribute values of users (BASE_UserAttributes).
    /// </summary>
    public class NBUserAttributeRelationRepository : NBRepository
    {
        private static NBUserAttributeRelationRepository m_current = null;
        public static NBUserAttributeRelationRepository Current
        {
            get
            {
                if (m_current == null) m_current = new NBUserAttributeRelationRepository();
                return m_current;
            }
        }

        public NBUserAttributeRelationList GetRelations()
        {
            return GetRelations(0, 0);
        }

        /// <summary>
        /// The values of one user and/or one attribute; 0 selects all.
        /// </summary>
        public NBUserAttributeRelationList GetRelations(int userId, int attributeId)
        {
            // WHERE 1 = 1 lets each optional filter be appended with a plain AND. Filters and
            // values are added in the same order, so each ? meets its value. For example, userId 7
            // with attributeId 0 gives "... WHERE 1 = 1 AND userId = ?" with values [7].
            string sql = "SELECT userId, attributeId, attributeValue FROM BASE_UserAttributes WHERE 1 = 1";
            List<object> values = new List<object>();
            if (userId > 0)
            {
                sql += " AND userId = ?";
                values.Add(userId);
            }
            if (attributeId > 0)
            {
                sql += " AND attributeId = ?";
                values.Add(attributeId);
            }

            NBUserAttributeRelationList relations = new NBUserAttributeRelationList();
            foreach (object[] row in ReadRows(sql, values.ToArray()))
                relations.Add(ObjToInt(row[0]), ObjToInt(row[1]), IsNull(row[2], string.Empty));
            return relations;
        }

        public void SaveRelations(NBUser user)
        {
            // All of the user's stored values are deleted before the inserts, so an attribute
            // whose Value is null or empty ends up with no row rather than an empty one.
            Execute("DELETE FROM BASE_UserAttributes WHERE userId = ?", user.Id);
            foreach (NBAttribute attr in user.Attributes)
            {
                if (!string.IsNullOrEmpty(attr.Value))
                    Execute("INSERT INTO BASE_UserAttributes (userId, attributeId, attributeValue) VALUES (?,?,?)", user.Id, attr.Id, attr.Value);
            }
        }
    }
}
