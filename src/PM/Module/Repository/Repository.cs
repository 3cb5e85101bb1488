/*
 * Provides a base class for data access over one lazily created DbConnection from a
 * DbProviderFactory, which defaults to ODBC. Subclasses build commands with CreateCommand and
 * NewParameter, or use ReadRows and Execute, which open the shared connection when needed and
 * close it only if it was closed beforehand. The retrieval helpers turn raw column values into
 * typed values and fall back to a caller-supplied default on DBNull, null or a failed conversion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Reflection;

namespace PM.Module.Repository
{
    public class Repository
    {
        private DbProviderFactory m_factory;
        private DbConnection m_connection;
        private bool? m_isAccessODBC = null;

        /// <summary>
        /// Gets the data provider of this module.
        /// </summary>
        public DbProviderFactory Factory
        {
            get
            {
                if (m_factory == null)
                {
                    // Default
                    m_factory = DbProviderFactories.GetFactory("System.Data.Odbc");
                }
                return m_factory;
            }
            set { m_factory = value; }
        }

        public virtual DbConnection Connection
        {
            get
            {
                if (m_connection == null)
                {
                    // The connection is created without a connection string; one must be supplied
                    // on it, or a configured connection assigned, before anything opens it.
                    m_connection = Factory.CreateConnection();
                }

                return m_connection;
            }
            set { m_connection = value; }
        }

        /// <summary>
        /// Returns true if the connection is an ODBC connection to an Access data source, otherwise false.
        /// </summary>
        public bool IsAccessODBC
        {
            // Recomputed on every read: an open connection is used as is, while a closed one is
            // opened just for the DataSource check and closed again. The check is a
            // case-insensitive test for "access" in the driver's DataSource. Any connection that
            // is not ODBC gives false.
            get
            {
                if (Connection is OdbcConnection)
                {
                    OdbcConnection c = Connection as OdbcConnection;
                    bool hasOpenConnection = Connection.State == ConnectionState.Open;

                    if (!hasOpenConnection)
                        Connection.Open();

                    m_isAccessODBC = c.DataSource.ToLower().Contains("access");

                    if (!hasOpenConnection)
                        Connection.Close();
                }
                else
                {
                    m_isAccessODBC = false;
                }

                return m_isAccessODBC.Value;
            }
        }

        /// <summary>
        /// Returns true if the database connection is currently open.
        /// </summary>
        public bool HasOpenConnection
        {
            get { return Connection.State == ConnectionState.Open; }
        }

        /// <summary>
        /// Opens the connection to the database.
        /// </summary>
        /// <returns>The open connection.</returns>
        public DbConnection OpenConnection()
        {
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }

            return Connection;
        }
        /// <summary>
        /// Closes the connection to the database.
        /// </summary>
        public void CloseConnection()
        {
            CloseConnection(Connection);
        }

        #region Helper methods for creating and closing connections.

        protected void CloseConnection(DbConnection connection)
        {
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }
        }

        protected DbConnection CreateConnection()
        {
            return Connection;
        }

        protected DbCommand CreateCommand()
        {
            return Connection.CreateCommand();
        }

        /// <summary>
        /// Parameters are added in argument order. With no names set, their order must match the
        /// placeholders in sqlQuery.
        /// </summary>
        protected DbCommand CreateCommand(string sqlQuery, params DbParameter[] parameters)
        {
            DbCommand cmd = Connection.CreateCommand();

            cmd.CommandText = sqlQuery;

            foreach (DbParameter param in parameters)
            {
                cmd.Parameters.Add(param);
            }

            return cmd;
        }

        protected virtual DbParameter NewParameter(object param)
        {
            return NewParameter(param, string.Empty);
        }

        /// <summary>
        /// Booleans become 1 or 0 and enums become their int value so providers without those types
        /// can bind them; null becomes DBNull.Value. The name is set only when one is given, so the
        /// one-argument overload yields positional parameters.
        /// </summary>
        protected virtual DbParameter NewParameter(object param, string paramName)
        {
            DbParameter p = Factory.CreateParameter();

            if (param is bool)
            {
                param = ((bool)param) ? 1 : 0;
            }
            else if (param is Enum)
            {
                param = (int)param;
            }

            p.Value = param ?? DBNull.Value;

            if (!string.IsNullOrEmpty(paramName))
            {
                p.ParameterName = paramName;
            }

            return p;
        }
        #endregion

        #region Command helpers

        /// <summary>
        /// Runs a query with positional parameters and returns its rows.
        /// </summary>
        protected List<object[]> ReadRows(string sql, params object[] values)
        {
            List<object[]> rows = new List<object[]>();
            // Remembers whether the connection was closed, so a call made while a caller holds it
            // open leaves it open; otherwise it is closed in finally even when the query throws.
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                using (DbCommand command = CreateCommand(sql, values))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        // Each row is copied into its own array sized to FieldCount, so the
                        // results stay usable after the reader and connection are closed.
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            finally
            {
                if (close) CloseConnection();
            }
            return rows;
        }

        /// <summary>
        /// Runs a statement with positional parameters and returns the number of rows it changed.
        /// </summary>
        protected int Execute(string sql, params object[] values)
        {
            bool close = Connection.State != ConnectionState.Open;
            OpenConnection();
            try
            {
                using (DbCommand command = CreateCommand(sql, values))
                    return command.ExecuteNonQuery();
            }
            finally
            {
                if (close) CloseConnection();
            }
        }

        private DbCommand CreateCommand(string sql, object[] values)
        {
            // This one-argument call binds to the params DbParameter[] overload with no
            // parameters; each value is then wrapped by NewParameter(value) in order.
            DbCommand cmd = CreateCommand(sql);
            foreach (object value in values)
                cmd.Parameters.Add(NewParameter(value));
            return cmd;
        }

        #endregion

        #region Helper methods for retreving data.

        /// <summary>
        /// Returns b for DBNull, for null (GetType throws and the catch handles it), and for any
        /// value that cannot be cast directly to T. For example, a boxed int read as long gives b
        /// because unboxing needs the exact type.
        /// </summary>
        protected T IsNull<T>(object a, T b)
        {
            try
            {
                if (a.GetType() != typeof(DBNull))
                {
                    return (T)a;
                }
                else
                {
                    return b;
                }
            }
            catch
            {
                return b;
            }
        }

        protected int ObjToInt(object o, int defaultValue)
        {
            try
            {
                // Convert.ChangeType accepts strings and other numeric types: "42" becomes 42 and
                // 3.7 rounds to 4. DBNull, null or text that does not parse keep the default.
                defaultValue = (int)Convert.ChangeType(o, typeof(int));
            }
            catch { }

            return defaultValue;
        }

        protected bool ObjToBool(object a, bool defaultValue)
        {
            try
            {
                // The value's text is parsed, so "True" or "false" convert, while a numeric 1
                // gives "1", which does not parse and keeps the default.
                defaultValue = bool.Parse(a.ToString());
            }
            catch { }

            return defaultValue;
        }

        protected T ObjToEnum<T>(object o, T defaultValue)
        {
            try
            {
                defaultValue = (T)Convert.ChangeType(o, typeof(int));
            }
            catch { }

            return defaultValue;
        }

        #endregion Helper methods for retreving data.
    }
}
