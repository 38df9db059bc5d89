/*
 * Inspector-editable data linking an input control to its tap-field image and bounds.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GameInputControllTapBounds {

	public GameInputControll gameInputControll;

	public Image tapFieldImage;
	public Bounds relativeGameInputControllBounds;
	[HideInInspector]
	public Bounds tapFieldUIWidgetBounds;

}
