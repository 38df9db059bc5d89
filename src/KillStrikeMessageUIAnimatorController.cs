/*
 * Shows a kill-streak message: a main label, a second label and a kill counter fade and scale in
 * together, while weapon icons rotate into place. After showingDuration the whole object fades out
 * while lifting. When the fade ends the blood spots go back to the pool and the caller's callback
 * runs. The base class supplies the blood-spot step and the call order.
 */
using System.Collections.Generic;
using UnityEngine;

using Extensions;

public class KillStrikeMessageUIAnimatorController : BaseAchievmentUIAnimatorController
{
    [SerializeField]
    protected UILabel additionalMessageUILabel;

    [SerializeField]
    protected UICounter killsCountUICounter;

    [SerializeField]
    protected List<Transform> ak47Transforms = new List<Transform>();
    
    /// <summary>
    /// Never assigned here, so it stays 0: the icons animate at once, and the hide starts after 0 +
    /// 2.0 = 2.0s.
    /// </summary>
    protected float ak47AppearenceDelay;
    protected float ak47AppearenceDuration = 0.2f;
    
    #region Properties
    protected override float HideMessageAnimationDelay
    {
        get
        {
            return ak47AppearenceDelay + showingDuration;
        }
    }

    protected override float MoveUpDuration
    {
        get
        {
            // A 0.5s fade and lift, overriding the base 3 seconds.
            return 0.5f;
        }
    }
    #endregion

    #region Public Methods
    public override void ShowMessageAnimation(EventDelegate onFinished, params string[] messages)
    {
        base.ShowMessageAnimation(onFinished, messages);
        
        ShowAK47Animation();
    }
    #endregion

    #region Protected Methods
    protected override void ShowTextMessageAnimation(params string[] messages)
    {
        base.ShowTextMessageAnimation(messages);

        // Needs three messages: [0] for the main label, [1] for the second label and [2] for the
        // kill count as an integer string; with fewer, no text is shown.
        if (messages.Length >= 3)
        {
            base.ShowTextMessageAnimation(messages);

            messageUILabel.InitializeLabelWithTextSafely(messages[0]);
            additionalMessageUILabel.InitializeLabelWithTextSafely(messages[1]);

            // Both labels scale from 0 to 1 with EaseIn and fade in linearly, all over 0.3s with
            // the same delay, so they appear as one block.
            TweenScale messageUILabelTweenScale = UITweener.Begin<TweenScale>(messageUILabel.gameObject, messageUILabelAppearenceDuration);
            messageUILabelTweenScale.delay = messageUILabelAppearenceDelay;
            messageUILabelTweenScale.from = Vector3.zero;
            messageUILabelTweenScale.to = Vector3.one;
            messageUILabelTweenScale.style = UITweener.Style.Once;
            messageUILabelTweenScale.method = UITweener.Method.EaseIn;
            messageUILabelTweenScale.Sample(0, false);

            TweenAlpha messageUILabelTweenAlpha = UITweener.Begin<TweenAlpha>(messageUILabel.gameObject, messageUILabelTweenScale.duration);
            messageUILabelTweenAlpha.delay = messageUILabelTweenScale.delay;
            messageUILabelTweenAlpha.from = 0.0f;
            messageUILabelTweenAlpha.to = 1.0f;
            messageUILabelTweenAlpha.style = UITweener.Style.Once;
            messageUILabelTweenAlpha.method = UITweener.Method.Linear;
            messageUILabelTweenAlpha.Sample(0, false);

            TweenScale additionalMessageUILabelTweenScale = UITweener.Begin<TweenScale>(additionalMessageUILabel.gameObject, messageUILabelTweenScale.duration);
            additionalMessageUILabelTweenScale.delay = messageUILabelTweenScale.delay;
            additionalMessageUILabelTweenScale.from = Vector3.zero;
            additionalMessageUILabelTweenScale.to = Vector3.one;
            additionalMessageUILabelTweenScale.style = UITweener.Style.Once;
            additionalMessageUILabelTweenScale.method = UITweener.Method.EaseIn;
            additionalMessageUILabelTweenScale.Sample(0, false);

            TweenAlpha additionalMessageUILabelTweenAlpha = UITweener.Begin<TweenAlpha>(additionalMessageUILabel.gameObject, messageUILabelTweenScale.duration);
            additionalMessageUILabelTweenAlpha.delay = messageUILabelTweenScale.delay;
            additionalMessageUILabelTweenAlpha.from = 0.0f;
            additionalMessageUILabelTweenAlpha.to = 1.0f;
            additionalMessageUILabelTweenAlpha.style = UITweener.Style.Once;
            additionalMessageUILabelTweenAlpha.method = UITweener.Method.Linear;
            additionalMessageUILabelTweenAlpha.Sample(0, false);

            // int.Parse throws if messages[2] is not a plain integer, which stops the rest of this
            // method and the counter's fade-in.
            int killsCount = int.Parse(messages[2]);
            killsCountUICounter.SetCount(1, 0.0f, 0.0f);
            killsCountUICounter.SetCount(killsCount, 0.75f, 0.0f);

            // The counter fades in with the labels, sharing their duration and delay.
            TweenAlpha killsCountUICounterTweenAlpha = UITweener.Begin<TweenAlpha>(killsCountUICounter.gameObject, messageUILabelTweenScale.duration);
            killsCountUICounterTweenAlpha.delay = messageUILabelTweenScale.delay;
            killsCountUICounterTweenAlpha.from = 0.0f;
            killsCountUICounterTweenAlpha.to = 1.0f;
            killsCountUICounterTweenAlpha.style = UITweener.Style.Once;
            killsCountUICounterTweenAlpha.method = UITweener.Method.Linear;
            killsCountUICounterTweenAlpha.Sample(0, false);
        }
    }

