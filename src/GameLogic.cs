using System;
using System.Collections.Generic;
using SFSAPI;
using Sfs2X.Entities.Data;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The live match: the scene's object that the game loading screen makes when the join succeeds,
/// gone with the scene's reload. It asks the game server for the match's data (g.Init: the static
/// data of the world's objects, the map and the missions), says it is ready (g.Ready) and opens the
/// game screen for the countdown; then it follows the round's state (chst) and timer, the users
/// (ulu), the leaderboard (lbu, usu, tsu), the missions' progress (ua) and the world's MMO items (the
/// players; the local one is the local user's), sends the local player's movement, aim, shots,
/// hits and abilities' uses to the server (g.c) at the net settings' rate (no movement or shot while
/// its abilities block them), reads the server's snapshots (gs) into the world
/// and acknowledges them in its commands, and at the game over (go) it keeps the round's result,
/// medals, figures and box in GameStatisticsData and opens the end screen.
/// </summary>
public class GameLogic : CachedMonoBehaviour
{
	private const float END_GAME_SCREEN_DELAY = 2f;

	/// <summary>
	/// Commands a second, as the net settings give the server.
	/// </summary>
	public const int UPDATE_RATE = 20;

	/// <summary>
	/// The server's snapshots kept, that it may write the next ones against.
	/// </summary>
	private const int SNAPSHOT_BUFFER_SIZE = 32;

	private float roundEndTime;
	private float nextCommandTime;
	private int clientSequence;
	private bool commandChanged;
	private Vector2 moveDirection;
	private Vector2 aimDirection;
	private bool aiming;
	private Vector2? shotTarget;
	private int abilityUse;
	private Vector2? abilityTarget;
	private bool movingBlocked;
	private readonly List<PlayerHitCmd> hits = new List<PlayerHitCmd>();
	private readonly List<Snapshot> snapshotBuffer = new List<Snapshot>();
	private int serverAck;
	private int sentServerAck;

	[NonSerialized]
	public bool lastIsShooting;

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

	public GameCameraController cameraController { get; private set; }

	public GameCameraController GameCameraController
	{
		get { return cameraController; }
	}

	public InputControllsManager InputControllsManager
	{
		get { return InputControllsManager.Instance; }
	}

	/// <summary>
	/// The local user's player, once it is in the world.
	/// </summary>
	public HumanPlayerController CachedUserPlayerController { get; set; }

	public HumanPlayerController LocalPlayer
	{
		get { return CachedUserPlayerController; }
	}

	/// <summary>
	/// Whether the button-less scheme shoots by itself (the settings' AutoShoot).
	/// </summary>
	public bool AutoshootState
	{
		get { return PlayerPrefsManager.GetInt(SettingsDataPrefsKeys.AutoShoot, 0, false) == 1; }
	}

	public float MapWidth { get; private set; }

