/*
 * A piece line of a parcel. Its size, weight and volume are nullable, while unit price, cost
 * weight and fee are non-nullable and default to 0.
 */
using System;

namespace Mellatec.Api.Domain.Express
{
    /// <summary>
    /// A piece line of a parcel with its fee.
    /// </summary>
    public class ExpressPackageItem
    {
        public Guid UniqueId { get; set; }
        /// <summary>
        /// Null when the line is not tied to a parcel id.
        /// </summary>
        public Guid? PackageId { get; set; }
        public string ItemName { get; set; }
        public int PackageCount { get; set; }
        public decimal? PackageLength { get; set; }
        public decimal? PackageWidth { get; set; }
        public decimal? PackageHeight { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Volume { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// Because it is non-nullable, CostWeight reads 0 when unset, the same as an actual zero.
        /// </summary>
        public decimal CostWeight { get; set; }
        public decimal ExpressFee { get; set; }
    }
}
