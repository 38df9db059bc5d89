/// <summary>
/// A user of the match, as the server's users list (ulu) gives it: the game server's user id, the
/// nickname, the team, and the hero and skin it plays.
/// </summary>
public class GameUserRecord
{
	public int userId;
	public string nickname;
	public int teamId;
	public int heroId;
	public int skinId;
}
