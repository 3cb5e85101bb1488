/*
 * Tests the infrastructure layer in three areas. First, the connection manager: it picks a
 * connection entry from the collection cached under "NBConnections" by matching each entry's Host
 * pattern against the current request URL, and when pooling is on it hands back the same database
 * session. Second, the generic cache manager, which reports replaced and expired values through
 * BeforeExpire. Third, Reflector, which calls a static method named by a dotted path with an
 * argument given as text and a type name. The connection tests edit the shared cached collection
 * and take their entries out again afterwards, so other tests see it unchanged.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading;
using System.Web;
using Rentara.Domain;
using Rentara.Infrastructure;
using Xunit;

namespace Enterprise.Tests
{
    public class ConnectionManagerTests
    {
        [Fact]
        public void TheConnectionIsChosenByTheRequestHost()
        {
            // Sets the current request first, because both the cached connection collection and
            // the manager's choice of entry depend on it.
            TestDatabase.UseRequest("http://localhost/app/page.aspx?x=1");
            NBConnectionCollection connections = (NBConnectionCollection)HttpRuntime.Cache["NBConnections"];
            // Host is a regular expression (anchored, dot escaped). The entry goes in at index 0,
            // yet the localhost request below still gets the test database, so the entry is chosen
            // by pattern and not by position.
            connections.Connections.Insert(0, new NBConnection { Host = "^http://other\\.example/", Factory = "System.Data.Odbc", ConnectionString = "DSN=other" });

            NBConnectionManager manager = new NBConnectionManager();
            Assert.Equal(TestDatabase.ConnectionString, manager.GetConnectionString());
            using (DbConnection c = manager.GetConnection())
            {
                Assert.Equal(TestDatabase.ConnectionString, c.ConnectionString);
                // Opening proves the chosen string really reaches the test database, not only that
                // the text matches.
                c.Open();
                Assert.Equal(ConnectionState.Open, c.State);
            }

            TestDatabase.UseRequest("http://other.example/page.aspx");
            // Only the request host changed here, and a new manager now returns the inserted
            // entry's string.
            Assert.Equal("DSN=other", new NBConnectionManager().GetConnectionString());
            // The entry is edited in place in the cached collection, and the next manager's
            // factory follows the new Factory name.
            connections.Connections[0].Factory = "System.Data.SqlClient";
            Assert.Equal("SqlClientFactory", new NBConnectionManager().GetFactory().GetType().Name);
            // Takes the inserted entry out so later tests find the collection as the test database
            // set it up.
            connections.Connections.RemoveAt(0);
        }

        [Fact]
        public void PooledConnectionsAreReused()
        {
            TestDatabase.UseRequest();
            // Pooling is a setting on the manager; the outer finally turns it off again whatever
            // the asserts do.
            NBConnectionManager manager = new NBConnectionManager { UseConnectionPooling = true };
            try
            {
                // Asks PostgreSQL for its server process id; two connections giving the same id
                // share one physical session.
                Func<DbConnection, object> backendPid = c =>
                {
                    c.Open();
                    DbCommand cmd = c.CreateCommand();
                    cmd.CommandText = "SELECT pg_backend_pid()";
                    return cmd.ExecuteScalar();
                };
                DbConnection first = manager.GetConnection();
                // With pooling on, the manager hands out its wrapper type rather than a bare
                // provider connection.
                Assert.IsType<NBDbConnectionWrapper>(first);
                object pid = backendPid(first);
                // Close hands the wrapped session back to the pool instead of ending it, so the
                // next GetConnection gets the same process id.
                first.Close();

                DbConnection second = manager.GetConnection();
                Assert.Equal(pid, backendPid(second));
                second.Close();

                // Ended by using: Dispose gives it back as Close does.
                using (DbConnection third = manager.GetConnection())
                    Assert.Equal(pid, backendPid(third));
                DbConnection fourth = manager.GetConnection();
                // After the using block, a fourth connection still gets the same session, so
                // Dispose returned it to the pool too.
                Assert.Equal(pid, backendPid(fourth));
                fourth.Close();

                // Another host's request gets a connection of its own host, not the pooled one.
                NBConnectionCollection connections = (NBConnectionCollection)HttpRuntime.Cache["NBConnections"];
                connections.Connections.Insert(0, new NBConnection { Host = "^http://other\\.example/", Factory = "System.Data.Odbc", ConnectionString = "DSN=other" });
                try
                {
                    TestDatabase.UseRequest("http://other.example/page.aspx");
                    // This connection is never opened, so the ODBC DSN need not exist; only its
                    // connection string is checked.
                    DbConnection other = manager.GetConnection();
                    Assert.Equal("DSN=other", other.ConnectionString);
                }
                finally
                {
                    // Removed in finally so a failed assert cannot leave the extra host entry in
                    // the shared collection.
                    connections.Connections.RemoveAt(0);
                }
            }
            finally
            {
                manager.UseConnectionPooling = false;
            }
        }
    }

    public class CacheManagerTests
    {
        [Fact]
        public void ObjectsExpireAndAreReplaced()
        {
            // BeforeExpire receives each value the cache drops, whether the value is replaced or
            // runs out.
            NBCacheManager<string, string> cache = new NBCacheManager<string, string>();
            string expired = null;
            cache.BeforeExpire += o => expired = (string)o;

            cache.Set("a", "one", TimeSpan.FromMinutes(5));
            // Setting a key that already holds a value fires BeforeExpire with the old value,
            // "one", before "two" takes its place.
            cache.Set("a", "two", TimeSpan.FromMinutes(5));
            Assert.Equal("one", expired);
            string value;
            Assert.True(cache.Get("a", out value));
            Assert.Equal("two", value);

            // This absolute expiry is already in the past, but the item can still be returned
            // until the cache sweeps it. The loop therefore polls every 500 ms for up to 40
            // seconds.
            cache.Set("b", "old", DateTime.Now.AddSeconds(-1));
            DateTime until = DateTime.Now.AddSeconds(40);
            while (cache.Get("b", out value) && DateTime.Now < until)
                Thread.Sleep(500);
            Assert.False(cache.Get("b", out value));
            Assert.Equal("old", expired);
            // Key "a" had five minutes to live, so the sweep that dropped "b" leaves it in place.
            Assert.True(cache.Get("a", out value));
        }
    }

    public static class ReflectorTarget
    {
        public static int Twice(int value)
        {
            return value * 2;
        }
    }

    public class ReflectorTests
    {
        [Fact]
        public void AMethodIsInvokedByItsDottedPath()
        {
            // Copies this test assembly into a bin folder under the base directory before the
            // Reflector looks up the type.
            string bin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin");
            Directory.CreateDirectory(bin);
            File.Copy(typeof(ReflectorTarget).Assembly.Location, Path.Combine(bin, "Enterprise.Tests.dll"), true);

            // The arguments are the dotted method path, the parameter's type name and the argument
            // as text. "21" becomes Int32 21, and Twice returns 42.
            Reflector reflector = new Reflector("Enterprise.Tests.ReflectorTarget.Twice", "System.Int32", "21");
            Assert.Equal(42, reflector.InvokeMethod());
            // The text "x" fails already in the constructor, so the argument is converted when the
            // Reflector is built, not when it is invoked.
            Assert.Throws<FormatException>(() => new Reflector("Enterprise.Tests.ReflectorTarget.Twice", "System.Int32", "x"));
        }
    }
}
