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
		// The minimap's players (mmd), the control points (cplu) and the trigger zones (tzu).
		public const string MinimapPlayers = "p";
		public const string MinimapItemId = "id";
		public const string MinimapUserId = "uid";
		public const string PositionX = "x";
		public const string PositionZ = "z";
		public const string VelocityX = "vx";
		public const string VelocityZ = "vz";
		public const string Angle = "a";
		public const string ControlPoints = "cp";
		public const string Index = "i";
		public const string CapturingTeamId = "ctid";
		public const string CapturingSpeed = "cs";
		public const string ScoringTeamId = "stid";
		public const string CapturingProgress = "pr";
		public const string TriggerZones = "tz";
		public const string TriggerZoneType = "t";
		public const string Enabled = "e";
	}
}
