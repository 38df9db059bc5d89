/*
 * Drives the lobby button that shows the player's daily rating place, a countdown or a rewards
 * prompt. Enabling the button collapses it and requests daily rating data. The response goes
 * through SetupRatingsButton into Setup, which picks one of three states, and each state first
 * clears the shared widgets and timer in HideUnstableElements. While a started state holds a
 * timer, Update redraws the countdown and requests the data again once it ends. The parameterless
 * ContextMenu variants let the states be previewed in the editor with sample values when not
 * playing.
 */
using SyvaNix.Common;
using Extensions;
using IXDETIX.Network;
using UnityEngine;

public class RatingsUIButton : CachedMonoBehaviour
{
	[SerializeField]
	protected UIButtonExt uiButtonExt;

	[SerializeField]
	protected Transform positionGroupTransform;

	[SerializeField]
	protected UILabel userPositionUILabel;

	[SerializeField]
	protected Transform noPositionGroupTransform;

	[SerializeField]
	protected UILabel statusUILabel;

	[SerializeField]
	protected UISprite notificationSprite;

	/// <summary>
	/// Reset to undefined in OnDisable, so the first Setup after each enable plays the scale-in
	/// animation.
	/// </summary>
	private ERatingState ratingsState;

	private Timer timer;

	protected void Update()
	{
		if (timer != null)
		{
			// The timer is advanced before it is read, so the label shows the current remaining
			// time.
			timer.UpdateTime();
			if (timer.GetLeftSecond() > 0 && !timer.IsTimeEnd() && !timer.IsPaused)
			{
				UpdateTimer(timer.GetLeftSecond());
			}
			else if (timer.IsTimeEnd() && ratingsState != ERatingState.finished && ratingsState != ERatingState.noStarted)
			{
				// Reached when the countdown has ended while the state is still started or
				// undefined, and the result of this request decides the next state.
				GetDailyRatingData();
			}
		}
	}

	protected void OnEnable()
	{
		NGUITools.SetActive(notificationSprite.gameObject, false);
		// A zero duration sets the scale to zero at once, which keeps the button hidden until data
		// arrives and Setup scales it in.
		ShowDisappearanceAnimation(0f, 0f);
		GetDailyRatingData();
	}

	protected void OnDisable()
	{
		ratingsState = ERatingState.undefined;
	}

	public void OnBtnClicked()
	{
		if (ScreensManager.Instance.CurrentScreenName != ScreensManager.ACHIEVEMENTS_UI_SCREEN_NAME)
		{
			ScreensManager.Instance.PushAchievementsScreen();
		}
	}

	private void ShowAppearanceAnimation(float duration, float delay)
	{
		if (duration > 0f)
		{
			TweenScale tweenScale = UITweener.Begin<TweenScale>(CachedGameObject, duration);
			tweenScale.delay = delay;
			tweenScale.from = tweenScale.value;
			tweenScale.to = Vector3.one;
			tweenScale.method = UITweener.Method.BounceIn;
			tweenScale.style = UITweener.Style.Once;
		}
		else
		{
			CachedTransform.localScale = Vector3.one;
		}
	}

	private void ShowDisappearanceAnimation(float duration, float delay)
	{
		if (duration > 0f)
		{
			TweenScale tweenScale = UITweener.Begin<TweenScale>(CachedGameObject, duration);
			tweenScale.delay = delay;
			tweenScale.from = tweenScale.value;
			tweenScale.to = Vector3.zero;
			tweenScale.method = UITweener.Method.EaseIn;
			tweenScale.style = UITweener.Style.Once;
		}
		else
		{
			CachedTransform.localScale = Vector3.zero;
		}
	}

