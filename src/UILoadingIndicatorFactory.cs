using UnityEngine;

/// <summary>
/// The loading indicator shown while a screen switches or a request is in flight, and a second one
/// shown while the store works on an in-app purchase. Each is one object kept across scene loads,
/// made on first use, with an input blocker and a spinner under it.
/// </summary>
public static class UILoadingIndicatorFactory
{
	private const string INDICATOR_NAME = "LoadingIndicator";
	private const string IN_APP_INDICATOR_NAME = "InAppLoadingIndicator";
	private const string INPUT_BLOCKER_NAME = "InputBlocker";
	private const string SPINNER_NAME = "Spinner";

	private static GameObject indicator;
	private static GameObject inAppIndicator;

	private static GameObject Make(ref GameObject made, string name)
	{
		if (made == null)
		{
			made = new GameObject(name);
			new GameObject(INPUT_BLOCKER_NAME).transform.SetParent(made.transform, false);
			new GameObject(SPINNER_NAME).transform.SetParent(made.transform, false);
			Object.DontDestroyOnLoad(made);
		}

		return made;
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
		Show(true, true);
	}

	/// <summary>
	/// Shows the indicator under parent (null: at the scene's root); blockInput turns its input
	/// blocker on, showSpinner its spinner.
	/// </summary>
	public static void Show(bool blockInput, bool showSpinner, GameObject parent = null)
	{
		GameObject shown = Make(ref indicator, INDICATOR_NAME);
		shown.transform.SetParent(parent != null ? parent.transform : null, false);
		shown.transform.Find(INPUT_BLOCKER_NAME).gameObject.SetActive(blockInput);
		shown.transform.Find(SPINNER_NAME).gameObject.SetActive(showSpinner);
		shown.SetActive(true);
	}

	public static void Hide()
	{
		Make(ref indicator, INDICATOR_NAME).SetActive(false);
	}

	public static void ShowInAppIndicator()
	{
		Make(ref inAppIndicator, IN_APP_INDICATOR_NAME).SetActive(true);
	}

	public static void HideInAppIndicator()
	{
		Make(ref inAppIndicator, IN_APP_INDICATOR_NAME).SetActive(false);
	}
}
