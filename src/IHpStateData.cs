/// <summary>
/// A snapshot's object's health state, when it has one.
/// </summary>
public interface IHpStateData
{
	bool HasHpStateData { get; }
	byte HpState { get; }
}
