/*
 * Defines the warehouse data contract: its identity, type flags, names in several languages,
 * contact details and sort order. Only DataMember properties take part in data contract
 * serialization. Application is a plain holder with no attributes.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec.Api.Domain
{
    [DataContract]
    public class Warehouse
    {
        /// <summary>
        /// This is a long here, while GetStorageListByWareHouseId takes an int warehouse id.
        /// </summary>
        [DataMember]
        public long WarehouseId { get; set; }

        [DataMember]
        public string WarehouseName { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        /// <summary>
        /// The flags are independent bools, and nothing here stops combinations such as IsAbroad
        /// and IsNative both being true.
        /// </summary>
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

        [DataMember]
        public string WarehouseEnName { get; set; }

        [DataMember]
        public string WarehouseKhName { get; set; }

        [DataMember]
        public string WarehouseCode { get; set; }

        [DataMember]
        public string Consignee { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public bool IsAbroadFenCang { get; set; }

        [DataMember]
        public bool IsAbroadZongCang { get; set; }

        /// <summary>
        /// SortOrder is a long, so larger values do not overflow an int.
        /// </summary>
        [DataMember]
        public long SortOrder { get; set; }

        [DataMember]
        public byte WarehouseTypeId { get; set; }

        /// <summary>
        /// WebsiteId and RouteId are null when the warehouse has none.
        /// </summary>
        [DataMember]
        public int? WebsiteId { get; set; }

        [DataMember]
        public Guid? RouteId { get; set; }
    }

    /// <summary>
    /// Has no DataContract attribute, so it is not part of the warehouse contract.
    /// </summary>
    public class Application
    {
        public int ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public Guid UniqueId { get; set; }
    }
}
