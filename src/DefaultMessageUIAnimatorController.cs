/*
 * Shows a simple one-line message: the whole object scales down from 1.75 times its size, drifts
 * upward, and fades out after a fixed hold. The base blood-spot step still runs through the
 * inherited ShowMessageAnimation.
 */
using System.Collections.Generic;
using UnityEngine;

using Extensions;

public class DefaultMessageUIAnimatorController : BaseAchievmentUIAnimatorController
{
    #region Protected Attributes
	protected float fadeInDuration = 0.4f;
	/// <summary>
	/// Used as HideMessageAnimationDelay, so the fade starts 1.7s after the show.
	/// </summary>
	protected float fadeOutDelay = 1.7f;
	protected float fadeOutDuration = 0.6f;
    #endregion

    #region Properties
	protected override float HideMessageAnimationDelay
	{
		get
		{
			return fadeOutDelay;
		}
	}
	#endregion

	#region Protected Methods
	protected override void ShowTextMessageAnimation(params string[] messages)
	{
		base.ShowTextMessageAnimation(messages);

		// Needs at least one message; only messages[0] is shown.
		if (messages.Length >= 1)
		{
			base.ShowTextMessageAnimation(messages);
			
			messageUILabel.InitializeLabelWithTextSafely(messages[0]);

			TweenScale multiScaleTween = UITweener.Begin<TweenScale>(gameObject, fadeInDuration);
            multiScaleTween.delay = 0.01f;
			// Both ends are read from the current scale before it is zeroed, so a scale of 1
			// animates 1.75 to 1; zeroing hides the object during the 0.01s delay.
			multiScaleTween.from = CachedTransform.localScale * 1.75f;
			multiScaleTween.to = CachedTransform.localScale * 1.0f;
			multiScaleTween.method = UITweener.Method.EaseIn;
			CachedTransform.localScale = Vector3.zero;

            // Only an existing fade tween is sampled; after an earlier hide set its from to 1,
            // this puts the alpha back to opaque.
            UIMultiAlphaTween multiAlphaTween = gameObject.GetComponent<UIMultiAlphaTween>();
			if (multiAlphaTween)
			{
				multiAlphaTween.Sample(0, false);
			}
			
			// The lift starts after moveUpDelay (0.4s) and uses the base MoveUpDuration of 3s,
			// rising 15% of camHeight.
			TweenPosition multiScaleTweenPosition = UITweener.Begin<TweenPosition>(gameObject, MoveUpDuration);
			multiScaleTweenPosition.delay = moveUpDelay;
			multiScaleTweenPosition.from = CachedTransform.localPosition;
			multiScaleTweenPosition.to = CachedTransform.localPosition + Vector3.up * camHeight * 0.15f;
			multiScaleTweenPosition.method = UITweener.Method.EaseIn;
		}
	}
	
	public override void HideMessageAnimation(EventDelegate onFinished, float delay)
	{
        base.HideMessageAnimation(onFinished, delay);
		
		// Fades from 1 to 0 over 0.6s after the delay, so with 1.7s the message is gone at about
		// 2.3s.
		UIMultiAlphaTween multiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(gameObject, fadeOutDuration);
        multiAlphaTween.duration = fadeOutDuration;
		multiAlphaTween.delay = delay;
		multiAlphaTween.from = 1.0f;
		multiAlphaTween.to = 0.0f;
		multiAlphaTween.style = UITweener.Style.Once;
		multiAlphaTween.method = UITweener.Method.Linear;
        multiAlphaTween.onFinished = new List<EventDelegate>() { new EventDelegate(() =>
                                                                                    {
                                                                                        if (onFinished != null)
                                                                                        {
                                                                                            onFinished.oneShot = true;
                                                                                            onFinished.Execute();
                                                                                        }
                                                                                    }) { oneShot = true } };
        // Sampling at 0 makes the object fully opaque at once, whatever alpha it had before.
        multiAlphaTween.Sample(0, false);
	}
	
	public override void HideMessage()
	{
		base.HideMessage();

		// Deactivates at once without any fade.
		NGUITools.SetActive(gameObject, false);
    }
	
	#endregion
}
