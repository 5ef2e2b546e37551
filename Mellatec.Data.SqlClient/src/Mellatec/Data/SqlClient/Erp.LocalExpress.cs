/*
 * Declares ErpEntities sets and row classes for business express records. A BusinessExpress row is
 * keyed by a Guid ExpressId, and its extension, package item, split number, contact, image and
 * trace rows each repeat that ExpressId as a plain column. Customer, fee-rate and finance tables
 * sit alongside. No navigation properties are declared, so EF keeps no relationships among these
 * rows and queries join on ExpressId or CustomerId themselves. Guid keys are assigned by callers,
 * and Customer and TransportPackageFeeRate also take their numeric keys from the caller.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Core.Objects;

namespace Mellatec.Data.SqlClient
{
    public partial class ErpEntities
    {
        public ObjectSet<BusinessExpress> BusinessExpresses => CreateSet<BusinessExpress>();

        public ObjectSet<BusinessExpressExtend> BusinessExpressExtends => CreateSet<BusinessExpressExtend>();

        public ObjectSet<Customer> Customers => CreateSet<Customer>();

        public ObjectSet<CustomerCodService> CustomerCodServices => CreateSet<CustomerCodService>();

        public ObjectSet<PackageItem2FinanceDetails> PackageItem2FinanceDetails => CreateSet<PackageItem2FinanceDetails>();

        public ObjectSet<ExpressPackageItem> ExpressPackageItems => CreateSet<ExpressPackageItem>();

        public ObjectSet<BusinessExpressSplitNo> BusinessExpressSplitNoes => CreateSet<BusinessExpressSplitNo>();

        public ObjectSet<Express2ContactInfoes> Express2ContactInfoes => CreateSet<Express2ContactInfoes>();

        public ObjectSet<Express2ImageInfos> Express2ImageInfos => CreateSet<Express2ImageInfos>();

        public ObjectSet<ExpressOperationTrace> ExpressOperationTraces => CreateSet<ExpressOperationTrace>();

        public ObjectSet<TransportPackageFeeRate> TransportPackageFeeRates => CreateSet<TransportPackageFeeRate>();
    }

    public class BusinessExpress
    {
        /// <summary>
        /// The caller sets this Guid before AddObject, and each child row in this file stores it as
        /// ExpressId.
        /// </summary>
        [Key]
        public Guid ExpressId { get; set; }
        public string ExpressNo { get; set; }
        /// <summary>
        /// Matches Customer.CustomerId by value only; EF checks no link between them.
        /// </summary>
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public int? ExpressModeId { get; set; }
        public int? ExpressTypeId { get; set; }
        public int ExpressTranTypeId { get; set; }
        public int WarehouseId { get; set; }
        public int TargetWarehouseId { get; set; }
        public byte PayTypeId { get; set; }
        public byte ExpressStatuId { get; set; }
        public byte SourceId { get; set; }
        public byte ExpressSourceId { get; set; }
        public string CurrencyCode { get; set; }
        public string Remark { get; set; }
        public string CustomerRemark { get; set; }
        public decimal? GoodAmount { get; set; }
        public decimal? FreightAmount { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Volume { get; set; }
        public bool IsNeedSettment { get; set; }
        public DateTime? PayOn { get; set; }
        public string PayByName { get; set; }
        /// <summary>
        /// Required, along with CreatedById, so both must be set or they save as DateTime.MinValue
        /// and 0.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
    }

    public class BusinessExpressExtend
    {
        [Key]
        public Guid UniqueId { get; set; }
        /// <summary>
        /// A plain Guid with no navigation, so nothing stops more than one extension row per
        /// ExpressId.
        /// </summary>
        public Guid ExpressId { get; set; }
        public int? TranToolId { get; set; }
        public byte? PickupMethodId { get; set; }
        public bool? IsDeliverGoods { get; set; }
        public bool? IsSpecial { get; set; }
        public int? BillingMethod { get; set; }
        public decimal? CodAmount { get; set; }
        public string CodCurrencyCode { get; set; }
        public string LicensePlate { get; set; }
        public string Destination { get; set; }
        public int? IsMachineCheck { get; set; }
        public decimal? FeeRate { get; set; }
        public bool? IsCodFreightDeduction { get; set; }
        public bool? IsRefuse { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedByName { get; set; }
    }

    public class Customer
    {
        /// <summary>
        /// DatabaseGenerated None turns off EF's identity convention for this long key. The caller
        /// supplies CustomerId and EF inserts it as given.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long CustomerId { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string DefaultCurrencyCode { get; set; }
        public string Email { get; set; }
        public string Language { get; set; }
        public int FrontWebsiteId { get; set; }
    }

    public class CustomerCodService
    {
        [Key]
        public Guid UniqueId { get; set; }
        /// <summary>
        /// A long matching Customer.CustomerId by value; FeeRate may be null.
        /// </summary>
        public long CustomerId { get; set; }
        public decimal? FeeRate { get; set; }
    }

    public class PackageItem2FinanceDetails
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid PackageId { get; set; }
        public string PackageNo { get; set; }
        public byte FeeItem { get; set; }
        public decimal? GoodAmount { get; set; }
        public decimal? Credit { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class ExpressPackageItem
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid ExpressId { get; set; }
        public string ItemName { get; set; }
        public byte ItemTypeId { get; set; }
        public int PackageCount { get; set; }
        public decimal? PackageLength { get; set; }
        public decimal? PackageWidth { get; set; }
        public decimal? PackageHeight { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Volume { get; set; }
        /// <summary>
        /// Non-nullable decimals, so unset ones save as 0, while Weight and Volume may stay null.
        /// </summary>
        public decimal CostWeight { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal ExpressFee { get; set; }
    }

    public class BusinessExpressSplitNo
    {
        [Key]
        public Guid Id { get; set; }
        public Guid ExpressId { get; set; }
        public string SplitNo { get; set; }
        /// <summary>
        /// A plain int with no uniqueness rule here, so ordering among the split numbers of one
        /// ExpressId relies on the values callers write.
        /// </summary>
        public int Sort { get; set; }
    }

    public class Express2ContactInfoes
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid ExpressId { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverMobile { get; set; }
        public string ReceiverAddress { get; set; }
        public decimal? ReceiverLatSize { get; set; }
        public decimal? ReceiverLngSize { get; set; }
        public string SendName { get; set; }
        public string SendMobile { get; set; }
        public string SendAddress { get; set; }
        public decimal? SendLatSize { get; set; }
        public decimal? SendLngSize { get; set; }
        public string AddressLabel { get; set; }
    }

    public class Express2ImageInfos
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid ExpressId { get; set; }
        public string ImageUrl { get; set; }
        public byte TypeId { get; set; }
    }

    public class ExpressOperationTrace
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid ExpressId { get; set; }
        /// <summary>
        /// A required byte, the same type as BusinessExpress.ExpressStatuId; each trace row stores
        /// its own copy.
        /// </summary>
        public byte ExpressStatuId { get; set; }
        public int WarehouseId { get; set; }
        public int? TargetWarehouseId { get; set; }
        public DateTime OperationOn { get; set; }
        public string OperationName { get; set; }
    }

    public class TransportPackageFeeRate
    {
        /// <summary>
        /// A byte key supplied by the caller, giving at most one Rate per SourceId value.
        /// BusinessExpress has a byte SourceId of the same type.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public byte SourceId { get; set; }
        public decimal Rate { get; set; }
    }
}
