using System;
using UnityEngine.UI;

/// <summary>
/// A tab of the end screen: its content, and the button that leads to the other tab.
/// </summary>
[Serializable]
public class EndGameContentTab
{
	public UITabContentController uiTabContentController;
	public Button otherContentButton;
	public Text otherContentButtonText;
}
