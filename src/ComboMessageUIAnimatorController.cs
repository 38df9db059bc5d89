/*
 * Shows a combo message, timed as a chain: label appearance, then the blood groups in turn, then a
 * row of skulls that bounce in after the last group, then a hold of showingDuration, then the
 * hide. All of these delays come from the properties below, so adding groups or skulls pushes back
 * everything after them. The hide fades the whole object out while lifting it. When the fade ends
 * it returns the blood spots to the pool and runs the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;

using Extensions;
using SyvaNix.Common;

public class ComboMessageUIAnimatorController : BaseAchievmentUIAnimatorController
{
    [SerializeField]
    protected List<Transform> skulls = new List<Transform>();
    
    /// <summary>
    /// Extra delay per skull index, so the skulls pop in one by one.
    /// </summary>
    protected float skullsStepDelay = 0.1f;
    protected float showSkullsDuration = 0.3f;

	#region Properties
	protected float SkullsDefaultDelay
	{
		get
		{
			// Starts when the last group's scale tween ends: with 4 groups, 0.3 + 0.03 * 3 + 0.08
			// = 0.47s.
			return BloodGroupsDefaultDelay + bloodGroupsStepDelay * (bloodGroups.Count - 1) + showBloodGroupsDuration;
		}
	}

	protected override float HideMessageAnimationDelay
	{
		get
		{
			// With 4 groups and 3 skulls: 0.47 + 0.1 * 2 + 0.3 + 2.0 = 2.97s before the fade-out
			// starts.
			return SkullsDefaultDelay + skullsStepDelay * (skulls.Count - 1) + showSkullsDuration + showingDuration;
		}
	}

	protected override float MoveUpDuration
	{
		get
		{
			// A short 0.5s fade and lift, overriding the base 3 seconds.
			return 0.5f;
		}
	}
	#endregion

    #region Public Methods
    public override void ShowMessageAnimation(EventDelegate onFinished, params string[] messages)
    {
        base.ShowMessageAnimation(onFinished, messages);
        // The skull delays come from SkullsDefaultDelay, so they line up with the blood groups
        // whatever the call order.
        ShowSkullsAnimation();
    }
	#endregion

	#region Protected Methods
    protected virtual void ShowSkullsAnimation()
    {
        for (int i = 0; i < skulls.Count; i++)
        {
            if (skulls[i])
            {
                GameObject skullGameObject = skulls[i].gameObject;
                // Activated first in case an earlier HideMessage left it inactive.
                NGUITools.SetActive(skullGameObject, true);

                TweenScale skullTweenScale = UITweener.Begin<TweenScale>(skullGameObject, showSkullsDuration);
                // Skull i starts at SkullsDefaultDelay + 0.1 * i, e.g. 0.47s, 0.57s and 0.67s.
                skullTweenScale.delay = SkullsDefaultDelay + skullsStepDelay * i;
                skullTweenScale.from = Vector3.zero;
                // Overshoots to 1.2, then the chained callbacks bounce it to 0.8 and settle it at
                // 1.0, 0.1s per step.
                skullTweenScale.to = Vector3.one * 1.2f;
                skullTweenScale.style = UITweener.Style.Once;
                skullTweenScale.method = UITweener.Method.EaseIn;
                skullTweenScale.Sample(0.0f, false);
                skullTweenScale.SetOnFinished(new EventDelegate(() =>
                                                                {
                                                                    // Restarts the scale tween on the same skull;
                                                                    // oneShot keeps each callback from firing a second
                                                                    // time.
                                                                    skullTweenScale = UITweener.Begin<TweenScale>(skullGameObject, 0.1f);
                                                                    skullTweenScale.delay = 0f;
                                                                    // Starting from the current value avoids a jump
                                                                    // between steps.
                                                                    skullTweenScale.from = skullTweenScale.value;
                                                                    skullTweenScale.to = Vector3.one * 0.8f;
                                                                    skullTweenScale.style = UITweener.Style.Once;
										                            skullTweenScale.method = UITweener.Method.Linear;
                                                                    skullTweenScale.SetOnFinished(new EventDelegate(() =>
                                                                                                                    {
                                                                                                                        skullTweenScale = UITweener.Begin<TweenScale>(skullGameObject, 0.1f);
                                                                                                                        skullTweenScale.delay = 0f;
                                                                                                                        skullTweenScale.from = skullTweenScale.value;
                                                                                                                        skullTweenScale.to = Vector3.one;
                                                                                                                        skullTweenScale.style = UITweener.Style.Once;
										                                                                                skullTweenScale.method = UITweener.Method.Linear;
                                                                                                                        // Clears the callbacks so nothing runs when the
                                                                                                                        // final settle finishes.
                                                                                                                        skullTweenScale.onFinished.Clear();
                                                                                                                    }) { oneShot = true });
                                                                }) { oneShot = true });


                TweenAlpha skullTweenAlpha = UITweener.Begin<TweenAlpha>(skullGameObject, showSkullsDuration);
                // This still reads the first tween's delay, because the callbacks have not run
                // yet, so fade and pop start together.
                skullTweenAlpha.delay = skullTweenScale.delay;

                skullTweenAlpha.from = 0.0f;
                skullTweenAlpha.to = 1.0f;
                skullTweenAlpha.style = UITweener.Style.Once;
                skullTweenAlpha.method = UITweener.Method.EaseIn;
                skullTweenAlpha.Sample(0.0f, false);
            }
            else
            {
                // Null skulls are logged and skipped; the others still animate.
                LogWraper.LogError("ERROR: ComboMessageUIAnimatorController: skulls[" + i + "] is NULL!");
            }
        }
    }

	protected override void ShowTextMessageAnimation(params string[] messages)
	{
		// With no messages the label is left untouched; only messages[0] is shown.
		if (messages.Length > 0)
		{
			base.ShowTextMessageAnimation(messages);
			
			messageUILabel.InitializeLabelWithTextSafely(messages[0]);

			TweenScale messageTweenScale = UITweener.Begin<TweenScale>(messageUILabel.gameObject, messageUILabelAppearenceDuration);
			messageTweenScale.delay = messageUILabelAppearenceDelay;
			// Shrinks from 5 times size to normal while fading in, so the text seems to slam onto
			// the screen.
			messageTweenScale.from = Vector3.one * 5.0f;
			messageTweenScale.to = Vector3.one * 1.0f;
			messageTweenScale.style = UITweener.Style.Once;
			messageTweenScale.method = UITweener.Method.EaseIn;
			messageTweenScale.Sample(0.0f, false);
			
			TweenAlpha messageTweenAlpha = UITweener.Begin<TweenAlpha>(messageUILabel.gameObject, messageUILabelAppearenceDuration);
			// The alpha tween uses no delay, while the scale tween uses
			// messageUILabelAppearenceDelay; both are 0 by default.
			messageTweenAlpha.delay = 0;
			messageTweenAlpha.from = 0.0f;
			messageTweenAlpha.to = 1.0f;
			messageTweenAlpha.style = UITweener.Style.Once;
			messageTweenAlpha.method = UITweener.Method.EaseIn;
			messageTweenAlpha.Sample(0.0f, false);
		}
	}

	public override void HideMessageAnimation(EventDelegate onFinished, float delay)
	{
		base.HideMessageAnimation(onFinished, delay);
		
		// Fades the whole object from 1 to 0 over MoveUpDuration, starting after the given delay.
		UIMultiAlphaTween multiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(gameObject, MoveUpDuration);
		multiAlphaTween.delay = delay;
		multiAlphaTween.from = 1.0f;
		multiAlphaTween.to = 0.0f;
		multiAlphaTween.style = UITweener.Style.Once;
		multiAlphaTween.method = UITweener.Method.Linear;
        multiAlphaTween.onFinished = new List<EventDelegate>() { new EventDelegate(() =>
                                                                                    {
                                                                                        // Spots go back to the pool only after the fade, so
                                                                                        // they stay visible until the message is gone.
                                                                                        AddBloodSpotsToPool();
                                                                                        if (onFinished != null)
                                                                                        {
                                                                                            // The caller's delegate is flagged oneShot and then
                                                                                            // executed directly; a null callback is skipped.
                                                                                            onFinished.oneShot = true;
                                                                                            onFinished.Execute();
                                                                                        }
                                                                                    }) { oneShot = true } };

		TweenPosition multiAlphaTweenPosition = UITweener.Begin<TweenPosition>(gameObject, MoveUpDuration);
		multiAlphaTweenPosition.delay = delay;
		// Positions are captured now, not when the delay ends; the lift is 15% of camHeight, so a
		// camHeight of 640 moves it 96 units.
		multiAlphaTweenPosition.from = CachedTransform.localPosition;
		multiAlphaTweenPosition.to = CachedTransform.localPosition + Vector3.up * camHeight * 0.15f;
		multiAlphaTweenPosition.method = UITweener.Method.EaseIn;
	}

	/// <summary>
	/// Immediate hide with no tweens: spots are pooled and the object is deactivated.
	/// </summary>
	public override void HideMessage()
	{
		base.HideMessage();
		
		AddBloodSpotsToPool();
		NGUITools.SetActive(gameObject, false);
	}
	#endregion
}
