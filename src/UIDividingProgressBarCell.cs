/*
 * Draws one segment of a dividing bar. SetValue swaps between a complete-fill widget at exactly 1
 * and a progress-bar fill below that. SetupCell sizes the background and the fill widgets.
 */
using UnityEngine;

public class UIDividingProgressBarCell : CachedMonoBehaviour
{
	[SerializeField]
	protected UIWidget bgUIWidget;

	[SerializeField]
	protected UIWidget fillUIWidget;

	[SerializeField]
	protected UIWidget fillCompleteUIWidget;

	[SerializeField]
	protected UIWidget fillEmptyUIWidget;

	[SerializeField]
	protected UIProgressBar cellUIProgressBar;

	public void SetValue(float factor)
	{
		factor = Mathf.Clamp01(factor);
		// Only an exact 1 after clamping counts as complete, so 0.999 still uses the progress
		// fill.
		if (factor == 1f)
		{
			NGUITools.SetActive(fillUIWidget.cachedGameObject, false);
			NGUITools.SetActive(fillCompleteUIWidget.cachedGameObject, true);
			return;
		}
		NGUITools.SetActive(fillCompleteUIWidget.cachedGameObject, false);
		NGUITools.SetActive(fillUIWidget.cachedGameObject, true);
		cellUIProgressBar.Set(factor, true);
	}

	public void SetupCell(Vector2 bgSize, Vector2 fgSize)
	{
		bgUIWidget.width = Mathf.FloorToInt(bgSize.x);
		bgUIWidget.height = Mathf.FloorToInt(bgSize.y);
		// All three foreground widgets get the same floored size.
		fillEmptyUIWidget.width = (fillCompleteUIWidget.width = (fillUIWidget.width = Mathf.FloorToInt(fgSize.x)));
		fillEmptyUIWidget.height = (fillCompleteUIWidget.height = (fillUIWidget.height = Mathf.FloorToInt(fgSize.y)));
		fillEmptyUIWidget.alpha = 1f;
		bgUIWidget.alpha = 1f;
		fillUIWidget.alpha = 1f;
		fillCompleteUIWidget.alpha = 1f;
	}
}
