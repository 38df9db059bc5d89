/*
 * Shows one selectable game-mode entry in a list. Setup stores the slot item and fills in the
 * localized title and description, then branches on whether the player's level meets the slot's
 * required level. An unlocked cell shows the map picture, an optional countdown, a row of bonus
 * markers and the mode icon, plus a cup icon for Cup and Frenzy. A locked cell shows only the
 * required-level text. Update rewrites the timer label every frame, even while the timer group is
 * hidden. Clicks are passed to onCellClickDelegates with the cell as sender.
 */
using Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGameModeCell : CachedMonoBehaviour
{
	[SerializeField]
	protected Color titleBgColorDefault;

	[SerializeField]
	protected Color titleBgColorSelected;

	[SerializeField]
	protected UISprite mapPicSprite;

	[SerializeField]
	protected UISprite titleBgSprite;

	[SerializeField]
	protected UILabel mapTitleLabel;

	[SerializeField]
	protected UILabel modeTitleLabel;

	[SerializeField]
	protected GameObject requiredLvlGroup;

	[SerializeField]
	protected GameObject timerGroup;

	[SerializeField]
	protected UILabel timerLabel;

	[SerializeField]
	protected UISprite selectedFrameSprite;

	[SerializeField]
	protected List<UISprite> receivedGameBonusSprites = new List<UISprite>();

	[SerializeField]
	protected UIGrid gameBonusUIGrid;

	[SerializeField]
	protected Transform gameModeIconGroupTransform;

	[SerializeField]
	protected UISprite gameModeIconUISprite;

	[SerializeField]
	protected Transform cupIconTransform;

	[SerializeField]
	protected UISprite notificationIcon;

	private bool isSelected;

	private string modeTitle = string.Empty;

	private string mapTitle = string.Empty;

	/// <summary>
	/// Stays -1 until Setup copies the slot's value, so before that any non-negative user level
	/// passes IsAvailableByRequredLevel.
	/// </summary>
	protected int requredLevel = -1;

	protected string description = string.Empty;

	private GameModeSlotItem gameModeSlotItem;

	/// <summary>
	/// Setup turns the cup icon on only for modes in this list; every other mode, including None,
	/// gets it turned off.
	/// </summary>
	private List<EGameModeType> gameModesWithCupIcon = new List<EGameModeType>
	{
		EGameModeType.Cup,
		EGameModeType.Frenzy
	};

	/// <summary>
	/// Invoked by OnCellClick with this cell as the sender; when it is null, clicks do nothing.
	/// </summary>
	public UIGameModeCell.OnGameModeCellClickDelegate onCellClickDelegates;

	public string MapTitle
	{
		get
		{
			return this.mapTitle;
		}
	}

	public Timer CountdownTimer
	{
		get
		{
			// Only finite slots expose a countdown; with no slot item or an infinite slot this
			// returns null, which makes TimeSecondsLeft report 0.
			if (this.gameModeSlotItem != null && !this.gameModeSlotItem.infinite)
			{
				return this.gameModeSlotItem.SwitchCountdownTimer;
			}
			return null;
		}
	}

	public int TimeSecondsLeft
	{
		get
		{
			// Reports zero when there is no timer or it has ended, otherwise the timer's remaining
			// seconds; UpdateTimer formats this every frame.
			return (!(this.CountdownTimer == null) && !this.CountdownTimer.IsTimeEnd()) ? this.CountdownTimer.GetLeftSecond() : 0;
		}
	}

	public bool IsInfinite
	{
		get
		{
			// A cell with no slot item counts as infinite, so Setup would hide its timer.
			return (this.gameModeSlotItem == null) ? true : this.gameModeSlotItem.infinite;
		}
	}

	public bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.isSelected = value;
			// Selecting restarts a short scale tween on the frame and takes the highlighted title
			// colour; deselecting only restores the default colour.
			if (this.isSelected)
			{
				TweenScale tweenScale = UITweener.Begin<TweenScale>(this.selectedFrameSprite.gameObject, 0.1f);
				tweenScale.Sample(0f, false);
				this.titleBgSprite.color = this.titleBgColorSelected;
			}
			else
			{
				this.titleBgSprite.color = this.titleBgColorDefault;
			}
			// The frame fades from 0 to 1 alpha when selected and from 1 to 0 when deselected;
			// Sample(0) applies the start alpha at once, before the tween advances.
			TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(this.selectedFrameSprite.gameObject, 0.14f);
			tweenAlpha.from = ((!this.isSelected) ? 1f : 0f);
			tweenAlpha.to = ((!this.isSelected) ? 0f : 1f);
			tweenAlpha.Sample(0f, false);
		}
	}

	public bool IsAvailableByRequredLevel
	{
		get
		{
			return UserData.Instance.Level >= this.requredLevel;
		}
	}

	public int ReceivedGameBonusesCount
	{
		get
		{
			// Needs a slot item from Setup. The value is clamped into 0..gamesTotal, so
			// gamesPlayed 5 with gamesTotal 3 gives 3, and ShowGameBonuses never marks more cells
			// than exist.
			return Mathf.Clamp(this.gameModeSlotItem.gamesPlayed, 0, this.gameModeSlotItem.gamesTotal);
		}
	}

	public string Description
	{
		get
		{
			return this.description;
		}
	}

	public string MapPicSpriteName
	{
		get
		{
			return this.mapPicSprite.spriteName;
		}
	}

	public GameModeSlotItem GameModeSlotItem
	{
		get
		{
			return this.gameModeSlotItem;
		}
	}

	public void Setup(bool isSelected, GameModeSlotItem gameModeSlotItem)
	{
		this.gameModeSlotItem = gameModeSlotItem;
		this.titleBgSprite.color = this.titleBgColorDefault;
		this.IsSelected = isSelected;
		// Must be stored before the IsAvailableByRequredLevel check below, which reads this field.
		this.requredLevel = gameModeSlotItem.RequiredLevel;
		// The map picture, mode icon and notification start hidden; only the unlocked branch turns
		// them back on.
		NGUITools.SetActive(this.mapPicSprite.cachedGameObject, false);
		this.modeTitle = GameStrings.GetLocalizedGameModeTitle(gameModeSlotItem.GameMode);
		this.description = GameStrings.GetLocalizedGameModeDescription(gameModeSlotItem.GameMode);
		this.modeTitleLabel.InitializeLabelWithTextSafely(this.modeTitle);
		NGUITools.SetActive(this.gameModeIconGroupTransform.gameObject, false);
		NGUITools.SetActive(this.notificationIcon.cachedGameObject, false);
		if (this.IsAvailableByRequredLevel)
		{
			// The notification marker flags a mode that has never been played on this map.
			if (!GameObjectSingletone<GameModesData>.Instance.IsGameWasPlayedAtLeastOnce(gameModeSlotItem.gameMap, gameModeSlotItem.gameModeId))
			{
				NGUITools.SetActive(this.notificationIcon.cachedGameObject, true);
			}
			// Puts the stored map title back in the map label, where a locked cell shows the level
			// text instead.
			this.HideRequiredLevel();
			NGUITools.SetActive(this.mapPicSprite.cachedGameObject, true);
			this.mapPicSprite.spriteName = ResourcesStrings.GetGameMapSpriteName(gameModeSlotItem.gameMapId);
			if (this.IsInfinite)
			{
				this.HideTimer();
			}
			else
			{
				this.ShowTimer();
			}
			this.ShowGameBonuses();
			// The mode icon stays hidden for EGameModeType.None.
			if (gameModeSlotItem.GameMode != EGameModeType.None)
			{
				NGUITools.SetActive(this.gameModeIconGroupTransform.gameObject, true);
				this.gameModeIconUISprite.spriteName = ResourcesStrings.GetGameModeSpriteName(gameModeSlotItem.GameMode);
				this.gameModeIconUISprite.MakePixelPerfect();
			}
			NGUITools.SetActive(this.cupIconTransform.gameObject, this.gameModesWithCupIcon.Contains(gameModeSlotItem.GameMode));
		}
		else
		{
			// A locked cell shows the level requirement and hides the timer, bonuses and cup icon.
			this.ShowRequiredLevel();
			this.HideTimer();
			this.HideGameBonuses();
			NGUITools.SetActive(this.cupIconTransform.gameObject, false);
		}
	}

	protected void ShowTimer()
	{
		// The timer group is optional; Unity's object bool check is false when it is unassigned or
		// destroyed. UpdateTimer writes the label without this check.
		if (this.timerGroup)
		{
			NGUITools.SetActive(this.timerGroup, true);
			this.timerLabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(this.TimeSecondsLeft));
		}
	}

	protected void UpdateTimer()
	{
		this.timerLabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(this.TimeSecondsLeft));
	}

	protected void HideTimer()
	{
		if (this.timerGroup)
		{
			NGUITools.SetActive(this.timerGroup, false);
		}
	}

	protected void ShowRequiredLevel()
	{
		// The localized format string receives the required level as its {0} argument.
		this.mapTitleLabel.InitializeLabelWithTextSafely(string.Format(GameStrings.GetLocalizedString(GameStrings.Shop_RequiredLevel), this.requredLevel));
		if (this.requiredLvlGroup)
		{
			NGUITools.SetActive(this.requiredLvlGroup, true);
		}
	}

	protected void HideRequiredLevel()
	{
		this.mapTitleLabel.InitializeLabelWithTextSafely(this.mapTitle);
		if (this.requiredLvlGroup)
		{
			NGUITools.SetActive(this.requiredLvlGroup, false);
		}
	}

	protected void ShowGameBonuses()
	{
		if (this.gameBonusUIGrid)
		{
			// A slot with no bonus games hides the grid entirely.
			if (this.GameModeSlotItem.gamesTotal > 0)
			{
				NGUITools.SetActive(this.gameBonusUIGrid.gameObject, true);
				// gamesTotal grid children are requested. For example, gamesTotal 4 with
				// gamesPlayed 2 sets cells 0 and 1 as received and cells 2 and 3 as not received.
				List<GameObject> bonusCellObjects = UIManager.CloneChildrens(this.gameBonusUIGrid.transform, this.GameModeSlotItem.gamesTotal);
				for (int i = 0; i < bonusCellObjects.Count; i++)
				{
					UIGameModeBonusCell bonusCell = bonusCellObjects[i].GetComponent<UIGameModeBonusCell>();
					bonusCell.Setup(i < this.ReceivedGameBonusesCount);
				}
				// Lays the grid out again after its cells have been set up.
				this.gameBonusUIGrid.Reposition();
			}
			else
			{
				NGUITools.SetActive(this.gameBonusUIGrid.gameObject, false);
			}
		}
	}

	protected void HideGameBonuses()
	{
		if (this.gameBonusUIGrid)
		{
			NGUITools.SetActive(this.gameBonusUIGrid.gameObject, false);
		}
	}

	public void OnCellClick()
	{
		if (this.onCellClickDelegates != null)
		{
			this.onCellClickDelegates(this);
		}
	}

	/// <summary>
	/// Refreshes the countdown text every frame, whatever state Setup left the cell in.
	/// </summary>
	private void Update()
	{
		this.UpdateTimer();
	}

	public delegate void OnGameModeCellClickDelegate(UIGameModeCell sender);
}
