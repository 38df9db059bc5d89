using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the alpha of the hex colour tags inside a Unity UI text equal to the text's own alpha, so
/// the coloured words fade with it.
/// </summary>
[RequireComponent(typeof(Text))]
public class CopyAlphaToInnerColorText : MonoBehaviour
{
	private static readonly Regex ColorTag = new Regex("<color=#([0-9a-fA-F]{6})([0-9a-fA-F]{2})?>");

	public static bool IsTargetNeedToBeColored(string text)
	{
		return text != null && ColorTag.IsMatch(text);
	}

	private void LateUpdate()
	{
		Text target = GetComponent<Text>();
		target.text = ColorTag.Replace(target.text, "<color=#${1}" + Mathf.RoundToInt(target.color.a * 255f).ToString("X2") + ">");
	}
}
