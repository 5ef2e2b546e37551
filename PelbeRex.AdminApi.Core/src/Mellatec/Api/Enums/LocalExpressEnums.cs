/*
 * Named codes for local express status, source, fees, payment, billing, notices and error areas.
 * It ends with a class that holds a fixed set of payment-notice sources. The only logic is the
 * static initializers of that class.
 */
namespace Mellatec.Api.Enums
{
    public enum ExpressStatus
    {
        WaitOperation = 1,
        WaitSignature = 2,
        WaitEstate = 3,
        WaitConfirm = 4,
        WaitShipments = 5,
        WaitSendOut = 6,
        /// <summary>
        /// Released jumps to 25, and there are no members between 6 and 25.
        /// </summary>
        Released = 25
    }

    public enum ExpressSource
    {
        Storage = 1,
        ReturnExpress = 2
    }

    public enum ExpressSourceType
    {
        FlashDelivery = 2,
        Mall = 3
    }

    public enum FeeItem
    {
        Freight = 1,
        CODFee = 2,
        HandlingFee = 3,
        ComprehensiveTransportationPackage = 4,
        /// <summary>
        /// Tariff is 17, and FeeItem has no members between 4 and 17.
        /// </summary>
        Tariff = 17
    }

    public enum PayType
    {
        COD = 2
    }

    public enum EnumPickupMethod
    {
        Destination = 2
    }

    public enum BillingMethod
    {
        Volume = 1,
        Weight = 2,
        Count = 3,
        Charter = 4
    }

    public enum ExpressItemType
    {
        PACKAGE = 1
    }

    public enum PaymentBusinessType
    {
        Express = 3
    }

    public enum PaymentSubBusinessType
    {
        Express = 1
    }

    public enum FlashDeliveryStatus
    {
        Quote = 1,
        Payment = 2
    }

    public enum SendNoticeType
    {
        WarehouseLocalPackageIsGeneratedForPickup = 1,
        OverseasBoxVerificationCode = 2,
        OrderArrive = 3
    }

    public enum ErrorCode
    {
        /// <summary>
        /// ErrorCode and SubErrorCode are separate sets of numbers with no link defined here.
        /// </summary>
        StoreKeeperService = 300,
        Kuaidi = 400
    }

    public enum SubErrorCode
    {
        Source = 20,
        ManageOmni = 160
    }

    public enum PelbeRexNoticeOfPatmentMiscEumns
    {
        TotalTransporationAmount = 1,
        CODAmount = 2,
        TotalFreighToalAmount = 3
    }

    /// <summary>
    /// The sources of a payment notice.
    /// </summary>
    public class PelbeRexNoticeOfPatmentSourceEumns
    {
        /// <summary>
        /// Three fixed instances are created once, when the class is first used. Each carries a
        /// byte Value of 1, 2 or 3.
        /// </summary>
        public static readonly PelbeRexNoticeOfPatmentSourceEumns WCBRBRKH = new PelbeRexNoticeOfPatmentSourceEumns { Value = 1 };
        public static readonly PelbeRexNoticeOfPatmentSourceEumns WCBUMAXRKCK = new PelbeRexNoticeOfPatmentSourceEumns { Value = 2 };
        public static readonly PelbeRexNoticeOfPatmentSourceEumns WCBRBRKZT = new PelbeRexNoticeOfPatmentSourceEumns { Value = 3 };

        /// <summary>
        /// Value can be set only inside this class, so an instance built elsewhere keeps 0. Equals
        /// is not overridden, so two instances compare by reference, not by Value.
        /// </summary>
        public byte Value { get; private set; }
    }
}
