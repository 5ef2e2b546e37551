/*
 * Response contracts for the abroad receive record list, whose total count is set apart from the
 * list, and for a stock-out check lookup that returns its id, order number, collect count and a
 * byte TipCode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class AdminAbroadReceiveRecordListResponse : MellatecResponse
    {
        [DataMember]
        public List<AdminAbroadReceiveReord> AdminAbroadReceiveRecordList { get; set; }

        [DataMember]
        public int TotalCount { get; set; }
    }

    [DataContract]
    public class GetStockOutCheckInfoResponse : MellatecResponse
    {
        [DataMember]
        public Guid CheckUniqueId { get; set; }

        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public int CollectCount { get; set; }

        [DataMember]
        public byte TipCode { get; set; }
    }
}
