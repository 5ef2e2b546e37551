/*
 * Response contracts for loading cars and transfer loads: a single load with its orders, paged
 * load lists, transfer load detail, and the confirm-stock-out result. LoadCar and TransferDetail
 * carry no data-contract attributes. As element types of DataMember lists, they are written with
 * every public property under the serializer's plain-type rules.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain.Admin;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class LoadCarResponse : MellatecResponse
    {
        [DataMember]
        public string SerialNo { get; set; }

        [DataMember]
        public Guid RecordId { get; set; }

        [DataMember]
        public string OperationName { get; set; }

        /// <summary>
        /// HasOutCount and WaitOutCount are separate inputs and are not derived from OrderList
        /// here.
        /// </summary>
        [DataMember]
        public int HasOutCount { get; set; }

        [DataMember]
        public int WaitOutCount { get; set; }

        [DataMember]
        public DateTime? ExpectSendTime { get; set; }

        [DataMember]
        public List<WaitTransnationalOrder> OrderList { get; set; }
    }

    [DataContract]
    public class LoadCarListResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<LoadCar> List { get; set; }
    }

    /// <summary>
    /// Shared row type, listed by both LoadCarListResponse and TransferLoadListResponse.
    /// </summary>
    public class LoadCar
    {
        public string SerialNo { get; set; }
        public string OperationName { get; set; }
        public DateTime OperationTime { get; set; }
        public string WareHouseName { get; set; }
        public Guid UniqueId { get; set; }
        public int WarehouseId { get; set; }
        public string StatuName { get; set; }
    }

    [DataContract]
    public class TransferLoadDetailResponse : MellatecResponse
    {
        [DataMember]
        public string SerialNo { get; set; }

        [DataMember]
        public Guid RecordId { get; set; }

        /// <summary>
        /// Held as int here, while the other TipCode members in these responses are byte.
        /// </summary>
        [DataMember]
        public int TipCode { get; set; }

        [DataMember]
        public DateTime? StockOutOn { get; set; }

        /// <summary>
        /// Held as long, unlike the int warehouse ids used elsewhere in these responses.
        /// </summary>
        [DataMember]
        public long StorageId { get; set; }

        [DataMember]
        public string CardOrderNo { get; set; }

        [DataMember]
        public string TargetWarehouseName { get; set; }

        [DataMember]
        public List<TransferDetail> OrderList { get; set; }
    }

    /// <summary>
    /// Has the same properties as TransferOfMoveWarehouseResponse.DetailList but is a separate
    /// type, so changing one does not change the other.
    /// </summary>
    public class TransferDetail
    {
        public Guid UniqueId { get; set; }
        public string BusinessNo { get; set; }
        public int BusinessTypeId { get; set; }
        public string BusinessTypeName { get; set; }
        public string OperationName { get; set; }
        public DateTime LoadCarTime { get; set; }
    }

    [DataContract]
    public class TransferLoadListResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<LoadCar> List { get; set; }
    }

    [DataContract]
    public class TransferConfirmStockOutResponse : MellatecResponse
    {
    }
}
