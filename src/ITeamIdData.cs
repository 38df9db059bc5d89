/// <summary>
/// A snapshot's object's team, when it has one.
/// </summary>
public interface ITeamIdData
{
	bool HasTeamIdData { get; }
	byte TeamId { get; }
}
