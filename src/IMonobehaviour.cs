/// <summary>
/// A registered object that is a behaviour: MonobehaviourManager calls it only while it is active
/// and enabled.
/// </summary>
public interface IMonobehaviour
{
	bool isActiveAndEnabled { get; }
}
