using Mellatec.Trace.ServerSide;

namespace Loda.Framework.Rabbit
{
    /// <summary>
    /// Builds a producer for an exchange, queue and routing key. Minimal form: the producer logs
    /// what it is given (the transfer step brings the RabbitMQ one).
    /// </summary>
    public class RabbitProducerBuilder
    {
        private string exchange;
        private string queue;
        private string routingKey;

        public RabbitProducerBuilder SetExchange(string name, string type, bool durable = true)
        {
            exchange = name;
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
            return new RabbitProducer(exchange, queue, routingKey);
        }
    }

    public class RabbitProducer
    {
        private readonly string target;

        public RabbitProducer(string exchange, string queue, string routingKey)
        {
            target = exchange + "/" + queue + "/" + routingKey;
        }

        public void PublishMessage(string message, int priority = 0)
        {
            Instance.Info("Publish to " + target + ": " + message);
        }
    }
}
