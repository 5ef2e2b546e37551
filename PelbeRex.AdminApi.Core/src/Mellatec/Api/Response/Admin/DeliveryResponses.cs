/*
 * Response contracts for cross-border delivery handling: counts and number lists per order type,
 * full order detail with boxes and images, and the waiting-order list with its pick-up types. Bare
 * results cover picking by box serial and releasing cargo. All derive from MellatecResponse and
 * serialize only the members marked DataMember.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain;
using Mellatec.Api.Domain.Admin;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class GetTransnationalOrderAmountByTypeResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }
    }

    [DataContract]
    public class GetTransnationalOrderDetailByTypeResponse : MellatecResponse
    {
        [DataMember]
        public List<string> List { get; set; }
    }

    [DataContract]
    public class GetTransnationalOrderDetailResponse : MellatecResponse
    {
        [DataMember]
        public string CustomerCode { get; set; }

        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public string PickUpPerson { get; set; }

        [DataMember]
        public string LoadCarPerson { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public string ReceiverName { get; set; }

        /// <summary>
        /// Numeric partner of Status, just as PickUpTypeId is of PickUpType, held as a byte (0 to
        /// 255). The text and the id are separate members, and nothing here keeps them consistent.
        /// </summary>
        [DataMember]
        public byte StatuId { get; set; }

        [DataMember]
        public string PickUpType { get; set; }

        [DataMember]
        public byte PickUpTypeId { get; set; }

        /// <summary>
        /// Coordinates are carried as strings here, unlike the decimal LatSize and LngSize of
        /// TransferOfDetailResponse.WarehouseSite, so this contract enforces no numeric format.
        /// </summary>
        [DataMember]
        public string LatSize { get; set; }

        [DataMember]
        public string LngSize { get; set; }

        [DataMember]
        public int RemindCount { get; set; }

        /// <summary>
        /// Null when no value was set, while RemindCount beside it defaults to 0.
        /// </summary>
        [DataMember]
        public DateTime? LastRemindTime { get; set; }

        [DataMember]
        public DateTime? DeliveryArriveTime { get; set; }

        [DataMember]
        public List<TransportBox> Boxes { get; set; }

        [DataMember]
        public List<string> ImgUrls { get; set; }

        [DataMember]
        public List<string> ArchiveImgUrls { get; set; }
    }

    [DataContract]
    public class GetWaitTransnationalOrderListResponse : MellatecResponse
    {
        [DataMember]
        public List<WaitTransnationalOrder> WaitTransnationalOrderList { get; set; }

        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public List<AdminPickUpType> TypeList { get; set; }
    }

    [DataContract]
    public class PickGoodsByBoxSerailResponse : MellatecResponse
    {
    }

    [DataContract]
    public class ReleaseCargoResponse : MellatecResponse
    {
    }
}
