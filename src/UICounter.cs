using UnityEngine;

/// <summary>
/// NGUI label that counts to a value: SetCount runs the shown number from the one shown to the
/// target over a time, after a delay, on the engine's frames (unscaled time); with neither it shows
/// the target at once. The text is stringFormat with the number as {0}.
/// </summary>
public class UICounter : CachedMonoBehaviour
{
	public UILabel mLabel;
	public string stringFormat = "{0}";

	private int shownValue;
	private int startValue;
	private float countTime;
	private float elapsed;
	private bool counting;

	public int targetValue { get; private set; }

	public void SetCount(int value, float time = 0f, float delay = 0f)
	{
		targetValue = value;
		startValue = shownValue;
		countTime = time;
		elapsed = -delay;
		counting = true;
		Count(0f);
	}

	private void Update()
	{
		Count(Time.unscaledDeltaTime);
	}

	private void Count(float deltaTime)
	{
		if (!counting || (elapsed += deltaTime) < 0f)
		{
			return;
		}

		counting = elapsed < countTime;
		shownValue = counting ? Mathf.RoundToInt(Mathf.Lerp(startValue, targetValue, elapsed / countTime)) : targetValue;
		mLabel.text = string.IsNullOrEmpty(stringFormat) ? shownValue.ToString() : string.Format(stringFormat, shownValue);
	}
}
