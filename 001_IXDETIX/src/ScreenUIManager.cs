using UnityEngine;

/// <summary>
/// Base of every screen that ScreensManager switches: the screen's own set-up and tear-down run in
/// DoOnEnable and DoOnDisable as its GameObject is switched on and off.
/// </summary>
public class ScreenUIManager : MonoBehaviour
{
	protected virtual void OnEnable()
	{
		DoOnEnable();
	}

	protected virtual void OnDisable()
	{
		DoOnDisable();
	}

	protected virtual void DoOnEnable()
	{
	}

	protected virtual void DoOnDisable()
	{
	}
}
