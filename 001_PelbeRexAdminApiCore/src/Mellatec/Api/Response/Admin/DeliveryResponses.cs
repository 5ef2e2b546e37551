using System.Collections.Generic;
using System.Runtime.Serialization;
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
