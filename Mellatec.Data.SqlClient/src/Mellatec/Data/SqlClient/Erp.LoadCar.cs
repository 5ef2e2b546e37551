/*
 * Adds six more ErpEntities sets with their row classes. DistributionServiceBox and
 * ExpressPlatform are keyed by a string column, which EF never generates, so BoxSerialNo or
 * CustomerCode must be set and unique before saving. The other four use Guid keys that callers
 * assign, since DB.MapSets marks Guid properties as not generated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Core.Objects;

namespace Mellatec.Data.SqlClient
{
    public partial class ErpEntities
    {
        public ObjectSet<DistributionServiceBox> DistributionServiceBoxes => CreateSet<DistributionServiceBox>();

        public ObjectSet<TransnationalOrder2PickingHandOver> TransnationalOrder2PickingHandOvers => CreateSet<TransnationalOrder2PickingHandOver>();

        public ObjectSet<AbroadTransferBoxRecord> AbroadTransferBoxRecords => CreateSet<AbroadTransferBoxRecord>();

        public ObjectSet<TransnationalExpressOrder2ImgageInfos> TransnationalExpressOrder2ImgageInfos => CreateSet<TransnationalExpressOrder2ImgageInfos>();

        public ObjectSet<TransnationalExpressSignFailed> TransnationalExpressSignFaileds => CreateSet<TransnationalExpressSignFailed>();

        public ObjectSet<ExpressPlatform> ExpressPlatforms => CreateSet<ExpressPlatform>();
    }

    public class DistributionServiceBox
    {
        /// <summary>
        /// The key is the class's only column, so a row holds nothing but a BoxSerialNo.
        /// </summary>
        [Key]
        public string BoxSerialNo { get; set; }
    }

    public class TransnationalOrder2PickingHandOver
    {
        [Key]
        public Guid UniqueId { get; set; }
        public string SerialNo { get; set; }
        public int WarehouseId { get; set; }
        public byte StatuId { get; set; }
    }

    public class AbroadTransferBoxRecord
    {
        [Key]
        public Guid UniqueId { get; set; }
        public string BoxSerialNo { get; set; }
    }

    public class TransnationalExpressOrder2ImgageInfos
    {
        [Key]
        public Guid UniqueId { get; set; }
        public byte TypeId { get; set; }
        /// <summary>
        /// A Guid column with no navigation. TransnationalExpressSignFailed instead refers to an
        /// order by the long TransnationalId.
        /// </summary>
        public Guid TransnationaUniquelId { get; set; }
        public string ImageUrl { get; set; }
    }

    public class TransnationalExpressSignFailed
    {
        [Key]
        public Guid UniqueId { get; set; }
        public long TransnationalId { get; set; }
        public string OrderNo { get; set; }
        public string ExpressNo { get; set; }
        public int FailedNumber { get; set; }
        public string FailedStatus { get; set; }
        public string FailedReasons { get; set; }
        public DateTime? FailedOn { get; set; }
        /// <summary>
        /// Required DateTime, while FailedOn may be null. CreatedById is an int here, where other
        /// tables use long ids.
        /// </summary>
        public DateTime CreateOn { get; set; }
        public int CreatedById { get; set; }
        public bool IsSend { get; set; }
    }

    public class ExpressPlatform
    {
        [Key]
        public string CustomerCode { get; set; }
        /// <summary>
        /// A non-nullable int, so it saves as 0 when not assigned.
        /// </summary>
        public int PlatformType { get; set; }
    }
}
