using UnityEngine;

/// <summary>
/// Fades every widget on the object and below it (inactive ones too) together.
/// </summary>
public class UIMultiAlphaTween : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>
	/// The alpha of the first widget on the object or below it; setting it sets them all.
	/// </summary>
	public float alpha
	{
		get
		{
			UIWidget widget = GetComponentInChildren<UIWidget>(true);
			return widget != null ? widget.alpha : 1f;
		}
		set
		{
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
			{
				widget.alpha = value;
			}
		}
	}

	/// <summary>
	/// Starts a fade of the object from its current alpha to the given one over the duration.
	/// </summary>
	public static UIMultiAlphaTween Begin(GameObject go, float duration, float alpha)
	{
		UIMultiAlphaTween tween = Begin<UIMultiAlphaTween>(go, duration);
		tween.from = tween.alpha;
		tween.to = alpha;
		if (duration <= 0f)
		{
			tween.Sample(1f, true);
			tween.enabled = false;
		}

		return tween;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.LerpUnclamped(from, to, factor);
	}
}
