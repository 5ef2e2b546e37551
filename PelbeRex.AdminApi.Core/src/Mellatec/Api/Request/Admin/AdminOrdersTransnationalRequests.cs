/*
 * Request contracts for transnational orders, picked-up delivery orders, operation lists and self
 * pick-up. Paging and date filters appear in two forms. GetWaitTransnationalOrderListRequest and
 * OperationListRequest use int paging and DateTime? dates, while MyPickUpDeliveryOrderRequest
 * sends paging and dates as strings.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin
{
    /// <summary>
    /// Has the same members as GetTransnationalOrderDetailByTypeRequest: an int TypeId and an
    /// optional RecordId.
    /// </summary>
    [DataContract]
    public class GetTransnationalOrderAmountByTypeRequest : MellatecRequest
    {
        [DataMember]
        public int TypeId { get; set; }

        /// <summary>
        /// Guid? lets a caller leave the record out as null, which no Guid value can stand for.
        /// </summary>
        [DataMember]
        public Guid? RecordId { get; set; }
    }

    [DataContract]
    public class GetTransnationalOrderDetailByTypeRequest : MellatecRequest
    {
        [DataMember]
        public int TypeId { get; set; }

        [DataMember]
        public Guid? RecordId { get; set; }
    }

    [DataContract]
    public class GetTransnationalOrderDetailRequest : MellatecRequest
    {
        [DataMember]
        public string OrderNo { get; set; }
    }

    [DataContract]
    public class GetWaitTransnationalOrderListRequest : MellatecRequest
    {
        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int PageIndex { get; set; }
    }

    [DataContract]
    public class MyPickUpDeliveryOrderRequest : MellatecRequest
    {
        /// <summary>
        /// PageSize, PageIndex, StartDate and EndDate are all strings here, so clients send them as
        /// text and not as numbers or dates.
        /// </summary>
        [DataMember]
        public string PageSize { get; set; }

        [DataMember]
        public string PageIndex { get; set; }

        [DataMember]
        public string StartDate { get; set; }

        [DataMember]
        public string EndDate { get; set; }

        [DataMember]
        public int WareId { get; set; }

        /// <summary>
        /// StatuId is a byte, in the range 0 to 255, and defaults to 0 when it is not sent.
        /// </summary>
        [DataMember]
        public byte StatuId { get; set; }
    }

    /// <summary>
    /// Declares no members; the inherited request members are all it sends.
    /// </summary>
    [DataContract]
    public class WaitPickUpDeliveryOrderRequest : MellatecRequest
    {
    }

    [DataContract]
    public class OperationListRequest : MellatecRequest
    {
        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int PageIndex { get; set; }

        /// <summary>
        /// Both bounds are DateTime?, so each one may be sent or left null on its own.
        /// </summary>
        [DataMember]
        public DateTime? DateFrom { get; set; }

        [DataMember]
        public DateTime? DateTo { get; set; }

        [DataMember]
        public byte TypeId { get; set; }

        /// <summary>
        /// TypeId and BoxTypeId are both bytes, so each is 0 when it is not sent.
        /// </summary>
        [DataMember]
        public byte BoxTypeId { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }
    }

    [DataContract]
    public class PickUpBySelfRequest : MellatecRequest
    {
        [DataMember]
        public string SerialNo { get; set; }

        /// <summary>
        /// TypeId is a byte that goes beside a single SerialNo and WareHouseId, the same spelling
        /// as in ScanCollectSerialNoRequest.
        /// </summary>
        [DataMember]
        public byte TypeId { get; set; }

        [DataMember]
        public int WareHouseId { get; set; }
    }
}
