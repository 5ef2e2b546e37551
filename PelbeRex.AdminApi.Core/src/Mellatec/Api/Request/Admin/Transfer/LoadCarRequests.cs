/*
 * Request contracts for transfer car loads: querying by route, reading and editing a load record,
 * adding a main record or a detail, removing a record and returning a transfer. Records are named
 * by string ids (RecordUniqueId), not Guids. Query dates are strings, while the edit request takes
 * a DateTime? send time.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin.Transfer
{
    [DataContract]
    public class LoadCarOfQueryListRequest : MellatecRequest
    {
        /// <summary>
        /// RouteId is a string here and in LoadCarOfAddMainRequest.
        /// </summary>
        [DataMember]
        public string RouteId { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public string StartDate { get; set; }

        [DataMember]
        public string EndDate { get; set; }

        [DataMember]
        public string TransferNo { get; set; }

        [DataMember]
        public string SerialNo { get; set; }
    }

    /// <summary>
    /// Pages the details of one record.
    /// </summary>
    [DataContract]
    public class LoadCarOfDetailRequest : MellatecRequest
    {
        [DataMember]
        public string RecordUniqueId { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int PageIndex { get; set; }
    }

    [DataContract]
    public class LoadCarOfEditRequest : MellatecRequest
    {
        [DataMember]
        public string RecordUniqueId { get; set; }

        [DataMember]
        public string CarNumName { get; set; }

        [DataMember]
        public string DriverName { get; set; }

        [DataMember]
        public string DriverTel { get; set; }

        /// <summary>
        /// A nullable DateTime, so the send time may be left null while the other fields are
        /// edited.
        /// </summary>
        [DataMember]
        public DateTime? SendGoodTime { get; set; }
    }

    /// <summary>
    /// Adds a transfer number to an existing record, while LoadCarOfAddMainRequest below creates
    /// one from a route, a transfer number and car and driver data.
    /// </summary>
    [DataContract]
    public class LoadCarOfAddDetailRequest : MellatecRequest
    {
        [DataMember]
        public string RecordUniqueId { get; set; }

        [DataMember]
        public string TransferNo { get; set; }
    }

    [DataContract]
    public class LoadCarOfAddMainRequest : MellatecRequest
    {
        [DataMember]
        public string RouteId { get; set; }

        [DataMember]
        public string TransferNo { get; set; }

        [DataMember]
        public string CarNumName { get; set; }

        [DataMember]
        public string DriverName { get; set; }

        [DataMember]
        public string DriverTel { get; set; }
    }

    [DataContract]
    public class LoadCarOfRemoveRequest : MellatecRequest
    {
        [DataMember]
        public string RecordUniqueId { get; set; }
    }

    [DataContract]
    public class LoadCarOfReturnRequest : MellatecRequest
    {
        [DataMember]
        public string TransferNo { get; set; }

        /// <summary>
        /// ReturnReasonId is an int, while SetOrderReturnWarehouseRequest uses a byte ReasonId.
        /// </summary>
        [DataMember]
        public int ReturnReasonId { get; set; }
    }
}
