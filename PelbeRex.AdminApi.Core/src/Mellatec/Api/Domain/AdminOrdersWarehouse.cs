/*
 * Plain rows for a collect box with its freight and type codes, a shop package, and a product line
 * of a package. They have no behaviour.
 */
using System;

namespace Mellatec.Api.Domain
{
    public class CollectBoxDetail
    {
        public long RowNum { get; set; }
        public long BoxId { get; set; }
        public string BoxSerialNo { get; set; }
        public decimal? BoxWeight { get; set; }
        public byte? BoxGoodTypeId { get; set; }
        public byte? TranationalFreightTypeId { get; set; }
        /// <summary>
        /// Unlike the other type ids here, CalculateFreightTypeId is not nullable, so it is 0 when
        /// never set.
        /// </summary>
        public byte CalculateFreightTypeId { get; set; }
        public int? BoxCategoryId { get; set; }
        /// <summary>
        /// Null when the box has no target warehouse id.
        /// </summary>
        public int? TargetWarehouseId { get; set; }
        public string VipCode { get; set; }
    }

    public class ShopPackage
    {
        public Guid Id { get; set; }
        public string ExpressNo { get; set; }
        public string OrderNo { get; set; }
        public string ShopName { get; set; }
        public string WareHouseName { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public class Prodcut
    {
        public Guid PackageItemId { get; set; }
        public string ProductName { get; set; }
        public int Quantity { get; set; }
    }
}
