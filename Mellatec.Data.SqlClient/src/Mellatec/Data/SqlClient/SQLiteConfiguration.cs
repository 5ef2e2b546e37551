/*
 * Registers System.Data.SQLite with Entity Framework 6 as a code-based DbConfiguration. Both
 * invariant names get an ADO.NET factory and the same provider services. The resolver gives
 * EntityProviderFactory for an EntityConnection and SQLiteFactory for every other connection.
 */
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// Entity Framework on System.Data.SQLite.
    /// </summary>
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            // Both names take their DbProviderServices from SQLiteProviderFactory, so EF uses one
            // service set whichever name a connection reports.
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderServices("System.Data.SQLite.EF6", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetDefaultConnectionFactory(new SQLiteConnectionFactory());
            SetProviderFactoryResolver(new ProviderFactoryResolver());
        }

        private class ProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public System.Data.Common.DbProviderFactory ResolveProviderFactory(System.Data.Common.DbConnection connection)
            {
                if (connection is EntityConnection)
                {
                    return EntityProviderFactory.Instance;
                }
                return SQLiteFactory.Instance;
            }
        }

        private class SQLiteConnectionFactory : IDbConnectionFactory
        {
            /// <summary>
            /// nameOrConnectionString is ignored; every connection comes from DB.CreateConnection,
            /// the same source the contexts hand to their base constructor.
            /// </summary>
            public System.Data.Common.DbConnection CreateConnection(string nameOrConnectionString)
            {
                return DB.CreateConnection();
            }
        }
    }
}
