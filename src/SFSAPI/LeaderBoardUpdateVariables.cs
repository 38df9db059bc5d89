namespace SFSAPI {
	/// <summary>
	/// Keys of the leaderboard updates: users' rows (lbu, usu) and teams' scores (tsu).
	/// </summary>
	public static class LeaderBoardUpdateVariables {
		public const string Users = "u";
		public const string Teams = "t";
		public const string UserId = "uid";
		public const string Nickname = "nn";
		public const string TeamId = "tid";
		public const string Score = "sc";
		public const string Kills = "k";
		public const string Deaths = "d";
	}
}
