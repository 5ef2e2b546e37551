/*
 * Declares a second EF6 context set up the same way as ErpEntities. A static constructor turns off
 * database initialization, the constructor takes a connection from DB.CreateConnection, and
 * OnModelCreating hands the mapping of the sets to DB.MapSets. Both of its sets are built anew on
 * each read through CreateSet.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using Mellatec.Data.SqlClient;

namespace Pelberex.Shop.Data.SqlClient
{
    /// <summary>
    /// The sellers' shop database: the orders of the shops and the packages they send.
    /// </summary>
    public partial class PelbeRex_SellersEntities : DbContext
    {
        static PelbeRex_SellersEntities()
        {
            Database.SetInitializer<PelbeRex_SellersEntities>(null);
        }

        /// <summary>
        /// Passing true lets the context own the connection, so disposing the context also disposes
        /// it.
        /// </summary>
        public PelbeRex_SellersEntities() : base(DB.CreateConnection(), true)
        {
        }

        public ObjectSet<ShopPackageItem> ShopPackageItems => CreateSet<ShopPackageItem>();

        public ObjectSet<OrderItem> OrderItems => CreateSet<OrderItem>();

        private ObjectSet<T> CreateSet<T>() where T : class
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateObjectSet<T>();
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            DB.MapSets(GetType(), modelBuilder);
        }
    }

    public class ShopPackageItem
    {
        [Key]
        public Guid Id { get; set; }
        public long ItemId { get; set; }
        public int Quantity { get; set; }
    }

    public class OrderItem
    {
        [Key]
        public long ItemId { get; set; }
        public string ProductName { get; set; }
    }
}
