using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class AdminUserWarehouseResponse : MellatecResponse
    {
        [DataMember]
        public List<Warehouse> WarehouseList { get; set; }
    }

    [DataContract]
    public class BasicDictionaryResponse : MellatecResponse
    {
        [DataMember]
        public List<BasicDictionaryInfo> BasicDictionaryList { get; set; }
    }

    [DataContract]
    public class BasicDictionaryInfo
    {
        [DataMember]
        public byte DicValue { get; set; }

        [DataMember]
        public string DicName { get; set; }

        [DataMember]
        public string DicValueObject { get; set; }

        [DataMember]
        public string Desc { get; set; }

        [DataMember]
        public string ImageUrl { get; set; }
    }
}
