/*
 * Response contracts for the local express module: operation results, express and collection-box
 * lists, stock-out check lists, freight price, express detail with items and pictures, status
 * logs, customer identity data, and release of packages by mobile. The detail responses and the
 * list row types repeat many of the same warehouse and weight fields, but each is its own class,
 * so a change to one is not picked up by the others. Responses derive from MellatecResponse and
 * publish only DataMember properties. The plain row types at the end have no attributes and
 * serialize all public properties when they appear in a DataMember list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class OperResultValueResponse : MellatecResponse
    {
        /// <summary>
        /// The name stays OkStaus. No DataMember Name is given, so that spelling is also the
        /// serialized member name.
        /// </summary>
        [DataMember]
        public int OkStaus { get; set; }

        [DataMember]
        public string StatusErrorcode { get; set; }

        /// <summary>
        /// Held as int here, while ExpressModelResponse, ReleasePackages, BusinessExpressList and
        /// ExpressLog use byte for the member of the same name.
        /// </summary>
        [DataMember]
        public int ExpressStatuId { get; set; }
    }

    /// <summary>
    /// Not a MellatecResponse and has no data-contract attributes, so it only groups three values
    /// in code. Its ExpressStatuId is int, like the one in OperResultValueResponse.
    /// </summary>
    public class OperAfterGetExpressModelResponse
    {
        public int ExpressStatuId { get; set; }
        public long CustomerId { get; set; }
        public Guid ExpressId { get; set; }
    }

    [DataContract]
    public class ExpressListResponse : MellatecResponse
    {
        /// <summary>
        /// TotalCount is set independently of BusinessExpressList, and nothing here makes the two
        /// agree.
        /// </summary>
        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public List<BusinessExpressList> BusinessExpressList { get; set; }
    }

    [DataContract]
    public class StockOutCollectBoxesListResponse : MellatecResponse
    {
        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public List<StockOutCollectBoxesList> StockOutCollectBoxesList { get; set; }
    }

    [DataContract]
    public class StockOutCheckInfoListResponse : MellatecResponse
    {
        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public List<StockOutCheckInfoList> StockOutCheckInfoList { get; set; }
    }

    [DataContract]
    public class GetBusinessExpressPriceResponse : MellatecResponse
    {
        /// <summary>
        /// Non-nullable, so a response without a computed price still carries 0 rather than an
        /// empty value.
        /// </summary>
        [DataMember]
        public decimal FreightAmount { get; set; }
    }

    [DataContract]
    public class ExpressModelResponse : MellatecResponse
    {
        [DataMember]
        public Guid ExpressId { get; set; }

        [DataMember]
        public string ExpressNo { get; set; }

        [DataMember]
        public string CustomerCode { get; set; }

        [DataMember]
        public string CustomerName { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }

        [DataMember]
        public string WarehouseName { get; set; }

        /// <summary>
        /// Nullable, unlike WarehouseId, so an express without a target can send null here, while
        /// WarehouseId always holds a number (0 by default).
        /// </summary>
        [DataMember]
        public int? TargetWarehouseId { get; set; }

        [DataMember]
        public string TargetWarehouseName { get; set; }

        [DataMember]
        public byte ExpressStatuId { get; set; }

        [DataMember]
        public int? ExpressTypeId { get; set; }

        [DataMember]
        public int? ExpressModeId { get; set; }

        /// <summary>
        /// Stored as a byte (0 to 255), while ExpressTypeId and ExpressModeId above are nullable
        /// ints.
        /// </summary>
        [DataMember]
        public byte PayTypeId { get; set; }

        [DataMember]
        public string CurrencyCode { get; set; }

        [DataMember]
        public decimal? GoodAmount { get; set; }

        [DataMember]
        public decimal? FreightAmount { get; set; }

        [DataMember]
        public decimal? Weight { get; set; }

        [DataMember]
        public decimal? Volume { get; set; }

        [DataMember]
        public string Remark { get; set; }

        [DataMember]
        public string CustomerRemark { get; set; }

        [DataMember]
        public int? BillingMethod { get; set; }

        [DataMember]
        public byte? PickupMethodId { get; set; }

        /// <summary>
        /// CodAmount and IsCodFreightDeduction are both nullable and independent, and nothing here
        /// requires one to be set when the other is.
        /// </summary>
        [DataMember]
        public decimal? CodAmount { get; set; }

        [DataMember]
        public bool? IsCodFreightDeduction { get; set; }

        [DataMember]
        public string SendName { get; set; }

        [DataMember]
        public string SendMobile { get; set; }

        [DataMember]
        public string SendAddress { get; set; }

        [DataMember]
        public string ReceiverName { get; set; }

        [DataMember]
        public string ReceiverMobile { get; set; }

        [DataMember]
        public string ReceiverAddress { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so an unset value goes out as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime CreatedOn { get; set; }

        [DataMember]
        public string CreatedByName { get; set; }

        /// <summary>
        /// Item rows use ExpressPackageItemsModel, which only inherits ExpressPackageItem, so their
        /// shape follows that domain type.
        /// </summary>
        [DataMember]
        public List<ExpressPackageItemsModel> ListExpressPackageItemsModel { get; set; }

        [DataMember]
        public List<ExpressPicDto> ListExpressPic { get; set; }
    }

    [DataContract]
    public class ExpressLogModelResponse : MellatecResponse
    {
        [DataMember]
        public List<ExpressLog> ExpressLoglist { get; set; }
    }

    /// <summary>
    /// Every member here is a DataMember, so the identity number and both image URLs are serialized
    /// together with the customer and express keys.
    /// </summary>
    [DataContract]
    public class CustomerIdentityInfoesForExpressIdResponse : MellatecResponse
    {
        [DataMember]
        public Guid ExpressId { get; set; }

        [DataMember]
        public string ExpressNo { get; set; }

        [DataMember]
        public long CustomerId { get; set; }

        [DataMember]
        public string CustomerCode { get; set; }

        [DataMember]
        public string CustomerName { get; set; }

        [DataMember]
        public string RealName { get; set; }

        [DataMember]
        public string IdentityNo { get; set; }

        [DataMember]
        public string FrontImageUrl { get; set; }

        [DataMember]
        public string BackImageUrl { get; set; }
    }

    [DataContract]
    public class StockOutCollectBoxesModelResponse : MellatecResponse
    {
        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public string CollectSerialNo { get; set; }

        /// <summary>
        /// Nullable, unlike UniqueId, so the box can be sent without a check id.
        /// </summary>
        [DataMember]
        public Guid? CheckUniqueId { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }

        [DataMember]
        public string WarehouseName { get; set; }

        [DataMember]
        public int? TargetWarehouseId { get; set; }

        [DataMember]
        public string TargetWarehouseName { get; set; }

        [DataMember]
        public byte InStockStatusId { get; set; }

        [DataMember]
        public int TotalPcs { get; set; }

        [DataMember]
        public decimal? TotalWeight { get; set; }

        [DataMember]
        public decimal? TotalVolume { get; set; }

        /// <summary>
        /// Rows reuse BusinessExpressList, the same row type that ExpressListResponse returns.
        /// </summary>
        [DataMember]
        public List<BusinessExpressList> BusinessExpressList { get; set; }
    }

    [DataContract]
    public class StockOutCheckInfoModelResponse : MellatecResponse
    {
        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }

        [DataMember]
        public string WarehouseName { get; set; }

        [DataMember]
        public int? TargetWarehouseId { get; set; }

        [DataMember]
        public string TargetWarehouseName { get; set; }

        [DataMember]
        public int TotalPcs { get; set; }

        [DataMember]
        public decimal? TotalWeight { get; set; }

        [DataMember]
        public decimal? TotalVolume { get; set; }

        [DataMember]
        public DateTime CreatedOn { get; set; }

        [DataMember]
        public string CreatedByName { get; set; }

        /// <summary>
        /// Rows reuse StockOutCollectBoxesList, the row type of StockOutCollectBoxesListResponse.
        /// </summary>
        [DataMember]
        public List<StockOutCollectBoxesList> StockOutCollectBoxesList { get; set; }
    }

    [DataContract]
    public class ReleasePackageByMobileResponse : MellatecResponse
    {
        /// <summary>
        /// Count is a separate member from List and is not computed from it.
        /// </summary>
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<ReleasePackages> List { get; set; }
    }

    /// <summary>
    /// Plain row type with no attributes, so as the element type of a DataMember list every public
    /// property is serialized. IsNeedPay is a plain bool and NeedPayAmount is nullable, and nothing
    /// here keeps the amount null when IsNeedPay is false.
    /// </summary>
    public class ReleasePackages
    {
        public Guid ExpressId { get; set; }
        public string ExpressNo { get; set; }
        public string CustomerName { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverMobile { get; set; }
        /// <summary>
        /// Non-nullable here, while the other express rows and responses hold TargetWarehouseId as
        /// int?, so a missing target shows as 0.
        /// </summary>
        public int TargetWarehouseId { get; set; }
        public byte ExpressStatuId { get; set; }
        public byte PayTypeId { get; set; }
        public decimal? FreightAmount { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool IsNeedPay { get; set; }
        public decimal? NeedPayAmount { get; set; }
    }

    public class BusinessExpressList
    {
        public Guid ExpressId { get; set; }
        public string ExpressNo { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public int WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public int? TargetWarehouseId { get; set; }
        public string TargetWarehouseName { get; set; }
        public byte ExpressStatuId { get; set; }
        public byte PayTypeId { get; set; }
        public decimal? FreightAmount { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Volume { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverMobile { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>
    /// Row form of StockOutCollectBoxesModelResponse without CheckUniqueId and the express list,
    /// plus CreatedOn and CreatedByName.
    /// </summary>
    public class StockOutCollectBoxesList
    {
        public Guid UniqueId { get; set; }
        public string CollectSerialNo { get; set; }
        public int WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public int? TargetWarehouseId { get; set; }
        public string TargetWarehouseName { get; set; }
        public byte InStockStatusId { get; set; }
        public int TotalPcs { get; set; }
        public decimal? TotalWeight { get; set; }
        public decimal? TotalVolume { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedByName { get; set; }
    }

    /// <summary>
    /// Row form of StockOutCheckInfoModelResponse without the box list, plus FreightTypeName and
    /// FreightTypeId.
    /// </summary>
    public class StockOutCheckInfoList
    {
        public Guid UniqueId { get; set; }
        public string OrderNo { get; set; }
        public int WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public int? TargetWarehouseId { get; set; }
        public string TargetWarehouseName { get; set; }
        public int TotalPcs { get; set; }
        public decimal? TotalWeight { get; set; }
        public decimal? TotalVolume { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedByName { get; set; }
        public string FreightTypeName { get; set; }
        public byte FreightTypeId { get; set; }
    }

    public class ExpressPackageItemsModel : Mellatec.Api.Domain.Express.ExpressPackageItem
    {
    }

    /// <summary>
    /// Pairs each ImageUrl with a byte TypeId. Nothing here interprets the TypeId values.
    /// </summary>
    public class ExpressPicDto
    {
        public string ImageUrl { get; set; }
        public byte TypeId { get; set; }
    }

    /// <summary>
    /// One status-log entry, with a non-nullable OperationOn and a nullable TargetWarehouseId,
    /// matching the warehouse fields of the express detail.
    /// </summary>
    public class ExpressLog
    {
        public byte ExpressStatuId { get; set; }
        public int WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public int? TargetWarehouseId { get; set; }
        public string TargetWarehouseName { get; set; }
        public string OperationName { get; set; }
        public DateTime OperationOn { get; set; }
    }
}
