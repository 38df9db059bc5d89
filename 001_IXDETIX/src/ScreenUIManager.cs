using UnityEngine;

/// <summary>
/// Base of every screen that ScreensManager switches: on enable it sets up its event listeners,
/// on disable it removes them, DoUpdate runs each frame while it is on, and the device's back key
/// (Escape) reaches OnAndroidBackButton.
/// </summary>
public class ScreenUIManager : UIManager
{
	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		SetupAllEventListners();
	}

	protected override void DoOnDisable()
	{
		RemoveAllEventListeners();
		RemoveAllEventListners();
		base.DoOnDisable();
	}

	public override void UpdateObject()
	{
		base.UpdateObject();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnAndroidBackButton();
		}

		DoUpdate();
	}

	protected virtual void DoUpdate()
	{
	}

	protected virtual void SetupAllEventListners()
	{
	}

	protected virtual void RemoveAllEventListeners()
	{
	}

	protected virtual void RemoveAllEventListners()
	{
	}

	/// <summary>
	/// The device's back key: by default it goes back to the previous screen. True when handled.
	/// </summary>
	protected virtual bool OnAndroidBackButton()
	{
		ScreensManager.Instance.PopScreen();
		return true;
	}

	/// <summary>
	/// Fades the object's widgets out (fade) or in over the duration; each end is the full fade value
	/// when its flag is set, else the alpha the object has now.
	/// </summary>
	protected void FadeGameObject(GameObject target, bool fade, bool fromBeginning, bool toBeginning, float duration, float delay, EventDelegate onFinished)
	{
		UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(target, duration);
		tween.delay = delay;
		tween.from = fromBeginning ? (fade ? 1f : 0f) : tween.alpha;
		tween.to = toBeginning ? (fade ? 0f : 1f) : tween.alpha;
		tween.Sample(0f, false);
		tween.SetOnFinished(onFinished);
	}
}
