using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// The ERP database. Each set is an ObjectSet property mapped to the table of its name; the
    /// sets and their entities stand in the Erp.*.cs files.
    /// </summary>
    public partial class ErpEntities : DbContext
    {
        static ErpEntities()
        {
            Database.SetInitializer<ErpEntities>(null);
        }

        public ErpEntities() : base(DB.CreateConnection(), true)
        {
        }

        private ObjectSet<T> CreateSet<T>() where T : class
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateObjectSet<T>();
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            DB.MapSets(GetType(), modelBuilder);
        }
    }
}
