/*
 * Picks the result title and scales it up from zero when the round ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round's result on the end screen: its title grows into place.
/// </summary>
public class UIGameRoundResultWidget : CachedMonoBehaviour
{
	[SerializeField]
	protected Text resultText;

	public void ShowGameResultAnimation(EGameResultType resultType)
	{
		string title;
		switch (resultType)
		{
			case EGameResultType.Win:
				title = GameStrings.Game_RoundResultTitle_TDM_Win;
				break;
			case EGameResultType.Draw:
				title = GameStrings.Game_RoundResultTitle_TDM_Draw;
				break;
			// Any result but a win or a draw is shown as a defeat.
			default:
				title = GameStrings.Game_RoundResultTitle_TDM_Defeat;
				break;
		}

		CachedGameObject.SetActive(true);
		resultText.InitializeLabelWithTextSafely(title);
		TweenScale tween = UITweener.Begin<TweenScale>(resultText.gameObject, 0.5f);
		tween.from = Vector3.zero;
		tween.to = Vector3.one;
		tween.method = UITweener.Method.EaseOut;
		// Sampling at zero applies the zero scale at once, so the title starts hidden.
		tween.Sample(0f, false);
	}
}
