/// <summary>
/// The client of the message broker (RabbitMQ) that squads talk through. It keeps the address it
/// is set up with.
/// </summary>
public class RabbitMQClient
{
	private static RabbitMQClient instance;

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
	}
}
