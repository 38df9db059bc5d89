/*
 * Collects the string keys and command names used to read and write game-server objects and
 * extension events, along with one struct of hit fields. Every value here is matched as an exact,
 * case-sensitive string. If a constant and the key used on the other side differ, the compiler
 * cannot catch it; the mismatch shows only as a missing value at run time.
 */
using UnityEngine;

//Variables of game server objects and events

public static class PickupGameSFSObjectVariables
{
	public const string pickupType = "pickupType";
	public const string entityID = "entityID";
}

public static class PlayerGameMMOItemVariables
{
	public const string UserId = "uid";
	public const string Weapon = "w";
	public const string Health = "h";
	public const string Armor = "a";
	public const string Target = "t";
	public const string Shooting = "s";
	public const string Effects = "e";
	public const string TargetPosition = "tp";
}

public struct PlayerHitCmd
{
	public int lhsSec;
	/// <summary>
	/// Stored as a byte, so only 0 to 255 fit here; a larger int cast in an unchecked context keeps
	/// just its low eight bits.
	/// </summary>
	public byte deltaLRSec;
	/// <summary>
	/// Also a byte, so any counter kept here wraps from 255 to 0 on an unchecked increment.
	/// </summary>
	public byte shellSeq;
	public int victimGoId;
	public float factor;
	public Vector2 victimPos;
}

public static class SFSErrorMessages
{
	public const string UNKNOWN_ERROR = "UNKNOWN_ERROR";
	public const string BAD_APPLICATION_VERSION = "BAD_APPLICATION_VERSION";
	public const string SERVER_WORKS_SCHEDULED = "SERVER_WORKS_SCHEDULED";
	public const string SERVER_NOT_REACHABLE = "SERVER_NOT_REACHABLE";
	public const string NO_INTERNET_CONNECTION = "NO_INTERNET_CONNECTION";
	public const string CONNECTION_FAILED = "CONNECTION_FAILED";
	public const string CONNECTION_TIMEOUT = "CONNECTION_TIMEOUT";
	public const string CONNECTION_LOST = "CONNECTION_LOST";
	public const string LOGIN_FAILED = "LOGIN_FAILED";
	public const string LOGIN_TIMEOUT = "LOGIN_TIMEOUT";
	public const string UDP_INIT_FAILED = "UDP_INIT_FAILED";
	public const string JOIN_GAME_FAILED = "JOIN_GAME_FAILED";
	public const string JOIN_GAME_TIMEOUT = "JOIN_GAME_TIMEOUT";
	public const string SEARCH_GAME_CANCEL_ERROR = "SEARCH_GAME_CANCEL_ERROR";
}

public static class SFSExtensionEvents
{
	/// <summary>
	/// Some event names are one or two letters while others are whole words. All 28 values are
	/// currently distinct, and they must stay unique, because an event is identified only by its
	/// exact string.
	/// </summary>
	public const string GetTime = "p";
	public const string GameSnapshot = "gs";
	public const string VoiceEvent = "ve";
	public const string UDPPong = "up";
	public const string UserBoost = "ub";
	public const string PlayerEvacuate = "ep";
	public const string LeaderBoardUpdate = "lbu";
	public const string TeamsLeaderBoardUpdate = "tsu";
	public const string UsersListUpdate = "ulu";
	public const string UserScoresUpdate = "usu";
	public const string RoundStateChanged = "chst";
	public const string ControlPointsListUpdate = "cplu";
	public const string Death = "d";
	public const string GameOver = "go";
	public const string ObjectPickUp = "op";
	public const string PlayerKill = "uk";
	public const string Achievement = "achv";
	public const string EvacuationPointActivate = "epa";
	public const string JoinGameResponse = "JoinGame";
	public const string InitResponse = "Init";
	public const string ReadyResponse = "Ready";
	public const string ReviveResponse = "Revive";
	public const string GameObjectDamaged = "god";
	public const string TriggerZonesUpdatedResponce = "tzu";
	public const string HeroPickResponce = "Pick";
	public const string MinimapDataResponce = "mmd";
	public const string CancelGame = "CancelGame";
	public const string UserAttributes = "ua";
}

public static class SFSPublicMessageVariables
{
	/// <summary>
	/// Cmd and Error hold the same strings as BaseEventVariables.cmd and BaseEventVariables.error
	/// below; changing one without the other makes the two classes disagree.
	/// </summary>
	public const string Cmd = "cmd";
	public const string Data = "data";
	public const string Error = "error";
	public const string Sender = "sender";
	public const string SmileId = "smid";
}

public static class ShellGameSFSObjectVariables
{
	public const string InitShellsDataAngle = "angle";
	public const string InitShellsClassType = "shellClassType";
}

public static class WeaponGameSFSObjectVariables
{
	/// <summary>
	/// Several constant names differ from their key strings (magazineCapacity is "magazine",
	/// shootCooldown is "shootTime"), so search by the string value when matching against data.
	/// </summary>
	public const string magazineCapacity = "magazine";
	public const string magazineCount = "magazineCount";
	public const string shootCooldown = "shootTime";
	public const string reloadCooldown = "reloadingTime";
	public const string shells = "shells";
	public const string interception = "interception";
	public const string aimDelay = "aimDelay";
}

namespace SFSAPI
{
	public static class BaseEventVariables
	{
		public const string cmd = "cmd";
		public const string error = "error";
		public const string errorMessage = "errorMessage";
		public const string success = "success";
		/// <summary>
		/// The member is named response, but the key it reads is "params".
		/// </summary>
		public const string response = "params";
	}
}
