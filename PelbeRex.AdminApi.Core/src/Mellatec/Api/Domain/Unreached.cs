/*
 * Plain data holders for an order item's quantity, a record of abroad receipts, and an exchange
 * rate.
 */
using System;

namespace Mellatec.Api.Domain
{
    public class CustomerOrderItem
    {
        public Guid UniqueId { get; set; }
        public int Quantity { get; set; }
    }

    public class AdminAbroadReceiveReord
    {
        public Guid UniqueId { get; set; }
        public decimal? TotalWeight { get; set; }
        public decimal? TotalVolume { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// Null when the record has no abroad company id.
        /// </summary>
        public byte? AbroadCompanyId { get; set; }
        public DateTime ReceivedOn { get; set; }
        public int CollectBoxCount { get; set; }
        /// <summary>
        /// A text date kept beside ReceivedOn. Nothing here keeps it in step with ReceivedOn.
        /// </summary>
        public string ReceivedOnDate { get; set; }
    }

    public class ExchangeRate
    {
        public decimal Rate { get; set; }
    }
}
