using System;

/// <summary>
/// One row of a rating table: the player's place, nickname and score; me marks the account's own
/// row.
/// </summary>
[Serializable]
public class RatingItem
{
	public int position = -1;
	public string nickname = string.Empty;
	public int score;
	public bool me;
}
