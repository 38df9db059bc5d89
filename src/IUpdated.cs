/// <summary>
/// An object that MonobehaviourManager updates each frame once registered.
/// </summary>
public interface IUpdated
{
	void UpdateObject();
}
