using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using Rentara.Domain;
using System.Web.Configuration;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Rentara.Infrastructure
{
    /// <summary>
    /// Handles tracking connections and gets DbProviderFactory instances.
    /// This module is designed to:
    /// a) Track connections for different Websites on a Server and create
    /// new connection objects based on the connection string matching
    /// b) Check the Session object and check for CurrentNBConnection if available
    /// c) Otherwise check each entry of the connections file for a Host
    ///    pattern that matches the current Url
    /// d) Pre-stuff a default entry into the connections collection if not available
    /// 
    /// This module also creates provider instances based on a Web Config Factory setting (with a Odbc default if nothing is specified).
    /// The Factory caches internally so once the first time loading is done a factory can be recreated
    /// immediately without any overhead.
    /// 
    /// Use:
    /// 
    /// NBConnectionManager manager = new NBConnectionManager();
    /// manager.Filename = "~/app_data/NBConnections.xml";  // optional
    /// using (DbConnection Connection = manager.GetConnection())
    /// {
    ///     DbCommand Command = manager.GetFactory().CreateCommand();
    ///     Command.Connection = Connection;
    ///     Command.CommandText = "SELECT * FROM People";
    ///     Connection.Open();
    ///     DbDataReader reader = Command.ExecuteReader();
    /// }
    /// 
    /// Notes:
    /// 
    /// You may need to add the DbProviderFactory to the machine.config file of the provider (and you must be an Administrator on the server)
    /// in the following element for .Net 2.0:
    /// 
    ///    <DbProviderFactories>
    ///      <add name="Odbc Data Provider" invariant="System.Data.Odbc" description=".Net Framework Data Provider for Odbc" type="System.Data.Odbc.OdbcFactory, System.Data, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" />
    ///    </DbProviderFactories>
    /// </summary>
    public class NBConnectionManager
    {
        public string Filename
        {
            get
            {
                // Null means the value has not been read yet, so assigning null makes the next
                // read consult the config again.
                if (m_filename == null)
                {
                    m_filename = WebConfigurationManager.AppSettings["ConnectionManagerFile"];
                    if (string.IsNullOrEmpty(m_filename))
                        m_filename = "~/App_Data/NBConnections.xml";
                }
                return m_filename;
            }

            set { m_filename = value; }
        }
        private string m_filename = null;

        public bool EnableConnectionSharing
        {
            get
            {
                if (!m_enableConnectionSharing.HasValue)
                {
                    string ValueStr = WebConfigurationManager.AppSettings["ConnectionManagerShare"];
                    // Only "true" in any letter case enables sharing; a missing or different value
                    // leaves it off. The result is cached per instance.
                    m_enableConnectionSharing = !string.IsNullOrEmpty(ValueStr) && ValueStr.ToUpper() == "TRUE";
                }
                return m_enableConnectionSharing.Value;
            }
        }
        private bool? m_enableConnectionSharing = null;


        /// <summary>
        /// Do connection pooling via the ConnectionPool Cache Collection
        /// Note this does connection pooling INDEPENDENTLY so the connection
        /// pool is not compatible with Transactions.
        /// 
        /// For WCS Sessioned operation use GetFactory() and use the pool manually.
        /// </summary>
        public bool UseConnectionPooling
        {
            get
            {
                if (!useConnectionPooling.HasValue)
                {
                    string Value = WebConfigurationManager.AppSettings["UseConnectionPooling"];
                    useConnectionPooling = !string.IsNullOrEmpty(Value) &&
                                            Value.ToLower() == "true";
                }
                return useConnectionPooling.Value;
            }
            set { useConnectionPooling = value; }
        }
        /// <summary>
        /// Because this field is static, the setting is read once per AppDomain and the setter
        /// changes it for every instance.
        /// </summary>
        private static bool? useConnectionPooling = null;




        public NBConnectionCollection Connections
        {
            get
            {
                if (m_connections == null)
                {
                    // m_connections belongs to this instance, but the cached collection is shared
                    // by every instance and request in the application, so changes to it are seen
                    // by all of them.
                    m_connections = HttpContext.Current.Cache["NBConnections"] as NBConnectionCollection;
                    if (m_connections == null)
                    {
                        // MapPath is used when the name has a forward slash or no backslash at
                        // all. For example, "~/App_Data/x.xml" and "x.xml" are mapped, while
                        // "F:\web\x.xml" is used as is. The folder is created first so that
                        // loading and saving the file can proceed.
                        string tPath;
                        // * only if the path contains no forward or back slashes
                        // or does contain a forward slashes
                        // if it contains ~/App_Data/tests.xml
                        // or ~\xxx it's assumed to be a server path that's ok
                        // becaue MapPath won't work        
                        // But F:\web\testpath\app_data\tests.xml or
                        // server path needs MapPath to resolve
                        if (Filename.Contains("/") || !Filename.Contains("\\"))
                            tPath = HttpContext.Current.Server.MapPath(Filename);
                        else
                            tPath = Filename;
                        // *** If the folder doesn't exist we create it
                        if (!Directory.Exists(Path.GetDirectoryName(tPath)))
                            Directory.CreateDirectory(Path.GetDirectoryName(tPath));
                        // *** If no file we create one by default
                        if (!NBSerializeableObject<NBConnectionCollection>.LoadFromFile(tPath, out m_connections))
                            m_connections = new NBConnectionCollection();
                        // If no servers are set by default put in one dummy entry
                        if (m_connections.Connections.Count == 0)
                        {
                            // When the file holds no entries, a placeholder is saved so the file
                            // on disk shows the expected shape of an entry.
                            NBConnection server = new NBConnection();
                            server.Host = "<Enter Host RegEx>";
                            server.ConnectionString = "<Connection string>";
                            m_connections.Connections.Add(server);
                            m_connections.SaveToFile(tPath);
                        }
                        // The dependency is created only after the placeholder has been saved, so
                        // that write does not evict the entry at once. Any later change to the
                        // file drops the cached collection, and the next instance to ask reloads
                        // it from disk.
                        HttpContext.Current.Cache.Insert("NBConnections", m_connections, new CacheDependency(tPath));
                    }
                }
                return m_connections;
            }
        }
        private NBConnectionCollection m_connections = null;


        public DbProviderFactory GetFactory()
        {
            return GetFactory(false);
        }

        public DbProviderFactory GetFactory(bool createNewUnsessioned)
        {
            // This is a per-instance cache. createNewUnsessioned skips both it and the session
            // copy, forcing a fresh lookup that is not written back to the session.
            if (_factory != null && !createNewUnsessioned)
                return _factory;

            DbProviderFactory Factory = null;
            if (HttpContext.Current.Session != null)
                Factory = HttpContext.Current.Session["CurrentNBConnection-Factory"] as DbProviderFactory;

            if (Factory == null || createNewUnsessioned)
            {
                NBConnection Connection = null;

                if (HttpContext.Current.Session != null)
                    Connection = HttpContext.Current.Session["CurrentNBConnection"] as NBConnection;

                // *** Find the host in the Servers setting *** //
                if (Connection == null)
                {
                    string Url = HttpContext.Current.Request.Url.ToString();
                    if (Url.Contains("?"))
                        Url = Url.Substring(0, Url.IndexOf("?"));

                    foreach (NBConnection Srv in Connections.Connections)
                    {
                        // Host is an unanchored regex tested case-insensitively against the whole
                        // URL without its query string. The first matching entry in file order
                        // wins, and it is kept in the session so later calls skip the scan.
                        if (Regex.IsMatch(Url, Srv.Host, RegexOptions.IgnoreCase))
                        {
                            Connection = Srv;
                            if (HttpContext.Current.Session != null)
                                HttpContext.Current.Session["CurrentNBConnection"] = Connection;

                            break;
                        }
                    }

                }

                // Connection.Factory is a provider invariant name, and DbProviderFactories throws
                // if it is not registered.
                if (Connection != null)
                    Factory = DbProviderFactories.GetFactory(Connection.Factory);
                else
                {
                    // With no matching host, the provider comes from the "Factory" app setting and
                    // defaults to System.Data.Odbc.
                    string ProviderType = WebConfigurationManager.AppSettings["Factory"];
                    if (string.IsNullOrEmpty(ProviderType))
                        ProviderType = "System.Data.Odbc";

                    Factory = DbProviderFactories.GetFactory(ProviderType);
                }

                if (HttpContext.Current.Session != null && !createNewUnsessioned)
                    HttpContext.Current.Session["CurrentNBConnection-Factory"] = Factory;
            }

            // _factory is stored even for an unsessioned call, so later GetFactory() calls on this
            // instance return that factory.
            _factory = Factory;
            return Factory;
        }
        private DbProviderFactory _factory = null;


        #region --Connection Pooling--

        /// <summary>
        /// Internal cache only used for connection pooling
        /// We use an cache here so we can manage the lifetime of
        /// connections and make sure they are properly destroyed.
        /// Since connection pooling relies on the GC to close connections
        /// and we don't have a callback for connections we use lifetime
        /// expiration to force the connections to be released explicitly.
        /// 
        /// Use GetPooledConnection and ReleasePooledConnection to manage pooled connections.
        /// 
        /// Note: This operates INDEPENDENT of transactional connections.
        /// For transactions you should not use this connection manager, but
        /// rather spin and release explicitly.
        /// </summary>
        static Dictionary<string, NBCacheManager<DbConnection, DbConnection>> ConnectionPools =
                  new Dictionary<string, NBCacheManager<DbConnection, DbConnection>>(StringComparer.OrdinalIgnoreCase);


        /// <summary>
        /// Free connection list - contains connections available for reuse
        /// </summary>
        static object poolLock = new object();
        static Dictionary<string, List<DbConnection>> CPFreeConnections =
                    new Dictionary<string, List<DbConnection>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Performs connection pooling. Doing this connection pooling forces you
        /// to always return connections.
        /// 
        /// While this connection pooling is slower and fairly limited in that you have
        /// to manage the lifetime of connections explicitly, this connection pool manager
        /// works with a WCS backend talking to many different clients as the client can continue 
        /// to live while the server is still serving the request!
        /// </summary>
        /// <returns></returns>
        public DbConnection GetPooledConnection()
        {
            // One static lock guards both pool dictionaries for all instances, so getting and
            // releasing pooled connections are serialized across the application.
            lock (poolLock)
            {
                DbConnection Connection = null;
                try
                {
                    // GetConnectionString returns "" instead of null when no host matches, so all
                    // unmatched requests share the pool under the empty key.
                    string ConnString = this.GetConnectionString();
                    if (ConnString != null)
                    {
                        NBCacheManager<DbConnection, DbConnection> pool = null;
                        if (!ConnectionPools.TryGetValue(ConnString, out pool))
                        {
                            pool = new NBCacheManager<DbConnection, DbConnection>();
                            pool.BeforeExpire += ConnectionPool_BeforeExpire;
                            ConnectionPools.Add(ConnString, pool);
                        }

                        List<DbConnection> FreeConnections = null;
                        if (!CPFreeConnections.TryGetValue(ConnString, out FreeConnections))
                        {
                            FreeConnections = new List<DbConnection>();
                            CPFreeConnections.Add(ConnString, FreeConnections);
                        }

                        // look for any free connections still cached
                        DbConnection ActiveConnection = null;
                        // The free list is used last-in, first-out. An entry missing from the
                        // cache has expired and been closed by ConnectionPool_BeforeExpire, so it
                        // is dropped and the next one is tried.
                        while (FreeConnections.Count > 0)
                        {
                            Connection = FreeConnections[FreeConnections.Count - 1];
                            FreeConnections.RemoveAt(FreeConnections.Count - 1);

                            if (pool.Get(Connection, out ActiveConnection))
                                // Found a match still in the cache.
                                break;

                            // no hit clear and try the next connection
                            Connection = null;
                        }


                        // nothing available create a new one
                        if (Connection == null)
                        {
                            // Passing true keeps the new connection out of the session sharing
                            // slot. It stays in the cache for 10 minutes, and expiry then closes
                            // it.
                            Connection = this.GetConnection(true);
                            pool.Set(Connection, Connection, TimeSpan.FromMinutes(10));
                        }

                        // A reused connection is reopened here if anything closed it.
                        if (Connection.State != ConnectionState.Open)
                            Connection.Open();
                    }
                }
                catch { }

                // Every exception is swallowed, so the result can be null or a connection whose
                // Open failed.
                return Connection;
            }
        }

        public void ReleasePooledConnection(DbConnection connection)
        {
            lock (poolLock)
            {
                try
                {
                    string ConnString = this.GetConnectionString();
                    if (ConnString != null)
                    {
                        NBCacheManager<DbConnection, DbConnection> pool = null;
                        if (!ConnectionPools.TryGetValue(ConnString, out pool))
                        {
                            pool = new NBCacheManager<DbConnection, DbConnection>();
                            pool.BeforeExpire += ConnectionPool_BeforeExpire;
                            ConnectionPools.Add(ConnString, pool);
                        }

                        List<DbConnection> FreeConnections = null;
                        if (!CPFreeConnections.TryGetValue(ConnString, out FreeConnections))
                        {
                            FreeConnections = new List<DbConnection>();
                            CPFreeConnections.Add(ConnString, FreeConnections);
                        }

                        // look for any free connections still cached
                        DbConnection ActiveConnection = null;
                        // Only connections still in the cache go back to the free list. An expired
                        // one has already been closed and is simply forgotten.
                        if (pool.Get(connection, out ActiveConnection))
                            FreeConnections.Add(connection);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Event that runs whenever a connection is timedout
        /// and we simply close the connection.
        /// 
        /// This is the part that forces connections and closed when the pool expires.
        /// </summary>
        /// <param name="obj"></param>
        static void ConnectionPool_BeforeExpire(object obj)
        {
            // Errors are swallowed so that a failing Close cannot break cache expiry.
            try
            {
                DbConnection Connection = obj as DbConnection;
                if (Connection != null && Connection.State == ConnectionState.Open)
                    Connection.Close();
            }
            catch { }
        }

        #endregion



        public DbConnection GetConnection()
        {
            return GetConnection(false);
        }

        /// <summary>
        /// Retrieves a connection - the connection string is set but the
        /// connection is not opened:
        /// 
        /// DbConnection Connection = manager.GetConnection();
        /// Connection.Open();
        /// </summary>
        /// <returns></returns>
        public DbConnection GetConnection(bool createNewUnsessioned)
        {
            // When pooling is on, createNewUnsessioned is ignored and each call returns a new
            // wrapper. None of the session sharing or host lookup below applies.
            if (this.UseConnectionPooling)
            {
                return this.GetWrappedConnection();
            }
            else
            {
                DbConnection Connection = null;

                // if we're not connection pooling see if we have an active session connection
                NBConnection NBConnection = null;
                bool UseSession = HttpContext.Current != null && HttpContext.Current.Session != null;

                if (UseSession)
                {
                    if (this.EnableConnectionSharing && !createNewUnsessioned)
                    {
                        // With sharing on, every call in this session gets this same object, which
                        // may already be open. Disposing it ends the sharing for all of them.
                        Connection = HttpContext.Current.Session["NBActiveConnection"] as DbConnection;
                        if (Connection != null)
                            return Connection;
                    }
                    // *** Check if we already have the active connection
                    NBConnection = HttpContext.Current.Session["CurrentNBConnection"] as NBConnection;
                }

                // *** Find the host in the Servers setting *** //
                if (NBConnection == null)
                {
                    string Url = HttpContext.Current.Request.Url.ToString();
                    if (Url.Contains("?"))
                        Url = Url.Substring(0, Url.IndexOf("?"));
                    if (Url.Contains("#"))
                        Url = Url.Substring(0, Url.IndexOf("#"));

                    foreach (NBConnection Srv in this.Connections.Connections)
                    {
                        if (Regex.IsMatch(Url, Srv.Host, RegexOptions.IgnoreCase))
                        {
                            NBConnection = Srv;

                            if (UseSession)
                                HttpContext.Current.Session["CurrentNBConnection"] = NBConnection;
                            break;
                        }
                    }

                }

                // The factory comes from GetFactory's own cached lookup, while the connection
                // string comes from the lookup above.
                DbProviderFactory Factory = GetFactory();

                Connection = Factory.CreateConnection();

                if (NBConnection != null)
                {
                    Connection.ConnectionString = NBConnection.ConnectionString;
                } else {
                    // This is used when no host pattern matches. A "default" entry must exist in
                    // connectionStrings or this line throws.
                    Connection.ConnectionString = WebConfigurationManager.ConnectionStrings["default"].ConnectionString;
                }

                if (this.EnableConnectionSharing && 
                    UseSession &&
                    !createNewUnsessioned)
                {
                    // The session is captured here instead of being read inside the handler,
                    // because the connection may be disposed when HttpContext.Current is null or
                    // belongs to another request. Disposing removes the shared entry, so a
                    // disposed connection is never handed out again.
                    HttpSessionState Session = HttpContext.Current.Session;
                    Session["NBActiveConnection"] = Connection;
                    // A disposed connection can't be shared any more
                    Connection.Disposed += delegate { Session.Remove("NBActiveConnection"); };
                }

                return Connection;
            }
        }

        private DbConnection GetQueuedConnection()
        {
            // try to find an open connection first in case we have one open already
            bool TraceEnabled = HttpContext.Current != null && HttpContext.Current.Trace.IsEnabled;
            if (TraceEnabled)
                HttpContext.Current.Trace.Write("Get connection");

            lock (_connectionPoolLock)
            {
                if (_connectionPool == null)
                {
                    _connectionPool =
                        new Queue<DbConnection>();

                    if (TraceEnabled)
                        HttpContext.Current.Trace.Write("Creating new pool");
                }

                // Pruning only starts when more than two entries are queued, so at least two are
                // kept. It walks from the front of the queue and stops at the first entry that is
                // not too old.
                if (_connectionPool.Count > 0)
                {
                    // *** Prune too old of connections if pool is large enough
                    while (_connectionPool.Count > 2)
                    {
                        NBDbPooledConnection TestPooledConnection = _connectionPool.Peek() as NBDbPooledConnection;
                        if (TestPooledConnection == null)
                            break;

                        if (TestPooledConnection.IsConnectionTooOld())
                        {
                            _connectionPool.Dequeue();  // Remove the connection from the queue
                            TestPooledConnection.CloseRealConnection();   // Force close
                            TestPooledConnection.Dispose();  // Dispose wrapper
                        }
                        else
                            break;  // We can assume that the rest of connections are younger than this one.
                    }


                    NBDbPooledConnection Connection = null;
                    while (_connectionPool.Count > 0)
                    {

                        // Only ReleaseQueuedConnection enqueues, and it accepts only
                        // NBDbPooledConnection, so this cast yields a wrapper. Invalid entries are
                        // dropped without being closed.
                        Connection = _connectionPool.Dequeue() as NBDbPooledConnection;
                        if (Connection.IsValid)
                            break;

                        // Null out this connection
                        Connection = null;
                    }

                    if (Connection != null)
                    {
                        if (TraceEnabled)
                            HttpContext.Current.Trace.Write("Found in pool: " + _connectionPool.GetHashCode());

                        return Connection;
                    }
                }
            }

            // New connections are built outside the lock and join the queue only when released.
            if (TraceEnabled)
                HttpContext.Current.Trace.Warn("New connection");

            // we don't have an available connection create a new one
            DbConnection Conn = null;

            NBConnection ServerSettings = null;

            bool UseSession = HttpContext.Current != null && HttpContext.Current.Session != null;
            if (UseSession)           
            {
                ServerSettings = HttpContext.Current.Session["CurrentNBConnection"] as NBConnection;
            }


            // *** Find the host in the Servers setting *** //
            if (ServerSettings == null)
            {
                // This fallback URL lets host patterns still be matched when there is no HTTP
                // context.
                string Url = "http://localhost";
                if (HttpContext.Current != null)
                    Url = HttpContext.Current.Request.Url.ToString();
                if (Url.Contains("?"))
                    Url = Url.Substring(0, Url.IndexOf("?"));
                if (Url.Contains("#"))
                    Url = Url.Substring(0, Url.IndexOf("#"));
                foreach (NBConnection Srv in Connections.Connections)
                {
                    if (Regex.IsMatch(Url, Srv.Host, RegexOptions.IgnoreCase))
                    {
                        ServerSettings = Srv;
                        if (UseSession)
                            HttpContext.Current.Session["CurrentNBConnection"] = ServerSettings;
                        break;
                    }
                }

            }

            DbProviderFactory Factory = GetFactory();

            Conn = Factory.CreateConnection();

            if (ServerSettings != null)
            {
                Conn.ConnectionString = ServerSettings.ConnectionString;
            }
            else
            {
                Conn.ConnectionString = WebConfigurationManager.ConnectionStrings["default"].ConnectionString;
            }

            // *** Wrap connection in pooled connection obj
            return new NBDbPooledConnection(Conn);
        }

        /// <summary>
        /// A non-wrapper or invalid connection is dropped. One with a transaction is closed for
        /// good instead of being pooled, and an exception while checking also drops it. The queue
        /// keeps at most one reference to each connection.
        /// </summary>
        public void ReleaseQueuedConnection(DbConnection connection)
        {
            bool TraceEnabled = HttpContext.Current != null && HttpContext.Current.Trace.IsEnabled;
            lock (_connectionPoolLock)
            {
                NBDbPooledConnection Connection = connection as NBDbPooledConnection;

                try
                {
                    // Never return invalid DbConnections - let the GC clean them up
                    if (Connection == null || !Connection.IsValid)
                        return;

                    if (Connection != null && Connection.HasTransaction)
                    {
                        Connection.CloseRealConnection();   // Force close
                        Connection.Dispose();  // Dispose wrapper
                        Connection = null;
                        return;
                    }                    
                }
                catch { return; }


                if (_connectionPool == null)
                {
                    _connectionPool = new Queue<DbConnection>();
                    if (TraceEnabled)
                        HttpContext.Current.Trace.Write("Creating new pool");
                }

                // *** Only add connections if not already in the collection
                if (!_connectionPool.Contains(connection))
                    _connectionPool.Enqueue(connection);   // Queue it up again					

                if (TraceEnabled)
                    HttpContext.Current.Trace.Write("Return to pool: " + _connectionPool.GetHashCode() + " Size: " + _connectionPool.Count);
            }

        }

        // *** New Connection pool scheme This one uses wrappers to avoid direct connection problems
        // *** Wrapper takes a *real* connection and instantiates as needed.
        private DbConnection GetWrappedConnection()
        {
            bool TraceEnabled = HttpContext.Current != null && HttpContext.Current.Trace.IsEnabled;
            if (TraceEnabled)
                HttpContext.Current.Trace.Write("Get connection");

            return new NBDbConnectionWrapper();
        }

        // *** Collection of available connections to run against! ***	
        private static object _connectionPoolLock = new object();
        private static Queue<DbConnection> _connectionPool = null;

        // *** Actual SqlConnection Collection 
        private static List<NBDbConnectionPoolItem> _poolConnections = null;

        // *** Actual connect string used by connections of this host
        private string _connectionString = null;




        /// <summary>
        /// Retrieves a Real Connection from the pool or a closed real connection object
        /// </summary>
        /// <returns></returns>
        internal DbConnection GetRealConnection()
        {
            bool TraceEnabled = HttpContext.Current != null && HttpContext.Current.Trace.IsEnabled;
            // *** Connection String hasn't been retrieved yet: the one of the request's host (GetConnectionString),
            // since the same app may cover multiple hosts, else the default one.
            if (_connectionString == null)
            {
                // The connection string is resolved once per instance. An empty result means no
                // host matched, so the "default" connection string is used instead.
                _connectionString = GetConnectionString();
                if (_connectionString == "")
                    _connectionString = WebConfigurationManager.ConnectionStrings["default"].ConnectionString;
            }

            lock (_connectionPoolLock)
            {

                if (_poolConnections == null)
                {
                    _poolConnections = new List<NBDbConnectionPoolItem>();
                    if (TraceEnabled)
                        HttpContext.Current.Trace.Write("Creating new pool");
                }

                // Pruning looks at the last item and stops at the first one that is not too old,
                // always leaving at least one item in the list.
                if (_poolConnections.Count > 0)
                {
                    // *** Prune too old of connections if pool is large enough
                    while (_poolConnections.Count > 1)
                    {
                        NBDbConnectionPoolItem PoolItem = _poolConnections[_poolConnections.Count - 1];
                        if (PoolItem == null)
                            break;

                        if (PoolItem.IsConnectionTooOld())
                        {
                            _poolConnections.RemoveAt(_poolConnections.Count - 1);  // Remove the connection from the queue
                            try
                            {
                                if (PoolItem.IsValid)
                                {
                                    PoolItem.Connection.Close();
                                    PoolItem.Connection.Dispose();
                                }
                            }
                            catch { }
                        }
                        else
                            break;  // We can assume that the rest of connections are younger than this one.
                    }


                    NBDbConnectionPoolItem poolItem = null;
                    foreach (NBDbConnectionPoolItem item in _poolConnections)
                    {
                        // An item is taken only when it is free, has the same connection string
                        // and is valid. Marking it InUse inside the lock keeps two callers from
                        // getting the same connection. Invalid matches stay in the list.
                        if (!item.InUse && item.ConnectionString == _connectionString)
                        {
                            poolItem = item;
                            if (poolItem.IsValid)
                            {
                                item.InUse = true;
                                item.Touch();  // Reset age so this connection is young again
                                break;
                            }

                            // Null out this connection
                            poolItem = null;
                        }
                    }

                    if (poolItem != null)
                    {
                        if (TraceEnabled)
                            HttpContext.Current.Trace.Write("Found in pool: " + _poolConnections.GetHashCode());

                        // *** Just return this connection
                        return poolItem.Connection;
                    }
                }


            } // lock


            // A miss creates a closed connection that is not tracked until ReleaseRealConnection
            // adds it to the list.
            if (TraceEnabled)
                HttpContext.Current.Trace.Warn("New connection");


            DbConnection Conn = null;
            DbProviderFactory Factory = GetFactory();

            Conn = Factory.CreateConnection();
            Conn.ConnectionString = _connectionString;

            return Conn;
        }

        internal void ReleaseRealConnection(DbConnection connection)
        {
            bool TraceEnabled = HttpContext.Current != null && HttpContext.Current.Trace.IsEnabled;
            lock (_connectionPoolLock)
            {
                if (_poolConnections == null)
                {
                    _poolConnections = new List<NBDbConnectionPoolItem>();
                    if (TraceEnabled)
                        HttpContext.Current.Trace.Write("Creating new pool");
                }

                // The lookup is by reference. An unknown connection is added as a new free item
                // tagged with this instance's connection string, so only requests resolving to
                // that same string reuse it.
                bool Found = false;
                foreach (NBDbConnectionPoolItem item in _poolConnections)
                {
                    if (item.Connection == connection)
                    {
                        item.InUse = false;
                        Found = true;
                        break;
                    }
                }

                // *** Only add connections if not already in the collection
                if (!Found) _poolConnections.Add(new NBDbConnectionPoolItem(connection) { ConnectionString = _connectionString });

                if (TraceEnabled)
                    HttpContext.Current.Trace.Write("Return to pool: " + _poolConnections.GetHashCode() + " Size: " + _poolConnections.Count);
            }
        }

        /// <summary>
        /// Removal is by reference. Unknown connections, and a list that was never created, are
        /// ignored.
        /// </summary>
        internal void RemoveRealConnection(DbConnection connection)
        {
            lock (_connectionPoolLock)
            {
                if (_poolConnections == null)
                    return;

                NBDbConnectionPoolItem itemToRemove = null;
                foreach (NBDbConnectionPoolItem item in _poolConnections)
                {
                    if (item.Connection == connection)
                    {
                        itemToRemove = item;
                        break;
                    }
                }

                if (itemToRemove != null)
                    _poolConnections.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Retrieves just the Connection String for this object
        /// </summary>
        /// <returns></returns>
        public string GetConnectionString()
        {
            // This returns "" instead of null when nothing matches. HttpContext.Current must be
            // set unless the session already holds a match.
            string ConnString = "";
            NBConnection Connection = null;

            bool UseSession = (HttpContext.Current != null && HttpContext.Current.Session != null);
            if (UseSession)
            {
                Connection = HttpContext.Current.Session["CurrentNBConnection"] as NBConnection;
            }

            // *** Find the host in the Servers setting *** //
            if (Connection == null)
            {
                // The query and fragment are cut off so patterns are tested against the scheme,
                // host and path only.
                string Url = HttpContext.Current.Request.Url.ToString();
                if (Url.Contains("?"))
                    Url = Url.Substring(0, Url.IndexOf("?"));
                if (Url.Contains("#"))
                    Url = Url.Substring(0, Url.IndexOf("#"));
                foreach (NBConnection Srv in this.Connections.Connections)
                {
                    if (Regex.IsMatch(Url, Srv.Host, RegexOptions.IgnoreCase))
                    {
                        Connection = Srv;
                        if (UseSession)
                            HttpContext.Current.Session["CurrentNBConnection"] = Connection;
                        break;
                    }
                }

            }

            if (Connection != null)
                ConnString = Connection.ConnectionString;

            return ConnString;

        }

    }
}
