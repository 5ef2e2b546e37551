using System;
using System.Runtime.Serialization;

namespace Mellatec.Api.Domain
{
    [DataContract]
    public class Warehouse
    {
        [DataMember]
        public long WarehouseId { get; set; }

        [DataMember]
        public string WarehouseName { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public bool IsAbroad { get; set; }

        [DataMember]
        public bool IsForTest { get; set; }

        [DataMember]
        public bool IsNative { get; set; }

        [DataMember]
        public bool IsAgent { get; set; }

        [DataMember]
        public bool IsFenCang { get; set; }

        [DataMember]
        public bool IsZongCang { get; set; }
    }

    public class Application
    {
        public int ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public Guid UniqueId { get; set; }
    }
}
