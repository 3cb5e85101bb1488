/*
 * Gives the tests a connection to the test database and an ASP.NET request context that the site's
 * own code can run under. The static constructor runs once, before any member is first used, and
 * fills in the application-domain data and the private factory flag that HttpRuntime and
 * HttpContext read. UseRequest must be called before repository code that finds NBConnections in
 * HttpRuntime.Cache. Execute and Scalar open their own ODBC connection instead. Test
 * parallelization is switched off for the assembly, so only one test at a time uses this shared
 * state.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Web;
using Rentara.Domain;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests
{
    /// <summary>
    /// The test database (created by .ci/run from database/schema.sql) and a request context whose
    /// NBConnections point NBConnectionManager at it, the way the site's App_Data/NBConnections.xml does.
    /// </summary>
    public static class TestDatabase
    {
        /// <summary>
        /// Read once per process. Without RENTARA_TEST_DB set, it falls back to a PostgreSQL ODBC
        /// connection to a local rentara_test database.
        /// </summary>
        public static readonly string ConnectionString = Environment.GetEnvironmentVariable("RENTARA_TEST_DB")
            ?? "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=rentara_test;Uid=rentara;Pwd=rentara;";

        static TestDatabase()
        {
            // What the ASP.NET host gives its application domain (Mono's HttpRuntime and web configuration read
            // these): the site's folder, so that its web.config configures providers, keys and modules here too.
            AppDomain.CurrentDomain.SetData(".appPath", SiteFolder + Path.DirectorySeparatorChar);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            // The application has started: an HttpApplication hands out the request's Response.
            BindingFlags flags = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;
            Type factory = typeof(HttpContext).Assembly.GetType("System.Web.HttpApplicationFactory");
            // theFactory is static, so GetValue(null) reads it. Because the flags hold both Static
            // and Instance, the same flags also find the instance field app_start_needed on that
            // object, which is set to false.
            factory.GetField("app_start_needed", flags).SetValue(factory.GetField("theFactory", flags).GetValue(null), false);
            AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
            // The install directory is the folder of the assembly that defines object, the
            // runtime's core library.
            AppDomain.CurrentDomain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
        }

        public static readonly string SiteUrl = Environment.GetEnvironmentVariable("RENTARA_SITE_URL") ?? "http://127.0.0.1:8080";

        public static string SiteFolder
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up from the test binaries until a folder has site/web.config. If none has,
                // GetDirectoryName yields null at the root and Path.Combine throws.
                while (!File.Exists(Path.Combine(dir, "site", "web.config")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                return Path.Combine(dir, "site");
            }
        }

        public static void UseRequest(string url = "http://localhost/Default.aspx")
        {
            HttpContext.Current = new HttpContext(new HttpRequest("", url, ""), new HttpResponse(TextWriter.Null));
            // The connection list is built once and kept in the cache. Later calls only replace
            // HttpContext.Current, so every test gets a fresh request but shares the same
            // connections.
            if (HttpRuntime.Cache["NBConnections"] == null)
            {
                NBConnectionCollection connections = new NBConnectionCollection();
                connections.Connections.Add(new NBConnection { Host = "localhost", Factory = "System.Data.Odbc", ConnectionString = ConnectionString });
                HttpRuntime.Cache.Insert("NBConnections", connections);
            }
        }

        public static int Execute(string sql)
        {
            return Run(sql, cmd => cmd.ExecuteNonQuery());
        }

        public static object Scalar(string sql)
        {
            return Run(sql, cmd => cmd.ExecuteScalar());
        }

        private static T Run<T>(string sql, Func<DbCommand, T> run)
        {
            // Each call opens and disposes its own connection, so Execute and Scalar need no
            // UseRequest. Scalar returns null when the query yields no rows.
            using (DbConnection c = DbProviderFactories.GetFactory("System.Data.Odbc").CreateConnection())
            {
                c.ConnectionString = ConnectionString;
                c.Open();
                DbCommand cmd = c.CreateCommand();
                cmd.CommandText = sql;
                return run(cmd);
            }
        }
    }
}
