/*
 * Plays the gift box animations: an idle loop that squashes and hops the box, and an explosion
 * that reveals the reward. Each stage is an NGUI tween whose onFinished callback removes itself
 * and starts the next stage, so the sequence is driven by tween completion. The EventDelegate
 * fields keep each registered instance so that exact callback can be removed later.
 * TurnOffAnimation must run before either chain starts: it stops all four tweens and puts the box
 * back to scale one at its resting height. The two flags let callers poll whether a sequence is
 * still running; the reward flag clears only when the final white fade ends.
 */
using Extensions;
using UnityEngine;



public class UIGiftBox : CachedMonoBehaviour
{
	public Transform boxTransform;

	public Transform rewardTransform;

	public UILabel rewardLabel;

	public UISprite rewardSprite;

	public ParticleSystem rewardParticleSystem;

	public UISprite whiteScreenSprite;

	private bool isIdleAnimationPlaying;

	private bool isRewardAnimationPlaying;

	private TweenScale tsRewardIdle1;

	private TweenPosition tpRewardIdle1;

	private EventDelegate OnTpRewardIdle1Finished1EventDelegate;

	private EventDelegate OnTpRewardIdle1Finished2EventDelegate;

	private EventDelegate onTsRewardIdle1Finished1EventDelegate;

	private EventDelegate onTsRewardIdle1Finished2EventDelegate;

	private EventDelegate onTsRewardIdle1Finished3EventDelegate;

	private TweenScale tsRewardExplosion1;

	private TweenAlpha taRewardExplosion1;

	private EventDelegate onTsRewardExplosion1Finished1EventDelegate;

	private EventDelegate onTsRewardExplosion1Finished2EventDelegate;

	private EventDelegate onTaRewardExplosion1Finished1EventDelegate;

	public void ShowIdleAnimation()
	{
		// Stops any running chain first so an interrupted explosion cannot keep driving the box.
		this.TurnOffAnimation();
		this.rewardLabel.InitializeLabelWithTextSafely(string.Empty);
		this.isIdleAnimationPlaying = true;
		this.ShowRewardIdleAnimation();
	}

	public bool IsIdleAnimationPlaying
	{
		get
		{
			return this.isIdleAnimationPlaying;
		}
	}

	/// <summary>
	/// A null reward leaves the label and sprite as they were. With showExploision false only the
	/// reward text and icon change, and neither flag nor any tween is touched.
	/// </summary>
	public void ShowReward(RewardItem reward, bool showExploision = true)
	{
		if (reward != null)
		{
			this.rewardLabel.InitializeLabelWithTextSafely(string.Format("+{0}", reward.RewardEntityCount));
			// The reward's entity type is cast to a money type to choose the icon sprite.
			this.rewardSprite.spriteName = ResourcesStrings.GetMoneyIconSpriteName((EMoneyType)reward.rewardEntityType);
		}
		if (showExploision)
		{
			this.TurnOffAnimation();
			this.isRewardAnimationPlaying = true;
			this.ShowRewardExplosionAnimation();
		}
	}

	public bool IsRewardAnimationPlaying
	{
		get
		{
			return this.isRewardAnimationPlaying;
		}
	}

	/// <summary>
	/// Idle cycle: after a 2-second pause the box scales to 0.9 wide by 1.1 tall over 0.2s and
	/// rises 50 units over 0.4s. Both tweens then reverse, the box squashes to 1.1 by 0.9 for 0.1s
	/// and back, and the cycle starts again.
	/// </summary>
	private void ShowRewardIdleAnimation()
	{
		this.tsRewardIdle1 = UITweener.Begin<TweenScale>(this.boxTransform.gameObject, 0.2f);
		// This delay is the pause between idle cycles, because the last callback re-enters this
		// method.
		this.tsRewardIdle1.delay = 2f;
		// Starting from the current value lets the cycle continue from wherever the box already
		// is.
		this.tsRewardIdle1.from = this.tsRewardIdle1.value;
		this.tsRewardIdle1.to = Vector3.up * 1.1f + Vector3.right * 0.9f;
		this.tsRewardIdle1.style = UITweener.Style.Once;
		this.tsRewardIdle1.method = UITweener.Method.EaseIn;
		this.onTsRewardIdle1Finished1EventDelegate = new EventDelegate(new EventDelegate.Callback(this.OnTsRewardIdle1Finished1));
		this.tsRewardIdle1.SetOnFinished(this.onTsRewardIdle1Finished1EventDelegate);
		this.tpRewardIdle1 = UITweener.Begin<TweenPosition>(this.boxTransform.gameObject, 0.4f);
		this.tpRewardIdle1.delay = 2f;
		this.tpRewardIdle1.from = this.tpRewardIdle1.value;
		this.tpRewardIdle1.to = this.tpRewardIdle1.from + Vector3.up * 50f;
		this.tpRewardIdle1.style = UITweener.Style.Once;
		this.tpRewardIdle1.method = UITweener.Method.EaseOut;
		this.OnTpRewardIdle1Finished1EventDelegate = new EventDelegate(new EventDelegate.Callback(this.OnTpRewardIdle1Finished1));
		this.tpRewardIdle1.SetOnFinished(this.OnTpRewardIdle1Finished1EventDelegate);
	}

