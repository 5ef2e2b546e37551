/*
 * Request contracts for local express work: confirming an express with full contact, package and
 * fee data, releasing packages, listing stock-out checks and collect boxes, reading an express,
 * its log or customer identities, pricing, payment, printing and size and number confirmation.
 * Many calls reuse fields by inheritance. StockOutCheckInfoListRequest supplies paging, dates and
 * a keyword to two list requests. ExpressNoCofirmRequest, PieceLabelConfimRequest and their
 * subclasses form a chain, and each level adds members. Data-contract inheritance serializes the
 * members of every level.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain.LocalExpress;

namespace Mellatec.Api.Request.Admin
{
    /// <summary>
    /// The widest contract here: optional ids and amounts are nullable, so a client can leave them
    /// out. It nests picture URLs, package items and two contacts.
    /// </summary>
    [DataContract]
    public class ExpressCofirmRequest : MellatecRequest
    {
        [DataMember]
        public Guid ExpressId { get; set; }

        /// <summary>
        /// Both warehouse ids are int? here, while GetBusinessExpressPriceRequest requires plain
        /// ints.
        /// </summary>
        [DataMember]
        public int? WarehouseId { get; set; }

        [DataMember]
        public int? TargetWarehouseId { get; set; }

        [DataMember]
        public string CustomerCode { get; set; }

        [DataMember]
        public int? ExpressTranTypeId { get; set; }

        [DataMember]
        public int? ExpressModeId { get; set; }

        [DataMember]
        public int? ExpressTypeId { get; set; }

        /// <summary>
        /// PayTypeId is a byte, from 0 to 255, and not nullable, so it is 0 when it is not sent.
        /// </summary>
        [DataMember]
        public byte PayTypeId { get; set; }

        [DataMember]
        public string CurrencyCode { get; set; }

        [DataMember]
        public string Remark { get; set; }

        [DataMember]
        public string CustomerRemark { get; set; }

        [DataMember]
        public string LicensePlate { get; set; }

        [DataMember]
        public string Destination { get; set; }

        /// <summary>
        /// GoodAmount, CodAmount and LoadingFee are nullable decimals, while FreightAmount below is
        /// a plain decimal that defaults to 0.
        /// </summary>
        [DataMember]
        public decimal? GoodAmount { get; set; }

        [DataMember]
        public decimal? CodAmount { get; set; }

        [DataMember]
        public decimal? LoadingFee { get; set; }

        [DataMember]
        public decimal FreightAmount { get; set; }

        /// <summary>
        /// A plain bool that defaults to false.
        /// </summary>
        [DataMember]
        public bool IsCodFreightDeduction { get; set; }

        /// <summary>
        /// IsMachineCheck is an int?, not a bool, so it can carry any integer or null.
        /// </summary>
        [DataMember]
        public int? IsMachineCheck { get; set; }

        /// <summary>
        /// A bool? has three states: true, false and null when it is not sent.
        /// </summary>
        [DataMember]
        public bool? IsDeliverGoods { get; set; }

        [DataMember]
        public int? TranToolId { get; set; }

        [DataMember]
        public byte? PickupMethodId { get; set; }

        /// <summary>
        /// BillingMethod is a non-nullable int; GetLocalExpressPriceRequest has a member of the
        /// same name and type.
        /// </summary>
        [DataMember]
        public int BillingMethod { get; set; }

        [DataMember]
        public List<string> ExpressPicInput { get; set; }

        /// <summary>
        /// ExpressPackageItemsInput comes from the Mellatec.Api.Domain.LocalExpress namespace
        /// imported above.
        /// </summary>
        [DataMember]
        public List<ExpressPackageItemsInput> ExpressPackageItemsInput { get; set; }

        /// <summary>
        /// Receiver and Sender share the ExpressContactInput type, and each is null when it is left
        /// out.
        /// </summary>
        [DataMember]
        public ExpressContactInput Receiver { get; set; }

        [DataMember]
        public ExpressContactInput Sender { get; set; }
    }

    [DataContract]
    public class ReleasePackageRequest : MellatecRequest
    {
        /// <summary>
        /// Takes several express ids in one request.
        /// </summary>
        [DataMember]
        public List<Guid> ExpressIds { get; set; }
    }

    [DataContract]
    public class ReleasePackageByMobileRequest : MellatecRequest
    {
        /// <summary>
        /// Pages results for one mobile number.
        /// </summary>
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public string Mobile { get; set; }
    }

    [DataContract]
    public class StockOutCheckInfoListRequest : MellatecRequest
    {
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public DateTime? DateFrom { get; set; }

        [DataMember]
        public DateTime? DateTo { get; set; }

        [DataMember]
        public string KeyWord { get; set; }
    }

    /// <summary>
    /// Inherits paging, the date range and KeyWord from StockOutCheckInfoListRequest and adds a
    /// status id and an optional warehouse id.
    /// </summary>
    [DataContract]
    public class StockOutCollectBoxesListRequest : StockOutCheckInfoListRequest
    {
        [DataMember]
        public int InStockStatusId { get; set; }

        [DataMember]
        public int? WarehouseId { get; set; }
    }

    /// <summary>
    /// Also inherits the StockOutCheckInfoListRequest filters and adds a single int status id.
    /// </summary>
    [DataContract]
    public class ExpressListRequest : StockOutCheckInfoListRequest
    {
        [DataMember]
        public int ExpressStatuId { get; set; }
    }

    /// <summary>
    /// This and the next four requests each carry only a Guid Id, plus the inherited members.
    /// </summary>
    [DataContract]
    public class GetBusinessExpressRequest : MellatecRequest
    {
        [DataMember]
        public Guid Id { get; set; }
    }

    [DataContract]
    public class GetBusinessExpressLogRequest : MellatecRequest
    {
        [DataMember]
        public Guid Id { get; set; }
    }

    [DataContract]
    public class GetCustomerIdentityInfoesForExpressIdRequest : MellatecRequest
    {
        [DataMember]
        public Guid Id { get; set; }
    }

    [DataContract]
    public class GetStockOutCheckInfoRequest : MellatecRequest
    {
        [DataMember]
        public Guid Id { get; set; }
    }

    [DataContract]
    public class GetStockOutCollectBoxesRequest : MellatecRequest
    {
        [DataMember]
        public Guid Id { get; set; }
    }

    /// <summary>
    /// Every member is non-nullable, so omitted ids and measures arrive as 0.
    /// </summary>
    [DataContract]
    public class GetBusinessExpressPriceRequest : MellatecRequest
    {
        [DataMember]
        public int WarehouseId { get; set; }

        [DataMember]
        public int TargetWarehouseId { get; set; }

        [DataMember]
        public decimal Weight { get; set; }

        [DataMember]
        public decimal Volume { get; set; }

        [DataMember]
        public int ExpressTranTypeId { get; set; }
    }

    [DataContract]
    public class GetLocalExpressPriceRequest : MellatecRequest
    {
        [DataMember]
        public int BillingMethod { get; set; }

        [DataMember]
        public string CustomerCode { get; set; }

        /// <summary>
        /// The type is written in full because it lives in Mellatec.Api.Domain.Express, not in the
        /// imported Mellatec.Api.Domain.LocalExpress.
        /// </summary>
        [DataMember]
        public List<Mellatec.Api.Domain.Express.ExpressPackageItem> PackageItem { get; set; }
    }

    [DataContract]
    public class ExpressPaymentRequest : MellatecRequest
    {
        [DataMember]
        public Guid ExpressId { get; set; }

        /// <summary>
        /// A URL string that goes with the express id.
        /// </summary>
        [DataMember]
        public string NotifyUrl { get; set; }
    }

    [DataContract]
    public class GetExpressPrintDataRequest : MellatecRequest
    {
        [DataMember]
        public Guid ExpressId { get; set; }

        /// <summary>
        /// Carries both an express Guid and an express number string.
        /// </summary>
        [DataMember]
        public string ExpressNo { get; set; }
    }

    [DataContract]
    public class ThirdPaymentRequest : MellatecRequest
    {
        [DataMember]
        public string BusinessNO { get; set; }

        /// <summary>
        /// Amount is a decimal, so currency values keep their exact decimal digits.
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public string NotifyUrl { get; set; }

        [DataMember]
        public string Memo { get; set; }

        /// <summary>
        /// The two members named ...Enum are bytes, not enum types, so each takes 0 to 255.
        /// </summary>
        [DataMember]
        public byte PaymentBusinessTypeEnum { get; set; }

        [DataMember]
        public byte PaymentSubBusinessTypeEnum { get; set; }

        [DataMember]
        public string RechargeType { get; set; }

        [DataMember]
        public int Channel { get; set; }

        [DataMember]
        public string PayType { get; set; }

        [DataMember]
        public int WebsiteId { get; set; }
    }

    [DataContract]
    public class ExpressCofirmSizeRequest : MellatecRequest
    {
        [DataMember]
        public Guid ExpressId { get; set; }

        /// <summary>
        /// All three box sizes and the weight are nullable, so each one may be sent on its own.
        /// </summary>
        [DataMember]
        public decimal? BoxLength { get; set; }

        [DataMember]
        public decimal? BoxWidth { get; set; }

        [DataMember]
        public decimal? BoxHeight { get; set; }

        [DataMember]
        public decimal? TotalWeight { get; set; }
    }

    /// <summary>
    /// Root of an inheritance chain: PieceLabelConfimRequest adds TargetWarehouseId, and
    /// ExpressDeliveryRequest and StockOutCollectBoxesConfirmRequest build on it.
    /// </summary>
    [DataContract]
    public class ExpressNoCofirmRequest : MellatecRequest
    {
        [DataMember]
        public string ExpressNo { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }
    }

    [DataContract]
    public class PieceLabelConfimRequest : ExpressNoCofirmRequest
    {
        [DataMember]
        public int TargetWarehouseId { get; set; }
    }

    /// <summary>
    /// Serializes five members of its own line: ExpressNo, WarehouseId and TargetWarehouseId from
    /// its bases, plus VerificationCode and VerificationType.
    /// </summary>
    [DataContract]
    public class ExpressDeliveryRequest : PieceLabelConfimRequest
    {
        [DataMember]
        public string VerificationCode { get; set; }

        [DataMember]
        public int VerificationType { get; set; }
    }

    /// <summary>
    /// Adds a Guid Id to the number and two warehouse ids it inherits.
    /// </summary>
    [DataContract]
    public class StockOutCollectBoxesConfirmRequest : PieceLabelConfimRequest
    {
        [DataMember]
        public Guid Id { get; set; }
    }

    /// <summary>
    /// Keyed by a collect serial number with source and target warehouse ids;
    /// StockOutCheckInfoConfirmRequest adds a Guid Id.
    /// </summary>
    [DataContract]
    public class PackageSignatureConfirmRequest : MellatecRequest
    {
        [DataMember]
        public string CollectSerialNo { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }

        [DataMember]
        public int TargetWarehouseId { get; set; }
    }

    [DataContract]
    public class StockOutCheckInfoConfirmRequest : PackageSignatureConfirmRequest
    {
        [DataMember]
        public Guid Id { get; set; }
    }
}
