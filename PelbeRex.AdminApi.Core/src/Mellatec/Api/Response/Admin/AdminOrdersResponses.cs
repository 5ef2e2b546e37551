/*
 * Data-contract response shapes for the admin order endpoints: abroad receipt detail, stock-out
 * order lookup, box and operation lists, and several action results. Types that add no members
 * return only what MellatecResponse carries. Each list response pairs a collection with a separate
 * count field, and nothing here ties that count to the collection's length.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain;
using Mellatec.Data.SqlClient;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class AdminAbroadReceiveDetailResponse : MellatecResponse
    {
        [DataMember]
        public byte AbroadCompanyId { get; set; }

        [DataMember]
        public string RecordId { get; set; }

        [DataMember]
        public string ReceivedOn { get; set; }

        [DataMember]
        public decimal? TotalWeight { get; set; }

        [DataMember]
        public decimal? TotalVolume { get; set; }

        [DataMember]
        public List<StockOutCollectBox> CollectBoxList { get; set; }

        /// <summary>
        /// Set independently of CollectBoxList, since nothing in this class computes it from the
        /// list, so code that fills one must also fill the other.
        /// </summary>
        [DataMember]
        public int CollectBoxCount { get; set; }
    }

    [DataContract]
    public class GetStockOutOrderResponse : MellatecResponse
    {
        [DataMember]
        public string StockOutSerialNo { get; set; }

        [DataMember]
        public string CreatedOn { get; set; }

        [DataMember]
        public string WarehouseName { get; set; }

        [DataMember]
        public byte TipCode { get; set; }
    }

    [DataContract]
    public class BoxListResponse : MellatecResponse
    {
        [DataMember]
        public List<TransportBox> TransportBoxList { get; set; }

        [DataMember]
        public int Count { get; set; }
    }

    [DataContract]
    public class SendVerifyCodeResponse : MellatecResponse
    {
    }

    [DataContract]
    public class OperationListResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<OperationRecord> OperationRecordList { get; set; }
    }

    [DataContract]
    public class CreateOperationResponse : MellatecResponse
    {
    }

    [DataContract]
    public class PickGoodsResponse : MellatecResponse
    {
    }

    [DataContract]
    public class RemoveBoxFromOrderResponse : MellatecResponse
    {
        /// <summary>
        /// Nested enum with five explicit values. It is not a DataMember, so it adds no payload
        /// field and only gives code a named set of these numbers.
        /// </summary>
        public enum MellatecBoxInfo
        {
            No104 = 104,
            No105 = 105,
            No106 = 106,
            No107 = 107,
            No109 = 109
        }
    }

    [DataContract]
    public class SignForPackageResponse : MellatecResponse
    {
        [DataMember]
        public string ExpressNo { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value serializes as DateTime.MinValue rather than being
        /// absent.
        /// </summary>
        [DataMember]
        public DateTime SignInOn { get; set; }

        [DataMember]
        public string OwnerType { get; set; }

        [DataMember]
        public byte OwnerTypeId { get; set; }

        [DataMember]
        public byte TipCode { get; set; }
    }
}
