/// <summary>
/// The event a Timer raises when its countdown ends.
/// </summary>
public class TimeEvent
{
	public readonly Timer timer;

	public TimeEvent(Timer timer)
	{
		this.timer = timer;
	}
}
