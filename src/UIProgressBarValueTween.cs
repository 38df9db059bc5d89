using UnityEngine;

/// <summary>
/// Moves the value of the progress bar on the object from one value to another.
/// </summary>
public class UIProgressBarValueTween : UITweener
{
	public float from;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIProgressBar progressBar = GetComponent<UIProgressBar>();
		if (progressBar != null)
		{
			progressBar.value = Mathf.LerpUnclamped(from, to, factor);
		}
	}
}
