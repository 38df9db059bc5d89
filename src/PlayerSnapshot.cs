/// <summary>
/// A player in the server's snapshot: its game object id and its user. The rest of a player's state
/// comes with its MMO item.
/// </summary>
public class PlayerSnapshot : EntitySnapshot
{
	public int goId;
	public int userId;

	/// <summary>
	/// Reads the object id, then the user id; order must match the server.
	/// </summary>
	public void SetupWithReader(BitBufferReader reader, Snapshot ackSnapshot = null)
	{
		goId = reader.getInt();
		userId = reader.getInt();
	}
}
