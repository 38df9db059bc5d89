using System;
using System.Collections.Generic;

/// <summary>
/// A league and the ranks it holds.
/// </summary>
[Serializable]
public class LeagueItem
{
	public int id = -1;
	public List<RankItem> ranks = new List<RankItem>();
}
