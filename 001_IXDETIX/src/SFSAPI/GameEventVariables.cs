namespace SFSAPI {
	/// <summary>
	/// Keys of the match's events: the static data and the map of Init, the countdown of Ready, the round state
	/// (chst), the users' attributes (ua), a kill (uk), an achievement (achv) and the game over (go).
	/// </summary>
	public static class GameEventVariables {
		public const string StaticData = "so";
		public const string Map = "map";
		public const string MapWidth = "w";
		public const string MapHeight = "h";
		public const string MapObjects = "o";
		public const string ReadySeconds = "sec";
		public const string RoundState = "st";
		public const string RoundTime = "rt";
		public const string Tasks = "tasks";
		public const string TaskId = "id";
		public const string TaskValue = "value";
		public const string Killer = "k";
		public const string Victim = "v";
		public const string Money = "m";
		public const string Banner = "b";
		public const string Text = "txt";
		public const string Medal = "mt";
		public const string Result = "res";
		public const string Medals = "med";
		public const string MedalCount = "mc";
		public const string Statistics = "stat";
		public const string Lootbox = "lb";
		public const string VictoryBonus = "vb";
		public const string RewardId = "rid";
		public const string CurrentWins = "cw";
		public const string PossibleWins = "pw";
	}
}
