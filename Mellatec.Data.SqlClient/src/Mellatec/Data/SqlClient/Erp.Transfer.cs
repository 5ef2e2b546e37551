/*
 * Declares the transfer and collect-bill part of the ERP context: entity sets on ErpEntities and
 * the plain entity classes they hold. Each set property goes through CreateSet, so every set read
 * from one ErpEntities instance shares that context's change tracking and its SaveChanges. The
 * classes have no navigation properties, so rows relate only through plain Guid or long columns
 * such as StorageId, RecordUniqueId, CollectUniqueId or BusinessUniqueId, and every join has to be
 * written in the query. Most classes repeat the same creation and modification audit fields;
 * creation fields are required and modification fields nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Core.Objects;

namespace Mellatec.Data.SqlClient
{
    public partial class ErpEntities
    {
        /// <summary>
        /// Each read of one of these properties calls CreateSet and gets a new ObjectSet, but all
        /// of them sit on the same underlying ObjectContext, so caching one is not needed for
        /// tracking to work.
        /// </summary>
        public ObjectSet<Storage> Storages => CreateSet<Storage>();

        public ObjectSet<StoragesMapAbility> StoragesMapAbilities => CreateSet<StoragesMapAbility>();

        public ObjectSet<AbroadStockOutCardRecord> AbroadStockOutCardRecords => CreateSet<AbroadStockOutCardRecord>();

        public ObjectSet<StockOutCollect2AbroadCardRecords> StockOutCollect2AbroadCardRecords => CreateSet<StockOutCollect2AbroadCardRecords>();

        public ObjectSet<TransferSignRecord> TransferSignRecords => CreateSet<TransferSignRecord>();

        public ObjectSet<TransferOperationLog> TransferOperationLogs => CreateSet<TransferOperationLog>();

        public ObjectSet<AbroadTransferLoadCarRecord> AbroadTransferLoadCarRecords => CreateSet<AbroadTransferLoadCarRecord>();

        public ObjectSet<AbroadTransferLoadCarDetail> AbroadTransferLoadCarDetails => CreateSet<AbroadTransferLoadCarDetail>();

        public ObjectSet<AbroadTransferReleaseImage> AbroadTransferReleaseImages => CreateSet<AbroadTransferReleaseImage>();

        /// <summary>
        /// AdminManage finds a bill here by CollectSerialNo with DeletionStateCode 0, and finds its
        /// boxes through StockOutBoxes rows whose CollectUniqueId equals the bill's UniqueId.
        /// </summary>
        public ObjectSet<StockOutCollectBox> StockOutCollectBoxes => CreateSet<StockOutCollectBox>();

        public ObjectSet<StockOutCollect2ReceiveRecords> StockOutCollect2ReceiveRecords => CreateSet<StockOutCollect2ReceiveRecords>();

        public ObjectSet<StockInOrderPrintBoxDetail> StockInOrderPrintBoxDetails => CreateSet<StockInOrderPrintBoxDetail>();

        public ObjectSet<Express2CollectBox> Express2CollectBoxes => CreateSet<Express2CollectBox>();
    }

    /// <summary>
    /// A storage area within a warehouse; SignForBox accepts a StorageId only when the same row
    /// also carries the requested WarehouseId, so callers check the pair, not the id alone.
    /// </summary>
    public class Storage
    {
        /// <summary>
        /// DatabaseGeneratedOption.None tells EF that the database does not produce this long key,
        /// so a Storage must have its StorageId set before it is added.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long StorageId { get; set; }
        public int WarehouseId { get; set; }
        public string StorageCode { get; set; }
    }

    public class StoragesMapAbility
    {
        [Key]
        public Guid UniqueId { get; set; }
        public long StorageId { get; set; }
        public int StorageAbilityEnumValue { get; set; }
        /// <summary>
        /// A bool here, while StockOutCollect2AbroadCardRecords and AbroadTransferLoadCarDetail
        /// keep DeletionStateCode as a byte, so a filter compares with false or with 0 depending on
        /// the class.
        /// </summary>
        public bool DeletionStateCode { get; set; }
    }

    /// <summary>
    /// RouteId, TargetWarehouseId and both storage ids are nullable here, unlike RouteId and the
    /// warehouse ids on AbroadTransferLoadCarRecord, so reads must allow for null before comparing
    /// them.
    /// </summary>
    public class AbroadStockOutCardRecord
    {
        [Key]
        public Guid UniqueId { get; set; }
        public string SerialNo { get; set; }
        public int WarehouseId { get; set; }
        public long? StorageId { get; set; }
        public int? TargetWarehouseId { get; set; }
        public long? TargetStorageId { get; set; }
        public byte CardTypeId { get; set; }
        public byte StatuId { get; set; }
        public DateTime? StockOutOn { get; set; }
        public string StockOutByName { get; set; }
        public DateTime? PayFreightOn { get; set; }
        public string CarrierContact { get; set; }
        public string CarrierMobile { get; set; }
        public string CardOrderNo { get; set; }
        public Guid? RouteId { get; set; }
        public DateTime? StartingTime { get; set; }
        public DateTime? ExpectSendTime { get; set; }
        public long? ExpectSendById { get; set; }
        public string ExpectSendByName { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public long? ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
    }

    /// <summary>
    /// RecordId and CollectUniqueId are required Guids, while ParentId and TransferSignUniqueId are
    /// optional; TransferSignUniqueId has the same Guid type as TransferSignRecord.UniqueId.
    /// </summary>
    public class StockOutCollect2AbroadCardRecords
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid RecordId { get; set; }
        public Guid CollectUniqueId { get; set; }
        public Guid? ParentId { get; set; }
        public byte TypeId { get; set; }
        public string BusinessNo { get; set; }
        public string MergeNO { get; set; }
        public string DeviceId { get; set; }
        public string RemoveReason { get; set; }
        public Guid? TransferSignUniqueId { get; set; }
        public byte DeletionStateCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public long? ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
    }

    /// <summary>
    /// Both warehouse ids are required while both storage ids are optional, so a sign record can
    /// name a warehouse without naming a storage area.
    /// </summary>
    public class TransferSignRecord
    {
        [Key]
        public Guid UniqueId { get; set; }
        public int SignWarehouseId { get; set; }
        public long? SignStorageId { get; set; }
        public int TargetWarehouseId { get; set; }
        public long? TargetStorageId { get; set; }
        public string BusinessOrderNo { get; set; }
        public Guid BusinessUniqueId { get; set; }
        /// <summary>
        /// The enum-valued columns are stored as bytes; only CarTypeEnumValue may be null.
        /// </summary>
        public byte BusinessEnumValue { get; set; }
        public byte StatusEnumValue { get; set; }
        public byte? CarTypeEnumValue { get; set; }
        public bool IsAloneCreated { get; set; }
        public bool IsShare { get; set; }
        public Guid? MergeParentUniqueId { get; set; }
        public Guid? MappingCollectUniqueId { get; set; }
        public bool DeletionStateCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        /// <summary>
        /// The modification audit uses the LastModified prefix here instead of the Modified prefix
        /// used by the other classes.
        /// </summary>
        public DateTime? LastModifiedOn { get; set; }
        public long? LastModifiedById { get; set; }
        public string LastModifiedByName { get; set; }
    }

    /// <summary>
    /// Carries no modification fields, only the required OperationOn and operator columns, with
    /// BusinessUniqueId as a required Guid and OperationType as a byte code.
    /// </summary>
    public class TransferOperationLog
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid BusinessUniqueId { get; set; }
        public byte OperationType { get; set; }
        public DateTime OperationOn { get; set; }
        public long OperationById { get; set; }
        public string OperationByName { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>
    /// RouteId, CarTypeId and both warehouse ids are required here, while DeliveryOn and its
    /// operator fields stay nullable.
    /// </summary>
    public class AbroadTransferLoadCarRecord
    {
        [Key]
        public Guid UniqueId { get; set; }
        public string SerialNo { get; set; }
        public Guid RouteId { get; set; }
        public byte CarTypeId { get; set; }
        public byte StatuId { get; set; }
        public int WarehouseId { get; set; }
        public int TargetWarehouseId { get; set; }
        public string CarNumber { get; set; }
        public string CarrierContact { get; set; }
        public string CarrierMobile { get; set; }
        public DateTime? DeliveryOn { get; set; }
        public long? DeliveryById { get; set; }
        public string DeliveryByName { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public long? ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
    }

    public class AbroadTransferLoadCarDetail
    {
        [Key]
        public Guid UniqueId { get; set; }
        /// <summary>
        /// RecordUniqueId and BusinessUniqueId are plain required Guids; warehouses are held as
        /// WarehouseName and TargetWarehouseName text rather than ids.
        /// </summary>
        public Guid RecordUniqueId { get; set; }
        public Guid BusinessUniqueId { get; set; }
        /// <summary>
        /// A byte flag with its own nullable DeletionOn, DeletionById and DeletionByName; the class
        /// has creation fields but no modification fields.
        /// </summary>
        public byte DeletionStateCode { get; set; }
        public DateTime? DeletionOn { get; set; }
        public long? DeletionById { get; set; }
        public string DeletionByName { get; set; }
        public string WarehouseName { get; set; }
        public string TargetWarehouseName { get; set; }
        public DateTime CreatedOn { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
    }

    public class AbroadTransferReleaseImage
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid BusinessUniqueId { get; set; }
        public string ImageUrl { get; set; }
    }

    /// <summary>
    /// CollectUniqueId is required and RecordId optional; Weight and Voulme are non-nullable
    /// decimals, while TargetWarehouseId may be null.
    /// </summary>
    public class StockOutCollect2ReceiveRecords
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid CollectUniqueId { get; set; }
        public Guid? RecordId { get; set; }
        public DateTime? SignInOn { get; set; }
        public DateTime? PayFreightOn { get; set; }
        public string CTWOrderNo { get; set; }
        public decimal Weight { get; set; }
        public decimal Voulme { get; set; }
        public int? TargetWarehouseId { get; set; }
    }

    /// <summary>
    /// Holds only its key and three string numbers for a box; BoxSerialNo is a string, the same
    /// type ScanBoxSerial and SignForBox use to find boxes.
    /// </summary>
    public class StockInOrderPrintBoxDetail
    {
        [Key]
        public Guid UniqueId { get; set; }
        public string BoxSerialNo { get; set; }
        public string PringBoxNo { get; set; }
        public string PrintCollectNo { get; set; }
    }

    /// <summary>
    /// Holds only its key and a required ExpressId Guid.
    /// </summary>
    public class Express2CollectBox
    {
        [Key]
        public Guid UniqueId { get; set; }
        public Guid ExpressId { get; set; }
    }
}
