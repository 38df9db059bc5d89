using UnityEngine;

/// <summary>
/// The loading indicator shown while a screen switches or a request is in flight. It is one object
/// kept across scene loads, made on first use.
/// </summary>
public static class UILoadingIndicatorFactory
{
	private const string INDICATOR_NAME = "LoadingIndicator";

	private static GameObject indicator;

	private static GameObject Indicator
	{
		get
		{
			if (indicator == null)
			{
				indicator = new GameObject(INDICATOR_NAME);
				Object.DontDestroyOnLoad(indicator);
			}

			return indicator;
		}
	}

	public static bool IsShown
	{
		get
		{
			return indicator != null && indicator.activeSelf;
		}
	}

	public static void Show()
	{
		Indicator.SetActive(true);
	}

	public static void Hide()
	{
		Indicator.SetActive(false);
	}
}
