using UnityEngine;

/// <summary>
/// NGUI button with a background sprite, a title label and an optional icon beside the title
/// (a currency icon for prices); the title is filled by the InitializeWidgetWith... extensions.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class UIButtonExt : UIButton
{
	public UILabel titleLabel;
	public UISprite iconSprite;
}
