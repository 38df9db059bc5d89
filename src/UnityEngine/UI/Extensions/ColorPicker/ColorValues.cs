/*
 * Names seven color channels, RGBA then HSV, numbered from zero.
 */
namespace UnityEngine.UI.Extensions.ColorPicker {
	public enum ColorValues {
		R = 0,
		G = 1,
		B = 2,
		A = 3,
		Hue = 4,
		Saturation = 5,
		Value = 6,
	}
}