	public void Setup(int userPosition, float countSecondsLeft)
	{
		uiButtonExt.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.MainLobby_Rating));
		if (ratingsState == ERatingState.undefined)
		{
			ShowAppearanceAnimation(0.5f, 0f);
		}
		// A position above zero with time left means started, and with no time left means
		// finished; -1 with no time left means not started. Other combinations, such as -1 with
		// time left, change nothing.
		if (userPosition > 0 && countSecondsLeft > 0f)
		{
			SwitchToStartedState(userPosition, countSecondsLeft);
		}
		else if (userPosition > 0 && countSecondsLeft <= 0f)
		{
			SwitchToFinishedState(userPosition);
		}
		else if (userPosition == -1 && countSecondsLeft <= 0f)
		{
			SwitchToNoStartedState();
		}
	}

	[ContextMenu("SwitchToStartedState")]
	private void SwitchToStartedState()
	{
		ratingsState = ERatingState.started;
		HideUnstableElements();
		// Outside play mode the labels get position 1 and a 100-second countdown, so the layout
		// can be previewed in the editor.
		if (!Application.isPlaying)
		{
			SetupPositionGroup(1);
			float mockSecondsLeft = 100f;
			timer = new Timer(mockSecondsLeft);
			UpdateTimer(mockSecondsLeft);
		}
	}

	private void SwitchToStartedState(int userPosition, float countSecondsLeft)
	{
		ratingsState = ERatingState.started;
		HideUnstableElements();
		SetupPositionGroup(userPosition);
		timer = new Timer(countSecondsLeft);
		UpdateTimer(countSecondsLeft);
	}

	[ContextMenu("SwitchToFinishedState")]
	private void SwitchToFinishedState()
	{
		ratingsState = ERatingState.finished;
		HideUnstableElements();
		if (!Application.isPlaying)
		{
			SetupPositionGroup(1);
		}
		// The rewards prompt appears only when the user's daily position has reward data with at
		// least one reward id.
		RatingItem userRatingItem = GameObjectSingletone<RatingsData>.Instance.GetUserRatingItem(ERatingType.daily);
		if (userRatingItem != null && userRatingItem.position > 0)
		{
			RatingRewardData ratingRewardData = GameObjectSingletone<RatingsData>.Instance.GetRatingRewardData(ERatingType.daily, userRatingItem.position);
			if (ratingRewardData != null && ratingRewardData.rewardsIds != null && ratingRewardData.rewardsIds.Count > 0)
			{
				statusUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.MainLobby_GetRewards));
				ShowRewardsNotificationSprite();
			}
		}
	}

	private void SwitchToFinishedState(int userPosition)
	{
		ratingsState = ERatingState.finished;
		HideUnstableElements();
		SetupPositionGroup(userPosition);
		statusUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.MainLobby_GetRewards));
		ShowRewardsNotificationSprite();
	}

	private void ShowRewardsNotificationSprite()
	{
		NGUITools.SetActive(notificationSprite.gameObject, true);
		// The scale is zeroed before the tween so the sprite does not show at full size during the
		// one-second delay.
		notificationSprite.transform.localScale = Vector3.zero;
		TweenScale tweenScale = UITweener.Begin<TweenScale>(notificationSprite.gameObject, 0.6f);
		tweenScale.delay = 1f;
		tweenScale.from = Vector3.zero;
		tweenScale.to = Vector3.one;
		tweenScale.method = UITweener.Method.BounceIn;
		tweenScale.style = UITweener.Style.Once;
	}

	[ContextMenu("SwitchToNoStartedState")]
	private void SwitchToNoStartedState()
	{
		ratingsState = ERatingState.noStarted;
		HideUnstableElements();
		SetupNoPositionGroup();
	}

	private void HideUnstableElements()
	{
		if (positionGroupTransform)
		{
			NGUITools.SetActive(positionGroupTransform.gameObject, false);
		}
		if (noPositionGroupTransform)
		{
			NGUITools.SetActive(noPositionGroupTransform.gameObject, false);
		}
		if (statusUILabel)
		{
			NGUITools.SetActive(statusUILabel.gameObject, false);
		}
		// Clearing the timer stops Update from counting down or refetching until a started state
		// creates a new timer.
		timer = null;
	}

	private void SetupPositionGroup(int position)
	{
		if (positionGroupTransform)
		{
			NGUITools.SetActive(positionGroupTransform.gameObject, true);
		}
		if (userPositionUILabel)
		{
			userPositionUILabel.InitializeLabelWithTextSafely(position.ToString());
		}
	}

	private void SetupNoPositionGroup()
	{
		if (noPositionGroupTransform)
		{
			NGUITools.SetActive(noPositionGroupTransform.gameObject, true);
		}
	}

	private void UpdateTimer(float countSeconds)
	{
		statusUILabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat(countSeconds, GameStrings.GetLocalizedString(GameStrings.TimeDays), GameStrings.GetLocalizedString(GameStrings.TimeHour), GameStrings.GetLocalizedString(GameStrings.TimeMinutes), GameStrings.GetLocalizedString(GameStrings.TimeSeconds)));
	}

	private void GetDailyRatingData()
	{
		GameObjectSingletone<RatingsData>.Instance.GetRating(ERatingType.daily, true, delegate(ERestErrorCodes error)
		{
			if (error == ERestErrorCodes.None)
			{
				// A response that arrives after the button was deactivated is ignored.
				if (NGUITools.GetActive(CachedGameObject))
				{
					SetupRatingsButton();
				}
			}
			else
			{
				// On error the state and timer are left unchanged.
				LogWraper.LogError(string.Format("ERROR: {0}: GetDailyRatingData: error on update daily rating data - {1}", GetType(), error));
			}
		});
	}

	private void SetupRatingsButton()
	{
		RatingItem userRatingItem = GameObjectSingletone<RatingsData>.Instance.GetUserRatingItem(ERatingType.daily);
		float countSecondsLeft = GameObjectSingletone<RatingsData>.Instance.GetCountSecondsLeft(ERatingType.daily);
		// A missing user item, or a position of zero or less, is passed on as -1 with no time
		// left, which Setup turns into the not-started state.
		if (userRatingItem != null && userRatingItem.position > 0)
		{
			if (userRatingItem != null)
			{
				Setup(userRatingItem.position, countSecondsLeft);
			}
		}
		else
		{
			Setup(-1, 0f);
		}
	}
}
