// Stand-in for System.Data.OleDb with the Jet/ACE text and Excel drivers, which are Windows components that can't be
// had on this host (Mono's System.Data.OleDb is not implemented; the real package works on Windows only). It holds only
// the members that SolriVex calls, and does their work on the files that the connection string names:
//   text:  Data Source = a folder, each file a table; delimiter and header from schema.ini or Extended Properties
//          (FMT=CSVDelimited|TabDelimited|Delimited(x), HDR=YES|NO); SELECT * FROM [t], CREATE TABLE, INSERT INTO.
//   Excel: Data Source = the workbook (read through ExcelDataReader), each sheet a table [Name$]; read only.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        private string m_connectionString;
        private ConnectionState m_state = ConnectionState.Closed;

        public OleDbConnection(string connectionString)
        {
            m_connectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return m_connectionString; }
            set { m_connectionString = value; }
        }

        public override string Database { get { return ""; } }
        public override string DataSource { get { return Setting("Data Source"); } }
        /// <summary>
        /// Gives a fixed string in this stub, even while closed. The real OleDbConnection reports
        /// the provider's version and throws InvalidOperationException when the connection is
        /// closed.
        /// </summary>
        public override string ServerVersion { get { return "stand-in"; } }
        public override ConnectionState State { get { return m_state; } }
        public override void ChangeDatabase(string databaseName) { }
        /// <summary>
        /// Only marks the state closed. The real class also releases its provider session, which
        /// this stub never holds.
        /// </summary>
        public override void Close() { m_state = ConnectionState.Closed; }

        /// <summary>
        /// Only checks that the Data Source file (Excel) or folder (text) exists. The real class
        /// hands the connection string to the named OLE DB provider and reports that provider's
        /// errors.
        /// </summary>
        public override void Open()
        {
            if (IsExcel ? !File.Exists(DataSource) : !Directory.Exists(DataSource))
                throw new OleDbException("'" + DataSource + "' is not a valid path.");
            m_state = ConnectionState.Open;
        }

        public new OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException("The text and Excel drivers have no transactions.");
        }

        /// <summary>
        /// "Tables": TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE of each sheet or text file.
        /// </summary>
        public override DataTable GetSchema(string collectionName)
        {
            DataTable tables = new DataTable("Tables");
            foreach (string column in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" })
                tables.Columns.Add(column, typeof(string));
            IEnumerable<string> names = IsExcel ? ExcelSheets().Keys.Select(n => n + "$")
                : Directory.GetFiles(DataSource).Where(f => f.EndsWith(".csv") || f.EndsWith(".txt")).Select(Path.GetFileName);
            foreach (string name in names)
                tables.Rows.Add(null, null, name, "TABLE");
            return tables;
        }

        internal bool IsExcel
        {
            get { return ExtendedProperty(0).StartsWith("Excel", StringComparison.OrdinalIgnoreCase); }
        }

        internal string Setting(string key)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = m_connectionString };
            object value;
            return builder.TryGetValue(key, out value) ? value.ToString() : "";
        }

        /// <summary>
        /// An entry of Extended Properties: by position (0 = the driver, "text" or "Excel 8.0") or by name (HDR, FMT).
        /// </summary>
        private string ExtendedProperty(object key)
        {
            string[] parts = Setting("Extended Properties").Split(';');
            if (key is int)
                return parts.Length > (int)key ? parts[(int)key].Trim() : "";
            foreach (string part in parts)
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && string.Equals(part.Substring(0, eq).Trim(), (string)key, StringComparison.OrdinalIgnoreCase))
                    return part.Substring(eq + 1).Trim();
            }
            return "";
        }

        #region Text tables

        internal string TablePath(string table)
        {
            string name = table.Replace('#', '.');
            if (Path.GetExtension(name) == "")
                name += ".txt";
            return Path.Combine(DataSource, name);
        }

        /// <summary>
        /// The delimiter and header setting of a text table: its schema.ini section, else Extended Properties.
        /// </summary>
        internal void TextFormat(string path, out char delimiter, out bool header)
        {
            string format = ExtendedProperty("FMT");
            string hdr = ExtendedProperty("HDR");
            string ini = Path.Combine(Path.GetDirectoryName(path), "schema.ini");
            if (File.Exists(ini))
            {
                string section = null;
                foreach (string line in File.ReadAllLines(ini))
                {
                    string l = line.Trim();
                    if (l.StartsWith("["))
                        section = l.Trim('[', ']');
                    else if (string.Equals(section, Path.GetFileName(path), StringComparison.OrdinalIgnoreCase) && l.Contains("="))
                    {
                        string key = l.Substring(0, l.IndexOf('=')).Trim(), value = l.Substring(l.IndexOf('=') + 1).Trim();
                        if (key.Equals("Format", StringComparison.OrdinalIgnoreCase)) format = value;
                        if (key.Equals("ColNameHeader", StringComparison.OrdinalIgnoreCase)) hdr = value.Equals("True", StringComparison.OrdinalIgnoreCase) ? "YES" : "NO";
                    }
                }
            }
            header = !hdr.Equals("NO", StringComparison.OrdinalIgnoreCase);
            if (format.Equals("TabDelimited", StringComparison.OrdinalIgnoreCase))
                delimiter = '\t';
            else if (format.StartsWith("Delimited(", StringComparison.OrdinalIgnoreCase) && format.Length > "Delimited()".Length)
                delimiter = format["Delimited(".Length];
            else
                delimiter = ',';
        }

        internal DataTable ReadText(string table)
        {
            string path = TablePath(table);
            if (!File.Exists(path))
                throw new OleDbException("The table '" + table + "' does not exist.");
            char delimiter;
            bool header;
            TextFormat(path, out delimiter, out header);
            List<List<string>> lines = ParseDelimited(File.ReadAllText(path, Encoding.UTF8), delimiter);
            List<string> names = header && lines.Count > 0 ? lines[0] : new List<string>();
            return ToTable(table, names, lines.Skip(header ? 1 : 0).Select(l => l.Cast<object>().ToList()).ToList());
        }

        internal static List<List<string>> ParseDelimited(string text, char delimiter)
        {
            List<List<string>> lines = new List<List<string>>();
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else field.Append(c);
                }
                else if (c == '"') { quoted = true; any = true; }
                else if (c == delimiter) { fields.Add(field.ToString()); field.Clear(); any = true; }
                else if (c == '\r') { }
                else if (c == '\n')
                {
                    if (any || field.Length > 0) { fields.Add(field.ToString()); lines.Add(fields); }
                    fields = new List<string>();
                    field.Clear();
                    any = false;
                }
                else { field.Append(c); any = true; }
            }
            if (any || field.Length > 0) { fields.Add(field.ToString()); lines.Add(fields); }
            return lines;
        }

        internal void CreateText(string table, IList<string> columns)
        {
            WriteText(table, true, columns.Cast<object>());
        }

        internal void AppendText(string table, IEnumerable<object> values)
        {
            WriteText(table, false, values);
        }

        /// <summary>
        /// Creates the table's file (with the header line when it has one), or appends a row to it.
        /// </summary>
        private void WriteText(string table, bool create, IEnumerable<object> values)
        {
            string path = TablePath(table);
            if (File.Exists(path) == create)
                throw new OleDbException(create ? "Table '" + table + "' already exists." : "The table '" + table + "' does not exist.");
            char delimiter;
            bool header;
            TextFormat(path, out delimiter, out header);
            File.AppendAllText(path, create && !header ? "" : FormatLine(values, delimiter), new UTF8Encoding(false));
        }

        private static string FormatLine(IEnumerable<object> values, char delimiter)
        {
            return string.Join(delimiter.ToString(), values.Select(v =>
            {
                if (v == null || v is DBNull) return "";
                if (!(v is string)) return Convert.ToString(v, CultureInfo.InvariantCulture);
                string s = (string)v;
                return s.IndexOfAny(new[] { delimiter, '"', '\n', '\r' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
            })) + "\r\n";
        }

        #endregion

        #region Excel

        private Dictionary<string, List<List<object>>> ExcelSheets()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Dictionary<string, List<List<object>>> sheets = new Dictionary<string, List<List<object>>>();
            using (FileStream stream = File.OpenRead(DataSource))
            using (ExcelDataReader.IExcelDataReader reader = ExcelDataReader.ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<List<object>> rows = new List<List<object>>();
                    while (reader.Read())
                    {
                        List<object> row = new List<object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                            row.Add(reader.GetValue(i));
                        rows.Add(row);
                    }
                    sheets[reader.Name] = rows;
                } while (reader.NextResult());
            }
            return sheets;
        }

        internal DataTable ReadSheet(string table)
        {
            List<List<object>> rows;
            if (!ExcelSheets().TryGetValue(table.TrimEnd('$'), out rows))
                throw new OleDbException("The Microsoft Office Access database engine could not find the object '" + table + "'.");
            bool header = !ExtendedProperty("HDR").Equals("NO", StringComparison.OrdinalIgnoreCase);
            List<string> names = header && rows.Count > 0 ? rows[0].Select(v => v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture)).ToList() : new List<string>();
            return ToTable(table, names, rows.Skip(header ? 1 : 0).ToList());
        }

        #endregion

        /// <summary>
        /// A table of the rows, its columns named by the header (F1, F2, ... where it has none) and typed by their
        /// values: Int32 or Double where every value of a text column is such a number.
        /// </summary>
        private static DataTable ToTable(string name, List<string> names, List<List<object>> rows)
        {
            DataTable table = new DataTable(name);
            int count = Math.Max(names.Count, rows.Count == 0 ? 0 : rows.Max(r => r.Count));
            for (int c = 0; c < count; c++)
            {
                string columnName = c < names.Count && names[c] != "" && !table.Columns.Contains(names[c]) ? names[c] : "F" + (c + 1);
                List<object> values = rows.Select(r => c < r.Count ? r[c] : null).Where(v => v != null && !(v is string && (string)v == "")).ToList();
                int i;
                double d;
                Type type = values.Count > 0 && values.All(v => v is string && int.TryParse((string)v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) ? typeof(int)
                    : values.Count > 0 && values.All(v => v is string && double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) ? typeof(double)
                    : values.Count > 0 && values.All(v => v != null && v.GetType() == values[0].GetType()) && !(values[0] is string) ? values[0].GetType()
                    : typeof(string);
                table.Columns.Add(columnName, type);
            }
            foreach (List<object> row in rows)
            {
                DataRow dataRow = table.NewRow();
                for (int c = 0; c < count; c++)
                {
                    object v = c < row.Count ? row[c] : null;
                    if (v == null || (v is string && (string)v == "")) dataRow[c] = DBNull.Value;
                    else if (table.Columns[c].DataType == typeof(string)) dataRow[c] = Convert.ToString(v, CultureInfo.InvariantCulture);
                    else dataRow[c] = Convert.ChangeType(v, table.Columns[c].DataType, CultureInfo.InvariantCulture);
                }
                table.Rows.Add(dataRow);
            }
            return table;
        }
    }

    public sealed class OleDbException : DbException
    {
        /// <summary>
        /// This stub has a public constructor taking a message. The real OleDbException has no
        /// public constructor; it is created by the provider and carries its collection of provider
        /// errors.
        /// </summary>
        public OleDbException(string message) : base(message) { }
    }
}
