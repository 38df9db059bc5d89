using UnityEngine;

/// <summary>
/// A use of an ability: what OnPlayerUsedAbilityMessage tells (the object, the ability and the target
/// point, when there is one).
/// </summary>
public class AbilitySnapshot : EntitySnapshot
{
	public long serverTime;
	public int goId;
	public int abilityId;
	public Vector2? targetPosition;

	/// <summary>
	/// Reads time, object id, ability id, then a flag bit and the target's x, y when it is 1.
	/// </summary>
	public void SetupWithReader(BitBufferReader reader)
	{
		serverTime = reader.getLong();
		goId = reader.getInt();
		abilityId = reader.getInt();
		targetPosition = reader.getBit() ? new Vector2(reader.getFloat(), reader.getFloat()) : (Vector2?)null;
	}
}
