using System.Collections.Generic;
using SFSAPI;
using Sfs2X.Entities.Data;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The way into a match (ScreensManager.GAME_LOADING_UI_SCREEN_NAME). It records the pushed mode and
/// map in GameStatisticsData, then takes the steps in order: the internet, the game server's
/// reachability, the connection, the login, the net settings and the join, a search that the
/// search widget's cancel ends (back to the game modes); then it makes the match (GameLogic),
/// preloads the world and lets the match begin. Loading tips show meanwhile. A failed step shows its
/// error and goes back.
/// </summary>
public class GameLoadingUIManager : ScreenUIManager
{
	private const int UPDATE_RATE = 20;
	private const int CLIENT_BUFFER_SIZE = 3;

	[SerializeField]
	private UILabel statusLabel;

	[SerializeField]
	private UIProgressBar loadingProgressBar;

	[SerializeField]
	private TutorialGameLoadingTipsUIWidget loadingTipsWidget;

	[SerializeField]
	private SearchGameUIWidget searchGameUIWidget;

	private EGameModeType gameMode;
	private string gameMap;
	private bool searching;
	private bool worldLoaded;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		Dictionary<string, object> passedParams = ScreensManager.Instance.CurrentScreenDescription.PassedParams;
		gameMode = (EGameModeType)passedParams[ScreensManager.PASSEDPARAM_GAME_MODE];
		gameMap = (string)passedParams[ScreensManager.PASSEDPARAM_GAME_MAP];
		GameModeSlotItem slot = GameModesData.Instance.GameModeSlots.Find(s => s.GameMode == gameMode && s.gameMap == gameMap);

		GameStatisticsData.Instance.LastGameMode = gameMode;
		GameStatisticsData.Instance.LastGameMapId = slot != null ? slot.gameMapId : 0;
		GameStatisticsData.Instance.LastGameUIShowFlags = gameMode != EGameModeType.TutorialGame ? UIShowFlags.LeaderBoard : 0;

		TopBarUIManager.Instance.Hide();
		NGUITools.SetActive(searchGameUIWidget.gameObject, false);
		loadingProgressBar.value = 0f;
		loadingTipsWidget.Show();
		ScreensManager.Instance.FadeOut();

		SmartFoxConnection.onExtensionResponse += OnExtensionResponse;
		ShowStep(GameStrings.GameLoading_Connecting);
		SmartFoxConnection.CheckForInternetConnection(
			() => SmartFoxConnection.CheckServerReachability(Connect, () => Fail(SFSErrorMessages.SERVER_NOT_REACHABLE)),
			() => Fail(SFSErrorMessages.NO_INTERNET_CONNECTION));
	}

	protected override void DoOnDisable()
	{
		SmartFoxConnection.onExtensionResponse -= OnExtensionResponse;
		loadingTipsWidget.Hide();
		base.DoOnDisable();
	}

	protected override void DoUpdate()
	{
		// The search widget's cancel hides it: the server is asked to stop searching.
		if (searching && !searchGameUIWidget.IsActive)
		{
			searching = false;
			SmartFoxConnection.Send(ExtensionRequests.CancelGame, null);
		}
	}

	private void ShowStep(string key)
	{
		statusLabel.text = GameStrings.GetLocalizedString(key);
	}

	private void Connect()
	{
		SmartFoxConnection.Connect(error =>
		{
			if (error != null)
			{
				Fail(error);
				return;
			}

			ShowStep(GameStrings.GameLoading_LoggingIn);
			SmartFoxConnection.Login(OnLoggedIn);
		});
	}

	private void OnLoggedIn(string error)
	{
		if (error != null)
		{
			Fail(error);
			return;
		}

		ISFSObject netSettings = new SFSObject();
		netSettings.PutInt(CmdVariables.updateRate, UPDATE_RATE);
		netSettings.PutInt(CmdVariables.clientBufferSize, CLIENT_BUFFER_SIZE);
		SmartFoxConnection.Send(ExtensionRequests.SetNetSettings, netSettings);
	}

	private void OnExtensionResponse(string command, ISFSObject data)
	{
		switch (command)
		{
			case ExtensionRequests.SetNetSettings:
				if (!data.GetBool(BaseEventVariables.success))
				{
					Fail(SFSErrorMessages.UDP_INIT_FAILED);
					return;
				}
				Join();
				break;
			case SFSExtensionEvents.JoinGameResponse:
				searching = false;
				TopBarUIManager.Instance.Hide();
		NGUITools.SetActive(searchGameUIWidget.gameObject, false);
				if (!data.GetBool(BaseEventVariables.success))
				{
					Fail(data.GetUtfString(BaseEventVariables.error) ?? SFSErrorMessages.JOIN_GAME_FAILED);
					return;
				}
				GameLogic.Create();
				LoadWorld();
				break;
			case SFSExtensionEvents.CancelGame:
				if (!data.GetBool(BaseEventVariables.success))
				{
					Fail(SFSErrorMessages.SEARCH_GAME_CANCEL_ERROR);
					return;
				}
				Leave();
				break;
		}
	}

	private void Join()
	{
		ShowStep(GameStrings.GameLoading_SearchingGame);
		ISFSObject joinParams = new SFSObject();
		joinParams.PutInt("mode", (int)gameMode);
		joinParams.PutUtfString("map", gameMap);
		SmartFoxConnection.Send(ExtensionRequests.JoinGame, joinParams);
		searching = true;
		searchGameUIWidget.Show();
	}

	private void LoadWorld()
	{
		worldLoaded = false;
		LoadingPoolData.LoadWorldResources(progress =>
		{
			loadingProgressBar.value = progress;
			statusLabel.text = GameStrings.GetLocalizedString(GameStrings.GameLoading_LoadingWorld) + " " + Mathf.RoundToInt(progress * 100f) + "%";
			// The preload reports its end twice: the match begins at the first.
			if (progress >= 1f && !worldLoaded)
			{
				worldLoaded = true;
				GameLogic.Instance.InitGame();
			}
		});
	}

	// Shows the failed step's error and goes back to the screen the match was started from.
	private void Fail(string error)
	{
		LogWraper.LogError("GameLoadingUIManager: " + error);
		Leave();
		UGUIAlertsFactory.Instance.ShowMessageBoxAlert(EAlertMessageType.CommonError,
			new UGUIAlertData(null, null, GameStrings.GameLoading_ConnectionErrorTitle, error, null),
			GameStrings.Common_Ok);
	}

	private void Leave()
	{
		searching = false;
		SmartFoxConnection.onExtensionResponse -= OnExtensionResponse;
		SmartFoxConnection.Disconnect();
		ScreensManager.Instance.PopScreen();
	}
}
