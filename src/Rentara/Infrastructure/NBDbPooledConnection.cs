using System;
using System.Data;
using System.Data.Common;

namespace Rentara.Infrastructure
{
	/// <summary>
	/// A connection of NBConnectionManager's pool: it hands every call on to the real connection it wraps,
	/// and knows its age so that the pool can close connections that are too old.
	/// </summary>
	public class NBDbPooledConnection : DbConnection
	{
		/// <summary>
		/// Shared with NBDbConnectionPoolItem, which measures the same limit from its last Touch
		/// instead of from creation.
		/// </summary>
		internal static readonly TimeSpan MaxAge = TimeSpan.FromMinutes(10);
		private DbConnection m_connection;
		private readonly DateTime m_created = DateTime.Now;

		protected NBDbPooledConnection() { }

		public NBDbPooledConnection(DbConnection connection)
		{
			m_connection = connection;
		}

		protected virtual DbConnection RealConnection
		{
			get { return m_connection; }
		}

		public bool IsValid
		{
			get { return RealConnection != null && RealConnection.State != ConnectionState.Broken; }
		}

		public bool HasTransaction { get; private set; }

		public bool IsConnectionTooOld()
		{
			return DateTime.Now - m_created > MaxAge;
		}

		public void CloseRealConnection()
		{
			if (m_connection != null)
			{
				m_connection.Close();
				m_connection.Dispose();
				m_connection = null;
			}
		}

		public override string ConnectionString
		{
			get { return RealConnection.ConnectionString; }
			set { RealConnection.ConnectionString = value; }
		}
		public override string Database { get { return RealConnection.Database; } }
		public override string DataSource { get { return RealConnection.DataSource; } }
		public override string ServerVersion { get { return RealConnection.ServerVersion; } }
		/// <summary>
		/// Reports Closed once CloseRealConnection has dropped the real connection; the other
		/// members would throw then.
		/// </summary>
		public override ConnectionState State { get { return RealConnection == null ? ConnectionState.Closed : RealConnection.State; } }
		public override void ChangeDatabase(string databaseName) { RealConnection.ChangeDatabase(databaseName); }

		public override void Open()
		{
			// A real connection handed back by the pool can already be open, so it is opened only
			// when it is not.
			if (RealConnection.State != ConnectionState.Open)
				RealConnection.Open();
		}

		/// <summary>
		/// Leaves the real connection open so that it can be used again; only CloseRealConnection
		/// closes and disposes it.
		/// </summary>
		public override void Close()
		{
			HasTransaction = false;
		}

		protected override void Dispose(bool disposing)
		{
			// Disposing runs Close, so a wrapper used in a using block hands its real connection
			// back.
			if (disposing)
				Close();
			base.Dispose(disposing);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			// Set before the transaction is begun, so it stays true even if BeginTransaction
			// throws, until Close clears it.
			HasTransaction = true;
			return RealConnection.BeginTransaction(isolationLevel);
		}

		protected override DbCommand CreateDbCommand()
		{
			return RealConnection.CreateCommand();
		}
	}

	/// <summary>
	/// A connection that takes a real connection from NBConnectionManager's pool when it is opened
	/// and gives it back when it is closed.
	/// </summary>
	public class NBDbConnectionWrapper : NBDbPooledConnection
	{
		private readonly NBConnectionManager m_manager = new NBConnectionManager();
		private DbConnection m_real;

		protected override DbConnection RealConnection
		{
			get
			{
				// Taken on the first member that needs it, Open and ConnectionString included;
				// Close hands it back and the next use takes another.
				if (m_real == null)
					m_real = m_manager.GetRealConnection();
				return m_real;
			}
		}

		public override void Open()
		{
			try
			{
				base.Open();
			}
			catch
			{
				// A connection that fails to open is removed from the pool, not released, and the
				// next use takes a fresh one.
				m_manager.RemoveRealConnection(m_real);
				m_real = null;
				throw;
			}
		}

		public override void Close()
		{
			base.Close();
			if (m_real != null)
			{
				m_manager.ReleaseRealConnection(m_real);
				m_real = null;
			}
		}
	}

	/// <summary>
	/// A real connection kept in NBConnectionManager's pool.
	/// </summary>
	public class NBDbConnectionPoolItem
	{
		private DateTime m_touched = DateTime.Now;

		public NBDbConnectionPoolItem(DbConnection connection)
		{
			Connection = connection;
		}

		public DbConnection Connection { get; private set; }
		/// <summary>
		/// The host's connection string it was made with (an open connection may hide its password).
		/// </summary>
		public string ConnectionString { get; set; }
		public bool InUse { get; set; }

		public bool IsValid
		{
			get { return Connection != null && Connection.State != ConnectionState.Broken; }
		}

		public bool IsConnectionTooOld()
		{
			return DateTime.Now - m_touched > NBDbPooledConnection.MaxAge;
		}

		public void Touch()
		{
			m_touched = DateTime.Now;
		}
	}
}
