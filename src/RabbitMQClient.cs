using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Text;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

/// <summary>
/// The client of the message broker (RabbitMQ) that squads talk through. It keeps the address it
/// is set up with and connects when a squad queue is first used. Invites and answers go to the
/// invited or inviting account; a squad's refreshes and fights are published under the leader's
/// id, to the queues bound to it.
/// </summary>
public class RabbitMQClient
{
	private const string SquadInviteExchange = "squad.invite";
	private const string SquadResponseExchange = "squad.response";
	private const string SquadRefreshExchange = "squad.refresh";
	private const string SquadFightExchange = "squad.fight";

	private static RabbitMQClient instance;

	private IConnection connection;
	private IModel channel;
	private UnityEngine.Coroutine handOver;
	// Messages that arrived on the library's thread, waiting for the main thread.
	private readonly ConcurrentQueue<Action> received = new ConcurrentQueue<Action>();
	private string squadRefreshQueue;
	private string squadFightQueue;

	public static RabbitMQClient Instance
	{
		get { return instance ?? (instance = new RabbitMQClient()); }
	}

	public string Url { get; private set; }

	public int Port { get; private set; }

	public void Init(string url, int port)
	{
		Url = url;
		Port = port;
		// The next squad queue connects to this address; queues on a former connection go with it.
		CoroutineExecuter.Stop(ref handOver);
		if (connection != null)
			connection.Dispose();
		connection = null;
	}

	// The channel to the broker, connected on first use, with the squads' exchanges declared.
	private IModel Channel
	{
		get
		{
			if (connection == null)
			{
				connection = new ConnectionFactory { HostName = Url, Port = Port }.CreateConnection();
				channel = connection.CreateModel();
				foreach (string exchange in new[] { SquadInviteExchange, SquadResponseExchange, SquadRefreshExchange, SquadFightExchange })
					channel.ExchangeDeclare(exchange, ExchangeType.Direct);
				handOver = CoroutineExecuter.Execute(HandOver());
			}
			return channel;
		}
	}

	// Hands the messages to the game's main thread, each frame.
	private IEnumerator HandOver()
	{
		while (true)
		{
			while (received.TryDequeue(out Action message))
				message();
			yield return null;
		}
	}

	// A queue of this client's own, its messages handed to the callback; bound under the key if one is given.
	private string Listen(Action<string> onMessage, string exchange = null, int key = 0)
	{
		string queue = Channel.QueueDeclare().QueueName;
		if (exchange != null)
			Channel.QueueBind(queue, exchange, key.ToString());
		var consumer = new EventingBasicConsumer(Channel);
		consumer.Received += (sender, delivery) =>
		{
			string message = Encoding.UTF8.GetString(delivery.Body.Span);
			received.Enqueue(() => onMessage(message));
		};
		Channel.BasicConsume(queue, true, consumer);
		return queue;
	}

	private void Publish(string exchange, int key, string message)
	{
		Channel.BasicPublish(exchange, key.ToString(), null, Encoding.UTF8.GetBytes(message));
	}

	public void InitializeSquadInviteQueue(Action<JSONObject> onInvite, int accountId)
	{
		Listen(message => onInvite(new JSONObject(message)), SquadInviteExchange, accountId);
	}

	public void InitializeSquadInviteResponseQueue(Action<JSONObject> onResponse, int accountId)
	{
		Listen(message => onResponse(new JSONObject(message)), SquadResponseExchange, accountId);
	}

	public void InitializeSquadRefreshQueue(Action<string> onRefresh)
	{
		squadRefreshQueue = Listen(onRefresh);
	}

	public void InitializeSquadFightQueue(Action<JSONObject> onFight)
	{
		squadFightQueue = Listen(message => onFight(new JSONObject(message)));
	}

	public void BindSquadRefreshQueue(int leaderId)
	{
		Channel.QueueBind(squadRefreshQueue, SquadRefreshExchange, leaderId.ToString());
	}

	public void UnBindSquadRefreshQueue(int leaderId)
	{
		Channel.QueueUnbind(squadRefreshQueue, SquadRefreshExchange, leaderId.ToString());
	}

	public void BindSquadFightQueue(int leaderId)
	{
		Channel.QueueBind(squadFightQueue, SquadFightExchange, leaderId.ToString());
	}

	public void UnBindSquadFightQueue(int leaderId)
	{
		Channel.QueueUnbind(squadFightQueue, SquadFightExchange, leaderId.ToString());
	}

	public void SendSquadInvite(string message, int friendId)
	{
		Publish(SquadInviteExchange, friendId, message);
	}

	public void SendSquadResponse(string message, int inviterId)
	{
		Publish(SquadResponseExchange, inviterId, message);
	}

	public void SendSquadRefresh(string squadState, int leaderId)
	{
		Publish(SquadRefreshExchange, leaderId, squadState);
	}

	public void SendSquadFight(string message, int leaderId)
	{
		Publish(SquadFightExchange, leaderId, message);
	}
}
