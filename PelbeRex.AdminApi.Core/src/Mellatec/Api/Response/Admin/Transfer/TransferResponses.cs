/*
 * Response contracts for transfers: creation, location exception, send-goods removal, release,
 * moving warehouse, transfer detail with pictures and site contact, removal history, logistic box
 * detail, merge, and send goods. Several responses nest their own DetailList class. Each is scoped
 * by its outer type and must be named through it, as TransferOfDetailResponse does with
 * TransferOfMoveWarehouseResponse.DetailList. Types with no members return only the base response.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Response.Admin.Transfer
{
    [DataContract]
    public class TransferOfCreatedResponse : MellatecResponse
    {
    }

    [DataContract]
    public class TransferOfLocationExecptionResponse : MellatecResponse
    {
    }

    [DataContract]
    public class TransferOfSendGoodRemoveResponse : MellatecResponse
    {
    }

    [DataContract]
    public class TransferOfReleaseResponse : MellatecResponse
    {
    }

    [DataContract]
    public class TransferOfMoveWarehouseResponse : MellatecResponse
    {
        [DataMember]
        public string SerialNo { get; set; }

        [DataMember]
        public int Count { get; set; }

        /// <summary>
        /// Count and DetailsList are set independently, and nothing here computes one from the
        /// other.
        /// </summary>
        [DataMember]
        public List<DetailList> DetailsList { get; set; }

        public class DetailList
        {
            public Guid UniqueId { get; set; }
            public string BusinessNo { get; set; }
            public int BusinessTypeId { get; set; }
            public string BusinessTypeName { get; set; }
            public string OperationName { get; set; }
            public DateTime LoadCarTime { get; set; }
        }
    }

    [DataContract]
    public class TransferOfDetailResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public string SerialNo { get; set; }

        [DataMember]
        public List<string> PictureUrlList { get; set; }

        /// <summary>
        /// Reuses the move-warehouse row type, so a field added there also appears here.
        /// </summary>
        [DataMember]
        public List<TransferOfMoveWarehouseResponse.DetailList> DetailsList { get; set; }

        /// <summary>
        /// A single nested object, not a list, and null when not set.
        /// </summary>
        [DataMember]
        public WarehouseSite WarehouseSites { get; set; }

        public class WarehouseSite
        {
            public string HouseNumUrl { get; set; }
            public string Contacts { get; set; }
            public string ContactsOfTel { get; set; }
            public string ContactsOfAddress { get; set; }
            /// <summary>
            /// Coordinates are non-nullable decimal, so an unset site gives 0 and 0 rather than no
            /// value.
            /// </summary>
            public decimal LatSize { get; set; }
            public decimal LngSize { get; set; }
        }
    }

    [DataContract]
    public class TransferOfDetailRemoveListResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<DetailList> DetailsList { get; set; }

        public class DetailList
        {
            public string BusinessNo { get; set; }
            /// <summary>
            /// Held as a byte here, while the move-warehouse row holds BusinessTypeId as an int.
            /// </summary>
            public byte BusinessTypeId { get; set; }
            public string BusinessTypeName { get; set; }
            public string OperationName { get; set; }
            /// <summary>
            /// Nullable, unlike the DateTime times in the other DetailList types, so a removal row
            /// may carry no operation time.
            /// </summary>
            public DateTime? OperationTime { get; set; }
            public string RemoveReason { get; set; }
        }
    }

    [DataContract]
    public class TransferOfLogisticDetailResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<DetailList> DetailsList { get; set; }

        public class DetailList
        {
            public Guid UniqueId { get; set; }
            public string BoxNo { get; set; }
            public string WBoxNo { get; set; }
            public string LBoxNo { get; set; }
            /// <summary>
            /// IsLoadCar is a string, not a bool, so its values are whatever text is written into
            /// it.
            /// </summary>
            public string IsLoadCar { get; set; }
        }
    }

    [DataContract]
    public class TransferOfMergeResponse : MellatecResponse
    {
        /// <summary>
        /// Carries a single Model rather than a list. Model has the fields of
        /// TransferOfSendGoodResponse.DetailList plus TargetWarehouseId and StorageId.
        /// </summary>
        [DataMember]
        public Model ModelInfo { get; set; }

        public class Model
        {
            public Guid UniqueId { get; set; }
            public string BusinessNo { get; set; }
            public string BusinessTypeName { get; set; }
            public string TransferTypeName { get; set; }
            public string WareHouseName { get; set; }
            public string TargetWarehouseName { get; set; }
            public string SignName { get; set; }
            /// <summary>
            /// Non-nullable, so an unset SignTime serializes as DateTime.MinValue.
            /// </summary>
            public DateTime SignTime { get; set; }
            public bool IsShare { get; set; }
            public int TargetWarehouseId { get; set; }
            /// <summary>
            /// Held as a long, as in TransferLoadDetailResponse.
            /// </summary>
            public long StorageId { get; set; }
        }
    }

    [DataContract]
    public class TransferOfSendGoodResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<DetailList> DetailsList { get; set; }

        public class DetailList
        {
            public Guid UniqueId { get; set; }
            public string BusinessNo { get; set; }
            public string BusinessTypeName { get; set; }
            public string TransferTypeName { get; set; }
            public string WareHouseName { get; set; }
            public string TargetWarehouseName { get; set; }
            public string SignName { get; set; }
            public DateTime SignTime { get; set; }
            public bool IsShare { get; set; }
        }
    }
}
