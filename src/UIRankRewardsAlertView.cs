/*
 * Shows a rank reward alert. ShowAlert loads and sorts the rewards, then hands them to
 * UIAlertViewFactory with the other values packed in the argument order of Show. Show fills in the
 * league icons, star material, rank, title, season text and reward cells, and records which cells
 * are used and where the content should end up. Present then plays a chain of tweens in which each
 * finished tween starts the next step: ribbon, then cup, branches and title, then chain, rank,
 * content and reward cells. The confirmation button appears last. The cell list and target
 * position that Show stores are read only inside that chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class UIRankRewardsAlertView : UIAlertViewControllerBase
{
	[SerializeField]
	protected Transform redRibbonTransform;

	[SerializeField]
	protected UISprite cupSprite;

	[SerializeField]
	protected Transform cupTransform;

	[SerializeField]
	protected Vector3 cupDefaultPosition = Vector3.zero;

	[SerializeField]
	protected Transform chainTransform;

	[SerializeField]
	protected Vector3 chainDefaultPosition = Vector3.zero;

	[SerializeField]
	protected Transform[] branchesTransform;

	[SerializeField]
	protected Vector3[] branchesDefaultPosition;

	[SerializeField]
	protected ParticleSystem[] starsParticles;

	[SerializeField]
	protected Material[] starsMaterials;

	/// <summary>
	/// Picked in Show from starsMaterials by league and applied to the star particles once the cup
	/// has scaled in.
	/// </summary>
	private Material starsMaterial;

	[SerializeField]
	protected Transform glareTransform;

	[SerializeField]
	protected UISprite leagueSmallIconSprite;

	[SerializeField]
	protected Vector3 contentDefaultPosition = Vector3.zero;

	[SerializeField]
	protected Vector3 contentWithoutRewardsLastPostition = Vector3.zero;

	[SerializeField]
	protected UILabel rankUILabel;

	[SerializeField]
	protected Vector3 rankDefaultPosition = Vector3.zero;

	[SerializeField]
	protected GameObject rewardsGroup;

	[SerializeField]
	protected UIScrollView rewardsUIScrollView;

	[SerializeField]
	protected UIGridExt rewardsUIGridExt;

	[SerializeField]
	protected UILabel seasonData;

	private int leagueId;

	/// <summary>
	/// Holds only the cells that were set up with a reward, so the final step animates those and
	/// skips hidden cells.
	/// </summary>
	private List<RewardCellUIController> rewardCellUIControllers = new List<RewardCellUIController>();

	/// <summary>
	/// Where the content group slides to in Present: the origin when there are rewards, otherwise
	/// contentWithoutRewardsLastPostition.
	/// </summary>
	private Vector3 contentLastPosition = Vector3.zero;

	public void Show(int rank, int league, int daysLeft, List<RewardItem> rewards, KeyValuePair<string, string> confirmationBtnTitleIconPair_)
	{
		leagueId = league;
		leagueSmallIconSprite.spriteName = ResourcesStrings.LeagueMiniIconPrefix + leagueId;
		// Leagues up to 3 use material leagueId - 1 and every higher league reuses index 2. For
		// example, league 2 gives starsMaterials[1] and league 5 gives starsMaterials[2].
		starsMaterial = starsMaterials[(leagueId <= 3) ? (leagueId - 1) : 2];
		cupSprite.spriteName = ResourcesStrings.LeagueBigIconPrefix + leagueId;
		rankUILabel.text = rank.ToString();
		string title = string.Empty;
		// A non-positive daysLeft means the season is over, so the best-rank title and season-end
		// text are shown.
		if (daysLeft <= 0)
		{
			title = GameStrings.GetLocalizedString(GameStrings.Ratings_best_rank);
			seasonData.text = GameStrings.GetLocalizedString(GameStrings.Ratings_season_end);
		}
		else
		{
			// Rank 0 gets the diamond best-player title instead of the new-rank title.
			title = ((rank != 0) ? GameStrings.GetLocalizedString(GameStrings.Ratings_new_rank) : GameStrings.GetLocalizedString(GameStrings.Ratings_diamond_best_player));
			// Joins three parts with spaces. For example, with daysLeft 3 the text is the will-end
			// string, then 3, then the days string.
			seasonData.text = GameStrings.GetLocalizedString(GameStrings.Ratings_season_will_end) + " " + daysLeft + " " + GameStrings.GetLocalizedString(GameStrings.TimeDays);
		}
		List<GameObject> rewardCellObjects = UIManager.CloneChildrens(rewardsUIGridExt.transform, rewards.Count);
		for (int i = 0; i < rewardCellObjects.Count; i++)
		{
			GameObject cellObject = rewardCellObjects[i];
			if (cellObject)
			{
				RewardCellUIController rewardCell = cellObject.GetComponent<RewardCellUIController>();
				// A cell is used only if a reward exists at its index and either the reward has a
				// positive count or it is not a title reward. Zero-count title rewards and surplus
				// clones are hidden.
				if (rewardCell && rewards.Count > i && (rewards[i].RewardEntityCount > 0 || rewards[i].RewardType != EEntityType.EET_Title))
				{
					rewardCell.Setup(rewards[i]);
					rewardCellUIControllers.Add(rewardCell);
				}
				else
				{
					NGUITools.SetActive(cellObject.gameObject, false);
				}
			}
		}
		// Visibility follows rewards.Count, not the number of cells actually set up, so a group
		// whose rewards were all filtered out can still show.
		NGUITools.SetActive(rewardsGroup, rewards.Count != 0);
		contentLastPosition = ((rewards.Count == 0) ? contentWithoutRewardsLastPostition : Vector3.zero);
		rewardsUIGridExt.Reposition();
		rewardsUIScrollView.ResetPosition();
		// Base Show receives the title and button pair only after every label, sprite and cell
		// above has been prepared.
		Show(title, confirmationBtnTitleIconPair_);
	}

	public static void ShowAlert(int rank, int league, int daysLeft, List<int> rewardsIds, GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
	{
		UIAlertViewFactory.Instance.PrepareToShow();
		List<RewardItem> rewards = GameObjectSingletone<RewardsData>.Instance.GetRewards(rewardsIds);
		// Orders by RewardType first and then by rewardEntityType. For example, two rewards of the
		// same type are ordered by their entity type values.
		rewards.Sort((RewardItem x, RewardItem y) => (x.RewardType != y.RewardType) ? x.RewardType.CompareTo(y.RewardType) : x.rewardEntityType.CompareTo(y.rewardEntityType));
		// The five values follow the order and types of Show's parameters: rank, league, daysLeft,
		// rewards, then the button title with an empty icon name.
		object[] parameters = new object[5]
		{
			rank,
			league,
			daysLeft,
			rewards,
			new KeyValuePair<string, string>(GameStrings.GetLocalizedString(GameStrings.LevelUp_BtnTitleAV), string.Empty)
		};
		UIAlertViewFactory.Instance.ShowAlertGeneric<UIRankRewardsAlertView>(parameters, alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_, "Prefabs/UI/AlertViews/UIRankRewardsAlertView", false, false, null);
	}

	protected override void Present()
	{
		if (onAlertViewWillAppear != null)
		{
			onAlertViewWillAppear(this);
		}
		UIMultiAlphaTween childAlphaTween = base.gameObject.GetComponentInChildren<UIMultiAlphaTween>();
		if (childAlphaTween != null)
		{
			childAlphaTween.ResetToBeginning();
			childAlphaTween.enabled = false;
		}
		isDisappearAnimationPlaying = false;
		isAppearAnimationPlaying = true;
		// League 6 shows the small league icon in place of the rank number, and all the rank
		// tweens below run on whichever object is chosen here.
		GameObject rankObject = (leagueId == 6) ? leagueSmallIconSprite.gameObject : rankUILabel.gameObject;
		// A zero-length alpha tween sampled at its end with to = 0 hides the rank at once. The
		// same tween is reused later with to = 1 to bring it back.
		TweenAlpha rankTweenAlpha = UITweener.Begin<TweenAlpha>(rankObject, 0f);
		rankTweenAlpha.delay = 0f;
		rankTweenAlpha.to = 0f;
		rankTweenAlpha.Sample(1f, false);
		// Everything that appears later in the sequence starts hidden so each step can reveal its
		// own part.
		NGUITools.SetActive(cupTransform.gameObject, false);
		NGUITools.SetActive(titleLabel.gameObject, false);
		NGUITools.SetActive(chainTransform.gameObject, false);
		NGUITools.SetActive(contentGroupTransform.gameObject, false);
		NGUITools.SetActive(rewardsUIGridExt.gameObject, false);
		NGUITools.SetActive(glareTransform.gameObject, false);
		NGUITools.SetActive(rankUILabel.gameObject, leagueId != 6);
		NGUITools.SetActive(leagueSmallIconSprite.gameObject, leagueId == 6);
		// Step one fades the ribbon in from 0 to 1 over 0.333 s, and its finish starts the rest of
		// the sequence.
		UIMultiAlphaTween ribbonAlphaTween = UITweener.Begin<UIMultiAlphaTween>(redRibbonTransform.gameObject, 0.333f);
		ribbonAlphaTween.delay = 0f;
		ribbonAlphaTween.from = 0f;
		ribbonAlphaTween.to = 1f;
		ribbonAlphaTween.method = UITweener.Method.EaseIn;
		ribbonAlphaTween.style = UITweener.Style.Once;
		// Every delegate in this chain is oneShot, so NGUI removes it after it runs once and a
		// later finish of the same tween does not replay the step.
		EventDelegate ribbonFinishedDelegate = new EventDelegate(delegate
		{
			NGUITools.SetActive(cupTransform.gameObject, true);
			TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(cupTransform.gameObject, 0.6f);
			tweenPosition.delay = 0f;
			tweenPosition.from = cupDefaultPosition;
			tweenPosition.to = Vector3.zero;
			tweenPosition.method = UITweener.Method.EaseOut;
			tweenPosition.style = UITweener.Style.Once;
			tweenPosition.Sample(0f, false);
			// The cup grows from 0.4x to full size in 0.5 s while it moves to the origin over 0.6
			// s. The scale therefore finishes first and starts the stars and glare before the cup
			// has landed.
			TweenScale cupTweenScale = UITweener.Begin<TweenScale>(cupTransform.gameObject, 0.5f);
			cupTweenScale.delay = 0f;
			cupTweenScale.from = Vector3.one * 0.4f;
			cupTweenScale.to = Vector3.one;
			cupTweenScale.method = UITweener.Method.EaseInOut;
			cupTweenScale.style = UITweener.Style.Once;
			cupTweenScale.Sample(0f, false);
			EventDelegate cupScaledDelegate = new EventDelegate(delegate
			{
				for (int l = 0; l < starsParticles.Length; l++)
				{
					starsParticles[l].Play();
					// Each star system gets the league material chosen in Show.
					starsParticles[l].gameObject.GetComponent<ParticleSystemRenderer>().material = starsMaterial;
				}
				// The glare shows only for leagues above 3. It grows from zero to full size over
				// 0.7 s after a 0.5 s delay.
				NGUITools.SetActive(glareTransform.gameObject, leagueId > 3);
				glareTransform.localScale = Vector3.zero;
				TweenScale glareTweenScale = UITweener.Begin<TweenScale>(glareTransform.gameObject, 0.7f);
				glareTweenScale.delay = 0.5f;
				glareTweenScale.from = Vector3.zero;
				glareTweenScale.to = Vector3.one;
				glareTweenScale.method = UITweener.Method.EaseInOut;
				glareTweenScale.style = UITweener.Style.Once;
				glareTweenScale.Sample(0f, false);
				// When the glare has grown, its delay is cleared and the tween is reversed so it
				// shrinks back right away. oneShot stops the end of the reverse from firing this
				// again.
				EventDelegate glareGrownDelegate = new EventDelegate(delegate
				{
					glareTweenScale.delay = 0f;
					glareTweenScale.PlayReverse();
				});
				glareGrownDelegate.oneShot = true;
				glareTweenScale.SetOnFinished(glareGrownDelegate);
			});
			cupScaledDelegate.oneShot = true;
			cupTweenScale.SetOnFinished(cupScaledDelegate);
			for (int k = 0; k < branchesTransform.Length; k++)
			{
				// Branches show only for leagues above 4 but are tweened either way.
				// branchesDefaultPosition needs at least as many entries as branchesTransform.
				NGUITools.SetActive(branchesTransform[k].gameObject, leagueId > 4);
				TweenPosition tweenPositionBranch = UITweener.Begin<TweenPosition>(branchesTransform[k].gameObject, 0.6f);
				tweenPositionBranch.delay = 0.2f;
				tweenPositionBranch.from = branchesDefaultPosition[k];
				tweenPositionBranch.to = Vector3.zero;
				tweenPositionBranch.method = UITweener.Method.EaseIn;
				tweenPositionBranch.style = UITweener.Style.Once;
				tweenPositionBranch.Sample(0f, false);
				TweenScale branchTweenScale = UITweener.Begin<TweenScale>(branchesTransform[k].gameObject, 0.6f);
				branchTweenScale.delay = 0.2f;
				branchTweenScale.from = Vector3.one * 0.7f;
				branchTweenScale.to = Vector3.one;
				branchTweenScale.method = UITweener.Method.EaseIn;
				branchTweenScale.style = UITweener.Style.Once;
				branchTweenScale.Sample(0f, false);
			}
			NGUITools.SetActive(titleLabel.gameObject, true);
			TweenAlpha titleTweenAlpha = UITweener.Begin<TweenAlpha>(titleLabel.cachedGameObject, 0.2f);
			titleTweenAlpha.delay = 0f;
			titleTweenAlpha.from = 0f;
			titleTweenAlpha.to = 1f;
			titleTweenAlpha.method = UITweener.Method.EaseIn;
			titleTweenAlpha.style = UITweener.Style.Once;
			titleTweenAlpha.Sample(0f, false);
			// The title fades in over 0.2 s and bounces from zero to full size over 0.333 s. The
			// scale finishing is what drops the chain in.
			TweenScale tweenTitleScale = UITweener.Begin<TweenScale>(titleLabel.cachedGameObject, 0.333f);
			tweenTitleScale.delay = 0f;
			tweenTitleScale.from = Vector3.zero;
			tweenTitleScale.to = Vector3.one;
			tweenTitleScale.method = UITweener.Method.BounceIn;
			tweenTitleScale.style = UITweener.Style.Once;
			EventDelegate titleScaledDelegate = new EventDelegate(delegate
			{
				NGUITools.SetActive(chainTransform.gameObject, true);
				TweenPosition chainTweenPosition = UITweener.Begin<TweenPosition>(chainTransform.gameObject, 0.333f);
				chainTweenPosition.delay = 0f;
				chainTweenPosition.from = chainDefaultPosition;
				chainTweenPosition.to = Vector3.zero;
				chainTweenPosition.method = UITweener.Method.EaseIn;
				chainTweenPosition.style = UITweener.Style.Once;
				EventDelegate chainLandedDelegate = new EventDelegate(delegate
				{
					rankTweenAlpha.delay = rankTweenAlpha.delay;
					rankTweenAlpha.to = 1f;
					rankTweenAlpha.PlayForward();
					TweenPosition rankTweenPosition = UITweener.Begin<TweenPosition>(rankObject, 0.333f);
					rankTweenPosition.delay = rankTweenAlpha.delay;
					rankTweenPosition.from = rankDefaultPosition;
					rankTweenPosition.to = Vector3.zero;
					rankTweenPosition.method = UITweener.Method.Linear;
					rankTweenPosition.style = UITweener.Style.Once;
					rankTweenPosition.Sample(0f, false);
					// Once the chain lands, the rank fades back in, slides from
					// rankDefaultPosition, and shrinks from 5x to normal over 0.333 s. The end of
					// that shrink starts the content slide.
					TweenScale rankTweenScale = UITweener.Begin<TweenScale>(rankObject, 0.333f);
					rankTweenScale.delay = rankTweenAlpha.delay;
					rankTweenScale.from = Vector3.one * 5f;
					rankTweenScale.to = Vector3.one;
					rankTweenScale.method = UITweener.Method.Linear;
					rankTweenScale.style = UITweener.Style.Once;
					EventDelegate rankScaledDelegate = new EventDelegate(delegate
					{
						NGUITools.SetActive(contentGroupTransform.gameObject, true);
						// The content bounces from contentDefaultPosition to the target that Show
						// stored over 0.666 s.
						TweenPosition tweenContent = UITweener.Begin<TweenPosition>(contentGroupTransform.gameObject, 0.666f);
						tweenContent.delay = 0f;
						tweenContent.from = contentDefaultPosition;
						tweenContent.to = contentLastPosition;
						tweenContent.method = UITweener.Method.BounceIn;
						tweenContent.style = UITweener.Style.Once;
						EventDelegate contentLandedDelegate = new EventDelegate(delegate
						{
							// The reward grid shows only if Show set up at least one cell, and
							// OnAppear is called after the content has landed.
							NGUITools.SetActive(rewardsUIGridExt.gameObject, rewardCellUIControllers.Count > 0);
							rewardsUIScrollView.ResetPosition();
							OnAppear();
							float timeToShowCell = 0.333f;
							// With a zero step between cells, all cells start together. The
							// button's Show is invoked by name after 0.333 + 0 + 0.1 = 0.433 s,
							// just after the cells finish.
							float delayIncreasementBetweenCells = 0f;
							for (int m = 0; m < rewardCellUIControllers.Count; m++)
							{
								RewardCellUIController rewardCellUIController = rewardCellUIControllers[m];
								if (rewardCellUIController)
								{
									rewardCellUIController.ShowAppearanceAnimation(timeToShowCell, delayIncreasementBetweenCells);
								}
							}
							float delay = 0.1f;
							confirmationButton.Invoke("Show", timeToShowCell + delayIncreasementBetweenCells + delay);
						});
						contentLandedDelegate.oneShot = true;
						tweenContent.SetOnFinished(contentLandedDelegate);
						tweenContent.Sample(0f, false);
					});
					rankScaledDelegate.oneShot = true;
					rankTweenScale.SetOnFinished(rankScaledDelegate);
					rankTweenScale.Sample(0f, false);
				});
				chainLandedDelegate.oneShot = true;
				chainTweenPosition.SetOnFinished(chainLandedDelegate);
				chainTweenPosition.Sample(0f, false);
			});
			titleScaledDelegate.oneShot = true;
			tweenTitleScale.SetOnFinished(titleScaledDelegate);
			tweenTitleScale.Sample(0f, false);
		});
		ribbonFinishedDelegate.oneShot = true;
		ribbonAlphaTween.SetOnFinished(ribbonFinishedDelegate);
		ribbonAlphaTween.Sample(0f, false);
		// The sound plays as soon as Present starts, not at the end of the chain.
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_alertShow, 0f, -1f);
	}

	/// <summary>
	/// Left empty, so the layout comes from the serialized default positions and the tweens in
	/// Present.
	/// </summary>
	protected override void Reposition()
	{
	}

	protected override void RepositionOfButtons()
	{
	}
}
