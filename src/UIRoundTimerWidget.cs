using System;
using UnityEngine;

/// <summary>
/// The round's timer: the time left (mm:ss) while the round's timer runs, and each new second to its
/// listeners.
/// </summary>
public class UIRoundTimerWidget : CachedMonoBehaviour
{
	[SerializeField]
	protected UILabel timerLabel;

	public Action<int> onRoundTimerUpdatedDelegates;

	private int lastSeconds = -1;

	public void Show()
	{
		NGUITools.SetActive(CachedGameObject, true);
	}

	public void Hide()
	{
		NGUITools.SetActive(CachedGameObject, false);
	}

	private void Update()
	{
		if (GameLogic.Instance == null)
		{
			return;
		}

		int seconds = Mathf.CeilToInt(GameLogic.Instance.RoundTimeLeftSeconds);
		timerLabel.InitializeLabelWithTextSafely(string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60), false);
		if (GameLogic.Instance.RoundTimerStarted && seconds != lastSeconds)
		{
			lastSeconds = seconds;
			if (onRoundTimerUpdatedDelegates != null)
			{
				onRoundTimerUpdatedDelegates(seconds);
			}
		}
	}
}
