/*
 * Shows a single-kill message with the same steps as the plain message: the object scales in from
 * 1.75 times its size, drifts up after a short delay, then fades out after a fixed hold. The
 * inherited ShowMessageAnimation still runs the base blood-spot step.
 */
using System.Collections.Generic;
using UnityEngine;

using Extensions;

public class OneKillMessageUIAnimatorController : BaseAchievmentUIAnimatorController
{
    #region Protected Attributes
	protected float fadeInDuration = 0.4f;
	/// <summary>
	/// Returned as the hide delay, so the fade begins 1.7s after the show.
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

		// At least one message is needed; messages[0] is the only text used.
		if (messages.Length >= 1)
		{
			base.ShowTextMessageAnimation(messages);
			
			messageUILabel.InitializeLabelWithTextSafely(messages[0]);

			TweenScale multiScaleTween = UITweener.Begin<TweenScale>(gameObject, fadeInDuration);
            multiScaleTween.delay = 0.01f;
			// Read before the scale is zeroed, so the tween ends at the scale the object had on
			// entry (1.75 to 1 for a scale of 1); zero keeps it hidden during the 0.01s delay.
			multiScaleTween.from = CachedTransform.localScale * 1.75f;
			multiScaleTween.to = CachedTransform.localScale * 1.0f;
			multiScaleTween.method = UITweener.Method.EaseIn;
			CachedTransform.localScale = Vector3.zero;

			// Sampling an existing fade tween at 0 restores its start alpha, which is 1 after an
			// earlier hide.
			UIMultiAlphaTween multiAlphaTween = gameObject.GetComponent<UIMultiAlphaTween>();
			if (multiAlphaTween)
			{
				multiAlphaTween.Sample(0, false);
			}
			
			// Rises 15% of camHeight over the base 3s MoveUpDuration, starting after 0.4s.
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
		
		// A 0.6s linear fade after the delay; with the 1.7s default it ends at about 2.3s.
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
        // Applies alpha 1 immediately so the object is opaque until the fade begins.
        multiAlphaTween.Sample(0, false);
	}
	
	public override void HideMessage()
	{
		base.HideMessage();

		// Deactivates without fading.
		NGUITools.SetActive(gameObject, false);
    }
	
	#endregion
}
