/*
 * Named numbers used elsewhere as status, mode, page and error codes. Related sets are grouped
 * inside static classes. Only member values are defined here, with no logic.
 */
namespace Mellatec
{
    public static class MagicNumbers
    {
        public enum BoxInStockStatus
        {
            WarehouseIn = 5
        }

        public enum TransnationalStatu
        {
            YouJianContractInitiated = 1
        }

        public enum TransportPackageStatu
        {
            Init = 0
        }

        public enum ExpressOrderStatu
        {
            Pending = 1,
            SignInOn = 2
        }

        public enum PackageReceiveFreightMode
        {
            OnlyBoxCodeChargeFreight = 1,
            OnlyFreightCodeChargeFreight = 2
        }

        public enum SignExpressNoRecordStatu
        {
            success = 1,
            fail = 2,
            exist = 3
        }
    }

    public enum StatusCode
    {
        ArgumentException = 300
    }

    public enum Pages
    {
        /// <summary>
        /// StockOut and Packages_Express are consecutive page numbers, 255 and 256.
        /// </summary>
        StockOut = 255,
        Packages_Express = 256
    }

    /// <summary>
    /// This static class has the same name as the Pages member above, but the two are separate and
    /// unrelated types.
    /// </summary>
    public static class Packages_Express
    {
        public enum MellatecBoxInfo
        {
            No4 = 4
        }
    }
}
