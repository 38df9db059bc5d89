/*
 * Shows arbitrary text in a popup, applying the payload's colors only when set, then lets the base
 * Show restart the tweens.
 */
using UnityEngine;

public class TextGamePopupMessageUIController : BaseGamePopupMessageUIController 
{
	[SerializeField]
	protected UILabel textLabel;

	public override void Show(BaseGamePopupMessageData messageData, EventDelegate onFinished = null)
	{
		var castedMessageData = messageData as TextGamePopupMessageData;

		if(castedMessageData != null)
		{
			textLabel.text = castedMessageData.text;

			// Color.clear, the default for an unset Color field, means keep the label's current
			// color.
			if(castedMessageData.textColor != Color.clear)
			{
				textLabel.color = castedMessageData.textColor;
			}

			// Same rule for the label's effect color.
			if(castedMessageData.effectColor != Color.clear)
			{
				textLabel.effectColor = castedMessageData.effectColor;
			}

			base.Show(castedMessageData, onFinished);
		}
	}

	[ContextMenu("Test Show")]
	public void ShowTest()
	{
		TextGamePopupMessageData messageData = new TextGamePopupMessageData();
		messageData.text = "Test message text!";
		messageData.textColor = Color.white;
		messageData.effectColor = Color.black;

		Show(messageData);
	}
}
