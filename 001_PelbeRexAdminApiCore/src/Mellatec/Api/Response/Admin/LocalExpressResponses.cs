using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class StockOutCheckInfoListResponse : MellatecResponse
    {
        [DataMember]
        public List<StockOutCheckInfoList> StockOutCheckInfoList { get; set; }

        [DataMember]
        public int TotalCount { get; set; }
    }

    public class StockOutCheckInfoList
    {
        public Guid UniqueId { get; set; }
        public string OrderNo { get; set; }
        public int TotalPcs { get; set; }
        public DateTime CreatedOn { get; set; }
        public string FreightTypeName { get; set; }
        public byte FreightTypeId { get; set; }
    }
}
