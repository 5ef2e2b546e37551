/*
 * Input shapes for parcel piece lines and contacts. Every numeric field is nullable, so callers
 * can leave any of them out, and nothing here checks ranges.
 */
namespace Mellatec.Api.Domain.LocalExpress
{
    public class ExpressPackageItemsInput
    {
        public int? PackageCount { get; set; }
        public decimal? PackageLength { get; set; }
        public decimal? PackageWidth { get; set; }
        public decimal? PackageHeight { get; set; }
        public decimal? Volume { get; set; }
        public decimal? Weight { get; set; }
        public decimal? UnitPrice { get; set; }
    }

    public class ExpressContactInput
    {
        public string UserName { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// LatSize and LngSize are nullable decimals, null when no position is given.
        /// </summary>
        public decimal? LatSize { get; set; }
        public decimal? LngSize { get; set; }
    }
}