	public float MapHeight { get; private set; }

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
		cameraController = new GameObject("GameCamera").AddComponent<GameCameraController>();
		cameraController.CachedTransform.SetParent(CachedTransform, false);
		SmartFoxConnection.onExtensionResponse += OnExtensionResponse;
		SmartFoxConnection.onProximityListUpdate += OnProximityListUpdate;
		SmartFoxConnection.onMMOItemVariablesUpdate += OnMMOItemVariablesUpdate;
	}

	private void OnDestroy()
	{
		SmartFoxConnection.onExtensionResponse -= OnExtensionResponse;
		SmartFoxConnection.onProximityListUpdate -= OnProximityListUpdate;
		SmartFoxConnection.onMMOItemVariablesUpdate -= OnMMOItemVariablesUpdate;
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

	public void PlayerMove(Vector2 direction)
	{
		moveDirection = direction;
		commandChanged = true;
	}

	/// <summary>
	/// The local player aims that way.
	/// </summary>
	public void PlayerAim(Vector2 direction)
	{
		if (LocalPlayer != null)
		{
			LocalPlayer.Aim(direction);
		}
		commandChanged |= aimDirection != direction;
		aimDirection = direction;
	}

	public void PlayerAimChanged(bool isAiming)
	{
		commandChanged |= aiming != isAiming;
		aiming = isAiming;
	}

	/// <summary>
	/// The local player shoots at the point of the map: its shells fly, and the shot goes to the
	/// server.
	/// </summary>
	public void PlayerShoot(Vector2 target)
	{
		if (LocalPlayer.AbilitiesController.IsBlockShooting)
		{
			return;
		}
		LocalPlayer.Shoot(target);
		lastIsShooting = true;
		shotTarget = target;
		commandChanged = true;
	}

	/// <summary>
	/// The local player uses the ability, at the point of the map when it is aimed.
	/// </summary>
	public void PlayerUseAbility(int abilityId, Vector2? target)
	{
		abilityUse = abilityId;
		abilityTarget = target;
		commandChanged = true;
	}

	/// <summary>
	/// A shell of the local player hit the object, by the factor of its damage.
	/// </summary>
	public void AddHit(int victimGoId, float factor)
	{
		hits.Add(new PlayerHitCmd { victimGoId = victimGoId, factor = factor });
	}

	private void Update()
	{
		bool blockMoving = LocalPlayer != null && LocalPlayer.AbilitiesController.IsBlockMoving;
		commandChanged |= blockMoving != movingBlocked;
		movingBlocked = blockMoving;
		if (Time.time < nextCommandTime || (!commandChanged && hits.Count == 0 && serverAck == sentServerAck))
		{
			return;
		}

		nextCommandTime = Time.time + 1f / UPDATE_RATE;
		commandChanged = false;
		var command = new SFSObject();
		command.PutFloat("mx", movingBlocked ? 0f : moveDirection.x);
		command.PutFloat("my", movingBlocked ? 0f : moveDirection.y);
		command.PutFloat("ax", aimDirection.x);
		command.PutFloat("ay", aimDirection.y);
		command.PutBool("a", aiming);
		if (shotTarget.HasValue)
		{
			command.PutFloat(SendCmdRequestVariables.sx, shotTarget.Value.x);
			command.PutFloat(SendCmdRequestVariables.sz, shotTarget.Value.y);
			shotTarget = null;
		}
		if (abilityUse != 0)
		{
			command.PutInt(SendCmdRequestVariables.ability, abilityUse);
			if (abilityTarget.HasValue)
			{
				command.PutFloat(SendCmdRequestVariables.abilityX, abilityTarget.Value.x);
				command.PutFloat(SendCmdRequestVariables.abilityZ, abilityTarget.Value.y);
			}
			abilityUse = 0;
		}
		var commands = new SFSArray();
		commands.AddSFSObject(command);
		var hitsArray = new SFSArray();
		foreach (PlayerHitCmd hit in hits)
		{
			var hitObject = new SFSObject();
			hitObject.PutInt(SendCmdRequestVariables.victimId, hit.victimGoId);
			hitObject.PutFloat("f", hit.factor);
			hitsArray.AddSFSObject(hitObject);
		}
		hits.Clear();

		var request = new SFSObject();
		request.PutInt(SendCmdRequestVariables.serverAck, serverAck);
		sentServerAck = serverAck;
		request.PutInt(SendCmdRequestVariables.clientSeq, ++clientSequence);
		request.PutLong(SendCmdRequestVariables.clientTime, (long)(Time.time * 1000f));
		request.PutSFSArray(SendCmdRequestVariables.commands, commands);
		request.PutSFSArray(SendCmdRequestVariables.hits, hitsArray);
		SmartFoxConnection.Send(ExtensionRequests.SendCmd, request, true);
	}

	private void OnProximityListUpdate(List<Sfs2X.Entities.IMMOItem> addedItems, List<Sfs2X.Entities.IMMOItem> removedItems)
	{
		worldController.UpdateProximityList(addedItems, removedItems);
	}

	private void OnMMOItemVariablesUpdate(Sfs2X.Entities.IMMOItem item, List<string> changedVariables)
	{
		worldController.UpdateMMOItemVariables(item, changedVariables);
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
				ISFSObject map = data.GetSFSObject(GameEventVariables.Map);
				MapWidth = map.GetFloat(GameEventVariables.MapWidth);
				MapHeight = map.GetFloat(GameEventVariables.MapHeight);
				worldController.SetupMap(MapWidth, MapHeight, map.GetSFSArray(GameEventVariables.MapObjects));
				TasksManager.TasksGroups.Clear();
				TasksManager.SetupTasks(data);
				MinimapManager.PlayersMinimapData.Clear();
				ControlPointsManager.Clear();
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
			case SFSExtensionEvents.MinimapDataResponce:
				MinimapManager.UpdateWithSFSObject(data);
				break;
			case SFSExtensionEvents.ControlPointsListUpdate:
				ControlPointsManager.UpdateWithSFSObject(data);
				break;
			case SFSExtensionEvents.TriggerZonesUpdatedResponce:
				OnTriggerZonesUpdated(data.GetSFSArray(GameEventVariables.TriggerZones));
				break;
			case SFSExtensionEvents.GameSnapshot:
				OnGameSnapshot((SFSObject)data);
				break;
		}
	}

	/// <summary>
	/// The map's trigger zones, each a zone of the map by its index, for those who show them.
	/// </summary>
	private void OnTriggerZonesUpdated(ISFSArray zones)
	{
		var zonesData = new List<TriggerZoneData>();
		var targets = new List<Transform>();
		foreach (ISFSObject zone in zones)
		{
			var zoneData = new TriggerZoneData
			{
				index = zone.GetInt(GameEventVariables.Index),
				enabled = zone.GetBool(GameEventVariables.Enabled),
				type = (ETriggerZoneType)zone.GetInt(GameEventVariables.TriggerZoneType),
				position = new Vector2(zone.GetFloat(GameEventVariables.PositionX), zone.GetFloat(GameEventVariables.PositionZ)),
			};
			zonesData.Add(zoneData);
			targets.Add(worldController.GetMapPoint<TriggerZoneController>("TriggerZone" + zoneData.index).CachedTransform);
		}

		MessageSystem.SendValueMessage(new OnTriggerZonesUpdatedMessage { triggerZoneDatas = zonesData.ToArray(), targets = targets.ToArray() });
	}

	/// <summary>
	/// The server's snapshot, read against the one it names from those kept (the oldest kept is
	/// reused), into the world; the next command acknowledges its number.
	/// </summary>
	private void OnGameSnapshot(SFSObject data)
	{
		Snapshot snapshot = snapshotBuffer.Count < SNAPSHOT_BUFFER_SIZE ? new Snapshot() : snapshotBuffer[0];
		snapshotBuffer.Remove(snapshot);
		snapshot.Reset();
		snapshot.SetupWithSFSData(data, snapshotBuffer);
		snapshotBuffer.Add(snapshot);
		serverAck = Mathf.Max(serverAck, snapshot.ServerSeq);
		worldController.UpdateWithSnapshot(snapshot);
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
