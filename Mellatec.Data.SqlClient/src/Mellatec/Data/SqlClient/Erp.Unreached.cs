/*
 * Extends ErpEntities with more sets, each built through CreateSet like the transfer sets, and
 * declares the entity classes behind them plus PurchaseOrder. Only CustomerOrder and
 * CustomerOrderItem are joined by a navigation collection; every other relation sits in plain
 * columns such as NoticeID, ProductUniqueId, SkuID and StorageId. Every DeletionStateCode in these
 * classes is a byte. The audit fields vary: OutOfStorageRecord and ProductStock spell them
 * CreateById and CreateByName, and most classes here make ModifiedOn, ModifiedById and
 * ModifiedByName required, so inserts must fill them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Core.Objects;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// Sets used only by AdminManage methods that no controller reaches; they have no tables.
    /// </summary>
    public partial class ErpEntities
    {
        public ObjectSet<OutOfStorageRecord> OutOfStorageRecords => CreateSet<OutOfStorageRecord>();

        public ObjectSet<StockOutNotice> StockOutNotices => CreateSet<StockOutNotice>();

        public ObjectSet<CustomerOrder> CustomerOrders => CreateSet<CustomerOrder>();

        public ObjectSet<CustomerOrderItem> CustomerOrderItems => CreateSet<CustomerOrderItem>();

        public ObjectSet<FrontWebsite> FrontWebsites => CreateSet<FrontWebsite>();

        public ObjectSet<StockInOrderDetail> StockInOrderDetails => CreateSet<StockInOrderDetail>();

        public ObjectSet<ApplyForStockingOrderItem> ApplyForStockingOrderItems => CreateSet<ApplyForStockingOrderItem>();

        public ObjectSet<ProductStock> ProductStocks => CreateSet<ProductStock>();

        public ObjectSet<AbroadReceiveRecord> AbroadReceiveRecords => CreateSet<AbroadReceiveRecord>();

        public ObjectSet<StockOutCheckInfo> StockOutCheckInfoes => CreateSet<StockOutCheckInfo>();
    }

    /// <summary>
    /// NoticeID has the same Guid type as the StockOutNotice key, and StockingOrderItemId has the
    /// same type as the ApplyForStockingOrderItem key, but neither class has a navigation property
    /// to the other.
    /// </summary>
    public class OutOfStorageRecord
    {
        [Key]
        public Guid ID { get; set; }
        public Guid NoticeID { get; set; }
        public Guid ProductUniqueId { get; set; }
        public Guid? SkuID { get; set; }
        public int Quantity { get; set; }
        public byte StockTypeID { get; set; }
        public byte StockStatusID { get; set; }
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// Spelled CreateById and CreateByName, not CreatedBy; the modification fields after them
        /// are non-nullable too.
        /// </summary>
        public long CreateById { get; set; }
        public string CreateByName { get; set; }
        public DateTime ModifiedOn { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public byte DeletionStateCode { get; set; }
        public Guid? StockingOrderItemId { get; set; }
        /// <summary>
        /// Price and FreightCost are required decimals here, while ProductStock keeps them
        /// nullable.
        /// </summary>
        public decimal Price { get; set; }
        public decimal FreightCost { get; set; }
        public bool IsNormal { get; set; }
    }

    public class StockOutNotice
    {
        /// <summary>
        /// NoticeID is the key; UniqueId below is an ordinary second Guid column, so key lookups go
        /// by NoticeID.
        /// </summary>
        [Key]
        public Guid NoticeID { get; set; }
        public Guid UniqueId { get; set; }
        public string SerialNo { get; set; }
        public string OrderNo { get; set; }
        public string CustomerName { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime ModifiedOn { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public byte DeletionStateCode { get; set; }
        public int WarehouseId { get; set; }
        public byte NoticeTypeId { get; set; }
        /// <summary>
        /// BoxId is a required long, and StockOutOn is a non-nullable DateTime, so every loaded
        /// notice carries a stock-out time.
        /// </summary>
        public long BoxId { get; set; }
        public byte StatuId { get; set; }
        public DateTime StockOutOn { get; set; }
        public decimal? Rate { get; set; }
    }

    /// <summary>
    /// CustomerOrderItem.OrderId has the same name and long type as this key, which is what EF
    /// conventions use to pair the virtual CustomerOrderItems collection with its order.
    /// </summary>
    public class CustomerOrder
    {
        [Key]
        public long OrderId { get; set; }
        public byte Status { get; set; }
        public virtual ICollection<CustomerOrderItem> CustomerOrderItems { get; set; }
    }

    public class CustomerOrderItem
    {
        [Key]
        public Guid UniqueId { get; set; }
        public long OrderId { get; set; }
        public byte Status { get; set; }
    }

    /// <summary>
    /// NativeWarehouseId is a plain int like the WarehouseId columns elsewhere; DefaultCurrencyCode
    /// is free text.
    /// </summary>
    public class FrontWebsite
    {
        [Key]
        public int WebsiteId { get; set; }
        public int NativeWarehouseId { get; set; }
        public byte DeletionStateCode { get; set; }
        public string DefaultCurrencyCode { get; set; }
    }

    /// <summary>
    /// A long-keyed row whose StockInOrderId, PurchaseItemId and Quantity are all non-nullable.
    /// </summary>
    public class StockInOrderDetail
    {
        [Key]
        public long StockInOrderDetailId { get; set; }
        public long StockInOrderId { get; set; }
        public long PurchaseItemId { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// ProductUniqueId with an optional SkuID is the same product pair that OutOfStorageRecord and
    /// ProductStock carry.
    /// </summary>
    public class ApplyForStockingOrderItem
    {
        [Key]
        public Guid ItemID { get; set; }
        public Guid ProductUniqueId { get; set; }
        public Guid? SkuID { get; set; }
    }

    /// <summary>
    /// One int StockQuantity for a product and optional SKU in a warehouse and a required
    /// StorageId; LocationId, Price and FreightCost are nullable.
    /// </summary>
    public class ProductStock
    {
        [Key]
        public Guid ID { get; set; }
        public int WarehouseId { get; set; }
        public Guid ProductUniqueId { get; set; }
        public Guid? SkuID { get; set; }
        public int StockQuantity { get; set; }
        public long StorageId { get; set; }
        public long? LocationId { get; set; }
        public decimal? Price { get; set; }
        public decimal? FreightCost { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreateById { get; set; }
        public string CreateByName { get; set; }
        public DateTime ModifiedOn { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public byte DeletionStateCode { get; set; }
    }

    public class PurchaseOrder
    {
        [Key]
        public long PurchaseOrderId { get; set; }
        public decimal Cn2CnFreightAmount { get; set; }
    }

    /// <summary>
    /// RecordId is the key; AbroadCompanyId and FreightTypeId are optional byte codes, and both
    /// totals are nullable.
    /// </summary>
    public class AbroadReceiveRecord
    {
        [Key]
        public Guid RecordId { get; set; }
        public int WarehouseId { get; set; }
        public byte? AbroadCompanyId { get; set; }
        public byte? FreightTypeId { get; set; }
        public DateTime ReceivedOn { get; set; }
        public decimal? TotalWeight { get; set; }
        public decimal? TotalVoume { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime ModifiedOn { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public byte DeletionStateCode { get; set; }
    }

    /// <summary>
    /// Unlike the other classes here, its modification fields are nullable; WarehouseId is
    /// required, while TargetWarehouseId, AbroadCompanyId and every total are optional.
    /// </summary>
    public class StockOutCheckInfo
    {
        [Key]
        public Guid UniqueId { get; set; }
        public string OrderNo { get; set; }
        public byte? FreightTypeId { get; set; }
        public string LocationPosition { get; set; }
        public string LocationBlock { get; set; }
        public string CustomerCode { get; set; }
        public int? TotalPcs { get; set; }
        public int? TotalQuantity { get; set; }
        public decimal? TotalWeight { get; set; }
        public decimal? TotalVolume { get; set; }
        public DateTime? CTWActualStockOutOn { get; set; }
        public int WarehouseId { get; set; }
        public int? TargetWarehouseId { get; set; }
        public byte? AbroadCompanyId { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public long? ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public byte DeletionStateCode { get; set; }
    }
}
