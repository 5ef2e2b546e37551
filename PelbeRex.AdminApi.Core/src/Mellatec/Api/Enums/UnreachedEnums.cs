/*
 * Single-value codes for exchange rates, software status and stock-out states. It also defines a
 * long constant and the two stock-out check types.
 */
namespace Mellatec.Api.Enums
{
    public enum ExchangeRateLevels
    {
        Yearly = 1
    }

    public enum ExchangeDirections
    {
        Forward = 1
    }

    public enum EnumSoftStatus
    {
        SoftEnabled = 0
    }

    public enum EnumStockOutModel
    {
        StockOutModel = 3
    }

    public enum EnumStockOutProductStatus
    {
        STockOutProductWating = 1
    }

    public enum EnumStock
    {
        Stockout = 2
    }

    public enum EnumStockStatus
    {
        Out = 2
    }

    public static class EnumStockStruct
    {
        /// <summary>
        /// A const long of 0, not an enum member.
        /// </summary>
        public const long starter = 0;
    }

    /// <summary>
    /// The two check types are 1 and 2.
    /// </summary>
    public enum StockOutCheckTypeEnum
    {
        FiniCollecting = 1,
        MoveSubCollecting = 2
    }
}
