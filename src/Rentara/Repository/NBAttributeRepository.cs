/*
 * Reads attribute definitions, either all of them or one type's, in their display order. Writes a
 * user's attribute values in one of two ways: a complete save hands the whole set to the
 * user-attribute relation repository, and a partial save updates or inserts each value. A shared
 * instance is created on first use.
 */
using Rentara.Domain;
using Rentara.Repository.Relations;

namespace Rentara.Repository
{
    /// <summary>
    /// The attributes that users can have (BASE_Attributes) and their values (BASE_UserAttributes).
    /// </summary>
    public class NBAttributeRepository : NBRepository
    {
        public enum AttributeSaveMode
        {
            /// <summary>The user's values replace all stored values.</summary>
            Complete = 0,
            /// <summary>Only the user's values are written; other stored values stay.</summary>
            Partial = 1
        }

        private static NBAttributeRepository m_current = null;
        public static NBAttributeRepository Current
        {
            get
            {
                // The instance is created on the first call and reused after that.
                if (m_current == null) m_current = new NBAttributeRepository();
                return m_current;
            }
        }

        public NBAttributeList GetAttributes()
        {
            // Type id 0 matches every attribute through the "OR ? = 0" clause.
            return GetAttributes(0);
        }

        public NBAttributeList GetAttributes(AttributeType type)
        {
            return GetAttributes((int)type);
        }

        private NBAttributeList GetAttributes(int typeId)
        {
            NBAttributeList attributes = new NBAttributeList();
            // typeId is passed twice because each positional ? binds one argument in order. Null
            // names and descriptions become "".
            foreach (object[] row in ReadRows("SELECT attributeId, attributeTypeId, attributeName, attributeDescription, attributeOrder FROM BASE_Attributes"
                + " WHERE attributeTypeId = ? OR ? = 0 ORDER BY attributeOrder", typeId, typeId))
                attributes.Add(new NBAttribute(ObjToInt(row[0]), ObjToEnum<AttributeType>(row[1], AttributeType.USER),
                    IsNull(row[2], ""), IsNull(row[3], ""), ObjToInt(row[4])));
            return attributes;
        }

        public void SaveValues(NBUser user)
        {
            SaveValues(user, AttributeSaveMode.Complete);
        }

        public void SaveValues(NBUser user, AttributeSaveMode mode)
        {
            // A complete save is left entirely to the relation repository; the return skips the
            // per-value upsert below.
            if (mode == AttributeSaveMode.Complete)
            {
                NBUserAttributeRelationRepository.Current.SaveRelations(user);
                return;
            }

            foreach (NBAttribute attr in user.Attributes)
            {
                // The update runs first, and the insert follows only when no row was changed.
                // Stored values missing from user.Attributes stay. Example: stored 3 and 5, user
                // has 5 and 7, so 5 is updated, 7 is inserted and 3 is kept.
                if (Execute("UPDATE BASE_UserAttributes SET attributeValue = ? WHERE userId = ? AND attributeId = ?", attr.Value, user.Id, attr.Id) == 0)
                    Execute("INSERT INTO BASE_UserAttributes (attributeValue, userId, attributeId) VALUES (?,?,?)", attr.Value, user.Id, attr.Id);
            }
        }
    }
}
