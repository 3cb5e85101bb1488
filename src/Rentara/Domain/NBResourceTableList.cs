using System;
using System.Collections.Generic;

namespace Rentara.Domain
{
    /// <summary>
    /// Collection of Resource tables (<see cref="NBResourceTable"/>).
    /// </summary>
    [Serializable]
    public class NBResourceTableList:List<NBResourceTable>
    {
        /// <summary>
        /// Returns a collection containing unique <see cref="NBResourceTable.TableName"/>.
        /// </summary>
        public NBResourceTableList UniqueTables
        {
            get
            {
                NBResourceTableList list = new NBResourceTableList();
                // The first table seen for each name is kept, and later ones whose name differs
                // only in case are skipped. Each check rescans the result, so the cost grows with
                // the square of the count.
                foreach (NBResourceTable table in this)
                    if (list.FindByTableName(table.TableName) == null)
                        list.Add(table);

                return list;
            }
        }

        /// <summary>
        /// Returns all editable <see cref="NBResourceTable"/>'s.
        /// </summary>
        /// <remarks>
        /// Tables are not editable when they are linked to the Rentara builtin tables &quot;NBAttribute&quot; or &quot;NBActionLink&quot; (see "linkedto" attribute of Resource Table).
        /// </remarks>
        public NBResourceTableList Editable
        {
            get
            {
                NBResourceTableList list = new NBResourceTableList();
                foreach (NBResourceTable table in this)
                    if (table.IsEditable)
                        list.Add(table);

                return list;
            }
        }


        /// <summary>
        /// Finds <see cref="NBResourceTable"/> with specified id.
        /// </summary>
        public NBResourceTable Find(int id)
        {
            // Returns the first table with this id, or null if none has it.
            foreach (NBResourceTable table in this)
                if (table.Id == id)
                    return table;

            return null;
        }

        /// <summary>
        /// Finds <see cref="NBResourceTable"/> with specified table name.
        /// </summary>
        public NBResourceTable FindByTableName(string tableName)
        {
            // Names match without regard to case, so "Orders" equals "ORDERS". The first match is
            // returned, or null if there is none.
            foreach (NBResourceTable table in this)
                if (String.Equals(table.TableName, tableName, StringComparison.InvariantCultureIgnoreCase))
                    return table;

            return null;
        }

        /// <summary>
        /// Filters collection by <see cref="NBResourceTable.TableName"/>.
        /// </summary>
        public NBResourceTableList FilterByTableName(string tableName)
        {
            // Always returns a new list, which is empty when nothing matches. This list is left
            // unchanged.
            NBResourceTableList list = new NBResourceTableList();

            foreach (NBResourceTable table in this)
                if (String.Equals(table.TableName, tableName, StringComparison.InvariantCultureIgnoreCase))
                    list.Add(table);

            return list;
        }
    }
}
