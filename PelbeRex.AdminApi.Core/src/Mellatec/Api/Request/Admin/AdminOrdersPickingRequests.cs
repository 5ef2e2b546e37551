/*
 * Request contracts keyed by order numbers, box and collect serial numbers, warehouse ids and
 * storage ids, one class for each call its name gives. Each derives from MellatecRequest and sends
 * its own [DataMember] properties plus the inherited ones. Several classes share the same key
 * pairs, such as a box serial number with an order number.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin
{
    [DataContract]
    public class PickGoodsRequest : MellatecRequest
    {
        [DataMember]
        public string OrderNo { get; set; }
    }

    /// <summary>
    /// Has the same two keys as RemoveBoxFromOrderRequest below: one box serial number and one
    /// order number.
    /// </summary>
    [DataContract]
    public class PickGoodsByBoxSerailRequest : MellatecRequest
    {
        [DataMember]
        public string BoxSerialNo { get; set; }

        [DataMember]
        public string OrderNo { get; set; }
    }

    [DataContract]
    public class RemoveBoxFromOrderRequest : MellatecRequest
    {
        [DataMember]
        public string BoxSerialNo { get; set; }

        [DataMember]
        public string OrderNo { get; set; }
    }

    [DataContract]
    public class SetOrderReturnWarehouseRequest : MellatecRequest
    {
        [DataMember]
        public string OrderNo { get; set; }

        /// <summary>
        /// ReasonId is a byte, so reason codes run from 0 to 255; because it is not nullable, a
        /// request that leaves it out reads as 0.
        /// </summary>
        [DataMember]
        public byte ReasonId { get; set; }

        [DataMember]
        public string Remark { get; set; }
    }

    [DataContract]
    public class ReleaseCargoRequest : MellatecRequest
    {
        [DataMember]
        public string OrderNo { get; set; }

        /// <summary>
        /// A list of image URL strings; when a client omits it, the property is null, not an empty
        /// list.
        /// </summary>
        [DataMember]
        public List<string> ImgUrlList { get; set; }
    }

    /// <summary>
    /// Pairs a box serial number with a collect serial number in one scan.
    /// </summary>
    [DataContract]
    public class ScanBoxSerialNoRequest : MellatecRequest
    {
        [DataMember]
        public string BoxSerialNo { get; set; }

        [DataMember]
        public string CollectSerialNo { get; set; }
    }

    [DataContract]
    public class ScanCollectSerialNoRequest : MellatecRequest
    {
        [DataMember]
        public string CollectSerialNo { get; set; }

        /// <summary>
        /// Spelled WareHouseId here, while most other requests use WarehouseId.
        /// </summary>
        [DataMember]
        public int WareHouseId { get; set; }

        /// <summary>
        /// A bool defaults to false, so a request that leaves IsConfirm out is treated the same as
        /// one that sends false.
        /// </summary>
        [DataMember]
        public bool IsConfirm { get; set; }
    }

    [DataContract]
    public class SignForPackageRequest : MellatecRequest
    {
        /// <summary>
        /// CompanyId is a long here, while AdminAbroadCollectBoxReceiveRequest uses byte? for a
        /// member of the same name.
        /// </summary>
        [DataMember]
        public long CompanyId { get; set; }

        [DataMember]
        public string ExpressNo { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }
    }

    [DataContract]
    public class AdminTransportBoxRequest : MellatecRequest
    {
        [DataMember]
        public string BoxSerialNo { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }

        /// <summary>
        /// StorageId is a long and WarehouseId an int; the same pairing appears in
        /// TranferLoadRequest and in the transfer merge models.
        /// </summary>
        [DataMember]
        public long StorageId { get; set; }
    }
}
