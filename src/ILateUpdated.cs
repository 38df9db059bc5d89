/// <summary>
/// An object that MonobehaviourManager late-updates each frame once registered.
/// </summary>
public interface ILateUpdated
{
	void LateUpdateObject();
}
