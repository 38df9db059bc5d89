using System;
using System.Collections.Generic;
using System.Linq;
using SFSAPI;
using Sfs2X.Entities.Data;

/// <summary>
/// The match's leaderboard: the users' rows from the server's leaderboard updates (lbu: all rows,
/// usu: one user's row) and the teams' scores (tsu, in team modes). Rows go by score, then kills;
/// a team mode has a board a team.
/// </summary>
public class LeaderBoardManager
{
	private readonly Dictionary<int, GameUsersLeaderBoardRecord> records = new Dictionary<int, GameUsersLeaderBoardRecord>();
	private readonly Dictionary<int, int> teamsScores = new Dictionary<int, int>();

	public Action onUsersLeaderBoardUpdated;

	public List<int> TeamsIds
	{
		get { return teamsScores.Keys.ToList(); }
	}

	public int BoardsCount
	{
		get { return teamsScores.Count > 1 ? 2 : 1; }
	}

	public int MaxUsersPosition
	{
		get { return records.Count; }
	}

	public void UpdateUsers(ISFSObject data)
	{
		records.Clear();
		foreach (ISFSObject row in data.GetSFSArray(LeaderBoardUpdateVariables.Users))
		{
			UpdateRecord(row);
		}

		NotifyUpdated();
	}

	public void UpdateUser(ISFSObject data)
	{
		UpdateRecord(data);
		NotifyUpdated();
	}

	public void UpdateTeams(ISFSObject data)
	{
		foreach (ISFSObject team in data.GetSFSArray(LeaderBoardUpdateVariables.Teams))
		{
			teamsScores[team.GetInt(LeaderBoardUpdateVariables.TeamId)] = team.GetInt(LeaderBoardUpdateVariables.Score);
		}

		NotifyUpdated();
	}

	/// <summary>
	/// All the rows, by position from 1.
	/// </summary>
	public Dictionary<int, GameUsersLeaderBoardRecord> GetUsersLeaderboardData()
	{
		return ByPosition(records.Values);
	}

	/// <summary>
	/// A team's rows, by position in the team from 1.
	/// </summary>
	public Dictionary<int, GameUsersLeaderBoardRecord> GetUsersLeaderboardTeamData(int teamId)
	{
		return ByPosition(records.Values.Where(r => r.teamId == teamId));
	}

	public int GetUserTeamId(int userId)
	{
		GameUsersLeaderBoardRecord record;
		return records.TryGetValue(userId, out record) ? record.teamId : -1;
	}

	public int GetTeamRoundScore(int teamId)
	{
		int score;
		return teamsScores.TryGetValue(teamId, out score) ? score : 0;
	}

	public List<int> GetOpponentsTeamsIds(int teamId)
	{
		return teamsScores.Keys.Where(id => id != teamId).ToList();
	}

	public int GetTeamUsersCount(int teamId)
	{
		return records.Values.Count(r => r.teamId == teamId);
	}

	/// <summary>
	/// The user's position, in its team's board in a team mode; -1 for a user not on the board.
	/// </summary>
	public int GetUserLeaderBoardPosition(int userId)
	{
		int teamId = GetUserTeamId(userId);
		if (teamId == -1)
		{
			return -1;
		}

		Dictionary<int, GameUsersLeaderBoardRecord> board = BoardsCount == 2 ? GetUsersLeaderboardTeamData(teamId) : GetUsersLeaderboardData();
		return board.First(pair => pair.Value.userId == userId).Key;
	}

	private void UpdateRecord(ISFSObject row)
	{
		int userId = row.GetInt(LeaderBoardUpdateVariables.UserId);
		GameUsersLeaderBoardRecord record;
		if (!records.TryGetValue(userId, out record))
		{
			record = new GameUsersLeaderBoardRecord { userId = userId };
			records[userId] = record;
		}

		if (row.ContainsKey(LeaderBoardUpdateVariables.Nickname))
		{
			record.nickname = row.GetUtfString(LeaderBoardUpdateVariables.Nickname);
			record.teamId = row.GetInt(LeaderBoardUpdateVariables.TeamId);
		}

		record.score = row.GetInt(LeaderBoardUpdateVariables.Score);
		record.kills = row.GetInt(LeaderBoardUpdateVariables.Kills);
		record.deaths = row.GetInt(LeaderBoardUpdateVariables.Deaths);
	}

	private static Dictionary<int, GameUsersLeaderBoardRecord> ByPosition(IEnumerable<GameUsersLeaderBoardRecord> rows)
	{
		int position = 0;
		return rows.OrderByDescending(r => r.score).ThenByDescending(r => r.kills).ToDictionary(r => ++position, r => r);
	}

	private void NotifyUpdated()
	{
		if (onUsersLeaderBoardUpdated != null)
		{
			onUsersLeaderBoardUpdated();
		}
	}
}
