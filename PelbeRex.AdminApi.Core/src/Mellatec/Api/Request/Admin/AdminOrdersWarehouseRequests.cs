/*
 * Request contracts for warehouse and storage lookups, scanning a box into a collect, listing
 * waiting packages and signing for package items. Each derives from MellatecRequest; the sign
 * request nests a list of WaitPackageSignItem, which is a data contract of its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin
{
    [DataContract]
    public class AdminUserWarehouseRequest : MellatecRequest
    {
        /// <summary>
        /// Spelled Type_Id with an underscore, unlike the TypeId members elsewhere.
        /// </summary>
        [DataMember]
        public byte Type_Id { get; set; }
    }

    [DataContract]
    public class AdminWarehouseStorageRequest : MellatecRequest
    {
        [DataMember]
        public int WarehouseId { get; set; }
    }

    /// <summary>
    /// Declares no members, so only the inherited request members are sent.
    /// </summary>
    [DataContract]
    public class User2WarehouseStorageRequest : MellatecRequest
    {
    }

    [DataContract]
    public class ScanBox2CollectRequest : MellatecRequest
    {
        [DataMember]
        public string BoxSerialNo { get; set; }
    }

    [DataContract]
    public class WaitPackageListRequest : MellatecRequest
    {
        /// <summary>
        /// Paging and the date range are strings, and the three text filters are plain strings that
        /// may be null.
        /// </summary>
        [DataMember]
        public string PageSize { get; set; }

        [DataMember]
        public string PageIndex { get; set; }

        [DataMember]
        public string ExpressNo { get; set; }

        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public string ShopName { get; set; }

        [DataMember]
        public string StartDate { get; set; }

        [DataMember]
        public string EndDate { get; set; }
    }

    [DataContract]
    public class WaitPackageSignRequest : MellatecRequest
    {
        [DataMember]
        public string ExpressNo { get; set; }

        /// <summary>
        /// Each item pairs a package-item Guid with an int Quantity for the package named by
        /// ExpressNo.
        /// </summary>
        [DataMember]
        public List<WaitPackageSignItem> ItemList { get; set; }
    }

    /// <summary>
    /// Marked [DataContract], so only its two [DataMember] properties are serialized.
    /// </summary>
    [DataContract]
    public class WaitPackageSignItem
    {
        [DataMember]
        public Guid PackageItemId { get; set; }

        [DataMember]
        public int Quantity { get; set; }
    }
}
