using System.Linq;
using System.Reflection;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// Shows the NGUI alerts: each is built from its prefab under one object kept across scene loads,
/// and calls its target back by method name.
/// </summary>
public class UIAlertViewFactory : MonoBehaviour
{
	private static UIAlertViewFactory instance;

	public static UIAlertViewFactory Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject factoryObject = new GameObject("UIAlertViewFactory");
				DontDestroyOnLoad(factoryObject);
				instance = factoryObject.AddComponent<UIAlertViewFactory>();
			}

			return instance;
		}
	}

	/// <summary>
	/// An alert answers what was waited for, so the loading indicator makes way for it.
	/// </summary>
	public void PrepareToShow()
	{
		UILoadingIndicatorFactory.Hide();
	}

	/// <summary>
	/// Builds the alert and passes the parameters to its Show of that form. The button pressed is sent
	/// as its index to alertCallbackMethod on the target; alertUpdateMethod gets the alert each frame.
	/// A unique alert is not shown twice: the one shown is returned.
	/// </summary>
	public T ShowAlertGeneric<T>(object[] parameters, GameObject alertEventsTarget, string alertCallbackMethod, string alertUpdateMethod, string alertPrefabPath, bool withCloseButton = false, bool isUnique = false, string alertName = null) where T : UIAlertViewControllerBase
	{
		T shown = GetComponentInChildren<T>();
		if (isUnique && shown != null)
		{
			return shown;
		}

		T prefab = Resources.Load<T>(alertPrefabPath);
		if (prefab == null)
		{
			LogWraper.LogError("UIAlertViewFactory: no alert at " + alertPrefabPath);
			return null;
		}

		T alert = Instantiate(prefab, transform, false);
		alert.name = prefab.name;
		alert.Setup(alertEventsTarget, alertCallbackMethod, alertUpdateMethod, withCloseButton, alertName);
		typeof(T).InvokeMember("Show", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, alert, parameters);
		return alert;
	}

	/// <summary>
	/// The device's back key closes the topmost open alert, as its close does; false when there is none.
	/// </summary>
	public static bool CloseTopAlert()
	{
		return instance != null && instance.GetComponentsInChildren<UIAlertViewControllerBase>().Reverse().Any(alert => alert.Close());
	}

	/// <summary>
	/// Takes every alert away, with no callbacks.
	/// </summary>
	public static void Destroy()
	{
		if (instance != null)
		{
			Destroy(instance.gameObject);
		}

		instance = null;
	}
}
