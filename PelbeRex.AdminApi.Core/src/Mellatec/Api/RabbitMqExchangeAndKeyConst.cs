/*
 * Holds the names of the exchanges, queues and routing keys as const strings. Callers reach them
 * through the nested class, for example RabbitMqExchangeAndKeyConst.EndParcelSignFailed.Exchange.
 */
namespace Mellatec.Api
{
    /// <summary>
    /// Exchanges and queues of the RabbitMQ messages this program publishes.
    /// </summary>
    public static class RabbitMqExchangeAndKeyConst
    {
        /// <summary>
        /// Declares an exchange and a queue but no routing key, unlike EndParcelSignFailed below.
        /// </summary>
        public static class CreateFeeService
        {
            public const string Exchange = "Loda.CreateFeeService.Exchange";
            public const string Queue = "Loda.CreateFeeService.Queue";
        }

        public static class EndParcelSignFailed
        {
            public const string Exchange = "Loda.EndParcelSignFailed.Exchange";
            public const string Queue = "Loda.EndParcelSignFailed.Queue";
            /// <summary>
            /// Because these are const, their values are copied into each calling assembly when it
            /// compiles, so changing a name means rebuilding those callers.
            /// </summary>
            public const string RoutingKey = "Loda.EndParcelSignFailed";
        }
    }
}
