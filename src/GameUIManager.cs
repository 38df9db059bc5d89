/*
 * Each time the screen is enabled, it resets its once-per-round flags and hides the widgets that
 * wait for the local player. Listeners are attached in SetupAllEventListners and detached in
 * RemoveAllEventListners. Every frame DoUpdate waits for GameLogic's local player controller, then
 * shows the overlay, abilities and scheme tutorial once, and keeps one stats bar per player object
 * in the world. Server extension responses drive the kill feed and achievement banners.
 * MessageSystem messages drive task pop-ups, the walking path and the end-of-round bonus.
 */
using System.Collections.Generic;
using System.Linq;
using SFSAPI;
using Sfs2X.Entities.Data;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The round's screen (ScreensManager.GAME_UI_SCREEN_NAME): the controls of the chosen scheme, the
/// round's overlay (timer, position, team scores) once the local player is in the world, each
/// player's health and armor bars, the tap-to-walk path's markers, the local player's ability buttons
/// and active perks, the missions and their pop-ups, the in-battle toasts (kills, money, medals, missions), the achievement banners and, when the
/// round is over, the victory bonus. The device's back key leaves the round.
/// </summary>
public class GameUIManager : ScreenUIManager
{
	/// <summary>
	/// The achievement banners by the server's banner number (achv).
	/// </summary>
	public const int BANNER_ONE_KILL = 0;

	[SerializeField]
	private UITasksWidget tasksWidget;

	[SerializeField]
	private UITaskPopup taskPopup;

	[SerializeField]
	private GamePopupMessagesUIManager textPopupMessages;

	[SerializeField]
	private GamePopupMessagesUIManager moneyPopupMessages;

	[SerializeField]
	private GamePopupMessagesUIManager medalPopupMessages;

	[SerializeField]
	private GamePopupMessagesUIManager taskPopupMessages;

	[SerializeField]
	private AchievementsMessagesUIManager achievementsMessages;

	/// <summary>
	/// The list index is the server's banner number. Own kills use index BANNER_ONE_KILL without a
	/// range check, so that entry must exist.
	/// </summary>
	[SerializeField]
	private List<BaseAchievementMessageUIManager> achievementBanners = new List<BaseAchievementMessageUIManager>();

	[SerializeField]
	private UIVictoryBonusController victoryBonusController;

	[SerializeField]
	private InputControllsManager inputControllsManager;

	[SerializeField]
	private UILeaderboardTimerWidget leaderboardTimerWidget;

	[SerializeField]
	private MoveUIController moveUIController;

	[SerializeField]
	private Transform playersStatsGroup;

	[SerializeField]
	private PlayerStatsUIController playerStatsPrefab;

	[SerializeField]
	private MinimapUIWidget minimapUIWidget;

	[SerializeField]
	private TriggerZonesPointersUIWidget triggerZonesPointersUIWidget;

	[SerializeField]
	private AbilitiesUIWidget abilitiesUIWidget;

	/// <summary>
	/// The control schemes' tutorials, each beside its scheme.
	/// </summary>
	[SerializeField]
	private List<GameControllsTutorialUIManager> controllsTutorials = new List<GameControllsTutorialUIManager>();

