/*
 * Queues text messages and shows them one at a time on a label that fades in, holding each for
 * showMessageDelay seconds and fading out only once the queue is empty. A coroutine started in
 * OnEnable polls the queue every frame; OnDisable stops it, and messages still queued wait for the
 * next enable.
 */
using System.Collections;
using System.Collections.Generic;
using Extensions;
using UnityEngine;

public class UITaskPopup : CachedMonoBehaviour 
{
	[SerializeField] protected UILabel messageUILabel;
	
	[SerializeField] protected float showMessageDelay = 1.0f;
	
	private Queue<string> messagesQueue = new Queue<string>();
	private Coroutine checkmessagesQueueCoroutine;
	
	#region Unity
	void OnEnable()
	{
		// Zero duration jumps the tween straight to its end, so the popup starts fully
		// transparent.
		HideMessageAnimation(0f);
		checkmessagesQueueCoroutine = StartCoroutine(CheckMessagesQueueCoroutine());
	}

    void OnDisable()
	{
		if (checkmessagesQueueCoroutine != null)
		{
			StopCoroutine(checkmessagesQueueCoroutine);
		}
	}
	#endregion

	#region IEnumerator
	private IEnumerator CheckMessagesQueueCoroutine()
	{
		while (true)
		{
			if (messagesQueue != null && messagesQueue.Count > 0)
			{
				string message = messagesQueue.Dequeue();

				ShowMessageAnimation(message);
				yield return new WaitForSeconds(showMessageDelay);
				
				// Checked after the wait, so back-to-back messages replace each other with no
				// fade-out between them.
				if (messagesQueue.Count == 0)
				{
					HideMessageAnimation();
				}
			}
			else
			{
				yield return null;
			}
		}
	}
	#endregion
	
	#region Message
	public void ShowMessage(string message)
	{
		messagesQueue.Enqueue(message);
	}
	#endregion
	
	#region Show
	private void ShowMessageAnimation(string message)
	{
		messageUILabel.InitializeLabelWithTextSafely(message);
		
		UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(CachedGameObject, 0.5f);
		tween.delay = 0f;
		// Starting from the current alpha lets a fade-in that interrupts a fade-out continue from
		// where it is.
		tween.from = tween.alpha;
		tween.to = 1f;
		tween.method = UITweener.Method.EaseIn;
		tween.style = UITweener.Style.Once;
	}
	
	private void HideMessageAnimation(float duration = 0.5f)
	{
		UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(CachedGameObject, duration);
		tween.delay = 0f;
		tween.from = tween.alpha;
		tween.to = 0f;
		tween.method = UITweener.Method.EaseIn;
		tween.style = UITweener.Style.Once;

		if (duration == 0)
		{
			tween.Sample(1, false);
		}
	}
	#endregion
}
