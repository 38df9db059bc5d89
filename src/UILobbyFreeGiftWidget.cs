/*
 * Drives the lobby free-gift widget from FreeGiftData's countdown. On enable it hides every part
 * and asks FreeGiftData to refresh, passing UpdateWidgetState as the callback. While seconds
 * remain, the widget shows a timer label ticked by a coroutine and a slow squash pulse, and it has
 * no hop or rays. Otherwise it shows a claim button that opens the free gift screen, a faster
 * pulse on a custom curve, a 50-unit hop and the rays. When the countdown reaches zero the
 * coroutine requests another refresh, which evaluates the state again.
 */
using Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILobbyFreeGiftWidget : CachedMonoBehaviour
{
	[SerializeField]
	protected GameObject widgetObject;

	[SerializeField]
	protected UIButtonExt claimButton;

	[SerializeField]
	protected UILabel widgetTimerLabel;

	[SerializeField]
	protected Transform iconGroupTransform;

	[SerializeField]
	protected Vector3 defaultIconGroupLocalPosition = Vector3.zero;

	[SerializeField]
	protected Transform raysGroupTransform;

	[SerializeField]
	protected AnimationCurve readyFreeGiftScaleAnimationCurve;

	private Coroutine updateTimeCoroutine;

	private void OnEnable()
	{
		GameObjectSingletone<FreeGiftData>.Instance.UpdateFreeGift(new System.Action(this.UpdateWidgetState));
		// Assigning a new list replaces any earlier handlers, so re-enabling the widget does not
		// stack click handlers.
		this.claimButton.onClick = new List<EventDelegate>
		{
			new EventDelegate(new EventDelegate.Callback(ScreensManager.Instance.PushFreeGiftScreen))
		};
		// Everything stays hidden until the refresh callback reports the current state.
		NGUITools.SetActive(this.widgetTimerLabel.gameObject, false);
		NGUITools.SetActive(this.claimButton.gameObject, false);
		NGUITools.SetActive(this.widgetObject, false);
	}

	private void UpdateWidgetState()
	{
		// The first callback reveals the widget container that OnEnable hid.
		if (!NGUITools.GetActive(this.widgetObject))
		{
			NGUITools.SetActive(this.widgetObject, true);
		}
		// Unity's bool check also guards against a missing or destroyed FreeGiftData instance.
		if (GameObjectSingletone<FreeGiftData>.Instance && GameObjectSingletone<FreeGiftData>.Instance.FreeGiftCountdownSeconds > 0)
		{
			NGUITools.SetActive(this.widgetTimerLabel.gameObject, true);
			NGUITools.SetActive(this.claimButton.gameObject, false);
			// Any earlier timer coroutine is stopped first so only one updates the label.
			this.StopCoroutineSafely(this.updateTimeCoroutine);
			this.updateTimeCoroutine = base.StartCoroutine(this.TimerCoroutine());
			UIMultiAlphaTween uIMultiAlphaTween = UITweener.Begin<UIMultiAlphaTween>(this.widgetTimerLabel.gameObject, 0.3f);
			uIMultiAlphaTween.from = 0f;
			uIMultiAlphaTween.to = 1f;
			uIMultiAlphaTween.method = UITweener.Method.BounceIn;
			uIMultiAlphaTween.style = UITweener.Style.Once;
			uIMultiAlphaTween.Sample(0f, false);
			TweenScale tweenScale = UITweener.Begin<TweenScale>(this.iconGroupTransform.gameObject, 1f);
			tweenScale.delay = 0f;
			tweenScale.from = Vector3.right * 1.05f + Vector3.up * 0.95f;
			tweenScale.to = Vector3.right * 0.95f + Vector3.up * 1.05f;
			tweenScale.method = UITweener.Method.EaseIn;
			tweenScale.style = UITweener.Style.PingPong;
			tweenScale.Sample(0f, false);
			// Removes the hop left over from the ready state and snaps the icons back to their
			// default position.
			TweenPosition hopTween = this.iconGroupTransform.gameObject.GetComponent<TweenPosition>();
			if (hopTween)
			{
				Object.DestroyImmediate(hopTween);
				this.iconGroupTransform.localPosition = this.defaultIconGroupLocalPosition;
			}
			NGUITools.SetActive(this.raysGroupTransform.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(this.widgetTimerLabel.gameObject, false);
			NGUITools.SetActive(this.claimButton.gameObject, true);
			TweenScale readyScaleTween = UITweener.Begin<TweenScale>(this.iconGroupTransform.gameObject, 0.7f);
			readyScaleTween.delay = 0f;
			readyScaleTween.from = Vector3.right * 1.05f + Vector3.up * 0.95f;
			readyScaleTween.to = Vector3.right * 0.95f + Vector3.up * 1.05f;
			readyScaleTween.method = UITweener.Method.EaseOut;
			readyScaleTween.style = UITweener.Style.PingPong;
			readyScaleTween.animationCurve = this.readyFreeGiftScaleAnimationCurve;
			readyScaleTween.Sample(0f, false);
			// The position is reset before the hop is created so its from value is always the
			// default spot.
			this.iconGroupTransform.localPosition = this.defaultIconGroupLocalPosition;
			// The hop copies the pulse's duration, delay, easing and style so both ping-pong in
			// step.
			TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(this.iconGroupTransform.gameObject, readyScaleTween.duration);
			tweenPosition.delay = readyScaleTween.delay;
			tweenPosition.from = tweenPosition.value;
			tweenPosition.to = tweenPosition.from + Vector3.up * 50f;
			tweenPosition.method = readyScaleTween.method;
			tweenPosition.style = readyScaleTween.style;
			tweenPosition.Sample(0f, false);
			NGUITools.SetActive(this.raysGroupTransform.gameObject, true);
		}
	}

	private IEnumerator TimerCoroutine()
	{
		// The remaining seconds are read again every second, so the loop ends as soon as
		// FreeGiftData reports zero.
		while (GameObjectSingletone<FreeGiftData>.Instance.FreeGiftCountdownSeconds > 0)
		{
			this.widgetTimerLabel.text = StringTools.FloatTimeTo24hTextFormat(GameObjectSingletone<FreeGiftData>.Instance.FreeGiftCountdownSeconds, GameStrings.GetLocalizedString(GameStrings.TimeDays), GameStrings.GetLocalizedString(GameStrings.TimeHour), GameStrings.GetLocalizedString(GameStrings.TimeMinutes), GameStrings.GetLocalizedString(GameStrings.TimeSeconds));
			yield return new WaitForSeconds(1f);
		}
		// A new refresh lets UpdateWidgetState pick the next state once the countdown has run out.
		GameObjectSingletone<FreeGiftData>.Instance.UpdateFreeGift(new System.Action(this.UpdateWidgetState));
		yield break;
	}
}
