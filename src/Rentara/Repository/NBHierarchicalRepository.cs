using System.Collections.Generic;
using System.Data.Common;
using Rentara.Domain.Relations;

namespace Rentara.Repository
{
    /// <summary>
    /// Reads a tree from a command whose rows are (id, parent id).
    /// </summary>
    public class NBHierarchicalRepository
    {
        public static NBHierarchical GetHierarchy(DbCommand cmd)
        {
            Dictionary<int, int> items = new Dictionary<int, int>();
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                // A repeated id keeps the parent from its last row. Both columns must convert to
                // int, or the read throws.
                while (reader.Read())
                    items[System.Convert.ToInt32(reader[0])] = System.Convert.ToInt32(reader[1]);
            }
            return new NBHierarchical(items);
        }
    }
}
