/*
 * Runs a stack-based UI navigation in which each screen is a GameObject in the screens array and
 * only one is shown at a time. Push and pop calls first edit the stack of ScreenDescription
 * entries, which hold the parameters a screen was opened with and what it hands back on leaving.
 * They then pass the target name to SwitchScreen. A switch can wait, fades a full-screen graphic
 * to black, swaps the active GameObject and fades back unless the caller fades out manually.
 * Active GameObjects are messaged before and after the swap, and popping past the bottom reloads
 * the scene.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

using SyvaNix.Common;

using Object = UnityEngine.Object;

/// <summary>
/// One stack entry: the screen's name, the parameters it is shown with, the parameters it hands to
/// the screen below when popped, and an optional screen to return to instead of the one directly
/// below.
/// </summary>
[System.Serializable]
public class ScreenDescription
{
	#region Properties

	// current screen name
	public string Name { get; private set; }


	/// <summary>
	/// ScreensManager sets this on each push and pop to the name of the screen that was showing
	/// before this entry became current; it stays null on a description that never went through the
	/// stack.
	/// </summary>
	private string _prevScreenName = null;

	// previous screen name
	public string PrevScreenName
	{
		get
		{
			return _prevScreenName;
		}

		set
		{
			_prevScreenName = value;
		}
	}


	/// <summary>
	/// Never null: the field starts empty and the setter ignores null, so readers can index it
	/// without a null check.
	/// </summary>
	private Dictionary<string, System.Object> _passedParams = new Dictionary<string, System.Object>();

	// passed params to screens (OnScreenWillSwitch, OnScreenWasSwitchOn)
	public Dictionary<string, System.Object> PassedParams
	{
		get
		{
			return _passedParams;
		}

		set
		{
			// A null assignment keeps the current dictionary, and a non-null one is copied into a
			// new dictionary, so later edits to the caller's dictionary do not reach the screen;
			// the values themselves are shared.
			if(value != null)
			{
				_passedParams = new Dictionary<string, System.Object>(value);
			}
		}
	}


	/// <summary>
	/// Handed to the screen that becomes current when this entry is popped; a non-empty set
	/// replaces that screen's PassedParams.
	/// </summary>
	private Dictionary<string, System.Object> _popParams = new Dictionary<string, System.Object>();

	// pop params passed by PopToXXX
	public Dictionary<string, System.Object> PopParams
	{
		get
		{
			return _popParams;
		}

		set
		{
			if(value != null)
			{
				_popParams = new Dictionary<string, System.Object>(value);
			}
		}
	}

	// pop target screen name passed by PopToXXX
	public string PopTarget { get; private set; }

	#endregion

	#region Public methods

	/// <summary>
	/// Null dictionaries leave the empty defaults in place through the setters; a null popTarget
	/// means a normal pop to the entry below.
	/// </summary>
	public ScreenDescription(string screenName, Dictionary<string, System.Object> passedParams, Dictionary<string, System.Object> popParams, string popTarget)
	{
		this.Name = screenName;
		this.PassedParams = passedParams;
		this.PopParams = popParams;
		this.PopTarget = popTarget;
	}

	#endregion
}

/// <summary>
/// Found through Instance under a GameObject named Root, with a child Camera and the fade graphic;
/// one manager per loaded scene.
/// </summary>
public class ScreensManager : MonoBehaviour
{
	#region Constants

	//death
	public const string PASSEDPARAM_DEATH_IS_KILLED_BY_ZOMBIE = "isKilledByZombie";
	public const string PASSEDPARAM_DEATH_IS_KILLED_BY_PLAYER = "isKilledByPlayer";
	public const string PASSEDPARAM_DEATH_KILLER_NICKNAME = "killerNickname";
	public const string PASSEDPARAM_DEATH_KILLER_MODEL_ID = "killerModelId";
	public const string PASSEDPARAM_DEATH_KILLER_SKIN_ID = "killerSkinId";
	public const string PASSEDPARAM_DEATH_KILLER_WEAPON_TYPE = "killerWeaponType";
	public const string PASSEDPARAM_DEATH_IS_KILLED_BY_ENVIRONMENT = "isKilledByEnvironment";

	// level up
	public const string PASSEDPARAM_LEVELUP_NEWLEVEL = "newLevel";
	public const string PASSEDPARAM_LEVELUP_LASTLEVEL = "lastlevel";
	/// <summary>
	/// Holds the callback Action under this key, not a screen name; the season-complete and skin
	/// level-up action keys are used the same way.
	/// </summary>
	public const string PASSEDPARAM_LEVELUP_ACTION = "OnLevelUpClaim";
	// season complete
	public const string PASSEDPARAM_SEASONCOMPLETE_CURRENTSEASON = "currentSeason";
	public const string PASSEDPARAM_SEASONCOMPLETE_ACTION = "OnSeasonCompleteClaim";

	// heroes pick
	public const string PASSEDPARAM_PICK_SECONDS = "pickSeconds";

	// shop screen
	public const string PASSEDPARAM_SHOP_TYPE = "shopType";
    public const string PASSEDPARAM_ARSENAL_TYPE = "arsenalType";

	public const string PASSEDPARAM_SQUAD_MEMBERS = "squad_members";

	// game loading screen
	public const string PASSEDPARAM_GAME_MODE = "gameMode";
	public const string PASSEDPARAM_GAME_MAP = "gameMap";
	public const string PASSEDPARAM_GAME_BONUS_AVAILABLE = "gameBonusAvailable";
	public const string PASSEDPARAM_GAME_LEAVE_PENALTY = "leaveGamePenalty";

	// game fest shop screen
	public const string PASSEDPARAM_GAMEFEST_ITEM = "gamefest_item";

	// skin and weapon level up screens
	public const string PASSEDPARAM_SKIN_LEVELUP_PREV = "skinLevelupItemPrev";
	public const string PASSEDPARAM_SKIN_LEVELUP_CURRENT = "skinLevelupItemCurrent";
	public const string PASSEDPARAM_WEAPON_LEVELUP_SKIN = "weaponLevelupSkin";
	public const string PASSEDPARAM_WEAPON_LEVELUP_WEAPON = "weaponLevelupWeapon";
	public const string PASSEDPARAM_SKIN_LEVELUP_ACTION = "OnSkinLevelUpClaim";

	// screen names

	public const string INIT_SCREEN_UI_SCREEN_NAME      = "InitScreenUI";
	/// <summary>
	/// Each screen name must equal a GameObject name in screens, since switching finds screens by
	/// name; PopScreen treats MainLobbyUI and InitScreenUI as targets that reload the scene.
	/// </summary>
	public const string MAIN_LOBBY_UI_SCREEN_NAME       = "MainLobbyUI";
	public const string ARSENAL_UI_SCREEN_NAME          = "ArsenalUI";
	public const string FREE_GIFT_UI_SCREEN_NAME        = "FreeGiftUI";
	public const string END_GAME_UI_SCREEN_NAME         = "EndGameUI";
	public const string DEATH_UI_SCREEN_NAME            = "DeathUI";
	public const string GAME_UI_SCREEN_NAME             = "GameUI";
	public const string GAME_LOADING_UI_SCREEN_NAME     = "GameLoadingUI";
    public const string RATINGS_UI_SCREEN_NAME          = "RatingsUI";
	public const string ACHIEVEMENTS_UI_SCREEN_NAME     = "AchievementsUI";
	public const string HEROES_PICK_UI_SCREEN_NAME      = "HeroesPickUI";
	public const string SHOP_UI_SCREEN_NAME             = "ShopUI";
	public const string FRIENDS_UI_SCREEN_NAME          = "FriendsUI";
	public const string DAILY_BONUS_UI_SCREEN_NAME      = "DailyBonusUI";
	public const string LEVELUP_UI_SCREEN_NAME          = "LevelUpUI";
	public const string SQUAD_UI						= "SquadUI";
	public const string PROFILE_UI						= "ProfileUI";
	public const string NEWLEAGUE_UI_SCREEN_NAME		= "NewLeagueUI";
	public const string LEAGUES_UI_SCREEN_NAME			= "LeaguesUI";
	public const string SEASONCOMPLETE_UI_SCREEN_NAME	= "SeasonCompleteUI";
	public const string GAME_MODES_UI_SCREEN_NAME		= "GameModesUI";
	public const string GAME_FEST_SHOP_UI_SCREEN_NAME	= "GameFestShopUI";
	public const string SKIN_LEVEL_UP_UI_SCREEN_NAME	= "SkinLevelUpUI";
	public const string WEAPON_LEVEL_UP_UI_SCREEN_NAME	= "WeaponLevelUpUI";

	#endregion

	#region Members

	// default fade length in seconds
	private const float DEFAULT_FADE_LENGTH = 0.5f;
	
	// the last screen name to be loaded on app starts
	private static string startScreenName_ = string.Empty;


	// fade camera widget
	public MaskableGraphic fadeWidget;

	// screens which will be used by this manager
	public GameObject[] screens = new GameObject[0];

	// start screen
	public GameObject startScreen;


	// currently active screen
	private GameObject activeScreen  = null;
	
	// screens stack to be used to switch screens. the last one is the current one
	private List<ScreenDescription> screensStack = new List<ScreenDescription>();

	// main camera used by ScreensManager
	private Camera camera_;

	// switch screen delay coroutine
	private Coroutine switchScreenDelayCoroutine;


	// screens manager instance
	private static ScreensManager instance = null;

	// picture of the screen as last drawn, shown blurred behind some screens (the stand-in renderer draws nothing)
	public static Texture renderedSnapshot;

	// should show loading indicator if true
	private static bool appLoadingSceneShow = false;

	#endregion

	#region Unity's and Monobehaviour's methods

	/// <summary>
	/// Hides every screen so only the pushed start screen ends up active, and makes the fade
	/// graphic opaque black and input-blocking. Pushing the start screen then uses the default
	/// fade, whose first half stays black because the graphic already is.
	/// </summary>
	private void Awake()
	{
		for(int i = 0, screensCount = screens.Length; i < screensCount; ++i)
		{
			screens[i].SetActive(false);
		}
		
		// Assumes a Camera among this object's children; it stays off until a fade needs it.
		camera_ = gameObject.GetComponentInChildren<Camera>();
		camera_.enabled = false;
		fadeWidget.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		fadeWidget.raycastTarget = true;

		// StartScreenName lives in a static field that survives a scene reload, so
		// ReloadScene(string) can choose the screen the new scene opens on.
		PushScreen(StartScreenName);
	}
	
	/// <summary>
	/// Clearing the cache lets Instance search again after a scene reload and find the new scene's
	/// manager.
	/// </summary>
	private void OnDisable()
	{
		instance = null;
	}

	#endregion
	
	#region Accessors
	
	// active screen
	public GameObject ActiveScreen
	{
		get 
		{
			return activeScreen;
		}
	}
	
	// active screen manager
	public ScreenUIManager ActiveScreenManager
	{
		get
		{
			// Null when no screen is active or the active screen has no ScreenUIManager.
			return ActiveScreen != null ? ActiveScreen.GetComponent<ScreenUIManager>() : null;
		}
	}

	// start screen name
	private static string StartScreenName
	{
		get
		{
			// An empty or null name means none was chosen: it is then read from startScreen and
			// cached; if startScreen is unset it stays empty and the next read tries again.
			if(string.IsNullOrEmpty(startScreenName_))
			{
				startScreenName_ = (Instance.startScreen != null ? Instance.startScreen.name : string.Empty);
			}
			
			return startScreenName_;
		}
		
		set
		{
			startScreenName_ = value;
		}
	}
	
	// screens manager instance
	public static ScreensManager Instance
	{
		get
		{
       		if(instance == null)
       		{
           		// Looks under the GameObject named Root, inactive children included, and caches
           		// the first ScreensManager; Root must exist, since GameObject.Find returns null
           		// otherwise.
           		instance = GameObject.Find("Root").GetComponentInChildren<ScreensManager>(true);
        	}

        	return instance;
    	}
	}
	
	// should show loading indicator if true
	public static bool AppLoadingSceneShow
	{
		get
		{
			return appLoadingSceneShow;
		}
		
		set
		{
			appLoadingSceneShow = value;
		}
	}
	
	// current active screen description
	public ScreenDescription CurrentScreenDescription
	{
		get
		{
			ScreenDescription screenDescription = null;
			
			// With an empty stack a throwaway description is built from the active screen, so
			// changes to it are not kept; null if no screen is active.
			if(screensStack.Count <= 0)
			{
				string screenName = CurrentScreenName;
				if(!string.IsNullOrEmpty(screenName))
				{
					screenDescription = new ScreenDescription(screenName, null, null, null);
				}
			}
			else
			{
				screenDescription = screensStack[screensStack.Count - 1];
			}
			
			return screenDescription;
		}
	}

	// current active screen
	public string CurrentScreenName
	{
		get
		{
			string screenName = string.Empty;
			
			// With an empty stack, falls back to the first active GameObject in screens, in array
			// order, or an empty string if none is active.
			if(screensStack.Count <= 0)
			{
				for(int i = 0, screensCount = screens.Length; i < screensCount; ++i)
				{
					if(screens[i].activeSelf)
					{
						screenName = screens[i].name;
						break;
					}
				}
			}
			else
			{
				screenName = screensStack[screensStack.Count - 1].Name;
			}
			
			return screenName;
		}
	}
	
	// previous screen name
	public string PreviousScreenName
	{
		get
		{
			string screenName = string.Empty;
			
			// Empty string without a current description; null for one built from an empty stack.
			if(CurrentScreenDescription != null)
			{
				screenName = CurrentScreenDescription.PrevScreenName;
			}
			
			return screenName;
		}
	}
	
	#endregion
	
	#region Public methods

	/// <summary>
	/// Adds an entry on top of the stack and switches to it. fadeDelay waits before starting, a
	/// zero fadeLength switches instantly, and manualFadeout leaves the screen black until FadeOut
	/// is called.
	/// </summary>
	public void PushScreen(string screenName, Dictionary<string, System.Object> passedParams = null, 
		Dictionary<string, System.Object> popParams = null, string popTarget = null, float fadeDelay = 0.0f, float fadeLength = DEFAULT_FADE_LENGTH, bool manualFadeout = false)
	{
        // An open product window is closed before the switch.
        if (MoneyModalWindowUIManager.Instance.IsProductScreenActive)
            MoneyModalWindowUIManager.Instance.HideProducts();

		// add screen with its passed params and pop parameters to stack
		ScreenDescription screenDescriptor = new ScreenDescription(screenName, passedParams, popParams, popTarget);
		// Read before the Add, so it names the screen being covered; on the first push from Awake,
		// with every screen hidden, it is empty.
		screenDescriptor.PrevScreenName = CurrentScreenName;

		screensStack.Add(screenDescriptor);

		// The stack already holds the new entry, so code reacting to the switch messages sees it
		// as current.
		SwitchScreen(screenName, fadeDelay, fadeLength, manualFadeout);
	}

	public void PopScreen(float fadeDelay = 0.0f, float fadeLength = DEFAULT_FADE_LENGTH, bool manualFadeout = false)
	{
		// With one entry or none there is nothing underneath, so the scene is reloaded and
		// restarts on its start screen.
		if (screensStack == null || screensStack.Count <= 1)
		{
			ReloadScene();
		}
		else if (!string.IsNullOrEmpty(CurrentScreenDescription.PopTarget))
		{
			// Popping toward the main lobby or the init screen reloads the scene; any other pop
			// target goes through PopToScreen.
			if (CurrentScreenDescription.PopTarget == MAIN_LOBBY_UI_SCREEN_NAME || CurrentScreenDescription.PopTarget == INIT_SCREEN_UI_SCREEN_NAME)
			{
				ReloadScene();
			}
			else
			{
				PopToScreen(CurrentScreenDescription.PopTarget, fadeDelay, fadeLength, manualFadeout);
			}
		}
		else
		{
			// store pop parameters from last screen
			string previousScreenName = this.CurrentScreenName;
			// Read before the removal, since afterwards CurrentScreenDescription points at the
			// screen below.
			Dictionary<string, System.Object> popParams = this.CurrentScreenDescription.PopParams;
			
			screensStack.RemoveAt(screensStack.Count - 1);
			ScreenDescription screenDescriptor = screensStack[screensStack.Count - 1];
			screenDescriptor.PrevScreenName = previousScreenName;
			
			// Example: stack [MainLobbyUI, ShopUI] with ShopUI's PopParams {"x":1} pops to
			// [MainLobbyUI], whose PassedParams become {"x":1} and PrevScreenName "ShopUI"; empty
			// pop params keep the lobby's original PassedParams.
			if(popParams != null && popParams.Count > 0)
			{
				screenDescriptor.PassedParams = popParams;
			}
			
			this.SwitchScreen(screenDescriptor.Name, fadeDelay, fadeLength, manualFadeout);
		}
	}
	

	/// <summary>
	/// Cuts the stack down to the topmost entry with this name and switches to it; if no entry has
	/// that name, the current top is replaced by a fresh push of the named screen.
	/// </summary>
	public void PopToScreen(string screenName, float fadeDelay = 0.0f, float fadeLength = DEFAULT_FADE_LENGTH, bool manualFadeout = false)
	{
		// LastOrDefault takes the occurrence nearest the top when a name appears more than once.
		ScreenDescription screenDescriptor = screensStack == null ? null : screensStack.LastOrDefault(screenDescriptor_ => screenDescriptor_.Name.Equals(screenName));
		// Pop params of the screen being left, read before the stack changes.
		Dictionary<string, System.Object> popParams = this.CurrentScreenDescription.PopParams;

		if(screenDescriptor == null)
		{
			// Dropping the current entry before the push keeps the stack from growing; the pop
			// params become the new screen's passed params.
			if(screensStack.Count > 0)
			{
				screensStack.RemoveRange(screensStack.Count - 1, 1);
			}

			PushScreen(screenName, popParams, null, null, fadeLength);

			return;
		}

		// store pop parameters from last screen
		string previousScreenName = this.CurrentScreenName;

		// remove all popped screens
		int lastScreenIndex = screensStack.LastIndexOf(screenDescriptor);
		// Example: stack [A, B, C, D] and PopToScreen("B") give lastScreenIndex 1 and removeCount
		// 4 - 1 - 1 = 2, removing C and D; with the target already on top, removeCount is 0.
		int removeCount = screensStack.Count - lastScreenIndex - 1; 
		if(removeCount > 0)
		{
			screensStack.RemoveRange(lastScreenIndex + 1, removeCount);
		}

		// After the cut, the top is the target entry itself.
		ScreenDescription lastScreenDescriptor = screensStack[screensStack.Count - 1];
		lastScreenDescriptor.PrevScreenName = previousScreenName;

		if(popParams != null && popParams.Count > 0)
		{
			lastScreenDescriptor.PassedParams = popParams;
		}

		SwitchScreen(screenName, fadeDelay, fadeLength, manualFadeout);
	}

	#endregion

	#region Private methods
	
	// switch screen with parameters
	private void SwitchScreen(string screenName, float fadeDelay, float fadeLength, bool manualFadeout)
	{
		// Every active GameObject gets OnScreenWillSwitch right away, even when the swap itself is
		// delayed.
		GameObject[] allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for (int i = 0, count = allGameObjects.Length; i < count; ++i)
		{
			allGameObjects[i].SendMessage("OnScreenWillSwitch", SendMessageOptions.DontRequireReceiver, SendMessageOptions.DontRequireReceiver);
		}

		// stop switch screen delay coroutine if it was already running
		if (switchScreenDelayCoroutine != null)
		{
			// A newer switch cancels a delayed one that has not fired yet, so only the latest
			// request is shown; the stack edits of the cancelled call remain.
			StopCoroutine(switchScreenDelayCoroutine);
			switchScreenDelayCoroutine = null;
		}

		// A zero or negative delay switches in the same frame.
		if(fadeDelay > 0.0f)
		{
			switchScreenDelayCoroutine = StartCoroutine(SwitchScreenDelayCoroutine(screenName, fadeDelay, fadeLength, manualFadeout));
		}
		else
		{
			SwitchScreenWithoutDelay(screenName, fadeLength, manualFadeout);
		}
	}
	
	// switch screen after delay
	private System.Collections.IEnumerator SwitchScreenDelayCoroutine(string screenName, float fadeDelay, float fadeLength, bool manualFadeout)
	{
		// WaitForSeconds counts scaled time, so a zero Time.timeScale holds the switch.
		yield return new WaitForSeconds(fadeDelay);

        SwitchScreenWithoutDelay(screenName, fadeLength, manualFadeout);
	}

	// switch screen with or without fade effect
	private void SwitchScreenWithoutDelay(string screenName, float fadeLength, bool manualFadeout)
	{
		// stop screen delay coroutine if it was launched
		if (switchScreenDelayCoroutine != null)
		{
			// Also runs when called from the delay coroutine itself, clearing the handle so later
			// switches see no pending delay.
			StopCoroutine(switchScreenDelayCoroutine);
			switchScreenDelayCoroutine = null;
		}

		// Mathf.Approximately sends lengths within float tolerance of zero down the instant path.
		if(!Mathf.Approximately(fadeLength, 0.0f))
		{
			SwitchScreenWithFade(screenName, fadeLength, manualFadeout);
		}
		else
		{
			SwitchScreenWithoutFade(screenName);
		}
	}
	
	// switch screen with fade out and fade in effect
	private void SwitchScreenWithFade(string screenName, float fadeLength, bool manualFadeout)
	{
		// The loading indicator shows during the darkening; SwitchScreenWithoutFade hides it once
		// the swap is done.
		UILoadingIndicatorFactory.Show();

		// start switching screen without delay when it's fade out was finished
		StartCoroutine(SwitchScreenWithFadeCoroutine(fadeLength, () => 
		{
			SwitchScreenWithoutFade(screenName);

			// fade out only when manual fading is disabled
			if(!manualFadeout)
			{
				FadeOut(fadeLength);
			}
		}));

		// The camera draws the fade graphic during the transition; FadeOut turns it off again, so
		// with manualFadeout it stays on until FadeOut is called.
		camera_.enabled = true;
	}

	// fade in to screen switch and perform switch with fade out
	private System.Collections.IEnumerator SwitchScreenWithFadeCoroutine(float fadeLength, System.Action onFinished)
	{
		// Starting from the current color lets a fade that begins while already partly dark carry
		// on instead of jumping.
		Color fromColor = fadeWidget.color;
		Color toColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);

		// Blocks clicks on the UI underneath while the screen darkens.
		fadeWidget.raycastTarget = true;

		float leftDuration = fadeLength;
		while(leftDuration > 0.0f)
		{
			// t = leftDuration / fadeLength falls from 1 toward 0, moving the color from fromColor
			// to opaque black; with fadeLength 0.5 and 0.25 seconds left, t is 0.5 and alpha is
			// halfway. The loop ends without a final assignment, so the last frame's color stands.
			fadeWidget.color = Color.Lerp(toColor, fromColor, (leftDuration) / fadeLength);

			yield return null;

			leftDuration -= Time.deltaTime;
		}

		if(onFinished != null)
		{
			// The swap runs at the end of the darkening, hidden behind the graphic.
			onFinished();
		}
	}
	
	// fade out the fade widget and disable the fade camera
	public void FadeOut(float fadeLength = DEFAULT_FADE_LENGTH, float delay = 0.0f)
	{
		// Fades the graphic toward transparent over fadeLength seconds, then turns the fade camera
		// off; screens pushed with manualFadeout rely on this call to become visible.
		StartCoroutine(FadeOutCoroutine(fadeLength, () =>
		{
			camera_.enabled = false;
		}));
	}

	// fade out from screen switch without screen switch
	private System.Collections.IEnumerator FadeOutCoroutine(float fadeLength, System.Action onFinished)
	{
		Color fromColor = fadeWidget.color;
		Color toColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	
		float leftDuration = fadeLength;
		while(leftDuration > 0.0f)
		{
			fadeWidget.color = Color.Lerp(toColor, fromColor, (leftDuration) / fadeLength);

			yield return null;
			
			leftDuration -= Time.deltaTime;
		}

		// Input stays blocked until the fade-out ends, then reaches the screen again.
		fadeWidget.raycastTarget = false;

		if(onFinished != null)
		{
			onFinished();
		}
	}

	// switch screen without fade out and fade in effect
	private void SwitchScreenWithoutFade(string screenName)
	{
        // Shown here and hidden in both branches below, so it is off once the swap is done.
        UILoadingIndicatorFactory.Show();

        if (activeScreen != null)
		{
			// send delegate to game objects
			GameObject[] allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			for(int i = 0, count = allGameObjects.Length; i < count; ++i)
			{
				// Sent while the old screen is still active, so its components, found only while
				// active, receive OnScreenWillSwitchOff before it is hidden.
				allGameObjects[i].SendMessage("OnScreenWillSwitchOff", SendMessageOptions.DontRequireReceiver, SendMessageOptions.DontRequireReceiver);
			}

			activeScreen.SetActive(false);
		}

		// First GameObject with a matching name; an unknown name leaves activeScreen null while
		// the stack still holds its entry.
		activeScreen = screens.FirstOrDefault(go => go.name == screenName);

		if(activeScreen != null)
		{
			UILoadingIndicatorFactory.Hide();
			activeScreen.SetActive(true);
			
			// send delegate to game objects
			GameObject[] allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			for(int i = 0, count = allGameObjects.Length; i < count; ++i)
			{
				allGameObjects[i].SendMessage("OnScreenWasSwitchOn", SendMessageOptions.DontRequireReceiver, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			UILoadingIndicatorFactory.Hide();
			LogWraper.LogError("ERROR: ScreensManager: Can not switch screen: " + screenName);
		}
	}

	#endregion

	#region Public methods
	
	// reload current screen
	public void ReloadScreen()
	{
        // PopToScreen with the current name removes nothing and replays the switch with a fade, so
        // the screen gets its switch-off and switch-on messages again; non-empty pop params of its
        // own replace its PassedParams.
        PopToScreen(CurrentScreenName, 0.0f, DEFAULT_FADE_LENGTH);
	}

	// reload current scene
	public void ReloadScene()
	{
		// Only the active screen's hierarchy receives OnLevelWillUnload before the scene loads
		// again.
		ScreenUIManager screenManager = ActiveScreenManager;
		if(screenManager != null)
		{
			screenManager.BroadcastMessage("OnLevelWillUnload");
		}

		// Clearing the static name makes the reloaded scene's manager read startScreen again in
		// Awake.
		StartScreenName = null;

		// Reloading the active scene by name destroys this manager; SceneManager.LoadScene
		// completes on a later frame, so code after this call still runs.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	// reload current scene with screen transition
	public void ReloadScene(string screenName)
	{
		ReloadScene();
		// Set after ReloadScene cleared it, so the new manager's Awake pushes this screen.
		StartScreenName = screenName;
	}
	
	#endregion
	
	#region Screen switch methods
	
	public void PushGameScreen()
	{
        // Manual fadeout: the game screen stays black until something calls FadeOut.
        PushScreen(GAME_UI_SCREEN_NAME, null, null, null, 0.0f, DEFAULT_FADE_LENGTH, true);
	}

	public void PushHeroesPickScreen(int pickSeconds)
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();
		passedParams.Add(PASSEDPARAM_PICK_SECONDS, pickSeconds);

        // pickSeconds reaches the screen through PassedParams; fading out is left to the screen.
        PushScreen(HEROES_PICK_UI_SCREEN_NAME, passedParams, null, null, 0.0f, DEFAULT_FADE_LENGTH, true);
	}
	
	public void PushDeathByZombieScreen()
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();

		passedParams.Add(PASSEDPARAM_DEATH_IS_KILLED_BY_ZOMBIE, true);

		// Death screens wait 2 seconds before the fade starts; each sets only one of the three
		// cause flags.
		PushScreen(DEATH_UI_SCREEN_NAME, passedParams, null, null, 2.0f);
	}
	public void PushDeathByPlayerScreen(string killerNickname, int modelId, int skinId, int weaponId)
	{
        Dictionary<string, object> passedParams = new Dictionary<string, object>();

        passedParams.Add(PASSEDPARAM_DEATH_IS_KILLED_BY_PLAYER, true);
		passedParams.Add(PASSEDPARAM_DEATH_KILLER_NICKNAME, killerNickname);
		passedParams.Add(PASSEDPARAM_DEATH_KILLER_MODEL_ID, modelId);
		passedParams.Add(PASSEDPARAM_DEATH_KILLER_SKIN_ID, skinId);
		passedParams.Add(PASSEDPARAM_DEATH_KILLER_WEAPON_TYPE, weaponId);

        PushScreen(DEATH_UI_SCREEN_NAME, passedParams, null, null, 2.0f);
	}
	public void PushDeathByEnvironmentScreen()
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();

		passedParams.Add(PASSEDPARAM_DEATH_IS_KILLED_BY_ENVIRONMENT, true);
		
		PushScreen(DEATH_UI_SCREEN_NAME, passedParams, null, null, 2.0f);
	}
	
	public void PushEndGameScreen(float fadeDelay = 0.0f)
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();

		// An empty dictionary has the same effect as null, since the setter would keep a fresh
		// empty one either way.
		PushScreen(END_GAME_UI_SCREEN_NAME, passedParams, null, null, fadeDelay, DEFAULT_FADE_LENGTH, true);
	}

    /// <summary>
    /// Without an argument the arsenal opens on EArsenalType.STOCK.
    /// </summary>
    public void PushArsenalScreen(EArsenalType arsenalType = EArsenalType.STOCK)
    {
		Dictionary<string,object> passedParams = new Dictionary<string, object>();
		passedParams[PASSEDPARAM_ARSENAL_TYPE] = arsenalType;
		PushScreen(ARSENAL_UI_SCREEN_NAME, passedParams, null, null);
    }
    
	public void PushShopScreen()
	{
		PushScreen(SHOP_UI_SCREEN_NAME);
	}

	public void PushFriendsScreen()
	{
		PushScreen(FRIENDS_UI_SCREEN_NAME);
	}
	
	public void PushFreeGiftScreen()
	{
		PushScreen(FREE_GIFT_UI_SCREEN_NAME);
	}

	public void PushDailyBonusScreen()
	{
		this.PushScreen(DAILY_BONUS_UI_SCREEN_NAME);
	}

	public void PushGameLoadingScreen()
	{
		PushScreen(GAME_LOADING_UI_SCREEN_NAME, null, null, null, 0.0f, DEFAULT_FADE_LENGTH, true);
	}

	public void PushGameLoadingScreen(EGameModeType gameMode, string gameMap, bool gameBonusAvailable, int leaveGamePenalty)
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();
		passedParams[PASSEDPARAM_GAME_MODE] = gameMode;
		passedParams[PASSEDPARAM_GAME_MAP] = gameMap;
		passedParams[PASSEDPARAM_GAME_BONUS_AVAILABLE] = gameBonusAvailable;
		passedParams[PASSEDPARAM_GAME_LEAVE_PENALTY] = leaveGamePenalty;

		PushScreen(GAME_LOADING_UI_SCREEN_NAME, passedParams, null, null, 0.0f, DEFAULT_FADE_LENGTH, true);
	}

	public void PushGameModesScreen()
	{
		PushScreen(GAME_MODES_UI_SCREEN_NAME);
	}

	public void PushGameFestShopScreen(GameFestItem gameFestItem, EShopType shopType)
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>();
		passedParams[PASSEDPARAM_GAMEFEST_ITEM] = gameFestItem;
		passedParams[PASSEDPARAM_SHOP_TYPE] = shopType;

		PushScreen(GAME_FEST_SHOP_UI_SCREEN_NAME, passedParams);
	}

	// The skin's previous level is shown beside the new one.
	public void PushSkinLevelUpScreen(SkinItem skinItem, Dictionary<string, object> screenParams, System.Action callbackAction)
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>(screenParams ?? new Dictionary<string, object>());
		// Example: a skin at level 3 fetches its level 2 item from SkinData to show beside it;
		// caller params with these keys are overwritten.
		passedParams[PASSEDPARAM_SKIN_LEVELUP_PREV] = GameObjectSingletone<SkinData>.Instance.GetSkinItem(skinItem.HeroType, skinItem.Id, (int)skinItem.SkinLevel - 1);
		passedParams[PASSEDPARAM_SKIN_LEVELUP_CURRENT] = skinItem;
		passedParams[PASSEDPARAM_SKIN_LEVELUP_ACTION] = callbackAction;

		PushScreen(SKIN_LEVEL_UP_UI_SCREEN_NAME, passedParams);
	}

	public void PushWeaponLevelUpScreen(SkinItem skinItem, WeaponItem weaponItem, Dictionary<string, object> screenParams, System.Action callbackAction)
	{
		Dictionary<string, object> passedParams = new Dictionary<string, object>(screenParams ?? new Dictionary<string, object>());
		passedParams[PASSEDPARAM_WEAPON_LEVELUP_SKIN] = skinItem;
		passedParams[PASSEDPARAM_WEAPON_LEVELUP_WEAPON] = weaponItem;
		// Uses the same action key as the skin level-up screen.
		passedParams[PASSEDPARAM_SKIN_LEVELUP_ACTION] = callbackAction;

		PushScreen(WEAPON_LEVEL_UP_UI_SCREEN_NAME, passedParams);
	}

    public void PushRatingsScreen()
    {
        PushScreen(RATINGS_UI_SCREEN_NAME);
    }

	public void PushAchievementsScreen()
	{
		PushScreen(ACHIEVEMENTS_UI_SCREEN_NAME); 
	}
	
	public void PushLevelUpScreen(int newLevel, int lastlevel, System.Action callbackAction)
	{	
		var passedParams = new System.Collections.Generic.Dictionary<string, object> ();
		passedParams[PASSEDPARAM_LEVELUP_NEWLEVEL] = newLevel;
		passedParams[PASSEDPARAM_LEVELUP_LASTLEVEL] = lastlevel;
		passedParams[PASSEDPARAM_LEVELUP_ACTION] = callbackAction;

		PushScreen (LEVELUP_UI_SCREEN_NAME, passedParams);
	}

	public void PushSeasonCompleteScreen(int currentLeague, System.Action callbackAction)
	{
        var passedParams = new System.Collections.Generic.Dictionary<string, object> ();
		passedParams[PASSEDPARAM_SEASONCOMPLETE_CURRENTSEASON] = currentLeague;
		passedParams[PASSEDPARAM_SEASONCOMPLETE_ACTION] = callbackAction;

		PushScreen (SEASONCOMPLETE_UI_SCREEN_NAME, passedParams);
	}

	public void PushSquadScreen(SquadData data = null)
	{
		// The key is present even when data is null, with a null value.
		var passedParams = new Dictionary<string, object>
		{
			{ PASSEDPARAM_SQUAD_MEMBERS, data }
		};

		PushScreen (SQUAD_UI, passedParams);
	}

	public void PushProfileScreen()
	{
		PushScreen (PROFILE_UI);
	}

	public void PushNewLeagueScreen()
	{
		PushScreen (NEWLEAGUE_UI_SCREEN_NAME);
	}
	
	public void PushLeaguesScreen()
	{
		PushScreen(LEAGUES_UI_SCREEN_NAME);
	}

	#endregion
}
