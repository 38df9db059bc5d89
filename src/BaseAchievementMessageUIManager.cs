using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One kind of in-battle achievement banner. Completed achievements wait in a queue, each as the
/// texts of its banner; AchievementsMessagesUIManager shows them one at a time through the banner's
/// animator. A banner that must be the only one is dropped when another showed in the same pass.
/// </summary>
public class BaseAchievementMessageUIManager : CachedMonoBehaviour, IAchievmentMessageUIManager
{
	[SerializeField]
	protected BaseAchievmentUIAnimatorController achievmentUIAnimatorController;

	[SerializeField]
	protected bool mustBeTheOnly;

	protected Queue<string[]> achievementMessages = new Queue<string[]>();

	private bool isShowing;

	public virtual void AchievmentCompleted(params object[] args)
	{
		string[] messages = new string[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			messages[i] = args[i] != null ? args[i].ToString() : string.Empty;
		}

		achievementMessages.Enqueue(messages);
	}

	/// <summary>
	/// The first waiting message is done with, shown or not.
	/// </summary>
	public virtual void AchievementShowingComplete()
	{
		if (achievementMessages.Count > 0)
		{
			achievementMessages.Dequeue();
		}

		isShowing = false;
	}

	public bool HasAchievementMessage()
	{
		return achievementMessages.Count > 0;
	}

	public bool MustBeTheOnly()
	{
		return mustBeTheOnly;
	}

	/// <summary>
	/// Shows the first waiting message and ends the delay after its banner has gone.
	/// </summary>
	public IEnumerator ShowAchievementMessageCoroutine(float afterDelay)
	{
		isShowing = true;
		NGUITools.SetActive(achievmentUIAnimatorController.gameObject, true);
		achievmentUIAnimatorController.ShowMessageAnimation(new EventDelegate(OnMessageAnimationFinished), achievementMessages.Peek());
		while (isShowing)
		{
			yield return null;
		}

		yield return new WaitForSeconds(afterDelay);
	}

	/// <summary>
	/// Hides the banner if it is up: at once, or fading out.
	/// </summary>
	public void HideAchievementMessage(bool isAnimated)
	{
		if (!NGUITools.GetActive(achievmentUIAnimatorController.gameObject))
		{
			return;
		}

		if (isAnimated)
		{
			achievmentUIAnimatorController.HideMessageAnimation(new EventDelegate(achievmentUIAnimatorController.HideMessage), 0f);
		}
		else
		{
			achievmentUIAnimatorController.HideMessage();
		}
	}

	private void OnMessageAnimationFinished()
	{
		achievmentUIAnimatorController.HideMessage();
		AchievementShowingComplete();
	}
}
