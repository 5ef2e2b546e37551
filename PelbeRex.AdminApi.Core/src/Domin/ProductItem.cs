/*
 * Pairs an item's Guid identifier with a quantity; both can be set freely.
 */
using System;

namespace PelbeRex.AdminApi.Core.Domin
{
    public class ProductItem
    {
        public Guid Id { get; set; }

        public int Quantity { get; set; }
    }
}
