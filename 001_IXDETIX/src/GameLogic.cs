using System;
using SFSAPI;
using Sfs2X.Entities.Data;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The live match: the scene's object that the game loading screen makes when the join succeeds,
/// gone with the scene's reload. It asks the game server for the match's data (g.Init: the static
/// data of the world's objects and the missions), says it is ready (g.Ready) and opens the game
/// screen for the countdown; then it follows the round's state (chst) and timer, the users (ulu) and
/// the leaderboard (lbu, usu, tsu) and the missions' progress (ua), and at the game over (go) it keeps
/// the round's result, medals, figures and box in GameStatisticsData and opens the end screen.
/// </summary>
public class GameLogic : CachedMonoBehaviour
{
	private const float END_GAME_SCREEN_DELAY = 2f;

	private float roundEndTime;

	public static GameLogic Instance { get; private set; }

	public EGameLogicState State { get; private set; }

	/// <summary>
	/// The game server's id of the local user.
	/// </summary>
	public int UserId { get; private set; }

	public int LocalPlayerUserId
	{
		get { return UserId; }
	}

	public bool IsInfinityRound { get; private set; }

	public bool RoundTimerStarted { get; private set; }

	public float RoundTimeLeftSeconds
	{
		get { return RoundTimerStarted ? Mathf.Max(0f, roundEndTime - Time.time) : 0f; }
	}

	public bool RoundInterruptedByUser { get; private set; }

	/// <summary>
	/// The victory bonus that the game over brought; null before it.
	/// </summary>
	public RoundVictoryBonus VictoryBonus { get; private set; }

	public GameUsersManager UsersManager { get; private set; }

	public LeaderBoardManager LeaderBoardManager { get; private set; }

	public GameWorldController worldController { get; private set; }

