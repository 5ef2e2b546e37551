/*
 * Carries one status change of a flash delivery order as a message. The outer object names the
 * order, the node type and the time of the change. The value object holds whatever data that node
 * brings: a text value, a print code, a weight, fee amounts and product counts. Every member is a
 * plain settable property, so a serializer fills them by name.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.Api.Eto
{
    /// <summary>
    /// A status node of a flash delivery order, published on the DeliverOrder exchange.
    /// </summary>
    public class FlashDeliveryStatusNodeEto
    {
        public string FlashDeliveryNO { get; set; }
        public int StatusNodeType { get; set; }
        public DateTime CreatedOn { get; set; }
        public FlashDeliveryStatusNodeValueObjectEto StatusNodeValue { get; set; }
    }

    public class FlashDeliveryStatusNodeValueObjectEto
    {
        public string ValueString { get; set; }
        public string PrintCode { get; set; }
        /// <summary>
        /// TotalWeight is nullable, so a node without a weight can leave it null instead of sending
        /// 0.
        /// </summary>
        public decimal? TotalWeight { get; set; }
        /// <summary>
        /// Keys are bytes, so they range from 0 to 255, and a Dictionary holds each key once; each
        /// fee kind maps to exactly one decimal amount.
        /// </summary>
        public Dictionary<byte, decimal> FeeItemDic { get; set; }
        /// <summary>
        /// Maps a product key to an int count; as with FeeItemDic, a key can appear only once per
        /// node.
        /// </summary>
        public Dictionary<string, int> ProductInfoItemDic { get; set; }
    }
}