    protected virtual void ShowAK47Animation()
    {
        // A null or empty list skips the icons; the rest of the message is unaffected.
        if (ak47Transforms != null && ak47Transforms.Count > 0)
        {
            for (int i = 0; i < ak47Transforms.Count; i++)
            {
                GameObject ak47Object = ak47Transforms[i].gameObject;
                UI360RotationTween ak47UI360RotationTween = UITweener.Begin<UI360RotationTween>(ak47Object, ak47AppearenceDuration);
                ak47UI360RotationTween.delay = ak47AppearenceDelay;

                // Rotates about z from 90° to 45° over 0.2s; the sign of localScale.x mirrors it,
                // so a flipped icon goes from -90° to -45°.
                ak47UI360RotationTween.from = Vector3.forward * 90.0f * Mathf.Sign(ak47Transforms[i].localScale.x);
                ak47UI360RotationTween.to = Vector3.forward * 45.0f * Mathf.Sign(ak47Transforms[i].localScale.x);
                ak47UI360RotationTween.method = UITweener.Method.EaseIn;
                ak47UI360RotationTween.style = UITweener.Style.Once;
                ak47UI360RotationTween.Sample(0.0f, false);

                // The fade copies the rotation's duration and delay, so each icon becomes visible
                // as it turns.
                TweenAlpha ak47TweenAlpha = UITweener.Begin<TweenAlpha>(ak47Object, ak47UI360RotationTween.duration);
                ak47TweenAlpha.delay = ak47UI360RotationTween.delay;

                ak47TweenAlpha.from = 0.0f;
                ak47TweenAlpha.to = 1.0f;
                ak47TweenAlpha.style = UITweener.Style.Once;
                ak47TweenAlpha.method = UITweener.Method.Linear;
                ak47TweenAlpha.Sample(0.0f, false);

            }
        }
    }

    public override void HideMessageAnimation(EventDelegate onFinished, float delay)
    {
        base.HideMessageAnimation(onFinished, delay);

        // Fades the whole object from 1 to 0 over 0.5s after the delay, in parallel with the lift
        // below.
        UIMultiAlphaTween multiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(gameObject, MoveUpDuration);
        multiAlphaTween.delay = delay;
        multiAlphaTween.from = 1.0f;
        multiAlphaTween.to = 0.0f;
        multiAlphaTween.style = UITweener.Style.Once;
        multiAlphaTween.method = UITweener.Method.Linear;
        multiAlphaTween.onFinished = new List<EventDelegate>() { new EventDelegate(() =>
                                                                                    {
                                                                                        // Spots are pooled only once the fade ends, then the
                                                                                        // caller's delegate is flagged oneShot and executed
                                                                                        // if it is not null.
                                                                                        AddBloodSpotsToPool();
                                                                                        if (onFinished != null)
                                                                                        {
                                                                                            onFinished.oneShot = true;
                                                                                            onFinished.Execute();
                                                                                        }
                                                                                    }) { oneShot = true } };

        TweenPosition multiAlphaTweenPosition = UITweener.Begin<TweenPosition>(gameObject, MoveUpDuration);
        multiAlphaTweenPosition.delay = delay;
        // Both positions are captured when this is called; the lift is 15% of camHeight.
        multiAlphaTweenPosition.from = CachedTransform.localPosition;
        multiAlphaTweenPosition.to = CachedTransform.localPosition + Vector3.up * camHeight * 0.15f;
        multiAlphaTweenPosition.method = UITweener.Method.EaseIn;
    }

    /// <summary>
    /// Immediate hide: spots are pooled and the object is deactivated without tweens.
    /// </summary>
    public override void HideMessage()
    {
        base.HideMessage();

        AddBloodSpotsToPool();
        NGUITools.SetActive(gameObject, false);
    }
    #endregion
}
