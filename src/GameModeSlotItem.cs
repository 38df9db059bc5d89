using System;
using UnityEngine;

/// <summary>
/// A slot of the game modes screen: a mode on a map, the games that earn a bonus, the level it
/// needs, and (unless infinite) the countdown until the server switches it.
/// </summary>
[Serializable]
public class GameModeSlotItem : ISerializationCallbackReceiver
{
	public int slotId;
	public int sortingOrder;
	public int gameModeId;
	public string gameMap = string.Empty;
	public int gameMapId;
	public int gamesPlayed;
	public int gamesTotal;
	public bool allowedWithBoost;
	public int leaveGamePenalty;
	public bool infinite;
	public int requiredLevel;
	public int switchCountdownSeconds;

	public EGameModeType GameMode { get { return (EGameModeType)gameModeId; } }

	public int RequiredLevel { get { return requiredLevel; } }

	/// <summary>
	/// Starts when the slot arrives; GameModesData moves it on.
	/// </summary>
	public Timer SwitchCountdownTimer { get; private set; }

	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
		SwitchCountdownTimer = new Timer(switchCountdownSeconds);
	}
}