	private void OnTpRewardIdle1Finished1()
	{
		// The delay is zeroed so the fall back starts at once instead of waiting another 2
		// seconds.
		this.tpRewardIdle1.delay = 0f;
		this.OnTpRewardIdle1Finished2EventDelegate = new EventDelegate(new EventDelegate.Callback(this.OnTpRewardIdle1Finished2));
		// The current handler is removed before the next one is added; otherwise finishing the
		// reverse would call this handler again.
		this.tpRewardIdle1.RemoveOnFinished(this.OnTpRewardIdle1Finished1EventDelegate);
		this.tpRewardIdle1.SetOnFinished(this.OnTpRewardIdle1Finished2EventDelegate);
		this.tpRewardIdle1.PlayReverse();
	}

	private void OnTpRewardIdle1Finished2()
	{
		this.tpRewardIdle1.RemoveOnFinished(this.OnTpRewardIdle1Finished2EventDelegate);
		// The squash starts only after the hop has fully returned, reusing the box's scale tween.
		this.tsRewardIdle1 = UITweener.Begin<TweenScale>(this.boxTransform.gameObject, 0.1f);
		this.tsRewardIdle1.delay = 0f;
		this.tsRewardIdle1.from = this.tsRewardIdle1.value;
		this.tsRewardIdle1.to = Vector3.up * 0.9f + Vector3.right * 1.1f;
		this.tsRewardIdle1.style = UITweener.Style.Once;
		this.tsRewardIdle1.method = UITweener.Method.EaseOut;
		this.onTsRewardIdle1Finished2EventDelegate = new EventDelegate(new EventDelegate.Callback(this.OnTsRewardIdle1Finished2));
		this.tsRewardIdle1.SetOnFinished(this.onTsRewardIdle1Finished2EventDelegate);
	}

	private void OnTsRewardIdle1Finished1()
	{
		// The stretch reverses back to its starting scale with no pause; this handler is not
		// re-registered, so it runs once per cycle.
		this.tsRewardIdle1.delay = 0f;
		this.tsRewardIdle1.RemoveOnFinished(this.onTsRewardIdle1Finished1EventDelegate);
		this.tsRewardIdle1.PlayReverse();
	}

	private void OnTsRewardIdle1Finished2()
	{
		this.tsRewardIdle1.RemoveOnFinished(this.onTsRewardIdle1Finished2EventDelegate);
		this.tsRewardIdle1.delay = 0f;
		this.onTsRewardIdle1Finished3EventDelegate = new EventDelegate(new EventDelegate.Callback(this.OnTsRewardIdle11Finished3));
		this.tsRewardIdle1.SetOnFinished(this.onTsRewardIdle1Finished3EventDelegate);
		// Reversing the squash returns the box to its starting scale, and the finish handler then
		// restarts the cycle.
		this.tsRewardIdle1.PlayReverse();
	}

	private void OnTsRewardIdle11Finished3()
	{
		this.tsRewardIdle1.RemoveOnFinished(this.onTsRewardIdle1Finished3EventDelegate);
		this.ShowRewardIdleAnimation();
	}

	/// <summary>
	/// Explosion: the box grows to 1.5 over one second, then to 10 in 0.1s, then is swapped for the
	/// reward under a white flash that fades out.
	/// </summary>
	private void ShowRewardExplosionAnimation()
	{
		this.tsRewardExplosion1 = UITweener.Begin<TweenScale>(this.boxTransform.gameObject, 1f);
		this.tsRewardExplosion1.delay = 0f;
		this.tsRewardExplosion1.from = this.tsRewardExplosion1.value;
		this.tsRewardExplosion1.to = Vector3.one * 1.5f;
		this.tsRewardExplosion1.style = UITweener.Style.Once;
		this.tsRewardExplosion1.method = UITweener.Method.Linear;
		this.onTsRewardExplosion1Finished1EventDelegate = new EventDelegate(new EventDelegate.Callback(this.OnTsRewardExplosion1Finished1));
		this.tsRewardExplosion1.SetOnFinished(this.onTsRewardExplosion1Finished1EventDelegate);
	}