	public static GameLogic Create()
	{
		return new GameObject("GameLogic").AddComponent<GameLogic>();
	}

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		UserId = SmartFoxConnection.UserId;
		State = EGameLogicState.Loading;
		UsersManager = new GameUsersManager();
		LeaderBoardManager = new LeaderBoardManager();
		worldController = new GameObject("World").AddComponent<GameWorldController>();
		worldController.CachedTransform.SetParent(CachedTransform, false);
		SmartFoxConnection.onExtensionResponse += OnExtensionResponse;
	}

	private void OnDestroy()
	{
		SmartFoxConnection.onExtensionResponse -= OnExtensionResponse;
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Asks the game server for the match's data, once the world's resources are loaded.
	/// </summary>
	public void InitGame()
	{
		SmartFoxConnection.Send(ExtensionRequests.InitGame, null, true);
	}

	/// <summary>
	/// The player leaves the round: it ends for the player, and the end screen takes the way back.
	/// </summary>
	public void InterruptRound()
	{
		RoundInterruptedByUser = true;
		EndGame(0f);
	}

	private void OnExtensionResponse(string command, ISFSObject data)
	{
		switch (command)
		{
			case SFSExtensionEvents.InitResponse:
				worldController.SetupStaticData(data.GetSFSArray(GameEventVariables.StaticData));
				TasksManager.TasksGroups.Clear();
				TasksManager.SetupTasks(data);
				SmartFoxConnection.Send(ExtensionRequests.ReadyGame, null, true);
				break;
			case SFSExtensionEvents.ReadyResponse:
				State = EGameLogicState.WaitingForRound;
				MessageSystem.SendValueMessage(new OnReadyMessage { seconds = data.GetInt(GameEventVariables.ReadySeconds), startReadyTime = Time.time });
				ScreensManager.Instance.PushGameScreen();
				break;
			case SFSExtensionEvents.RoundStateChanged:
				OnRoundStateChanged((ESFSRoundState)data.GetInt(GameEventVariables.RoundState), data.GetInt(GameEventVariables.RoundTime));
				break;
			case SFSExtensionEvents.UsersListUpdate:
				UsersManager.UpdateWithSFSObject(data);
				break;
			case SFSExtensionEvents.LeaderBoardUpdate:
				LeaderBoardManager.UpdateUsers(data);
				break;
			case SFSExtensionEvents.UserScoresUpdate:
				LeaderBoardManager.UpdateUser(data);
				break;
			case SFSExtensionEvents.TeamsLeaderBoardUpdate:
				LeaderBoardManager.UpdateTeams(data);
				break;
			case SFSExtensionEvents.UserAttributes:
				foreach (ISFSObject task in data.GetSFSArray(GameEventVariables.Tasks))
				{
					TasksManager.UpdateTaskProgress(task.GetInt(GameEventVariables.TaskId), task.GetInt(GameEventVariables.TaskValue));
				}
				break;
			case SFSExtensionEvents.GameOver:
				OnGameOver(data);
				break;
		}
	}

	private void OnRoundStateChanged(ESFSRoundState roundState, int roundSeconds)
	{
		if (roundState == ESFSRoundState.Started)
		{
			State = EGameLogicState.InGame;
			IsInfinityRound = roundSeconds <= 0;
			RoundTimerStarted = !IsInfinityRound;
			roundEndTime = Time.time + roundSeconds;
		}
		else if (roundState == ESFSRoundState.Finished)
		{
			RoundTimerStarted = false;
		}

		MessageSystem.SendValueMessage(new OnRoundStateChangedMessage { roundState = roundState });
		if (roundState == ESFSRoundState.Started)
		{
			MessageSystem.SendValueMessage(new OnRoundStartedMessage());
		}
	}

	/// <summary>
	/// Keeps the round's result, medals, figures, box and victory bonus; a failed game over breaks
	/// the match, shows its error and goes back to the lobby when it is confirmed.
	/// </summary>
	private void OnGameOver(ISFSObject data)
	{
		if (!data.GetBool(BaseEventVariables.success))
		{
			string error = data.GetUtfString(BaseEventVariables.error) ?? SFSErrorMessages.UNKNOWN_ERROR;
			LogWraper.LogError("GameLogic: game over failed: " + error);
			State = EGameLogicState.GameOver;
			MessageSystem.SendValueMessage(new OnGameBreakMessage { error = error });
			SmartFoxConnection.Disconnect();
			UGUIAlertsFactory.Instance.ShowMessageBoxAlert(EAlertMessageType.CommonError,
				new UGUIAlertData(() => ScreensManager.Instance.ReloadScene(), null, GameStrings.GameLoading_ConnectionErrorTitle, error, null), GameStrings.Common_Ok);
			return;
		}

		GameStatisticsData statistics = GameStatisticsData.Instance;
		statistics.RoundResult = (EGameResultType)data.GetInt(GameEventVariables.Result);
		statistics.LootboxId = data.GetInt(GameEventVariables.Lootbox);
		statistics.RoundMedals.Clear();
		foreach (ISFSObject medal in data.GetSFSArray(GameEventVariables.Medals))
		{
			statistics.RoundMedals[(EGameMedalsType)medal.GetInt(GameEventVariables.Medal)] = medal.GetInt(GameEventVariables.MedalCount);
		}

		ISFSObject figures = data.GetSFSObject(GameEventVariables.Statistics);
		foreach (EGameRoundStatisticType type in Enum.GetValues(typeof(EGameRoundStatisticType)))
		{
			statistics.RoundStatistics[type] = figures.GetInt(type.ToString());
		}

		ISFSObject victoryBonus = data.GetSFSObject(GameEventVariables.VictoryBonus);
		if (victoryBonus != null)
		{
			VictoryBonus = new RoundVictoryBonus
			{
				rewardId = victoryBonus.GetInt(GameEventVariables.RewardId),
				currentWins = victoryBonus.GetInt(GameEventVariables.CurrentWins),
				possibleWins = victoryBonus.GetInt(GameEventVariables.PossibleWins),
				secondsTillNewVictoryBonus = victoryBonus.GetInt(GameEventVariables.ReadySeconds),
			};
		}

		EndGame(END_GAME_SCREEN_DELAY);
	}

	private void EndGame(float endGameScreenDelay)
	{
		State = EGameLogicState.GameOver;
		RoundTimerStarted = false;
		MessageSystem.SendValueMessage(new OnGameEndedMessage { type = GameStatisticsData.Instance.LastGameMode });
		ScreensManager.Instance.PushEndGameScreen(endGameScreenDelay);
	}
}
