using UnityEngine;

/// <summary>
/// A title label with an optional icon (a currency icon for prices); filled by the
/// InitializeWidgetWith... extensions.
/// </summary>
public class UIIconTitleWidget : MonoBehaviour
{
	public UILabel titleLabel;
	public UISprite iconSprite;
}
