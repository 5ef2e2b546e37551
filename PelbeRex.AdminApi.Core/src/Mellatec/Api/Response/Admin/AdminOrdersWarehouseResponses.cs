/*
 * Response shapes for warehouse-side admin screens: storage lists, putting user packages into
 * collection boxes, and listing and signing packages that wait for handling. Each type derives
 * from MellatecResponse and exposes its payload through DataMember properties. Types with no
 * members report only the base outcome.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain;
using Mellatec.Data.SqlClient;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class AdminWarehouseStorageResponse : MellatecResponse
    {
        [DataMember]
        public List<Storage> StorageList { get; set; }
    }

    [DataContract]
    public class User2CollectBoxResponse : MellatecResponse
    {
        [DataMember]
        public byte TipCode { get; set; }
    }

    [DataContract]
    public class User2CollectBoxDetailResponse : MellatecResponse
    {
        [DataMember]
        public string TargetWarehouseName { get; set; }

        [DataMember]
        public string FreightType { get; set; }

        [DataMember]
        public List<CollectBoxDetail> BoxList { get; set; }
    }

    [DataContract]
    public class GetWaitPackageListResponse : MellatecResponse
    {
        [DataMember]
        public List<ShopPackage> PackageList { get; set; }

        [DataMember]
        public int TotalCount { get; set; }
    }

    [DataContract]
    public class GetWaitPackageItemListResponse : MellatecResponse
    {
        /// <summary>
        /// The element type is named Prodcut and the warehouse field below is TartWarehouse. No
        /// DataMember Name is given, so property names are the wire member names and renaming
        /// either changes the serialized contract.
        /// </summary>
        [DataMember]
        public List<Prodcut> ItemList { get; set; }

        [DataMember]
        public string ExpressNo { get; set; }

        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public Guid PackageId { get; set; }

        [DataMember]
        public string TartWarehouse { get; set; }
    }

    [DataContract]
    public class SignWaitPackageResponse : MellatecResponse
    {
    }
}
