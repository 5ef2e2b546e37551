/*
 * Data holders for a transport box row, an operation record and a mail message. The mail is made
 * of an HTML body, a website and a recipient list. Nullable timestamps and amounts stay null until
 * they are filled in. The only logic is the MailAddress constructor.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.Api.Domain
{
    public class TransportBox
    {
        public long BoxId { get; set; }
        public Guid UniqueId { get; set; }
        public string Serail { get; set; }
        public string CTWOrderNo { get; set; }
        public string OrderNo { get; set; }
        public string CustomerCode { get; set; }
        public string CompanyName { get; set; }
        public string CabinetNo { get; set; }
        public string StorageCode { get; set; }
        public string TransferWarehouseName { get; set; }
        public decimal Weight { get; set; }
        public decimal Size { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? StockOutOn { get; set; }
        public DateTime? ReceivedOn { get; set; }
        public string InStockStatus { get; set; }
        /// <summary>
        /// The byte InStockStatuId is the code and InStockStatus is text. Nothing here ties the two
        /// together.
        /// </summary>
        public byte InStockStatuId { get; set; }
        /// <summary>
        /// The four freight amounts are nullable, so a missing amount is null rather than zero.
        /// </summary>
        public decimal? CN2THFreightAmount { get; set; }
        public decimal? TH2THFreightAmount { get; set; }
        public decimal? ShouldIncomeCN2THFreightAmount { get; set; }
        public decimal? ShouldIncomeTH2THFreightAmount { get; set; }
        public bool IsFreightDelayCharge { get; set; }
        public DateTime? PayFreightOn { get; set; }
        public DateTime? SynNotifiedOn { get; set; }
        public DateTime? VerificationOn { get; set; }
        public string VerificationCode { get; set; }
        public string VerificationByName { get; set; }
        /// <summary>
        /// CalculateTypeId and CalculateBoxType form the same kind of code/text pair.
        /// </summary>
        public byte CalculateTypeId { get; set; }
        public string CalculateBoxType { get; set; }
        public bool IsInvoices { get; set; }
        public decimal AbroadVolume { get; set; }
        public string PickByName { get; set; }
        public DateTime? PickOn { get; set; }
        public bool IsDelivery { get; set; }
    }

    public class OperationRecord
    {
        public Guid UniqueId { get; set; }
        public DateTime OperationOn { get; set; }
        public string OperationByName { get; set; }
        public string OperationType { get; set; }
        public DateTime? ExecutedOn { get; set; }
        public string Remark { get; set; }
    }

    public class Mail
    {
        public string HtmlMsg { get; set; }
        public FrontWebsite Website { get; set; }
        /// <summary>
        /// No constructor fills To, so it is null until it is set.
        /// </summary>
        public List<MailAddress> To { get; set; }
    }

    public class FrontWebsite
    {
        public int WebsiteId { get; set; }
    }

    /// <summary>
    /// This is this namespace's own type, not System.Net.Mail.MailAddress, and the address format
    /// is not checked.
    /// </summary>
    public class MailAddress
    {
        /// <summary>
        /// The only constructor needs both values. The properties can still be changed afterwards.
        /// </summary>
        public MailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public string Address { get; set; }
        public string DisplayName { get; set; }
    }
}
