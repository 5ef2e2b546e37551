/*
 * Declares ErpEntities sets for stock orders, boxes, warehouses, transport packages, transnational
 * and express orders and their records, with one plain class per row. Keys are either a single
 * long or int, which EF's conventions treat as database-generated, or a Guid the caller must set,
 * since DB.MapSets marks every Guid property as not generated. Rows refer to each other through
 * shared id columns such as BoxId, WarehouseId and TransnationalId. Only ExpressOrder and
 * PurchaseItem declare navigations, so other joins must be written in queries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Core.Objects;

namespace Mellatec.Data.SqlClient
{
    public partial class ErpEntities
    {
        /// <summary>
        /// When the model is built with DB.MapSets, property names become table names; for example,
        /// StockInOrders maps StockInOrder to the table StockInOrders.
        /// </summary>
        public ObjectSet<StockInOrder> StockInOrders => CreateSet<StockInOrder>();

        public ObjectSet<StockOutOrder> StockOutOrders => CreateSet<StockOutOrder>();

        /// <summary>
        /// This is the Warehouse class of this namespace, not the Passport one. Its int key carries
        /// no DatabaseGenerated attribute, so EF's convention expects the database to generate
        /// WarehouseId, where the Passport class has the caller supply it.
        /// </summary>
        public ObjectSet<Warehouse> Warehouses => CreateSet<Warehouse>();

        public ObjectSet<StockOutBox> StockOutBoxes => CreateSet<StockOutBox>();

        public ObjectSet<TransportPackage> TransportPackages => CreateSet<TransportPackage>();

        public ObjectSet<LogisticsOperationRecord> LogisticsOperationRecords => CreateSet<LogisticsOperationRecord>();

        public ObjectSet<TransnationalExpressOrder> TransnationalExpressOrders => CreateSet<TransnationalExpressOrder>();

        public ObjectSet<TransnationalExpressOrderItem> TransnationalExpressOrderItems => CreateSet<TransnationalExpressOrderItem>();

        public ObjectSet<TransnationalOrderOperationRecord> TransnationalOrderOperationRecords => CreateSet<TransnationalOrderOperationRecord>();

        public ObjectSet<AsyncProcessingRecord> AsyncProcessingRecords => CreateSet<AsyncProcessingRecord>();

        public ObjectSet<LogisticsRefusedPackage> LogisticsRefusedPackages => CreateSet<LogisticsRefusedPackage>();

        public ObjectSet<ExpressOrder> ExpressOrders => CreateSet<ExpressOrder>();

        public ObjectSet<ExpressOrders2PurchaseItem> ExpressOrders2PurchaseItems => CreateSet<ExpressOrders2PurchaseItem>();

        public ObjectSet<PurchaseItem> PurchaseItems => CreateSet<PurchaseItem>();

        public ObjectSet<PackageSignRecord> PackageSignRecords => CreateSet<PackageSignRecord>();
    }

    public class StockInOrder
    {
        /// <summary>
        /// A single long key, treated by EF's convention as store-generated and read back after
        /// SaveChanges.
        /// </summary>
        [Key]
        public long StockInOrderId { get; set; }
        public string StockInSerialNo { get; set; }
        /// <summary>
        /// A nullable column that matches StockOutBox.BoxId by value only. No navigation ties the
        /// two, so EF checks no relation.
        /// </summary>
        public long? BoxId { get; set; }
        /// <summary>
        /// Likewise matches StockOutOrder.StockOutOrderId by value only.
        /// </summary>
        public long? StockOutOrderId { get; set; }
    }

    public class StockOutOrder
    {
        [Key]
        public long StockOutOrderId { get; set; }
        public string StockOutSerialNo { get; set; }
        /// <summary>
        /// Non-nullable, so every stock-out order row needs a target warehouse id, whereas
        /// StockOutBox.TargetWarehouseId may be null.
        /// </summary>
        public int TargetWarehouseId { get; set; }
        /// <summary>
        /// A non-nullable DateTime; if left unset it saves as DateTime.MinValue.
        /// </summary>
        public DateTime CreatedOn { get; set; }
    }

    public class Warehouse
    {
        [Key]
        public int WarehouseId { get; set; }
        public string WareHouseName { get; set; }
        public string WarehouseEnName { get; set; }
        public string WarehouseKhName { get; set; }
        public byte? WarehouseTypeId { get; set; }
        public int? WebsiteId { get; set; }
        public Guid? RouteId { get; set; }
        public bool IsAgent { get; set; }
        public bool IsJinBian { get; set; }
        public string Tel { get; set; }
        public string Address { get; set; }
        public string EnAddress { get; set; }
        public string KhAddress { get; set; }
        public decimal? LatSize { get; set; }
        public decimal? LngSize { get; set; }
    }

    public class StockOutBox
    {
        /// <summary>
        /// BoxId is the generated long key. UniqueId is a second Guid id that the caller must set,
        /// because MapSets leaves every Guid property to the caller, not only keys.
        /// </summary>
        [Key]
        public long BoxId { get; set; }
        public Guid UniqueId { get; set; }
        public string BoxSerialNo { get; set; }
        public int WarehouseId { get; set; }
        public Guid? CollectUniqueId { get; set; }
        public decimal? ShouldIncomeCN2THFreightAmount { get; set; }
        public byte DeletionStateCode { get; set; }
        public int? TargetWarehouseId { get; set; }
        public string CustomerCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool IsNeedPayFreight { get; set; }
        public DateTime? PayFreightOn { get; set; }
        /// <summary>
        /// A non-nullable byte, so it saves as 0 when not assigned.
        /// </summary>
        public byte InStockStatusId { get; set; }
        public DateTime? VerificationOn { get; set; }
        public string VerificationCode { get; set; }
        public DateTime? SynNotifiedOn { get; set; }
        public byte CalculateFreightTypeId { get; set; }
        public string OrderNo { get; set; }
        public string Remark { get; set; }
        public decimal? BoxWeight { get; set; }
        public byte? TranationalFreightTypeId { get; set; }
        public byte? BoxGoodTypeId { get; set; }
        public int? BoxCategoryId { get; set; }
        public string VipCode { get; set; }
        public long? AuditedById { get; set; }
        public string AuditedByName { get; set; }
        public DateTime? AuditedOn { get; set; }
        public long? ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public decimal? AbroadBoxWeight { get; set; }
        public decimal? AbroadBoxVolume { get; set; }
        public string CTWOrderNo { get; set; }
        public DateTime? StockOutOn { get; set; }
        public long? StockOutById { get; set; }
        public string StockOutByName { get; set; }
        /// <summary>
        /// StorageId, like the other nullable ids here, is a plain column with no navigation behind
        /// it.
        /// </summary>
        public long? StorageId { get; set; }
    }

    public class StockOutCollectBox
    {
        /// <summary>
        /// Keyed by a caller-set Guid. ParentId and CheckUniqueId are further nullable Guids with
        /// no navigation, so EF does not resolve or check them.
        /// </summary>
        [Key]
        public Guid UniqueId { get; set; }
        public string CollectSerialNo { get; set; }
        public int WarehouseId { get; set; }
        public int? TargetWarehouseId { get; set; }
        public byte DeletionStateCode { get; set; }
        public string CTWOrderNo { get; set; }
        public string VipCode { get; set; }
        public decimal? TotalWeight { get; set; }
        public decimal? TotalVolume { get; set; }
        public DateTime CreatedOn { get; set; }
        public byte? TranationalFreightTypeId { get; set; }
        public Guid? ParentId { get; set; }
        public Guid? CheckUniqueId { get; set; }
        public byte InStockStatusId { get; set; }
        public int TotalPcs { get; set; }
        public string Remark { get; set; }
        public long? ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }

    public class TransportPackage
    {
        /// <summary>
        /// A Guid key, set by the caller before AddObject.
        /// </summary>
        [Key]
        public Guid UniqueId { get; set; }
        public string ExpressNo { get; set; }
        public string BoxSerialNo { get; set; }
        public string CustomerCode { get; set; }
        public long ExpressCompanyId { get; set; }
        /// <summary>
        /// A non-nullable byte status; it saves as 0 unless assigned.
        /// </summary>
        public byte TransportPackageStatuId { get; set; }
        public DateTime? ChinaSignInOn { get; set; }
        public DateTime CreatedOn { get; set; }
        public byte DeletionStateCode { get; set; }
    }

    public class LogisticsOperationRecord
    {
        /// <summary>
        /// A Guid key set by the caller; OperationOn is required, so it must be filled in or it
        /// saves as DateTime.MinValue.
        /// </summary>
        [Key]
        public Guid ID { get; set; }
        public int WarehouseId { get; set; }
        public DateTime OperationOn { get; set; }
        public long OperationById { get; set; }
        public string OperationByName { get; set; }
        public byte OperationTypeId { get; set; }
        public byte? BoxTypeId { get; set; }
        public string IP { get; set; }
        public string Remark { get; set; }
    }

    public class TransnationalExpressOrder
    {
        /// <summary>
        /// TransnationalId is the generated long key. TransnationalExpressOrderItem and
        /// TransnationalOrderOperationRecord hold the same long as a plain column. UniqueId is a
        /// separate Guid the caller sets.
        /// </summary>
        [Key]
        public long TransnationalId { get; set; }
        public string OrderNo { get; set; }
        public Guid UniqueId { get; set; }
        public DateTime CreatedOn { get; set; }
        public int WarehouseId { get; set; }
        public int? TargetWarehouseId { get; set; }
        public int? ServiceTypeId { get; set; }
        public decimal? ShouldCustomerAbroadFreight { get; set; }
        public DateTime? PayFreightOn { get; set; }
        public byte PickUpTypeId { get; set; }
        public byte DeletionStateCode { get; set; }
        public byte StatuId { get; set; }
        public Guid? RecordId { get; set; }
        public string CustomerCode { get; set; }
        public string Mobile { get; set; }
        public string RandomCode { get; set; }
        public DateTime? DeliveryArriveTime { get; set; }
    }

    public class TransnationalExpressOrderItem
    {
        [Key]
        public Guid UniqueId { get; set; }
        /// <summary>
        /// A plain long with no navigation, so EF does not check that an order with this
        /// TransnationalId exists.
        /// </summary>
        public long TransnationalId { get; set; }
        public long? BoxId { get; set; }
        public long? PickById { get; set; }
        public string PickByName { get; set; }
        public DateTime? PickOn { get; set; }
    }

    public class TransnationalOrderOperationRecord
    {
        [Key]
        public Guid UniqueId { get; set; }
        public long TransnationalId { get; set; }
        public byte TypeId { get; set; }
        public DateTime OperationTime { get; set; }
        public long OperationById { get; set; }
        public string OperationByName { get; set; }
        public Guid? BusinessId { get; set; }
        public byte? ReasonId { get; set; }
        public string Remark { get; set; }
    }

    public class AsyncProcessingRecord
    {
        /// <summary>
        /// A Guid key set by the caller. BussinessId is another required Guid and is likewise never
        /// generated.
        /// </summary>
        [Key]
        public Guid UniqueId { get; set; }
        public byte AsyncTypeId { get; set; }
        public Guid BussinessId { get; set; }
        public DateTime? FinishTime { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public DateTime ModifiedOn { get; set; }
    }

    public class LogisticsRefusedPackage
    {
        [Key]
        public Guid UniqueId { get; set; }
        public string ExpressNo { get; set; }
    }

    public class ExpressOrder
    {
        /// <summary>
        /// ExpressOrderId is the generated long key. ExpressOrders2PurchaseItem has a property with
        /// the same name and type, which EF's naming convention takes as the foreign key of the
        /// collection below.
        /// </summary>
        [Key]
        public long ExpressOrderId { get; set; }
        public Guid UniqueId { get; set; }
        public string ExpressNo { get; set; }
        public long ExpressCompanyId { get; set; }
        public int WarehouseId { get; set; }
        public string CustomerCode { get; set; }
        public byte ExpressOrderStatuId { get; set; }
        public byte PackageReceiveFreightModeId { get; set; }
        public bool IsOnLocation { get; set; }
        public DateTime? SignInOn { get; set; }
        public long? SignInById { get; set; }
        public string SignInByName { get; set; }
        public int SignInBoxCount { get; set; }
        public string PurchasedByName { get; set; }
        public decimal FreightAmount { get; set; }
        public string FreightCurrency { get; set; }
        public string Remark { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public DateTime ModifiedOn { get; set; }
        public long? QCLastModifiedById { get; set; }
        public string QCLastModifiedByName { get; set; }
        public DateTime? QCLastModifiedOn { get; set; }
        public byte DeletionStateCode { get; set; }
        /// <summary>
        /// Virtual, so EF proxies can load the link rows lazily. Because ExpressOrderId on the link
        /// row is non-nullable, EF's convention makes the relationship required and cascades
        /// deletes of an order to its loaded link rows.
        /// </summary>
        public virtual ICollection<ExpressOrders2PurchaseItem> ExpressOrders2PurchaseItems { get; set; }
    }

    public class ExpressOrders2PurchaseItem
    {
        [Key]
        public Guid UniqueId { get; set; }
        /// <summary>
        /// Non-nullable, so each link row must name an existing ExpressOrder when saved.
        /// </summary>
        public long ExpressOrderId { get; set; }
        public long PurchaseItemId { get; set; }
        public int Quantity { get; set; }
    }

    public class PurchaseItem
    {
        [Key]
        public long PurchaseItemId { get; set; }
        public long PurchaseOrderId { get; set; }
        public int PurchaseQuantity { get; set; }
        public decimal PurchasePrice { get; set; }
        public Guid? StockOrderItemID { get; set; }
        /// <summary>
        /// Virtual, so EF proxies can load the related purchase order on first access.
        /// </summary>
        public virtual PurchaseOrder PurchaseOrder { get; set; }
    }

    public class PackageSignRecord
    {
        /// <summary>
        /// A Guid key set by the caller; CompanyId and WarehouseId are plain columns with no
        /// navigation.
        /// </summary>
        [Key]
        public Guid UniqueId { get; set; }
        public string ExpressNo { get; set; }
        public long CompanyId { get; set; }
        public int WarehouseId { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public DateTime OperationTime { get; set; }
    }
}
