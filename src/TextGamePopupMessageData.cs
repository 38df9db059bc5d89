/*
 * Payload for a plain text popup with optional label colors.
 */
using UnityEngine;

public class TextGamePopupMessageData : BaseGamePopupMessageData 
{
	public string text;
	public Color textColor;
	public Color effectColor;
}
