/*
 * Response contracts for the local express calls. All classes but
 * CustomerExpressHistoryReceiveInfo extend MellatecResponse, so each answer carries ErrCode,
 * ErrMsg and Message next to its own fields. Only members marked DataMember are part of a
 * contract. ExpressPrintDataRequest holds the label data of one parcel, which
 * GetLocalExpressPrintData fills in.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Response.Express
{
    /// <summary>
    /// Adds no fields, so only the base error fields are sent.
    /// </summary>
    [DataContract]
    public class NullResponse : MellatecResponse
    {
    }

    [DataContract]
    public class OtherRechargesResponse : MellatecResponse
    {
        [DataMember]
        public string PaymentParams { get; set; }

        [DataMember]
        public string AduitNo { get; set; }

        [DataMember]
        public string RecordId { get; set; }

        [DataMember]
        public string QRString { get; set; }

        [DataMember]
        public string RechargeData { get; set; }

        [DataMember]
        public decimal RechargeAmount { get; set; }

        [DataMember]
        public decimal AccountAmount { get; set; }

        [DataMember]
        public decimal FeeAmount { get; set; }

        [DataMember]
        public decimal Rate { get; set; }
    }

    /// <summary>
    /// Same fields as OtherRechargesResponse. As a separate class, its data-contract name defaults
    /// to its own class name.
    /// </summary>
    [DataContract]
    public class ExpressPaymentResponse : OtherRechargesResponse
    {
    }

    [DataContract]
    public class GetLocalExpressPriceResponse : MellatecResponse
    {
        [DataMember]
        public decimal FreightAmount { get; set; }

        [DataMember]
        public decimal TotalWeight { get; set; }

        [DataMember]
        public decimal TotalVolume { get; set; }
    }

    /// <summary>
    /// DetailsList holds entries shaped like those GetCustomerLocalExpressHistoryReceiveInfos
    /// returns.
    /// </summary>
    [DataContract]
    public class GetCustomerExpressHistoryResponse : MellatecResponse
    {
        [DataMember]
        public List<CustomerExpressHistoryReceiveInfo> DetailsList { get; set; }
    }

    /// <summary>
    /// Unlike the other classes here, this one has no DataContract or DataMember attributes.
    /// </summary>
    public class CustomerExpressHistoryReceiveInfo
    {
        public string ReceiverName { get; set; }
        public string ReceiverMobile { get; set; }
        public string ReceiverAddress { get; set; }
        /// <summary>
        /// Copied from the chosen Express2ContactInfoes row, and null when that row stores no
        /// coordinates.
        /// </summary>
        public decimal? ReceiverLatSize { get; set; }
        public decimal? ReceiverLngSize { get; set; }
    }

    /// <summary>
    /// Built by GetLocalExpressPrintData from the parcel, its customer, its newest contact row, its
    /// extension row and the Passport names of its two warehouses.
    /// </summary>
    [DataContract]
    public class ExpressPrintDataRequest : MellatecResponse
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
        public string WarehouseName { get; set; }

        [DataMember]
        public string TargetWarehouseName { get; set; }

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
        /// The sum of PackageCount over the parcel's package items, or 0 when it has none.
        /// </summary>
        [DataMember]
        public int PackageCount { get; set; }

        [DataMember]
        public decimal? Weight { get; set; }

        [DataMember]
        public decimal? Volume { get; set; }

        [DataMember]
        public decimal? FreightAmount { get; set; }

        /// <summary>
        /// Null when the parcel has no BusinessExpressExtends row.
        /// </summary>
        [DataMember]
        public decimal? CodAmount { get; set; }

        [DataMember]
        public string CurrencyCode { get; set; }

        [DataMember]
        public byte PayTypeId { get; set; }

        [DataMember]
        public string Remark { get; set; }

        [DataMember]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Split numbers ordered by their Sort value; an empty list when the parcel has none.
        /// </summary>
        [DataMember]
        public List<string> SplitNoList { get; set; }
    }
}
