/*
 * Response contracts for the transfer car-loading flow: a queried list of loads, one load's detail
 * with flags for which actions to show, and the id of a newly added main record. Bare results
 * cover edit, add detail, send, remove and return. The using for Mellatec.Api.Response.Admin
 * brings in TransferOfQueryListResponse, whose row type the detail response reuses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Response.Admin;

namespace Mellatec.Api.Response.Admin.Transfer
{
    [DataContract]
    public class LoadCarOfQueryListResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<DetailList> DetailsList { get; set; }

        /// <summary>
        /// Nested row type with no attributes, so all public properties serialize. StatuId is an
        /// int and StatuName its text, sent side by side.
        /// </summary>
        public class DetailList
        {
            public Guid UniqueId { get; set; }
            public string SerialNo { get; set; }
            public string RouteName { get; set; }
            public string CarNumName { get; set; }
            public string DriverName { get; set; }
            public string DriverTel { get; set; }
            public DateTime? SendGoodTime { get; set; }
            public int StatuId { get; set; }
            public string StatuName { get; set; }
            public string OperationName { get; set; }
            public DateTime OperationTime { get; set; }
        }
    }

    [DataContract]
    public class LoadCarOfDetailResponse : MellatecResponse
    {
        /// <summary>
        /// ShowEdite, ShowScan and ShowSendGood are independent booleans that default to false, and
        /// nothing here derives them from StatusId.
        /// </summary>
        [DataMember]
        public bool ShowEdite { get; set; }

        [DataMember]
        public bool ShowScan { get; set; }

        [DataMember]
        public bool ShowSendGood { get; set; }

        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public string CarNumName { get; set; }

        [DataMember]
        public string DriverName { get; set; }

        [DataMember]
        public string DriverTel { get; set; }

        [DataMember]
        public DateTime? SendGoodTime { get; set; }

        [DataMember]
        public string RouteName { get; set; }

        [DataMember]
        public int StatusId { get; set; }

        /// <summary>
        /// Rows use TransferOfQueryListResponse.DetailList (transfer number, warehouses, status),
        /// not LoadCarOfQueryListResponse.DetailList, so they carry no car, driver or route fields.
        /// </summary>
        [DataMember]
        public List<TransferOfQueryListResponse.DetailList> DetailsList { get; set; }
    }

    [DataContract]
    public class LoadCarOfAddMainResponse : MellatecResponse
    {
        /// <summary>
        /// The new record's id is sent as a string, though other ids in these responses are Guid.
        /// </summary>
        [DataMember]
        public string RecordUniqueId { get; set; }
    }

    [DataContract]
    public class LoadCarOfEditResponse : MellatecResponse
    {
    }

    [DataContract]
    public class LoadCarOfAddDetailResponse : MellatecResponse
    {
    }

    [DataContract]
    public class LoadCarOfSendGoodResponse : MellatecResponse
    {
    }

    [DataContract]
    public class LoadCarOfRemoveResponse : MellatecResponse
    {
    }

    [DataContract]
    public class LoadCarOfReturnResponse : MellatecResponse
    {
    }
}
