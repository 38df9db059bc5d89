using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps where the player put the game screen's control widgets, on the device: a widget
/// registered takes the position kept for it under its name (WidgetsPositionSetuperPrefsKeys.
/// WidgetsPositions), and the position the scene gives it is kept as its default
/// (DefaultWidgetsPositions). IsActiveSetuper is on while the player moves the widgets, when the
/// controls take no aim.
/// </summary>
public class WidgetsPositionSetuper : CachedMonoBehaviour
{
	public static WidgetsPositionSetuper Instanse { get; private set; }

	public bool IsActiveSetuper { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		Instanse = this;
	}

	public void RegistrationWidget(RectTransform widget)
	{
		Dictionary<string, Vector2> defaults = LoadPositions(WidgetsPositionSetuperPrefsKeys.DefaultWidgetsPositions);
		defaults[widget.name] = widget.anchoredPosition;
		SavePositions(WidgetsPositionSetuperPrefsKeys.DefaultWidgetsPositions, defaults);

		Vector2 position;
		if (LoadPositions(WidgetsPositionSetuperPrefsKeys.WidgetsPositions).TryGetValue(widget.name, out position))
		{
			widget.anchoredPosition = position;
		}
	}

	// The positions by widget name, kept as "name:x:y" separated by '|'.
	private static Dictionary<string, Vector2> LoadPositions(string key)
	{
		var positions = new Dictionary<string, Vector2>();
		foreach (string entry in PlayerPrefsManager.GetString(key, string.Empty, false).Split('|'))
		{
			string[] parts = entry.Split(':');
			if (parts.Length == 3)
			{
				positions[parts[0]] = new Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
			}
		}
		return positions;
	}

	private static void SavePositions(string key, Dictionary<string, Vector2> positions)
	{
		var entries = new List<string>();
		foreach (KeyValuePair<string, Vector2> position in positions)
		{
			entries.Add(string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}", position.Key, position.Value.x, position.Value.y));
		}
		PlayerPrefsManager.SetString(key, string.Join("|", entries.ToArray()), false, true);
	}
}
