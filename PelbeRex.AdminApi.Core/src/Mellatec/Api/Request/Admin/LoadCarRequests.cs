/*
 * Request contracts for loading cars and transfer loads: loading by order, listing loads, setting
 * an expected send time, transfer loading and confirming stock-out. Record ids differ by call. The
 * load calls take an optional Guid? RecordId, while the time and stock-out calls require a Guid.
 * Dates are passed as strings.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin
{
    /// <summary>
    /// Has the same members as LoadCarByPickingRequest: an order number and an optional RecordId.
    /// </summary>
    [DataContract]
    public class LoadCarRequest : MellatecRequest
    {
        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public Guid? RecordId { get; set; }
    }

    [DataContract]
    public class LoadCarByPickingRequest : MellatecRequest
    {
        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public Guid? RecordId { get; set; }
    }

    [DataContract]
    public class LoadCarListRequest : MellatecRequest
    {
        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }

        [DataMember]
        public string StartDate { get; set; }

        [DataMember]
        public string EndDate { get; set; }
    }

    [DataContract]
    public class SetLoadCarExpectSendTimeRequest : MellatecRequest
    {
        /// <summary>
        /// Here RecordId is a plain Guid, so it cannot be null, unlike the Guid? in the load
        /// requests above.
        /// </summary>
        [DataMember]
        public Guid RecordId { get; set; }

        /// <summary>
        /// The expected time travels as a string, not as a DateTime.
        /// </summary>
        [DataMember]
        public string ExpectTime { get; set; }
    }

    /// <summary>
    /// Adds a long StorageId to the OrderNo and RecordId pair of the load requests.
    /// </summary>
    [DataContract]
    public class TranferLoadRequest : MellatecRequest
    {
        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public Guid? RecordId { get; set; }

        [DataMember]
        public long StorageId { get; set; }
    }

    [DataContract]
    public class TransferLoadListRequest : MellatecRequest
    {
        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }

        /// <summary>
        /// TargetWarehouseId is nullable, so it can be left out, while WarehouseId is an int that
        /// defaults to 0.
        /// </summary>
        [DataMember]
        public int? TargetWarehouseId { get; set; }

        [DataMember]
        public string StartDate { get; set; }

        [DataMember]
        public string EndDate { get; set; }

        /// <summary>
        /// These five string filters are all optional and are null when a client does not send
        /// them.
        /// </summary>
        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public string CollectNo { get; set; }

        [DataMember]
        public string BoxNo { get; set; }

        [DataMember]
        public string ExOrderNo { get; set; }

        [DataMember]
        public string CollectBoxNo { get; set; }
    }

    [DataContract]
    public class TransferConfirmStockOutRequest : MellatecRequest
    {
        [DataMember]
        public Guid RecordId { get; set; }

        [DataMember]
        public string CarOrderNo { get; set; }

        /// <summary>
        /// StockOutOn is a string, like the other dates in this file.
        /// </summary>
        [DataMember]
        public string StockOutOn { get; set; }
    }
}
