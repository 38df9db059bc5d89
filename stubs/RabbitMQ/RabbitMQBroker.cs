// Stand-in for the RabbitMQ message broker that the balancer's address names, and the client's connection to it: an
// in-process broker, one for each address. Queues are bound to an exchange under a routing key; a message published to
// an exchange under a key goes to every queue bound so, and a queue hands its messages to its consumer (on the caller's
// thread) or keeps them until one consumes it. No wire protocol is spoken.
using System;
using System.Collections.Generic;

namespace RabbitMQStandIn
{
	public class RabbitMQBroker
	{
		private static readonly Dictionary<string, RabbitMQBroker> brokers = new Dictionary<string, RabbitMQBroker>();

		private class Queue
		{
			public readonly List<(string exchange, string key)> bindings = new List<(string, string)>();
			public readonly Queue<string> waiting = new Queue<string>();
			public Action<string> consumer;
		}

		private readonly Dictionary<string, Queue> queues = new Dictionary<string, Queue>();

		// The broker at this address; the first connection to it starts it.
		public static RabbitMQBroker At(string url, int port)
		{
			string address = url + ":" + port;
			lock (brokers)
			{
				if (!brokers.TryGetValue(address, out RabbitMQBroker broker))
					brokers[address] = broker = new RabbitMQBroker();
				return broker;
			}
		}

		// A new queue with a name of the broker's choosing.
		public string DeclareQueue()
		{
			string name = "amq.gen-" + Guid.NewGuid().ToString("N");
			queues[name] = new Queue();
			return name;
		}

		public void Bind(string queue, string exchange, string routingKey)
		{
			var bindings = queues[queue].bindings;
			if (!bindings.Contains((exchange, routingKey))) bindings.Add((exchange, routingKey));
		}

		public void Unbind(string queue, string exchange, string routingKey) => queues[queue].bindings.Remove((exchange, routingKey));

		public void Publish(string exchange, string routingKey, string body)
		{
			foreach (Queue queue in new List<Queue>(queues.Values))
			{
				if (!queue.bindings.Contains((exchange, routingKey))) continue;
				if (queue.consumer != null) queue.consumer(body);
				else queue.waiting.Enqueue(body);
			}
		}

		public void Consume(string queue, Action<string> consumer)
		{
			Queue q = queues[queue];
			q.consumer = consumer;
			while (q.waiting.Count > 0) consumer(q.waiting.Dequeue());
		}
	}
}
