using System;
using RabbitMQStandIn;

/// <summary>
/// The client of the message broker (RabbitMQ) that squads talk through. It keeps the address it
/// is set up with. Invites and answers go to the invited or inviting account; a squad's refreshes
/// and fights are published under the leader's id, to the queues bound to it.
/// </summary>
public class RabbitMQClient
{
	private const string SquadInviteExchange = "squad.invite";
	private const string SquadResponseExchange = "squad.response";
	private const string SquadRefreshExchange = "squad.refresh";
	private const string SquadFightExchange = "squad.fight";

	private static RabbitMQClient instance;

	private RabbitMQBroker broker;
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
		broker = RabbitMQBroker.At(url, port);
	}

	// A queue of this client's own, its messages handed to the callback; bound under the key if one is given.
	private string Listen(Action<string> onMessage, string exchange = null, int key = 0)
	{
		string queue = broker.DeclareQueue();
		if (exchange != null)
			broker.Bind(queue, exchange, key.ToString());
		broker.Consume(queue, onMessage);
		return queue;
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
		broker.Bind(squadRefreshQueue, SquadRefreshExchange, leaderId.ToString());
	}

	public void UnBindSquadRefreshQueue(int leaderId)
	{
		broker.Unbind(squadRefreshQueue, SquadRefreshExchange, leaderId.ToString());
	}

	public void BindSquadFightQueue(int leaderId)
	{
		broker.Bind(squadFightQueue, SquadFightExchange, leaderId.ToString());
	}

	public void UnBindSquadFightQueue(int leaderId)
	{
		broker.Unbind(squadFightQueue, SquadFightExchange, leaderId.ToString());
	}

	public void SendSquadInvite(string message, int friendId)
	{
		broker.Publish(SquadInviteExchange, friendId.ToString(), message);
	}

	public void SendSquadResponse(string message, int inviterId)
	{
		broker.Publish(SquadResponseExchange, inviterId.ToString(), message);
	}

	public void SendSquadRefresh(string squadState, int leaderId)
	{
		broker.Publish(SquadRefreshExchange, leaderId.ToString(), squadState);
	}

	public void SendSquadFight(string message, int leaderId)
	{
		broker.Publish(SquadFightExchange, leaderId.ToString(), message);
	}
}