	/// <summary>
	/// Bars keyed by player controller. A destroyed controller stays in the dictionary as a key
	/// that compares equal to null, which is how DoUpdate finds departed players.
	/// </summary>
	private readonly Dictionary<PlayerController, PlayerStatsUIController> playersStats = new Dictionary<PlayerController, PlayerStatsUIController>();
	/// <summary>
	/// This flag and the tutorial flag are cleared in DoOnEnable, so each new round shows the
	/// overlay and tutorial again.
	/// </summary>
	private bool overlayShown;
	private bool controllsTutorialShown;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		TopBarUIManager.Instance.Hide();
		overlayShown = false;
		leaderboardTimerWidget.Hide();
		moveUIController.HideMoving();
		minimapUIWidget.Hide();
		NGUITools.SetActive(victoryBonusController.gameObject, false);
		controllsTutorialShown = false;
		foreach (GameControllsTutorialUIManager tutorial in controllsTutorials)
		{
			tutorial.CachedGameObject.SetActive(false);
		}
		// The tasks widget is shown and set up only when TasksManager has tasks. Otherwise it
		// stays hidden with its old content.
		NGUITools.SetActive(tasksWidget.gameObject, TasksManager.HasTasks);
		if (TasksManager.HasTasks)
		{
			tasksWidget.Setup(TasksManager.TasksGroups);
		}
		// Fades the screen in only after every widget has been reset, so hidden parts do not
		// flash.
		ScreensManager.Instance.FadeOut();
	}

	protected override void SetupAllEventListners()
	{
		base.SetupAllEventListners();
		SmartFoxConnection.onExtensionResponse += OnExtensionResponse;
		MessageSystem.AttachListener<OnTaskCompletedMessage>(OnTaskCompleted);
		MessageSystem.AttachListener<OnTasksGroupCompletedMessage>(OnTasksGroupCompleted);
		MessageSystem.AttachListener<OnGameEndedMessage>(OnGameEnded);
		MessageSystem.AttachListener<OnMovingPathChangedMessage>(OnMovingPathChanged);
		GameLogic.Instance.LeaderBoardManager.onUsersLeaderBoardUpdated += OnUsersLeaderBoardUpdated;
	}

	protected override void RemoveAllEventListners()
	{
		SmartFoxConnection.onExtensionResponse -= OnExtensionResponse;
		MessageSystem.DetachListener<OnTaskCompletedMessage>(OnTaskCompleted);
		MessageSystem.DetachListener<OnTasksGroupCompletedMessage>(OnTasksGroupCompleted);
		MessageSystem.DetachListener<OnGameEndedMessage>(OnGameEnded);
		MessageSystem.DetachListener<OnMovingPathChangedMessage>(OnMovingPathChanged);
		// GameLogic may already be gone when the screen shuts down. The other listeners do not
		// depend on it, so only this one is guarded.
		if (GameLogic.Instance != null)
		{
			GameLogic.Instance.LeaderBoardManager.onUsersLeaderBoardUpdated -= OnUsersLeaderBoardUpdated;
		}
		base.RemoveAllEventListners();
	}

	protected override void DoUpdate()
	{
		HumanPlayerController localPlayer = GameLogic.Instance.CachedUserPlayerController;
		// The overlay waits for the local player's controller, since the abilities widget is set
		// up from it.
		if (!overlayShown && localPlayer != null)
		{
			overlayShown = true;
			leaderboardTimerWidget.Show();
			minimapUIWidget.Show();
			abilitiesUIWidget.Setup(localPlayer);
		}
		moveUIController.UpdateMove(localPlayer);
		triggerZonesPointersUIWidget.UpdatePointers();

		// The tutorial of the scheme in use, once the local player is in the world.
		if (!controllsTutorialShown && localPlayer != null)
		{
			controllsTutorialShown = true;
			// Picks the tutorial whose GameControlls is the active input controller. If none
			// matches, nothing is shown, but the flag is still set, so there is no retry this
			// round.
			GameControllsTutorialUIManager tutorial = controllsTutorials.Find(t => t.GameControlls == inputControllsManager.InputControllsController);
			if (tutorial != null)
			{
				tutorial.CachedGameObject.SetActive(true);
			}
		}

		// A bar a player in the world; a player gone takes its bar.
		foreach (GameWorldObjectController worldObject in GameLogic.Instance.worldController.MMOItemGameWorldObjects.Values)
		{
			PlayerController player = worldObject as PlayerController;
			if (player != null && !playersStats.ContainsKey(player))
			{
				PlayerStatsUIController stats = Instantiate(playerStatsPrefab, playersStatsGroup, false);
				GameUserRecord user = GameLogic.Instance.UsersManager.GetUser(player.userId);
				// Names the bar's object after the user's nickname, or the player object's name
				// when the user is unknown.
				stats.name = user != null ? user.nickname : player.name;
				stats.CachedGameObject.SetActive(true);
				stats.Setup(player);
				playersStats[player] = stats;
			}
		}
		// ToList copies the departed keys first, because removing from the dictionary while
		// iterating its keys would throw.
		foreach (PlayerController gone in playersStats.Keys.Where(player => player == null).ToList())
		{
			Destroy(playersStats[gone].CachedGameObject);
			playersStats.Remove(gone);
		}
	}

	private void OnUsersLeaderBoardUpdated()
	{
		// Updates that arrive before the overlay is shown are dropped. The counters refresh only
		// on the next leaderboard update.
		if (overlayShown)
		{
			leaderboardTimerWidget.UpdateTeamsScoresCounters();
			leaderboardTimerWidget.UpdateUserPositionCounter();
		}
	}

	private void OnMovingPathChanged(OnMovingPathChangedMessage message)
	{
		moveUIController.SetupMovingPath(message.movingPath);
	}

	protected override bool OnAndroidBackButton()
	{
		// Once the round is over, the back key no longer interrupts it. The key is reported as
		// handled either way.
		if (GameLogic.Instance != null && GameLogic.Instance.State != EGameLogicState.GameOver)
		{
			GameLogic.Instance.InterruptRound();
		}
		return true;
	}

	private void OnExtensionResponse(string command, ISFSObject data)
	{
		switch (command)
		{
			case SFSExtensionEvents.PlayerKill:
				OnPlayerKill(data.GetInt(GameEventVariables.Killer), data.GetInt(GameEventVariables.Victim), data.GetInt(GameEventVariables.Money));
				break;
			case SFSExtensionEvents.Achievement:
				int banner = data.GetInt(GameEventVariables.Banner);
				// A banner number outside the list is ignored, but the medal below can still show.
				if (banner >= 0 && banner < achievementBanners.Count)
				{
					achievementBanners[banner].AchievmentCompleted(data.GetUtfString(GameEventVariables.Text));
				}
				if (data.ContainsKey(GameEventVariables.Medal))
				{
					medalPopupMessages.ShowMessage(new AchievementGamePopupMessageData { achievementType = (EGameMedalsType)data.GetInt(GameEventVariables.Medal) });
				}
				break;
		}
	}

	// The kill in the feed; the local player's own kill also brings its money and banner.
	private void OnPlayerKill(int killerUserId, int victimUserId, int money)
	{
		string killer = Nickname(killerUserId);
		string victim = Nickname(victimUserId);
		textPopupMessages.ShowMessage(new TextGamePopupMessageData { text = string.Format(GameStrings.GetLocalizedString(GameStrings.Game_KillFeed), killer, victim) });
		// The toasts and the one-kill banner appear only when the killer is the local user.
		if (killerUserId == GameLogic.Instance.UserId)
		{
			MessageSystem.SendValueMessage(new OnKilledPlayerMessage { nickname = victim });
			// A kill worth 0 or less shows no money toast.
			if (money > 0)
			{
				moneyPopupMessages.ShowMessage(new EarnMoneyGamePopupMessageData { moneyAmount = money, moneyType = EMoneyType.Soft });
			}
			achievementBanners[BANNER_ONE_KILL].AchievmentCompleted(victim);
		}
	}

	private static string Nickname(int userId)
	{
		GameUserRecord user = GameLogic.Instance.UsersManager.GetUser(userId);
		// An unknown user id gives an empty name in the feed.
		return user != null ? user.nickname : string.Empty;
	}

	private void OnTaskCompleted(OnTaskCompletedMessage message)
	{
		// Numbers tasks 1-based across all groups, in the dictionary's order. With two groups of
		// three tasks, the second group's first task is 4. An unknown id gives 0.
		List<TaskData> tasks = TasksManager.TasksGroups.Values.SelectMany(group => group.tasks).ToList();
		taskPopupMessages.ShowMessage(new TaskGamePopupMessageData { taskNumber = tasks.FindIndex(task => task.id == message.taskId) + 1 });
	}

	private void OnTasksGroupCompleted(OnTasksGroupCompletedMessage message)
	{
		// The mission number is the group's 1-based position among the group keys. An unknown
		// group id gives 0.
		int missionNumber = TasksManager.TasksGroups.Keys.ToList().IndexOf(message.taskGroupId) + 1;
		taskPopup.ShowMessage(string.Format(GameStrings.GetLocalizedString(GameStrings.Game_TaskMissionCompleted), missionNumber));
	}

	private void OnGameEnded(OnGameEndedMessage message)
	{
		// No bonus is shown when the player left the round or there is no bonus data.
		if (!GameLogic.Instance.RoundInterruptedByUser && GameLogic.Instance.VictoryBonus != null)
		{
			victoryBonusController.SetupWithVictoryBonusData(GameLogic.Instance.VictoryBonus);
			victoryBonusController.AnimateLastSkull();
		}
	}
}
