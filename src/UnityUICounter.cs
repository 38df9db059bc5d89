using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity UI text that counts to a value, with an icon: SetCount runs the shown number from the one
/// shown to the target over a time, after a delay, on the engine's frames (unscaled time), and plays
/// the clip as the count starts; with neither time nor delay it shows the target at once. The text is
/// StringFormat with the number as {0}.
/// </summary>
public class UnityUICounter : CachedMonoBehaviour
{
	[SerializeField] protected Text counterText;
	[SerializeField] protected Image iconImage;
	[SerializeField] protected string stringFormat = "{0}";

	private int shownValue;
	private int startValue;
	private int targetValue;
	private float countTime;
	private float elapsed;
	private bool counting;
	private AudioClip startClip;

	public string StringFormat
	{
		get { return stringFormat; }
		set { stringFormat = value; }
	}

	public void SetIconSprite(string spriteName)
	{
		iconImage.sprite = SpritesData.Instance.GetSpriteByName(spriteName);
	}

	public void SetCount(int value, float time, float delay, AudioClip clip = null)
	{
		targetValue = value;
		startValue = shownValue;
		countTime = time;
		elapsed = -delay;
		startClip = clip;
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

		if (startClip != null)
		{
			AudioManager.PlaySfxClip(startClip);
			startClip = null;
		}

		counting = elapsed < countTime;
		shownValue = counting ? Mathf.RoundToInt(Mathf.Lerp(startValue, targetValue, elapsed / countTime)) : targetValue;
		counterText.text = string.IsNullOrEmpty(stringFormat) ? shownValue.ToString() : string.Format(stringFormat, shownValue);
	}
}
