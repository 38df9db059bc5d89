using System.Collections.Generic;
using Extensions;
using UnityEngine;

/// <summary>
/// An alert's button: a title with an optional icon beside it, popping in when shown.
/// </summary>
public class UIAlertViewButton : UIButtonExt
{
	/// <summary>
	/// The pair is the title (a localization key or a text) and the icon sprite name; an empty name
	/// hides the icon.
	/// </summary>
	public void Setup(KeyValuePair<string, string> titleIconPair)
	{
		this.InitializeWidgetWithTitleSafely(titleIconPair.Key);
		if (!string.IsNullOrEmpty(titleIconPair.Value))
		{
			iconSprite.spriteName = titleIconPair.Value;
			NGUITools.SetActive(iconSprite.gameObject, true);
			this.AlignLabelWithIcon(titleLabel, iconSprite, 0f);
		}
	}

	/// <summary>
	/// Turns the button on, scaling it up from nothing.
	/// </summary>
	public void Show()
	{
		NGUITools.SetActive(gameObject, true);
		TweenScale tween = UITweener.Begin<TweenScale>(gameObject, 0.2f);
		tween.from = Vector3.zero;
		tween.to = Vector3.one;
		tween.method = UITweener.Method.BounceIn;
		tween.Sample(0f, false);
	}
}
