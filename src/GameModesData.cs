using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;

/// <summary>
/// The game mode slots on offer, asked of the server each time the game modes screen opens; their
/// switch countdowns run on this object's frames.
/// </summary>
public class GameModesData : StaticData<GameModesData, GameModeSlotsResponse>
{
	public List<GameModeSlotItem> GameModeSlots { get; private set; } = new List<GameModeSlotItem>();

	/// <summary>
	/// Asks for the slots; onUpdated runs when the server answered, with the slots kept as they
	/// were after a failure.
	/// </summary>
	public void UpdateGameModeSlots(Action onUpdated)
	{
		LoadStaticData(error => onUpdated.SafeInvoke());
	}

	/// <summary>
	/// True when a slot of that map and mode on offer has had a game played in it.
	/// </summary>
	public bool IsGameWasPlayedAtLeastOnce(string gameMap, int gameModeId)
	{
		return GameModeSlots.Any(s => s.gameMap == gameMap && s.gameModeId == gameModeId && s.gamesPlayed > 0);
	}

	private void Update()
	{
		foreach (GameModeSlotItem slot in GameModeSlots)
		{
			slot.SwitchCountdownTimer.UpdateTime();
		}
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(GameModeSlotsResponse response)
	{
		if (response == null || response.gameModeSlots == null)
		{
			return ParsingDataErrorCode;
		}

		GameModeSlots = response.gameModeSlots;
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<GameModeSlotsResponse>(target, ERestMethodType.GetGameModeSlots, (response, error) => callback.SafeInvoke(response, error));
	}
}
