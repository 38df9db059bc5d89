using System.Collections.Generic;
using Extensions;
using Extensions.WidgetsInitializationExtensions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filling widgets: each call does nothing when the widget is missing. A text is a localization
/// key unless isLocalizeKey is false; a key missing from the table shows as itself. An NGUI label
/// filled is shown.
/// </summary>
public static class WidgetsInitializationExtensions
{
	public static void InitializeLabelWithTextSafely(this UILabel label, string text, bool isLocalizeKey = true, params StringParam[] parameters)
	{
		if (label != null)
		{
			label.text = LabelText.Resolve(text, isLocalizeKey, parameters);
			NGUITools.SetActive(label.gameObject, true);
		}
	}

	public static void InitializeLabelWithTextSafely(this UILabel label, string text, StringParam[] parameters)
	{
		InitializeLabelWithTextSafely(label, text, true, parameters);
	}

	public static void InitializeLabelWithTextSafely(this Text label, string text, bool isLocalizeKey = true, params StringParam[] parameters)
	{
		if (label != null)
		{
			label.text = LabelText.Resolve(text, isLocalizeKey, parameters);
		}
	}

	public static void InitializeLabelWithTextSafely(this Text label, string text, StringParam[] parameters)
	{
		InitializeLabelWithTextSafely(label, text, true, parameters);
	}

	/// <summary>
	/// Shows the title on the button, without an icon.
	/// </summary>
	public static void InitializeWidgetWithTitleSafely(this UIButtonExt button, string title, bool isLocalizeKey = true, params StringParam[] parameters)
	{
		if (button != null)
		{
			SetTitleAndIcon(button, button.titleLabel, button.iconSprite, LabelText.Resolve(title, isLocalizeKey, parameters), null);
		}
	}

	public static void InitializeWidgetWithTitleSafely(this UIIconTitleWidget widget, string title, bool isLocalizeKey = true, params StringParam[] parameters)
	{
		if (widget != null)
		{
			SetTitleAndIcon(null, widget.titleLabel, widget.iconSprite, LabelText.Resolve(title, isLocalizeKey, parameters), null);
		}
	}

	/// <summary>
	/// Shows the price as the title, with the currency icon (a sprite name) beside it.
	/// </summary>
	public static void InitializeWidgetWithIngameCurrencyPriceSafely(this UIButtonExt button, float price, string iconSpriteName)
	{
		if (button != null)
		{
			SetTitleAndIcon(button, button.titleLabel, button.iconSprite, price.ToString(), iconSpriteName);
		}
	}

	public static void InitializeWidgetWithIngameCurrencyPriceSafely(this UIIconTitleWidget widget, int price, string iconSpriteName)
	{
		if (widget != null)
		{
			SetTitleAndIcon(null, widget.titleLabel, widget.iconSprite, price.ToString(), iconSpriteName);
		}
	}

	// No icon name hides the icon; on a button the title is then fitted beside the icon.
	private static void SetTitleAndIcon(UIButton button, UILabel label, UISprite icon, string title, string iconSpriteName)
	{
		label.InitializeLabelWithTextSafely(title, false);
		if (icon == null)
		{
			return;
		}

		bool hasIcon = !string.IsNullOrEmpty(iconSpriteName);
		if (hasIcon)
		{
			icon.spriteName = iconSpriteName;
		}

		NGUITools.SetActive(icon.gameObject, hasIcon);
		if (button != null && label != null)
		{
			button.AlignLabelWithIcon(label, icon, 0f);
		}
	}

	/// <summary>
	/// Scales the sprite, keeping its proportions, to the largest size that fits the box; with
	/// expand false it only ever shrinks. The sprite's own size is its size as set.
	/// </summary>
	public static void ScaleToFit(this UISprite sprite, Vector2 box, bool expand = true)
	{
		if (sprite == null || sprite.width <= 0 || sprite.height <= 0)
		{
			return;
		}

		Vector2 size = FitSize(new Vector2(sprite.width, sprite.height), box, expand);
		sprite.SetDimensions(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.y));
	}

	public static void ScaleToFit(this UISprite sprite, bool expand = true)
	{
		if (sprite != null)
		{
			ScaleToFit(sprite, new Vector2(sprite.width, sprite.height), expand);
		}
	}

	public static void ScaleToFit(this Image image, bool expand = true)
	{
		if (image == null)
		{
			return;
		}

		Vector2 current = image.rectTransform.sizeDelta;
		if (current.x > 0f && current.y > 0f)
		{
			image.rectTransform.sizeDelta = FitSize(current, current, expand);
		}
	}

	private static Vector2 FitSize(Vector2 size, Vector2 box, bool expand)
	{
		float scale = Mathf.Min(box.x / size.x, box.y / size.y);
		if (!expand)
		{
			scale = Mathf.Min(scale, 1f);
		}

		return size * scale;
	}

	/// <summary>
	/// The layout group's cells: its children, in order.
	/// </summary>
	public static IEnumerable<RectTransform> GetCellsTransform(this LayoutGroup layoutGroup)
	{
		Transform groupTransform = layoutGroup.transform;
		for (int i = 0; i < groupTransform.childCount; i++)
		{
			RectTransform cell = groupTransform.GetChild(i) as RectTransform;
			if (cell != null)
			{
				yield return cell;
			}
		}
	}
}
