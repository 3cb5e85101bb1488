// Stand-in for System.Data.OleDb (see OleDbConnection.cs): the command with the statements the text and Excel drivers
// run for SolriVex, its parameters, and the data adapter.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        /// <summary>
        /// The stub recognizes only SELECT * FROM a single table, so any other query throws an
        /// OleDbException here. The real provider instead hands the statement text to the driver.
        /// </summary>
        private static readonly Regex Select = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+\[?([^\]]+?)\]?\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Create = new Regex(@"^\s*CREATE\s+TABLE\s+\[?([^\]\(]+?)\]?\s*\((.*)\)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Insert = new Regex(@"^\s*INSERT\s+INTO\s+\[?([^\]\(]+?)\]?\s*(?:\([^)]*\))?\s*VALUES\s*\((.*)\)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly OleDbParameterCollection m_parameters = new OleDbParameterCollection();

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            DbConnection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        public new OleDbParameterCollection Parameters { get { return m_parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return m_parameters; } }
        private OleDbConnection Connection { get { return (OleDbConnection)DbConnection; } }

        /// <summary>
        /// Cancel does nothing here, whereas the real command tries to stop a running execution.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

        /// <summary>
        /// Only CREATE TABLE and INSERT ... VALUES run here; any other statement throws, where the
        /// real command passes it to the driver.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            Match m = Create.Match(CommandText ?? "");
            if (m.Success)
            {
                Writable();
                // Column types are dropped: only the first word of each column definition is kept,
                // as the column's name.
                Connection.CreateText(m.Groups[1].Value.Trim(), SplitTopLevel(m.Groups[2].Value).Select(c => c.Trim().Split(' ')[0].Trim('[', ']')).ToList());
                return 0;
            }
            m = Insert.Match(CommandText ?? "");
            if (m.Success)
            {
                Writable();
                int parameter = 0;
                List<object> values = new List<object>();
                foreach (string token in SplitTopLevel(m.Groups[2].Value).Select(t => t.Trim()))
                {
                    if (token == "?")
                        values.Add(m_parameters[parameter++].Value);
                    else if (token.StartsWith("'"))
                        values.Add(token.Substring(1, token.Length - 2).Replace("''", "'"));
                    else if (token.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                        values.Add(null);
                    else
                        values.Add(double.Parse(token, CultureInfo.InvariantCulture));
                }
                Connection.AppendText(m.Groups[1].Value.Trim(), values);
                return 1;
            }
            throw new OleDbException("Syntax error in the statement: " + CommandText);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Match m = Select.Match(CommandText ?? "");
            if (!m.Success)
                throw new OleDbException("Syntax error in the query: " + CommandText);
            string table = m.Groups[1].Value.Trim();
            return (Connection.IsExcel ? Connection.ReadSheet(table) : Connection.ReadText(table)).CreateDataReader();
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        private void Writable()
        {
            // The stub refuses all writes to workbooks, while the real Excel driver accepts CREATE
            // TABLE and INSERT on them.
            if (Connection.IsExcel)
                throw new OleDbException("The stand-in writes text tables only, not Excel workbooks.");
        }

        /// <summary>
        /// The parts of a list separated by commas that are not inside quotes or brackets.
        /// </summary>
        private static List<string> SplitTopLevel(string list)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < list.Length; i++)
            {
                char c = list[i];
                if (c == '\'') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')') depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    parts.Add(list.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(list.Substring(start));
            return parts;
        }
    }

    public enum OleDbType
    {
        Empty = 0,
        SmallInt = 2,
        Integer = 3,
        Single = 4,
        Double = 5,
        Currency = 6,
        Date = 7,
        Boolean = 11,
        Variant = 12,
        Decimal = 14,
        BigInt = 20,
        VarWChar = 202,
    }

    public sealed class OleDbParameter : DbParameter
    {
        private object m_value;

        public OleDbParameter() { }

        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        /// <summary>
        /// The type of the value, as the provider infers it.
        /// </summary>
        public OleDbType OleDbType
        {
            // Here the property is read-only and always inferred from Value, whereas the real
            // OleDbType property can also be set.
            get
            {
                if (m_value == null || m_value is DBNull) return OleDbType.Empty;
                switch (Type.GetTypeCode(m_value.GetType()))
                {
                    case TypeCode.Int16: return OleDbType.SmallInt;
                    case TypeCode.Int32: return OleDbType.Integer;
                    case TypeCode.Int64: return OleDbType.BigInt;
                    case TypeCode.Single: return OleDbType.Single;
                    case TypeCode.Double: return OleDbType.Double;
                    case TypeCode.Decimal: return OleDbType.Decimal;
                    case TypeCode.DateTime: return OleDbType.Date;
                    case TypeCode.Boolean: return OleDbType.Boolean;
                    case TypeCode.String: return OleDbType.VarWChar;
                    default: return OleDbType.Variant;
                }
            }
        }

        /// <summary>
        /// DbType here is a plain property not tied to OleDbType, unlike the real parameter, where
        /// setting one changes the other.
        /// </summary>
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get { return m_value; } set { m_value = value; } }
        public override void ResetDbType() { }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> m_items = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter parameter)
        {
            m_items.Add(parameter);
            return parameter;
        }

        public new OleDbParameter this[int index] { get { return m_items[index]; } }

        public override int Add(object value) { m_items.Add((OleDbParameter)value); return m_items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { m_items.Clear(); }
        public override bool Contains(object value) { return m_items.Contains(value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)m_items).CopyTo(array, index); }
        public override int Count { get { return m_items.Count; } }
        public override IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
        public override int IndexOf(object value) { return m_items.IndexOf((OleDbParameter)value); }
        public override int IndexOf(string parameterName) { return m_items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { m_items.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { m_items.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { m_items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { m_items.RemoveAt(IndexOf(parameterName)); }
        public override object SyncRoot { get { return ((ICollection)m_items).SyncRoot; } }
        protected override DbParameter GetParameter(int index) { return m_items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return m_items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { m_items[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { m_items[IndexOf(parameterName)] = (OleDbParameter)value; }
    }

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, connection);
        }
    }
}