	private void OnTsRewardExplosion1Finished1()
	{
		this.tsRewardExplosion1.RemoveOnFinished(this.onTsRewardExplosion1Finished1EventDelegate);
		this.tsRewardExplosion1 = UITweener.Begin<TweenScale>(this.boxTransform.gameObject, 0.1f);
		this.tsRewardExplosion1.delay = 0f;
		this.tsRewardExplosion1.from = this.tsRewardExplosion1.value;
		this.tsRewardExplosion1.to = Vector3.one * 10f;
		this.tsRewardExplosion1.style = UITweener.Style.Once;
		this.tsRewardExplosion1.method = UITweener.Method.EaseIn;
		this.onTsRewardExplosion1Finished2EventDelegate = new EventDelegate(new EventDelegate.Callback(this.OnTsRewardExplosion1Finished2));
		this.tsRewardExplosion1.SetOnFinished(this.onTsRewardExplosion1Finished2EventDelegate);
	}

	private void OnTsRewardExplosion1Finished2()
	{
		this.tsRewardExplosion1.RemoveOnFinished(this.onTsRewardExplosion1Finished2EventDelegate);
		// The box is hidden and the reward shown at the peak of the 10x scale, so the reveal
		// happens behind the white flash.
		NGUITools.SetActive(this.boxTransform.gameObject, false);
		NGUITools.SetActive(this.rewardTransform.gameObject, true);
		this.taRewardExplosion1 = UITweener.Begin<TweenAlpha>(this.whiteScreenSprite.gameObject, 0.5f);
		this.taRewardExplosion1.delay = 0f;
		this.taRewardExplosion1.from = 1f;
		this.taRewardExplosion1.to = 0f;
		this.taRewardExplosion1.style = UITweener.Style.Once;
		this.taRewardExplosion1.method = UITweener.Method.EaseIn;
		this.onTaRewardExplosion1Finished1EventDelegate = new EventDelegate(new EventDelegate.Callback(this.OnTaRewardExplosion1Finished1));
		this.taRewardExplosion1.SetOnFinished(this.onTaRewardExplosion1Finished1EventDelegate);
		// Sample(0) makes the white screen fully opaque immediately instead of waiting for the
		// first tween update.
		this.taRewardExplosion1.Sample(0f, false);
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_freeRewardBoxBreak, 0f, -1f);
	}

	private void OnTaRewardExplosion1Finished1()
	{
		this.taRewardExplosion1.RemoveOnFinished(this.onTaRewardExplosion1Finished1EventDelegate);
		// IsRewardAnimationPlaying turns false only here, after the flash has fully faded.
		this.isRewardAnimationPlaying = false;
	}

	private void TurnOffAnimation()
	{
		this.isIdleAnimationPlaying = false;
		this.isRewardAnimationPlaying = false;
		// The box is reactivated and scale reset to 1, so an interrupted explosion leaves it
		// visible; the reward stays hidden until the explosion reveals it.
		NGUITools.SetActive(this.boxTransform.gameObject, true);
		NGUITools.SetActive(this.rewardTransform.gameObject, false);
		if (this.tsRewardIdle1 != null)
		{
			this.tsRewardIdle1.enabled = false;
			this.boxTransform.localScale = Vector3.one;
		}
		if (this.tpRewardIdle1 != null)
		{
			// Restores the lower of the hop's two positions, which is its resting spot since the
			// hop goes 50 units up; with from y=0 and to y=50 the box returns to y=0.
			Vector3 localPosition = (this.tpRewardIdle1.from.y >= this.tpRewardIdle1.to.y) ? this.tpRewardIdle1.to : this.tpRewardIdle1.from;
			this.tpRewardIdle1.enabled = false;
			this.boxTransform.localPosition = localPosition;
		}
		if (this.tsRewardExplosion1 != null)
		{
			this.tsRewardExplosion1.enabled = false;
			this.boxTransform.localScale = Vector3.one;
		}
		if (this.taRewardExplosion1 != null)
		{
			this.taRewardExplosion1.enabled = false;
		}
	}
}
