using System.Collections.Generic;
using SFSAPI;
using Sfs2X.Entities.Data;
using SyvaNix.Common;

/// <summary>
/// The match's users from the server's users list updates (ulu: added, removed and updated users)
/// and their teams. In a mode without teams each user is a team of its own.
/// </summary>
public class GameUsersManager
{
	private readonly Dictionary<int, GameUserRecord> users = new Dictionary<int, GameUserRecord>();

	public Dictionary<int, GameUserRecord> Users
	{
		get { return users; }
	}

	public void UpdateWithSFSObject(ISFSObject data)
	{
		ISFSArray removed = data.GetSFSArray(UserListUpdateVariables.RemovedUsers);
		if (removed != null)
		{
			foreach (ISFSObject user in removed)
			{
				users.Remove(user.GetInt(UserListUpdateVariables.UserId));
			}
		}

		foreach (string key in new[] { UserListUpdateVariables.AddedUsers, UserListUpdateVariables.UpdatedUsers })
		{
			ISFSArray updated = data.GetSFSArray(key);
			if (updated == null)
			{
				continue;
			}

			foreach (ISFSObject user in updated)
			{
				var record = new GameUserRecord
				{
					userId = user.GetInt(UserListUpdateVariables.UserId),
					nickname = user.GetUtfString(UserListUpdateVariables.Nickname),
					teamId = user.GetInt(UserListUpdateVariables.TeamId),
					heroId = user.GetInt(UserListUpdateVariables.HeroId),
					skinId = user.GetInt(UserListUpdateVariables.SkinId),
				};
				users[record.userId] = record;
				MessageSystem.SendValueMessage(new OnUserDataUpdated { gameUserRecord = record });
			}
		}
	}

	public GameUserRecord GetUser(int userId)
	{
		GameUserRecord user;
		return users.TryGetValue(userId, out user) ? user : null;
	}

	/// <summary>
	/// The user's team; -1 for a user not in the match.
	/// </summary>
	public int GetUserTeamId(int userId)
	{
		GameUserRecord user = GetUser(userId);
		return user != null ? user.teamId : -1;
	}

	/// <summary>
	/// Whether the user plays in the local user's team.
	/// </summary>
	public bool IsUserTeammate(int userId)
	{
		return IsTeammate(userId, GameLogic.Instance.UserId);
	}

	/// <summary>
	/// Whether two other users play in one team.
	/// </summary>
	public bool IsTeammate(int firstUserId, int secondUserId)
	{
		return firstUserId != secondUserId && GetUserTeamId(firstUserId) != -1 && GetUserTeamId(firstUserId) == GetUserTeamId(secondUserId);
	}
}
