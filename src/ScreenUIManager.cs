using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// Base of every screen that ScreensManager switches: on enable it sets up its event listeners,
/// on disable it removes them, DoUpdate runs each frame while it is on, and the device's back key
/// (Escape) closes the topmost NGUI alert, or else reaches OnAndroidBackButton. A screen that
/// offers a rewarded video hears the ad's events between SetRewardableVideoCallbacks and
/// RemoveRewardableVideoCallbacks.
/// </summary>
public class ScreenUIManager : UIManager
{
	// What to do once an in-app purchase has completed: the purchase the money was missing for.
	public System.Action OnInAppPurchasedAction;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		InAppPurchasesManager.Instance.purchaseCompletedEvent += OnInAppPurchaseCompleted;
		SetupAllEventListners();
	}

	protected override void DoOnDisable()
	{
		InAppPurchasesManager.Instance.purchaseCompletedEvent -= OnInAppPurchaseCompleted;
		RemoveAllEventListeners();
		RemoveAllEventListners();
		base.DoOnDisable();
	}

	public override void UpdateObject()
	{
		base.UpdateObject();

		if (Input.GetKeyDown(KeyCode.Escape) && !UIAlertViewFactory.CloseTopAlert())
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
	/// The device's back key; a screen that handles it returns true. By default it is left
	/// unhandled.
	/// </summary>
	protected virtual bool OnAndroidBackButton()
	{
		return false;
	}

	protected void SetRewardableVideoCallbacks()
	{
		RemoveRewardableVideoCallbacks();
		AdvertiseManager advertiseManager = AdvertiseManager.Instance;
		advertiseManager.onRewardableVideoAdLoaded += OnRewardableVideoAdLoaded;
		advertiseManager.onRewardableVideoAdNotLoaded += OnRewardableVideoAdNotLoaded;
		advertiseManager.onRewardableVideoAdClosed += OnRewardableVideoAdClosed;
		advertiseManager.onRewardedVideoFinished += OnRewardedVideoFinished;
	}

	protected void RemoveRewardableVideoCallbacks()
	{
		AdvertiseManager advertiseManager = AdvertiseManager.Instance;
		advertiseManager.onRewardableVideoAdLoaded -= OnRewardableVideoAdLoaded;
		advertiseManager.onRewardableVideoAdNotLoaded -= OnRewardableVideoAdNotLoaded;
		advertiseManager.onRewardableVideoAdClosed -= OnRewardableVideoAdClosed;
		advertiseManager.onRewardedVideoFinished -= OnRewardedVideoFinished;
	}

	protected void RemoveInterstitialAdCallbascks()
	{
		AdvertiseManager.Instance.onInterstitialAdClosed -= OnInterstitialAdClosed;
	}

	protected virtual void OnRewardableVideoAdLoaded()
	{
	}

	protected virtual void OnRewardableVideoAdNotLoaded()
	{
	}

	protected virtual void OnRewardableVideoAdClosed()
	{
	}

	protected virtual void OnRewardedVideoFinished(int amount, string name)
	{
	}

	protected virtual void OnInterstitialAdClosed()
	{
	}

	// Tells the player no video is available; the answer comes to OnRewardAdNotAvailableAlertView.
	protected void ShowRewardAdNotAvailableAlert()
	{
		UIMessageAlertViewController.ShowTextButtonsAlert(GameStrings.OopsAV_Title, GameStrings.AdVideoNotAvailableAV_Message, GameStrings.Common_Ok, null, gameObject, "OnRewardAdNotAvailableAlertView");
	}

	protected virtual void OnRewardAdNotAvailableAlertView(int indexButton)
	{
	}

	/// <summary>
	/// A store purchase has completed: the purchase waiting for the money is tried again.
	/// </summary>
	protected virtual void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
	{
		System.Action action = OnInAppPurchasedAction;
		OnInAppPurchasedAction = null;
		action.SafeInvoke();
	}

	/// <summary>
	/// The player lacks money for a price: the money window offers the store's packs.
	/// </summary>
	public void ResolveNotEnoughMoney(int price, EMoneyType moneyType)
	{
		MoneyModalWindowUIManager.Instance.ShowProducts();
	}

	protected void SuggestInAppPurchase(float price, EMoneyType moneyType)
	{
		ResolveNotEnoughMoney((int)price, moneyType);
	}

	public void ShowInAppPurchasesNotAvailableAlertView(string errorMessage)
	{
		UIMessageAlertViewController.ShowTextButtonsAlert(GameStrings.OopsAV_Title, errorMessage, GameStrings.Common_Ok, null);
	}

	/// <summary>
	/// A server failure the screen cannot recover from: the connection settings are dropped and the
	/// player is told; the alert's answer reloads the scene, which connects again.
	/// </summary>
	protected void DestroyConnectionAndShowMaintenanceWorkAlert(Error error)
	{
		LogWraper.LogError("ScreenUIManager: " + (error != null ? error.message : "connection lost"));
		IXDETIX.ConnectionManager.ResetConfig();
		UIMessageAlertViewController.ShowTextButtonsAlert(GameStrings.OopsAV_Title, error != null ? error.message : string.Empty, GameStrings.Common_Ok, null, gameObject, "OnMaintenanceWorkAlertView");
	}

	private void OnMaintenanceWorkAlertView(int indexButton)
	{
		ScreensManager.Instance.ReloadScene();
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
