/*
 * Reads and writes localized text held in database tables, using the connection and command
 * helpers of the NBRepository base class. One group of methods works on the fixed BASE_Resources
 * and BASE_LargeResources tables, keyed by class, name and language. Another group builds SQL at
 * run time from the NBResourceTable definitions that GetResourceTables loads; their key fields,
 * language field, text field and filter name the columns and conditions to use. Each public method
 * notes whether the connection was already open, opens it, and in finally closes it only if it
 * opened it, so calls can nest inside a caller's open connection. Writes are upserts: an UPDATE
 * runs first, then an INSERT with the same parameters when no row changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Web;
using Rentara.Domain;

namespace Rentara.Repository
{
    /// <summary>
    /// Declares no instance fields, so the methods share only the base class's Connection and its
    /// command helpers.
    /// </summary>
    public class NBResourceRepository : NBRepository
    {
        /// <summary>
        /// Lazily created instance kept in a static field, so every caller without an HTTP session
        /// shares this one object.
        /// </summary>
        static NBResourceRepository m_current = null;
        /// <summary>
        /// Hands out the repository stored in the session under the key "NBResourceRepository",
        /// creating and storing one on the first call in that session.
        /// </summary>
        public static NBResourceRepository Current
        {
            get
            {
                // One repository a session; without a session, one for the application
                NBResourceRepository current = null;
                // The context and its Session must both be non-null. Requests without session
                // state, and code outside a request, skip this block and get the shared instance
                // below.
                if (HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    current = HttpContext.Current.Session["NBResourceRepository"] as NBResourceRepository;
                    if (current == null)
                    {
                        current = new NBResourceRepository();
                        HttpContext.Current.Session["NBResourceRepository"] = current;
                    }
                }
                if (current == null) current = m_current ?? (m_current = new NBResourceRepository());
                return current;
            }
        }

        /// <summary>
        /// Groups the results by resource class: each outer key is a class, and its inner
        /// dictionary maps resource name to value. With a non-empty search string it returns
        /// entries in the given language whose value contains that string.
        /// </summary>
        public IDictionary<string, IDictionary> FindResources(string searchString, string language)
        {
            var results = new Dictionary<string, IDictionary>();
            // Captured before OpenConnection, so it is true only when this call does the opening.
            // The finally block then closes only a connection this method opened and leaves a
            // caller's connection open.
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                // The wildcards are joined around the parameter inside SQL. The parameters are
                // added in the order search string, then language, to match the two placeholders.
                const string searchQuery =
                    @"SELECT ResourceClass, ResourceName, ResourceValue FROM BASE_Resources WHERE
  ResourceValue LIKE '%'+?+'%'
  AND ResourceLanguage = ? ORDER BY ResourceClass, ResourceName";
                DbCommand cmd = CreateCommand(searchQuery, NewParameter(searchString), NewParameter(language));
                // For a null or empty search, the first parameter is dropped so the one remaining
                // placeholder takes the language. The replacement query lists neutral-language
                // rows (ResourceLanguage '') that have no row, or an empty value, in the requested
                // language, and returns '' as their value. The result is the set of entries that
                // still lack a translation.
                if (String.IsNullOrEmpty(searchString))
                {
                    cmd.Parameters.RemoveAt(0);
                    cmd.CommandText = @"SELECT a.ResourceClass, a.ResourceName, '' FROM BASE_Resources a
LEFT OUTER JOIN BASE_Resources b ON a.ResourceClass = b.ResourceClass AND a.ResourceName = b.ResourceName AND a.ResourceLanguage = '' AND b.ResourceLanguage = ?
WHERE (b.ResourceName IS NULL OR b.ResourceValue = '') AND a.ResourceLanguage = '' ORDER BY ResourceClass, ResourceName";
                }
                DbDataReader rdr = cmd.ExecuteReader();
                // Sentinel that differs from the first class read, so the first row starts a
                // group. Rows are ordered by class, so each class arrives as one run and gets a
                // new inner dictionary only when the class changes; results.Add would throw if a
                // class came back after another.
                string lastClass = "_xx";
                while (rdr.Read())
                {
                    string cls = IsNull(rdr[0], "");
                    if (cls != lastClass)
                    {
                        results.Add(cls, new Dictionary<string, string>());
                        lastClass = cls;
                    }
                    // Null columns become "" through IsNull. A name repeated within one class
                    // makes Dictionary.Add throw ArgumentException.
                    results[cls].Add(IsNull(rdr[1], ""), IsNull(rdr[2], ""));
                }
                rdr.Close();
            }
            finally
            {
                if (close) CloseConnection();
            }
            return results;
        }

        /// <summary>
        /// Returns name-to-value pairs for one class and language from BASE_Resources. An unknown
        /// class or language gives an empty dictionary, and a duplicated name makes Add throw.
        /// </summary>
        public IDictionary GetResources(string resourceClass, string language)
        {
            var res = new Dictionary<string, string>();
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                const string query =
                    @"SELECT ResourceName, ResourceValue FROM BASE_Resources WHERE
  ResourceClass = ?
  AND ResourceLanguage = ?";
                DbCommand cmd = CreateCommand(query, NewParameter(resourceClass), NewParameter(language));
                DbDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                    res.Add(IsNull(rdr[0], ""), IsNull(rdr[1], ""));
                rdr.Close();
            }
            finally
            {
                if (close) CloseConnection();
            }
            return res;
        }

        /// <summary>
        /// Same lookup as GetResources(string, string), but it reads BASE_LargeResources, the table
        /// that SetLargeResources and SetLargeResource write to.
        /// </summary>
        public IDictionary GetLargeResources(string resourceClass, string language)
        {
            var res = new Dictionary<string, string>();
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                const string query =
                    @"SELECT ResourceName, ResourceValue FROM BASE_LargeResources WHERE
  ResourceClass = ?
  AND ResourceLanguage = ?";
                DbCommand cmd = CreateCommand(query, NewParameter(resourceClass), NewParameter(language));
                DbDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                    res.Add(IsNull(rdr[0], ""), IsNull(rdr[1], ""));
                rdr.Close();
            }
            finally
            {
                if (close) CloseConnection();
            }
            return res;
        }

        /// <summary>
        /// Upserts each entry of resources into BASE_Resources for one class and language. A single
        /// command is reused, and its text and parameters are reset for every key because the
        /// INSERT branch replaces CommandText. No transaction is started here, so an exception
        /// part-way leaves the earlier keys written.
        /// </summary>
        public void SetResources(string resourceClass, string language, IDictionary resources)
        {
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = CreateCommand();
                foreach (object key in resources.Keys)
                {
                    cmd.CommandText = @"UPDATE BASE_Resources SET
  ResourceValue = ? WHERE
  ResourceClass = ?
  AND ResourceLanguage = ?
  AND ResourceName = ?";
                    cmd.Parameters.Clear();
                    // The value and the key are cast with as string, so a non-string entry reaches
                    // NewParameter as null.
                    cmd.Parameters.Add(NewParameter(resources[key] as string));
                    cmd.Parameters.Add(NewParameter(resourceClass));
                    cmd.Parameters.Add(NewParameter(language));
                    cmd.Parameters.Add(NewParameter(key as string));

                    // No row matched, so the row is inserted. The INSERT lists its columns in the
                    // same order as the UPDATE placeholders (value, class, language, name), which
                    // lets it run with the parameters already on the command.
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        cmd.CommandText = @"INSERT INTO BASE_Resources 
 (ResourceValue, ResourceClass, ResourceLanguage,
  ResourceName) VALUES
 (?, ?, ?,
  ?)";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
        }

        /// <summary>
        /// BASE_LargeResources counterpart of SetResources, with the same per-key
        /// update-then-insert and the same parameter reuse.
        /// </summary>
        public void SetLargeResources(string resourceClass, string language, IDictionary resources)
        {
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                DbCommand cmd = CreateCommand();
                foreach (object key in resources.Keys)
                {
                    cmd.CommandText = @"UPDATE BASE_LargeResources SET
  ResourceValue = ? WHERE
  ResourceClass = ?
  AND ResourceLanguage = ?
  AND ResourceName = ?";
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add(NewParameter(resources[key] as string));
                    cmd.Parameters.Add(NewParameter(resourceClass));
                    cmd.Parameters.Add(NewParameter(language));
                    cmd.Parameters.Add(NewParameter(key as string));

                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        cmd.CommandText = @"INSERT INTO BASE_LargeResources 
 (ResourceValue, ResourceClass, ResourceLanguage,
  ResourceName) VALUES
 (?, ?, ?,
  ?)";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
        }

        /// <summary>
        /// Upserts one value into BASE_Resources. The parameters are created in placeholder order:
        /// value, class, language, key.
        /// </summary>
        public void SetResource(string resourceClass, string resourceKey, string language, string value)
        {
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                const string query = @"UPDATE BASE_Resources SET
  ResourceValue = ? WHERE
  ResourceClass = ?
  AND ResourceLanguage = ?
  AND ResourceName = ?";
                DbCommand cmd = CreateCommand(query, NewParameter(value), NewParameter(resourceClass),
                    NewParameter(language), NewParameter(resourceKey));

                // Zero rows updated means the row does not exist yet. The INSERT column order
                // matches the UPDATE parameter order, so the existing parameters bind unchanged.
                if (cmd.ExecuteNonQuery() == 0)
                {
                    cmd.CommandText = @"INSERT INTO BASE_Resources 
 (ResourceValue, ResourceClass, ResourceLanguage,
  ResourceName) VALUES
 (?, ?, ?,
  ?)";
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
        }

        /// <summary>
        /// BASE_LargeResources counterpart of SetResource.
        /// </summary>
        public void SetLargeResource(string resourceClass, string resourceKey, string language, string value)
        {
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                const string query = @"UPDATE BASE_LargeResources SET
  ResourceValue = ? WHERE
  ResourceClass = ?
  AND ResourceLanguage = ?
  AND ResourceName = ?";
                DbCommand cmd = CreateCommand(query, NewParameter(value), NewParameter(resourceClass),
                    NewParameter(language), NewParameter(resourceKey));

                if (cmd.ExecuteNonQuery() == 0)
                {
                    cmd.CommandText = @"INSERT INTO BASE_LargeResources 
 (ResourceValue, ResourceClass, ResourceLanguage,
  ResourceName) VALUES
 (?, ?, ?,
  ?)";
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
        }

        /// <summary>
        /// Returns each class once, sorted; a null class is returned as "".
        /// </summary>
        public List<string> GetResourcesClasses()
        {
            var res = new List<string>();
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                const string query = @"SELECT DISTINCT ResourceClass FROM BASE_Resources ORDER BY ResourceClass";
                DbCommand cmd = CreateCommand(query);
                DbDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                    res.Add(IsNull(rdr[0], ""));
                rdr.Close();
            }
            finally
            {
                if (close) CloseConnection();
            }
            return res;
        }


        /// <summary>
        /// Genfanger alle ressourcer for den angivne tabel med sprogsupport
        /// </summary>
        /// <param name="table">Ressourcetabel der skal hentes elementer fra</param>
        /// <param name="language">Sprogs ISO-kode bestående af 2 bogstaver. Fx 'dk'</param>
        /// <returns>Liste med tabelnøgler og -tekster (nøgler adskilles med tegnet '¤'.)</returns>
        public IDictionary GetResources(NBResourceTable table, string language)
        {
            // Rows are keyed by the composite key described in the summary, with one text value
            // per key for a single language.
            var res = new Dictionary<string, string>();
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                using (DbCommand cmd = CreateCommand())
                {
                    // KeyFields may be separated by commas or semicolons. Each part is used as a
                    // column name exactly as written, because Split does not trim spaces.
                    string[] fields = table.KeyFields.Split(",;".ToCharArray());
                    
                    // Example: KeyFields "Id;Lang;Code", TextField "Text", TableName "T" and
                    // LanguageField "Lang" build SELECT Id, Lang, Code, Text FROM T WHERE Lang = ?
                    // ORDER BY Id, Lang, Code. The text column comes last, and the reader below
                    // depends on that position.
                    cmd.CommandText = @"SELECT ";
                    foreach (string field in fields)
                        cmd.CommandText += field + ", ";
                    cmd.CommandText += table.TextField;
                    cmd.CommandText += string.Format(@" FROM {0} WHERE {1} = ?",
                        table.TableName, table.LanguageField);
                    cmd.Parameters.Add(NewParameter(language));
                    // Filter is raw SQL taken from the table definition. It is wrapped in
                    // parentheses so its own OR terms stay bound to this AND.
                    if (!string.IsNullOrEmpty(table.Filter))
                    {
                        cmd.CommandText += string.Format(@" AND ({0})", table.Filter);
                    }
                    cmd.CommandText += " ORDER BY ";
                    foreach (string field in fields)
                        cmd.CommandText += field + ", ";
                    // TrimEnd strips every trailing comma and space character, which removes the
                    // ", " left after the last ORDER BY column.
                    cmd.CommandText = cmd.CommandText.TrimEnd(", ".ToCharArray());

                    using (DbDataReader rdr = cmd.ExecuteReader())
                    {
                        string key = "";
                        while (rdr.Read())
                        {
                            // The key is rebuilt for each row from the key columns, skipping the
                            // language field in any letter case. Example: a row with Id 5, Lang
                            // 'dk' and Code 'A' gives the key "5¤A".
                            key = "";
                            foreach (string field in fields)
                            {
                                if (!string.Equals(field, table.LanguageField, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (!string.IsNullOrEmpty(key)) key += "¤";
                                    key += IsNull(rdr[field].ToString(), "");
                                }
                            }
                            // The first row wins when a composite key repeats. The text is read by
                            // position FieldCount - 1, the last selected column.
                            if (!res.ContainsKey(key)) res.Add(key, IsNull(rdr[rdr.FieldCount - 1], ""));
                        }
                    }
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
            return res;
        }

        /// <summary>
        /// Wraps the single language in a one-element array and defers to the multi-language
        /// overload.
        /// </summary>
        public IDictionary<NBResourceTable, IDictionary> FindResources(NBResourceTableList resourceTables, string searchString, string language)
        {
            List<string> langs = new List<string>();
            langs.Add(language);
            return FindResources(resourceTables, searchString, langs.ToArray());
        }

        /// <summary>
        /// Henter elementer fra specificerede ressource tabeller hvor tekst indeholder angivne søgestreng
        /// </summary>
        /// <param name="resourceTables">Tabeller der skal søges i</param>
        /// <param name="searchString">Søgestringen, hvis tom hentes alle poster der opfylder øvrige søgekriterier</param>
        /// <returns>IDictionary med key/value par (hvor tabel-ID og værdi er value), 
        /// keys er sammensatte nøgler bestående af alle søgnøgle felter undtagen LanguageField hvis dette ikke er tomt.</returns>
        public IDictionary<NBResourceTable, IDictionary> FindResources(NBResourceTableList resourceTables, string searchString, string[] languages)
        {
            // A table gets an entry only when it has at least one matching row, because its inner
            // dictionary is created on the first row read.
            var res = new Dictionary<NBResourceTable, IDictionary>();
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                using (DbCommand cmd = CreateCommand())
                {
                    foreach (NBResourceTable table in resourceTables)
                    {
                        string[] fields = table.KeyFields.Split(",;".ToCharArray());

                        // Here the stored KeyFields string goes into the select list as written,
                        // and no ORDER BY is added. The text column is still last in the list.
                        cmd.CommandText = string.Format(@"SELECT {0}, {1} FROM {2} WHERE {1} LIKE '%'+?+'%'",
                            table.KeyFields, table.TextField, table.TableName);
                        // The command is reused across tables, so the previous table's parameters
                        // are cleared before the search string is bound to the LIKE placeholder.
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(NewParameter(searchString));
                        
                        // The "1 = 0" seed lets every language be appended with a uniform OR.
                        // Languages {"dk","se"} give AND (1 = 0 OR Lang = ? OR Lang = ?); an empty
                        // array leaves AND (1 = 0) and selects nothing; null adds no language
                        // condition.
                        if (languages != null)
                        {
                            cmd.CommandText += @" AND (1 = 0";
                            foreach (string lang in languages)
                            {
                                cmd.CommandText += string.Format(@" OR {0} = ?", table.LanguageField);
                                cmd.Parameters.Add(NewParameter(lang));
                            }
                            cmd.CommandText += ")";
                        }

                        if (!string.IsNullOrEmpty(table.Filter))
                        {
                            cmd.CommandText += string.Format(@" AND ({0})", table.Filter);
                        }

                        using (DbDataReader rdr = cmd.ExecuteReader())
                        {
                            string key = "";
                            while (rdr.Read())
                            {
                                if (!res.ContainsKey(table))
                                {
                                    res.Add(table, new Dictionary<string, string>());
                                }
                                
                                key = "";
                                foreach (string field in fields)
                                {
                                    if (!string.Equals(field, table.LanguageField, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        if (!string.IsNullOrEmpty(key)) key += "¤";
                                        key += IsNull(rdr[field].ToString(), "");
                                    }
                                }
                                // The key leaves out the language, so with several languages, rows
                                // in different languages can share a key. Only the first one read
                                // is kept, and without ORDER BY the row order decides which
                                // language's text that is.
                                if (!res[table].Contains(key))
                                    res[table].Add(key, IsNull(rdr[rdr.FieldCount - 1], ""));
                            }
                        }
                    }
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
            return res;
        }

        /// <summary>
        /// Ændrer værdien af et felt i en ressource-tabel.
        /// </summary>
        /// <param name="table">Ressource tabel</param>
        /// <param name="key">Sammensat nøgle bestående af værdier for table.KeyFields adskilt af tegnet '¤'</param>
        /// <param name="language">Værdi af table.LanguageField</param>
        /// <param name="text">Den nye værdi der skal være i table.TextField</param>
        /// <returns>Returnerer true hvis den givne post eksisterer</returns>
        public bool SetResource(NBResourceTable table, string key, string language, string text)
        {
            bool retval = false;
            // The key must split into exactly one part fewer than KeyFields has, which counts the
            // language field as one of the key fields. Example: KeyFields "Id,Lang,Code" has 3
            // fields, so the key must be like "5¤A"; any other count, or an empty key, returns
            // false without touching the database.
            string[] fields = table.KeyFields.Split(",;".ToCharArray());
            string[] keys = key.Split('¤');
            int keysIndex = 0;

            // Skal der ikke være nogen nøgler i key streng, så er noget alvorligt galt...
            if (string.IsNullOrEmpty(key) || fields.Length-1 != keys.Length) return false;

            // The modified-flag and modified-date columns are written only when the table
            // definition names them.
            bool setModifiedField = !string.IsNullOrEmpty(table.DataModifiedField);
            bool setModifiedDateField = !string.IsNullOrEmpty(table.DataModifiedDateField);

            // Åben connection og forbered udtrykkene
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                using (DbCommand cmd = CreateCommand())
                {
                    // Først prøver vi at ændre resourcen
                    cmd.CommandText = string.Format(@"UPDATE {0} SET {1} = ?",
                        table.TableName, table.TextField);
                    // Parameters are added in placeholder order: text, then the optional
                    // timestamp, then the language, then the key values in KeyFields order without
                    // the language field. The flag is a literal 1 and takes no parameter.
                    cmd.Parameters.Add(NewParameter(text));
                    if (setModifiedField)
                    {
                        cmd.CommandText += string.Format(@", {0} = 1",
                            table.DataModifiedField);
                    }
                    if (setModifiedDateField)
                    {
                        cmd.CommandText += string.Format(@", {0} = ?",
                            table.DataModifiedDateField);
                        // The timestamp is local time from DateTime.Now.
                        cmd.Parameters.Add(NewParameter(DateTime.Now));
                    }

                    cmd.CommandText += string.Format(@" WHERE {0} = ?",
                        table.LanguageField);
                    cmd.Parameters.Add(NewParameter(language));

                    foreach (string field in fields)
                    {
                        if (!string.Equals(field, table.LanguageField, StringComparison.InvariantCultureIgnoreCase))
                        {
                            cmd.CommandText += string.Format(@" AND {0} = ?", field);
                            // keysIndex steps through the key parts in step with the non-language
                            // fields, so the parts must follow the KeyFields order.
                            cmd.Parameters.Add(NewParameter(keys[keysIndex++]));
                        }
                    }
                    retval = (cmd.ExecuteNonQuery() != 0);
                    // The INSERT lists its columns as text, flag, date, language and then the
                    // keys. That matches the UPDATE's parameter order, so the existing parameter
                    // collection binds without change. The method returns true when either
                    // statement affected a row.
                    if (!retval)
                    {
                        // Ændringen gik ikke, så forsøg nu at indsætte ændringen...
                        cmd.CommandText = string.Format(@"INSERT INTO {0} ({1}", table.TableName, table.TextField);
                        if (setModifiedField) cmd.CommandText += ", " + table.DataModifiedField;
                        if (setModifiedDateField) cmd.CommandText += ", " + table.DataModifiedDateField;
                        cmd.CommandText += ", " + table.LanguageField;
                        foreach (string field in fields)
                        {
                            if (!string.Equals(field, table.LanguageField, StringComparison.InvariantCultureIgnoreCase))
                                cmd.CommandText += ", " + field;
                        }
                        cmd.CommandText += ") VALUES (?";
                        if (setModifiedField) cmd.CommandText += ", 1";
                        if (setModifiedDateField) cmd.CommandText += ", ?";
                        cmd.CommandText += ", ?";
                        foreach (string field in fields)
                        {
                            if (!string.Equals(field, table.LanguageField, StringComparison.InvariantCultureIgnoreCase))
                                cmd.CommandText += ", ?";
                        }
                        cmd.CommandText += ")";
                        retval = (cmd.ExecuteNonQuery() != 0);
                    }
                }

            }
            finally
            {
                if (close) CloseConnection();
            }
            return retval;
        }

        /// <summary>
        /// Opretter ressource poster i en ressource-tabel på basis af et eksisterende sprog.
        /// Kopierer nøgle-felterne under alle omstændigheder.
        /// </summary>
        /// <param name="table">Tabellen hvor ressource poster skal indsættes</param>
        /// <param name="newLanguage">Det nye sprog i ISO-format, fx 'se' for svenska</param>
        /// <param name="copyFromLanguage">Sproget hvis poster danner grundlag for de nye</param>
        /// <param name="copyResources">Hvis true vil ressource-poster fra source-sprog blive kopieret til nye</param>
        /// <returns>Antal indsatte poster</returns>
        public int InsertResourcesForNewLanguage(NBResourceTable table, string newLanguage, string copyFromLanguage, bool copyResources)
        {
            int retval = 0;
            // The column list comes from information_schema. If that lookup yields nothing, only
            // the key fields are copied; if there are no key fields either, nothing is inserted
            // and 0 is returned.
            string[] fields = GetTableFields(table.TableName);
            string[] keys = table.KeyFields.Split(",;".ToCharArray());
            if (fields.Length == 0) fields = keys;
            if (fields.Length == 0) return 0;

            bool close = Connection.State != ConnectionState.Open;
            try
            {
                OpenConnection();
                using (DbCommand cmd = CreateCommand())
                {
                    // Example: columns Id, Lang, Code and Text, with Lang as the language field,
                    // Text as the text field and copyResources false, build INSERT INTO T (Text,
                    // Id, Lang, Code) SELECT '', Id, ?, Code FROM T AS copyFrom WHERE Lang = ? AND
                    // NOT EXISTS (SELECT 1 FROM T WHERE Lang = ? AND Id = copyFrom.Id AND Code =
                    // copyFrom.Code).
                    cmd.CommandText = string.Format(@"INSERT INTO {0} ({1}", table.TableName, table.TextField);
                    foreach (string field in fields)
                    {
                        // Ressource feltet er indsat her allerede...
                        if (!string.Equals(field, table.TextField, StringComparison.InvariantCultureIgnoreCase))
                            cmd.CommandText += ", " + field;
                    }
                    cmd.CommandText += string.Format(") SELECT {0}", copyResources ? table.TextField : "''");
                    foreach (string field in fields)
                    {
                        if (string.Equals(field, table.LanguageField, StringComparison.InvariantCultureIgnoreCase)) cmd.CommandText += ", ?";
                        else if (!string.Equals(field, table.TextField, StringComparison.InvariantCultureIgnoreCase)) cmd.CommandText += ", " + field;
                    }
                    // NOT EXISTS skips source rows whose key already exists in the new language,
                    // so running this again inserts only the rows still missing.
                    cmd.CommandText += string.Format(@" FROM {0} AS copyFrom WHERE {1} = ? AND NOT EXISTS (SELECT 1 FROM {0} WHERE {1} = ?", table.TableName, table.LanguageField);
                    foreach (string key in keys)
                    {
                        if (!string.Equals(key, table.LanguageField, StringComparison.InvariantCultureIgnoreCase)) cmd.CommandText += string.Format(@" AND {0} = copyFrom.{0}", key);
                    }
                    cmd.CommandText += ")";

                    // Parameters follow placeholder order: the new language in the select list,
                    // the source language in WHERE, and the new language in NOT EXISTS. This
                    // relies on the language column appearing exactly once in fields, which yields
                    // one placeholder before WHERE.
                    cmd.Parameters.Add(NewParameter(newLanguage));
                    cmd.Parameters.Add(NewParameter(copyFromLanguage));
                    cmd.Parameters.Add(NewParameter(newLanguage));
                    retval = cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (close) CloseConnection();
            }

            return retval;
        }

        /// <summary>
        /// Returns column names in ordinal order for tables whose name matches in
        /// information_schema.columns. The name is matched without a schema, so same-named tables
        /// in several schemas all add their columns. Every exception is swallowed, so an error
        /// shows up as an empty or partial list, and InsertResourcesForNewLanguage treats an empty
        /// list as its cue to fall back to the key fields.
        /// </summary>
        private string[] GetTableFields(string tableName)
        {
            List<string> retval = new List<string>();
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                try
                {
                    using (DbCommand cmd = CreateCommand())
                    {
                        cmd.CommandText = @"SELECT column_name
							FROM information_schema.columns
							WHERE table_name = ?
							ORDER BY ordinal_position";
                        cmd.Parameters.Add(NewParameter(tableName));
                        using (DbDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                retval.Add(IsNull(rdr[0], ""));
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
            return retval.ToArray();
        }

        /// <summary>
        /// Passing null as the app list applies no app filter, so every group is returned.
        /// </summary>
        public NBResourceGroupList GetResourceGroups(string language)
        {
            return GetResourceGroups((string[])null, language);
        }

        /// <summary>
        /// Each group is named in the requested language when a name exists there, and otherwise by
        /// its name for the default language ''.
        /// </summary>
        public NBResourceGroupList GetResourceGroups(string[] appNames, string language)
        {
            var retval = new NBResourceGroupList();
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                using (DbCommand cmd = CreateCommand())
                {
                    // WHERE 1 = 1 lets each optional condition start with AND.
                    cmd.CommandText = @"SELECT rg.resourceGroupId,
							rgn.resourceGroupName,
							rgnDefault.resourceGroupName as resourceGroupNameDefault,
							rg.appName,
							rg.groupType,
							rg.sortOrder
							FROM (BASE_ResourceGroups rg
							LEFT OUTER JOIN BASE_ResourceGroups_Names rgn ON (rgn.resourceGroupId = rg.resourceGroupId AND rgn.resourceLanguage = ?))
							LEFT OUTER JOIN BASE_ResourceGroups_Names rgnDefault ON (rgnDefault.resourceGroupId = rg.resourceGroupId AND rgnDefault.resourceLanguage = '')
							WHERE 1 = 1";
                    cmd.Parameters.Add(NewParameter(language));

                    // A non-null list adds appName = ? terms joined by OR, with one parameter for
                    // each app after the language parameter.
                    if (appNames != null)
                    {
                        int c = 0;
                        cmd.CommandText += " AND (";
                        foreach (string app in appNames)
                        {
                            if (c > 0) cmd.CommandText += " OR ";
                            cmd.CommandText += string.Format("appName = ?");
                            cmd.Parameters.Add(NewParameter(app));
                            c++; 
                        } 
                        cmd.CommandText += ")";
                    }
                    
                    // sortOrder is used only for ordering; the reader below reads columns 0 to 4
                    // and never column 5.
                    cmd.CommandText += " ORDER BY rg.sortOrder, rgn.resourceGroupName, rgnDefault.resourceGroupName, rg.appName";
                    using (DbDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            NBResourceGroup item = new NBResourceGroup();
                            item.Id = ObjToInt(rdr[0], 0);
                            item.Name = IsNull(rdr[1], "");
                            // Falls back to the default-language name when the requested language
                            // has none or it is empty.
                            if (string.IsNullOrEmpty(item.Name)) item.Name = IsNull(rdr[2], "");
                            item.AppName = IsNull(rdr[3], "");
                            // System is passed as the fallback for a group type that does not
                            // convert.
                            item.GroupType = ObjToEnum<NBResourceGroupType>(rdr[4], NBResourceGroupType.System);
                            retval.Add(item);
                        }
                    }
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
            return retval;
        }

        /// <summary>
        /// Zero is the value that means no group filter, so every defined table is listed.
        /// </summary>
        public NBResourceTableList GetResourceTables()
        {
            return GetResourceTables(0);
        }

        /// <summary>
        /// Any id of 0 or less lists all tables. A positive id keeps only the tables linked to that
        /// group in BASE_ResourceGroups_ResourceTables.
        /// </summary>
        public NBResourceTableList GetResourceTables(int resourceGroupId)
        {
            var retval = new NBResourceTableList();
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                using (DbCommand cmd = CreateCommand())
                {
                    cmd.CommandText = @"SELECT resourceTableId,
							tableName,
							keyFields,
							languageField,
							textField,
							filter,
							isEditable,
							textMaxLength,
							dataModifiedField,
							dataModifiedDateField
							FROM BASE_ResourceTables rt
							WHERE 1 = 1";
                    if (resourceGroupId > 0)
                    {
                        cmd.CommandText += " AND EXISTS (SELECT 1 FROM BASE_ResourceGroups_ResourceTables WHERE resourceGroupId = ? AND resourceTableId = rt.resourceTableId)";
                        cmd.Parameters.Add(NewParameter(resourceGroupId));
                    }

                    cmd.CommandText += " ORDER BY resourceTableId";
                    using (DbDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            // The columns are mapped by position, and null strings become "".
                            // These strings are the table, column and filter names that the
                            // dynamic SQL methods build their queries from.
                            NBResourceTable item = new NBResourceTable();
                            item.Id = ObjToInt(rdr[0], 0);
                            item.TableName = IsNull(rdr[1], "");
                            item.KeyFields = IsNull(rdr[2], "");
                            item.LanguageField = IsNull(rdr[3], "");
                            item.TextField = IsNull(rdr[4], "");
                            item.Filter = IsNull(rdr[5], "");
                            // IsEditable is true only when the column converts to 1. A null value
                            // uses the fallback 0 and so reads as false.
                            item.IsEditable = (ObjToInt(rdr[6], 0) == 1);
                            item.TextMaxLength = ObjToInt(rdr[7], 0);
                            item.DataModifiedField = IsNull(rdr[8], "");
                            item.DataModifiedDateField = IsNull(rdr[9], "");
                            retval.Add(item);
                        }

                    }
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
            return retval;
        }
    }
}
