/*
 * Maps the single-sign-on tables of the shared SQLite database onto an Entity Framework DbContext
 * whose sets are ObjectSets taken from its underlying ObjectContext. The model is built by
 * DB.MapSets, so each set's property name becomes its table name. Each context gets its own
 * connection from DB.CreateConnection and disposes it along with itself. No database initializer
 * runs, so the tables must already exist as the SQLite file holds them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using Mellatec.Data.SqlClient;

namespace Mellatec.Data.Passport.SqlClient
{
    /// <summary>
    /// The single-sign-on database: users, their computers, rights and the applications.
    /// </summary>
    public partial class PassportEntities : DbContext
    {
        static PassportEntities()
        {
            // Runs once, before the first context is made. A null initializer stops EF from
            // creating, dropping or checking the schema.
            Database.SetInitializer<PassportEntities>(null);
        }

        /// <summary>
        /// Passing true hands the new, unopened SQLite connection to the context, which opens it
        /// when needed and disposes it with itself. The connection must therefore not be shared
        /// with other code.
        /// </summary>
        public PassportEntities() : base(DB.CreateConnection(), true)
        {
        }

        public ObjectSet<User> Users => CreateSet<User>();

        public ObjectSet<User2Computer> User2Computer => CreateSet<User2Computer>();

        public ObjectSet<User2LoginInfoCollection> User2LoginInfoCollection => CreateSet<User2LoginInfoCollection>();

        public ObjectSet<User2MacAddress> User2MacAddress => CreateSet<User2MacAddress>();

        public ObjectSet<User2Right> User2Rights => CreateSet<User2Right>();

        public ObjectSet<Application> Applications => CreateSet<Application>();

        public ObjectSet<Warehouse> Warehouses => CreateSet<Warehouse>();

        /// <summary>
        /// Each call makes a new ObjectSet over the same ObjectContext, so all set properties read
        /// and track through one change tracker. SaveChanges on this context writes changes made
        /// through any of them.
        /// </summary>
        private ObjectSet<T> CreateSet<T>() where T : class
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateObjectSet<T>();
        }

        /// <summary>
        /// Table names come from the property names, not from EF's pluralising convention. For
        /// example, the property User2Computer gives the table "User2Computer", where EF's
        /// convention would give "User2Computers". Every Guid property is also left for the caller
        /// to set.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            DB.MapSets(GetType(), modelBuilder);
        }
    }

    public class User
    {
        /// <summary>
        /// This is a single long key with no DatabaseGenerated attribute, so EF's convention treats
        /// it as identity. EF leaves it out of INSERTs and reads it back after SaveChanges.
        /// </summary>
        [Key]
        public long UserID { get; set; }
        public string LoginName { get; set; }
        public string NativeName { get; set; }
        public byte UserStatusId { get; set; }
        public string SimplePassword { get; set; }
        public int? PasswordErrorTotalTimes { get; set; }
        public int? PasswordErrorTimes { get; set; }
        public int DeletionStateCode { get; set; }
        public string CultureInfoName { get; set; }
        public DateTime ModifiedOn { get; set; }
        public Guid? MobileSessionKey { get; set; }
        public Guid SessionId { get; set; }
        public int? WorkingWarehouseId { get; set; }
    }

    public class User2Computer
    {
        /// <summary>
        /// DB.MapSets marks Guid properties as not database-generated, so assign a new Guid before
        /// AddObject. Otherwise the row goes in with Guid.Empty, and a second such row conflicts on
        /// the key. The same holds for every Guid key in this file.
        /// </summary>
        [Key]
        public Guid ID { get; set; }
        public long UserID { get; set; }
        public string ComputerName { get; set; }
        public string MacAddress { get; set; }
        public string DHID { get; set; }
        public string CPUID { get; set; }
        public bool? IsEnabled { get; set; }
        public DateTime CreateOn { get; set; }
    }

    public class User2LoginInfoCollection
    {
        [Key]
        public Guid ID { get; set; }
        public long UserID { get; set; }
        public string IPAddress { get; set; }
        public DateTime OperationTime { get; set; }
        public byte LoginStatus { get; set; }
        public string Remark { get; set; }
    }

    public class User2MacAddress
    {
        [Key]
        public Guid ID { get; set; }
        public int UserID { get; set; }
        public string MacAddress { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid? ComputerID { get; set; }
    }

    public class User2Right
    {
        [Key]
        public Guid ID { get; set; }
        public long UserID { get; set; }
        public int RightId { get; set; }
    }

    public class Application
    {
        [Key]
        public int ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public Guid UniqueId { get; set; }
        public string Secret { get; set; }
        public int DeletionStateCode { get; set; }
    }

    public class Warehouse
    {
        /// <summary>
        /// DatabaseGenerated None turns off EF's identity convention for this int key. The caller
        /// supplies WarehouseId and EF sends it in the INSERT.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public byte? WarehouseTypeId { get; set; }
        public string Tel { get; set; }
    }

    /// <summary>
    /// Its underlying type is byte, the same as User.UserStatusId, so a value converts with a plain
    /// cast.
    /// </summary>
    public enum UserStatus : byte
    {
        Active = 1,
        Inactive = 2,
        Disbaled = 3,
        Locked = 4
    }

    public enum DeleteState
    {
        UnDelete = 0,
        Deleted = 1
    }
}
