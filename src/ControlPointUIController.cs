using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A control point's mark: its letter, the colour of the team that scores with it, and its capture,
/// filled in the capturing team's colour (as it runs, filled on over the time the capture needs).
/// </summary>
public class ControlPointUIController : CachedMonoBehaviour
{
	[SerializeField]
	protected Image scoringImage;

	[SerializeField]
	protected Image capturingImage;

	[SerializeField]
	protected Text markText;

	private Coroutine fillingCoroutine;

	public void UpdateFilling(float from, float to, Color scoringColor, Color capturingColor, bool animate, float duration)
	{
		scoringImage.color = scoringColor;
		capturingImage.color = capturingColor;
		if (fillingCoroutine != null)
		{
			StopCoroutine(fillingCoroutine);
			fillingCoroutine = null;
		}

		if (animate && duration > 0f && CachedGameObject.activeInHierarchy)
		{
			fillingCoroutine = StartCoroutine(FillingCoroutine(from, to, duration));
		}
		else
		{
			capturingImage.fillAmount = to;
		}
	}

	private IEnumerator FillingCoroutine(float from, float to, float duration)
	{
		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			capturingImage.fillAmount = Mathf.Lerp(from, to, time / duration);
			yield return null;
		}
		capturingImage.fillAmount = to;
		fillingCoroutine = null;
	}

	/// <summary>
	/// The point's letter by its index: A for 0, B for 1, ...
	/// </summary>
	public void SetupMark(int index)
	{
		markText.text = ((char)('A' + index)).ToString();
	}
}
