/*
 * Chained setters collect the exchange, queue and routing key, and Build passes them to a
 * RabbitProducer together with the host. Values are copied at Build, so later setter calls do not
 * change a producer that was already built. Each PublishMessage call opens its own connection and
 * channel. It declares the exchange and, when there is a queue name, the queue and its binding. It
 * then publishes the message as UTF-8 bytes.
 */
using System.Configuration;
using System.Text;
using RabbitMQ.Client;

namespace Loda.Framework.Rabbit
{
    /// <summary>
    /// Builds a producer that publishes to an exchange of the RabbitMQ server named by the
    /// appSetting "RabbitMQHost" (127.0.0.1 by default). The queue, or else a queue named after
    /// the routing key, is declared and bound so that published messages wait for a consumer.
    /// </summary>
    public class RabbitProducerBuilder
    {
        private string exchange;
        private string exchangeType;
        private bool durable;
        private string queue;
        private string routingKey;

        /// <summary>
        /// durable defaults to true. The same flag sets the exchange, the queue and message
        /// persistence.
        /// </summary>
        public RabbitProducerBuilder SetExchange(string name, string type, bool durable = true)
        {
            exchange = name;
            exchangeType = type;
            this.durable = durable;
            return this;
        }

        public RabbitProducerBuilder SetQueue(string name)
        {
            queue = name;
            return this;
        }

        public RabbitProducerBuilder SetRoutingKey(string key)
        {
            routingKey = key;
            return this;
        }

        public RabbitProducer Build()
        {
            // If neither a queue nor a routing key is set, queue stays null and PublishMessage
            // skips declaring and binding a queue.
            return new RabbitProducer(ConfigurationManager.AppSettings["RabbitMQHost"] ?? "127.0.0.1", exchange, exchangeType, durable, queue ?? routingKey, routingKey);
        }
    }

    public class RabbitProducer
    {
        private readonly string host;
        private readonly string exchange;
        private readonly string exchangeType;
        private readonly bool durable;
        private readonly string queue;
        private readonly string routingKey;

        public RabbitProducer(string host, string exchange, string exchangeType, bool durable, string queue, string routingKey)
        {
            this.host = host;
            this.exchange = exchange;
            this.exchangeType = exchangeType;
            this.durable = durable;
            this.queue = queue;
            // With no routing key, both the binding and the publish use the empty string.
            this.routingKey = routingKey ?? string.Empty;
        }

        public void PublishMessage(string message, int priority = 0)
        {
            // Nothing is kept between calls: the connection and channel are created and disposed
            // for every message.
            using (var connection = new ConnectionFactory { HostName = host }.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                // The exchange is redeclared on every publish. RabbitMQ rejects a redeclaration
                // whose type or durability differs from an existing exchange of that name. It is
                // never auto-deleted.
                channel.ExchangeDeclare(exchange, exchangeType, durable, false, null);
                if (!string.IsNullOrEmpty(queue))
                {
                    // The queue is not exclusive and is not auto-deleted, and it follows the same
                    // durable flag as the exchange.
                    channel.QueueDeclare(queue, durable, false, false, null);
                    channel.QueueBind(queue, exchange, routingKey);
                }
                var properties = channel.CreateBasicProperties();
                // Messages are persistent only when the producer is durable.
                properties.Persistent = durable;
                // The int is cast to byte without checks, so out-of-range values wrap. For
                // example, 256 becomes 0 and 300 becomes 44.
                properties.Priority = (byte)priority;
                channel.BasicPublish(exchange, routingKey, properties, Encoding.UTF8.GetBytes(message));
            }
        }
    }
}
