/// <summary>
/// Pairs a reusable value with an Active flag, false until ActivateData.
/// </summary>
public class ActiveDataDecorator<T>
{
	public bool Active;

	public ActiveDataDecorator(T data)
	{
		Active = false;
		Data = data;
	}

	public T Data { get; private set; }

	public void ActivateData()
	{
		Active = true;
	}
}
