/*
 * Groups string constants into four static classes: command settings, fields of a sent command
 * request, fields of a player snapshot, and extension request names. Because they are const, each
 * value is compiled into the code that reads it, so editing one requires rebuilding those callers
 * too.
 */
namespace SFSAPI {
	public static class CmdVariables {
		public const string updateRate = "updateRate";
		public const string clientBufferSize = "clientBufferSize";
	}

	public static class SendCmdRequestVariables {
		public const string serverAck = "serverAck";
		public const string clientSeq = "clientSeq";
		public const string commands = "commands";
		public const string data = "d";
		public const string clientTime = "clientTime";
		public const string sx = "sx";
		public const string sy = "sy";
		public const string sz = "sz";
		public const string hits = "hits";
		public const string serverSeq = "serverSeq";
		public const string shellSeq = "shellSeq";
		public const string victimId = "victimId";
		public const string ability = "ab";
		public const string abilityX = "abx";
		public const string abilityZ = "abz";
	}

	/// <summary>
	/// Several letters here, such as "a" and "e", also appear in GetSnapshotResponseVariables; each
	/// class is looked up only by its own name.
	/// </summary>
	public static class PlayerSnapshotVariables {
		public const string posX = "x";
	    public const string posY = "y";
	    public const string velX = "vx";
	    public const string velY = "vy";
	    public const string angle = "a";
	    public const string health = "hp";
	    public const string armor = "ar";
	    public const string maxHealth = "mhp";
	    public const string maxArmor = "mar";
	    public const string weapon = "w";
	    public const string effect = "e";
	    public const string mapId = "mid";
	    public const string userId = "uid";
	    public const string gameObjectId = "id";
	}

	/// <summary>
	/// Every name here has a dotted prefix except GetTime, whose value is the bare "p".
	/// </summary>
	public static class ExtensionRequests {
		public const string JoinGame 				= "player.JoinGame";
		public const string CancelGame 				= "player.CancelGame";
		public const string InitGame				= "g.Init";
		public const string ReadyGame				= "g.Ready";
	    public const string SendCmd 				= "g.c";
		public const string Revive					= "g.Revive";
		public const string GetTime				    = "p";
		
		public const string SetNetSettings			= "player.SetNetSettings";
		public const string SetShellConfig			= "player.SetShellConfig";
	}
}
