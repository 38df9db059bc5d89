using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A leaderboard of the end screen: its title, a row a player by position ("1. Nickname 12", the
/// local player's row highlighted where asked) and a team's round score.
/// </summary>
public class LeaderboardGridUIController : CachedMonoBehaviour
{
	[SerializeField]
	protected Text titleText;

	[SerializeField]
	protected Text teamScoreText;

	[SerializeField]
	protected GridLayoutGroup rowsGridLayoutGroup;

	[SerializeField]
	protected Color rowColor = Color.white;

	[SerializeField]
	protected Color localUserRowColor = Color.yellow;

	public void UpdateWithData(string titleKey, Dictionary<int, GameUsersLeaderBoardRecord> records, bool highlightLocalUser = true)
	{
		titleText.InitializeLabelWithTextSafely(titleKey);
		List<GameObject> rows = UIManager.CloneChildrens(rowsGridLayoutGroup.transform, records.Count);
		int i = 0;
		foreach (KeyValuePair<int, GameUsersLeaderBoardRecord> record in records)
		{
			Text row = rows[i++].GetComponent<Text>();
			row.InitializeLabelWithTextSafely(string.Format("{0}. {1} {2}", record.Key, record.Value.nickname, record.Value.score), false);
			row.color = highlightLocalUser && record.Value.userId == GameLogic.Instance.LocalPlayerUserId ? localUserRowColor : rowColor;
		}
	}

	public void UpdateTeamRoundScore(int score)
	{
		teamScoreText.InitializeLabelWithTextSafely(score.ToString(), false);
	}
}
