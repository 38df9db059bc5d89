/*
 * Fills the end-of-round victory bonus panel from a RoundVictoryBonus. The panel hides itself when
 * there is no data or no possible wins. Otherwise it picks one message (cooldown, how to earn the
 * bonus, or a granted reward) and shows one skull slot per possible win and one skull per current
 * win. When a resource reward of entity type 1 is granted, the newest skull stays hidden so
 * AnimateLastSkull can drop it in later. Update counts down the cooldown timer and refreshes its
 * label until the time runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIVictoryBonusController : CachedMonoBehaviour
{
	public GameObject TitleObject;

	[SerializeField]
	protected UILabel victoryBonusTitle;

	[SerializeField]
	protected UILabel textLabel;

	[SerializeField]
	protected UILabel timerLabel;

	[SerializeField]
	protected GameObject rewardGroup;

	[SerializeField]
	protected UILabel rewardCount;

	[SerializeField]
	protected UITable skullTable;

	[SerializeField]
	protected List<GameObject> skullPlaceList;

	[SerializeField]
	protected List<GameObject> skullList;

	private Timer timer;

	/// <summary>
	/// Set only for a resource reward of entity type 1. It decides whether the newest skull is held
	/// back and whether AnimateLastSkull does anything.
	/// </summary>
	private bool isReward;

	private int lastSkullIndex;

	public void SetupWithVictoryBonusData(RoundVictoryBonus data)
	{
		NGUITools.SetActive(CachedGameObject, data != null && data.possibleWins != 0);
		victoryBonusTitle.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_VictoryBonusTitle));
		isReward = false;
		if (data != null && data.possibleWins != 0)
		{
			if (data.secondsTillNewVictoryBonus > 0)
			{
				textLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_VictoryBonusTryLaterTitle));
				// The timer is created once and then reset with the new seconds on each setup, so
				// Update keeps a single instance.
				if (timer == null)
				{
					timer = new Timer(data.secondsTillNewVictoryBonus, Timer.ETimerState.Runned, null, 1);
				}
				timer.Reset(data.secondsTillNewVictoryBonus, Timer.ETimerState.Runned);
				NGUITools.SetActive(timerLabel.gameObject, true);
			}
			else if (data.rewardId == 0 || GameStatisticsData.Instance.RoundResult != EGameResultType.EGRT_Win)
			{
				// Reached when there is no reward id or the round was not won. The hint text
				// differs between multiplayer and single-player.
				if (GameStatisticsData.Instance.LastGameMode.IsMultiplayerMode())
				{
					textLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_VictoryBonusGetTitleMultiplayer));
				}
				else
				{
					textLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_VictoryBonusGetTitleSingleplayer));
				}
			}
			else
			{
				RewardItem reward = GameObjectSingletone<RewardsData>.Instance.GetReward(data.rewardId);
				// Any other reward kind leaves isReward false and leaves textLabel untouched in
				// this branch.
				if (reward != null && reward.RewardType == EEntityType.EET_Resource && reward.rewardEntityType == 1)
				{
					rewardCount.text = $"+{reward.RewardEntityCount}";
					isReward = true;
					// The last earned skull index: for example, currentWins 3 gives index 2.
					lastSkullIndex = data.currentWins - 1;
				}
			}
			// The reward group's visibility depends only on having a reward id and a won round,
			// not on the reward type checked above.
			NGUITools.SetActive(rewardGroup, data.rewardId != 0 && GameStatisticsData.Instance.RoundResult == EGameResultType.EGRT_Win);
			for (int i = 0; i < skullPlaceList.Count; i++)
			{
				if (skullPlaceList.Count > i && skullList.Count > i)
				{
					NGUITools.SetActive(skullPlaceList[i], i < data.possibleWins);
					// Example: possibleWins 5, currentWins 3 with a reward shows slots 0 to 4 and
					// skulls 0 and 1, and keeps skull 2 hidden for the animation.
					NGUITools.SetActive(skullList[i], i < data.currentWins && (!isReward || i != data.currentWins - 1));
				}
			}
			skullTable.Reposition();
		}
	}

	public void AnimateLastSkull()
	{
		if (isReward && lastSkullIndex < skullList.Count)
		{
			NGUITools.SetActive(skullList[lastSkullIndex], true);
			skullList[lastSkullIndex].transform.localScale = Vector3.zero;
			// After a 0.5 s delay, the skull shrinks from 10x to normal and fades in from 0 to 1
			// over 1 s. The alpha tween copies the scale tween's duration and delay so both end
			// together.
			TweenScale tween = UITweener.Begin<TweenScale>(skullList[lastSkullIndex], 1f);
			tween.delay = 0.5f;
			tween.from = Vector3.one * 10f;
			tween.to = Vector3.one;
			tween.method = UITweener.Method.BounceIn;
			tween.style = UITweener.Style.Once;
			tween.Sample(0f, false);
			UIMultiAlphaTween alphaTween = UITweener.Begin<UIMultiAlphaTween>(skullList[lastSkullIndex], tween.duration);
			alphaTween.delay = tween.delay;
			alphaTween.from = 0f;
			alphaTween.to = 1f;
			alphaTween.method = UITweener.Method.EaseIn;
			alphaTween.style = UITweener.Style.Once;
			alphaTween.Sample(0f, false);
		}
	}

	private void Update()
	{
		if (timer == null)
		{
			return;
		}
		// Once the time ends, the label is hidden. The check below then stops refreshing it until
		// a later setup shows it again.
		if (timer.IsTimeEnd())
		{
			NGUITools.SetActive(timerLabel.gameObject, false);
		}
		else
		{
			timer.UpdateTime();
		}
		if (NGUITools.GetActive(timerLabel.gameObject))
		{
			string value = StringTools.FloatTimeTo24hTextFormat(timer.GetLeftSecond(), GameStrings.GetLocalizedString(GameStrings.TimeDays), GameStrings.GetLocalizedString(GameStrings.TimeHour), GameStrings.GetLocalizedString(GameStrings.TimeMinutes), GameStrings.GetLocalizedString(GameStrings.TimeSeconds));
			timerLabel.InitializeLabelWithTextSafely(value);
		}
	}
}
