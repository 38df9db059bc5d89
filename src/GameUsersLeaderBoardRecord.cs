/// <summary>
/// A user's row of the match's leaderboard: who, in which team, the score, kills and deaths.
/// </summary>
public class GameUsersLeaderBoardRecord
{
	public int userId;
	public string nickname;
	public int teamId;
	public int score;
	public int kills;
	public int deaths;
}
