/// <summary>
/// A snapshot's object's health, when it has one.
/// </summary>
public interface IHealthData
{
	bool HasHealthData { get; }
	float Health { get; }
	float MaxHealth { get; }
}
