/*
 * Creates, shows and tracks pop-up alert windows one at a time, drawn by a dedicated orthographic
 * camera that sees only the alert layer. Each public Show method asks GetAlert for a prefab
 * instance with the needed component, fills it with its data and the shared camera, then hands it
 * to ShowAlert. ShowAlert hides the previous alert, enables the camera and records the new alert
 * and its message type. Prefabs and sprites come from settings assets loaded lazily from
 * Resources: one battle asset at a fixed path, plus a list of assets matched by alert category.
 * DisableAlert destroys an alert and turns the camera off when that alert is the current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UGUIAlertsFactory : MonoBehaviour
{
    private static UGUIAlertsFactory instance;
    /// <summary>
    /// Lazily creates a GameObject carrying this component on first access. Unity's bool check on
    /// instance also fails once that object is destroyed, so a fresh factory is built after
    /// DestroyAlertsFactory.
    /// </summary>
    public static UGUIAlertsFactory Instance
    {
        get
        {
            if (instance)
                return instance;

            GameObject alertsFactory = new GameObject("AlertsFactory", typeof(UGUIAlertsFactory));
            instance = alertsFactory.GetComponent<UGUIAlertsFactory>();

            return instance;
        }
    }

    private List<UGUIAlertsFactorySettings> factorySettings;
    /// <summary>
    /// Loads every settings asset under the Resources folder AlertsFactory into the cache. The
    /// cache check needs a non-empty list, so each access repeats the load for as long as no assets
    /// are found.
    /// </summary>
    private List<UGUIAlertsFactorySettings> FactorySettings
    {
        get
        {
            if (factorySettings != null && factorySettings.Count > 0)
                return factorySettings;

            factorySettings = new List<UGUIAlertsFactorySettings>();
            UnityEngine.Object[] dataAssets = Resources.LoadAll("AlertsFactory", typeof(UGUIAlertsFactorySettings));
            foreach(UnityEngine.Object dataAsset in dataAssets)
            {
                factorySettings.Add(dataAsset as UGUIAlertsFactorySettings);
            }

            return factorySettings;
        }
    }

    private UGUIAlertsFactorySettings battleFactorySettings;
    /// <summary>
    /// Battle alerts come from this one asset, loaded once from a fixed path inside the same folder
    /// FactorySettings loads. The lookups below never read its AlertType field.
    /// </summary>
    private UGUIAlertsFactorySettings BattleFactorySettings
    {
        get
        {
            if (battleFactorySettings != null)
                return battleFactorySettings;

            battleFactorySettings = Resources.Load<UGUIAlertsFactorySettings>("AlertsFactory/AlertsFactoryData_BattleAlerts");
            return battleFactorySettings;
        }
    }

    private Camera alertsCamera;
    /// <summary>
    /// Creates the camera component on first use, and again if it has been destroyed.
    /// </summary>
    private Camera AlertsCamera
    {
        get
        {
            if (!alertsCamera)
                SetupAlertsCamera();

            return alertsCamera;
        }
    }

    public UGUIAlertBase CurrentAlert { get; private set; }
    /// <summary>
    /// Message type of CurrentAlert. GetAlert compares against it to refuse a second alert of the
    /// same type.
    /// </summary>
    private EAlertMessageType currentMessage;

    /// <summary>
    /// Asks the current alert to hide itself without destroying it or touching the camera. The
    /// reference stays in CurrentAlert.
    /// </summary>
    public void HideCurrentAlert()
    {
        if(CurrentAlert)
            CurrentAlert.HideAlert();
    }

    public void DisableAlert(UGUIAlertBase alert)
    {
        // Only the current alert turns the camera off, so destroying a replaced alert leaves the
        // camera running for the live one. Once the destroy takes effect, Unity's bool check on
        // CurrentAlert reads false, and GetAlert stops blocking that message type.
        if (CurrentAlert && CurrentAlert == alert)
            AlertsCamera.enabled = false;

        Destroy(alert.gameObject);
    }

    /// <summary>
    /// Destroys the whole factory object, including the camera added to it. The next Instance
    /// access builds a new factory.
    /// </summary>
    public static void DestroyAlertsFactory()
    {
        if (instance)
            Destroy(instance.gameObject);
    }

    private List<UGUIAlertBase> alertsQueue = new List<UGUIAlertBase>();

    public void ShowMessageBoxAlert(EAlertMessageType messageType, UGUIAlertData alertData, string confirmLabel = null,
                                    Sprite confirmSprite = null)
    {
        var alertObject = GetAlert<UGUIAlertBase>(messageType, EAlertType.MessageBox);
        // A null result means an alert of this message type is already current, or no prefab or
        // component was found, so the call does nothing.
        if (!alertObject || alertObject == null)
            return;

        // An explicit sprite in alertData wins. Otherwise the sprite configured for this message
        // type in the MessageBox settings is used, and it stays null when no entry matches.
        if (alertData.Sprite == null)
            alertData.Sprite = GetAlertSprite(EAlertType.MessageBox, messageType);

        // A null or empty label falls back to the shared Continue string.
        if (string.IsNullOrEmpty(confirmLabel))
            confirmLabel = GameStrings.Common_Continue;

        alertObject.SetupAlert(AlertsCamera, alertData, confirmLabel, confirmSprite);
        ShowAlert(alertObject, messageType);
    }
    public void ShowMessageBoxAlert(EAlertMessageType messageType, string title, string message,
                                    string confirmLabel = null)
    {
        var alertObject = GetAlert<UGUIAlertBase>(messageType, EAlertType.MessageBox);

        if (!alertObject || alertObject == null)
            return;

        // This overload has no alert data, so the sprite always comes from the MessageBox settings
        // entry.
        Sprite alertSprite = GetAlertSprite(EAlertType.MessageBox, messageType);

        if (string.IsNullOrEmpty(confirmLabel))
            confirmLabel = GameStrings.Common_Continue;

        alertObject.SetupAlert(AlertsCamera, alertSprite, title, message, confirmLabel, true);
        ShowAlert(alertObject, messageType);
    }

    public void ShowDialogBoxAlert(EAlertMessageType messageType, UGUIAlertData alertData, 
                                   UGUIAlertButtonData confirmButton, UGUIAlertButtonData discardButton, int timer = 0)
    {
        var alertObject = GetAlert<UGUIAlertVerticalDialogBox>(messageType, EAlertType.DialogBox);
        if (!alertObject || alertObject == null)
            return;

        if (!alertData.Sprite)
            alertData.Sprite = GetAlertSprite(EAlertType.DialogBox, messageType);

        // The base setup gets no confirm label or sprite because the dialog's own two buttons are
        // configured right after it.
        alertObject.SetupAlert(AlertsCamera, alertData, null, null);
        alertObject.SetupAlertDialogButtons(confirmButton, discardButton);
        // A countdown is attached only for positive timers: timer 5 passes 5 along with the
        // confirm button's label. A value of 0 or below leaves a plain dialog.
        if(timer > 0)
            alertObject.SetupAlertButtonDialogTimer(timer, confirmButton.Label);

        ShowAlert(alertObject, messageType);
    }

    public void ShowRateUsMessageBoxAlert(EAlertMessageType messageType, 
                                          Action confirmCallback, Action discardCallback, Action backCallback)
    {
        // Rate-us alerts are looked up under the DialogBox category, so their entry must live in
        // that settings asset.
        var alertObject = GetAlert<UGUIAlertRateUs>(messageType, EAlertType.DialogBox);
        if (!alertObject || alertObject == null)
            return;

        Sprite alertSprite = GetAlertSprite(EAlertType.DialogBox, messageType);
        alertObject.SetupRateUsAlert(messageType, AlertsCamera, confirmCallback, discardCallback, backCallback, alertSprite);
        ShowAlert(alertObject, messageType);
    }

    public void ShowInputFieldAlert(EAlertMessageType messageType, Action<string> confirmCallback, Action discardCallback,
                                    string title, string message, string fieldText)
    {
        var alertObject = GetAlert<UGUIAlertInputField>(messageType, EAlertType.SpecialForm);
        if (!alertObject || alertObject == null)
            return;

        alertObject.SetupInputField(AlertsCamera, confirmCallback, discardCallback, title, message, fieldText);
        ShowAlert(alertObject, messageType);
    }

    public void ShowStaticOfferAlert(EAlertMessageType messageType, ShopItem shopItem, Action confirmCallback)
    {
        // Static offers share the shop purchase component with lootbox alerts but are looked up by
        // the caller's message type.
        var alertObject = GetAlert<UGUIAlertShopPurchase>(messageType, EAlertType.SpecialForm);
        if (!alertObject || alertObject == null)
            return;

        alertObject.SetupOfferAlert(AlertsCamera, shopItem, confirmCallback);
        ShowAlert(alertObject, messageType);
    }

    public void ShowLootboxAlert(EShopAlertType alertType, LootboxItem lootboxItem, Action confirmCallback,
                                 LootboxAlertData upAlertData = null)
    {
        // The message type is fixed to LootboxPurchase whatever alertType is, so only one lootbox
        // alert can be current at a time. alertType only reaches the alert's own setup.
        var alertObject = GetAlert<UGUIAlertShopPurchase>(EAlertMessageType.LootboxPurchase, EAlertType.SpecialForm);
        if (!alertObject || alertObject == null)
            return;

        alertObject.SetupLootboxAlert(AlertsCamera, alertType, lootboxItem, confirmCallback, upAlertData);
        ShowAlert(alertObject, EAlertMessageType.LootboxPurchase);
    }

    public void ShowSpecialOfferAlert(ShopItem shopItem, Action confirmCallback)
    {
        var alertObject = GetAlert<UGUIAlertSpecialOffer>(EAlertMessageType.SpecialOfferInfo, EAlertType.SpecialForm);
        if (!alertObject || alertObject == null)
            return;

        alertObject.SetupSpecialOfferData(AlertsCamera, shopItem, confirmCallback);
        ShowAlert(alertObject, EAlertMessageType.SpecialOfferInfo);
    }

    public void ShowSelectAccountAlert(Action selectFirstCallback, Action selectSecondCallbacl, Action discardCallback, string firstName, int firstLevel) 
    {
        var alertObject = GetAlert<UGUIAlertSelectAccount>(EAlertMessageType.SelectAccount, EAlertType.SpecialForm);
        if (!alertObject || alertObject == null)
            return;

        alertObject.SetupSelectAccountAlert(AlertsCamera, selectFirstCallback, selectSecondCallbacl, discardCallback, firstName, firstLevel);        
        ShowAlert(alertObject, EAlertMessageType.SelectAccount);
    }

    public void ShowSubscriptionAlert(string title, string message, Action confirmCallback, bool withFree3Days) 
    {
        var alertObject = GetAlert<UGUIAlertSubscription>(EAlertMessageType.SelectSubscription, EAlertType.SpecialForm);
        if (!alertObject || alertObject == null)
            return;

        // The confirm label is always the Start Now offer string. The free-period flag is applied
        // after the base setup.
        alertObject.SetupAlert(AlertsCamera, title, message, GameStrings.Offers_StartNow, confirmCallback, true);
        alertObject.SetupFreePeriod(withFree3Days);

        ShowAlert(alertObject, EAlertMessageType.SelectSubscription);
    }

    public void ShowPremiumAlert(string title, string message, int bonusMoneyCoef, int bonusExpCoef, int bonusSkinCardsCoef, 
        int bonusEventBadges, string price, Action confirmCallback)
    {
        var alertObject = GetAlert<UGUIAlertPremium>(EAlertMessageType.SelectPremiumOffer, EAlertType.SpecialForm);
        if (!alertObject || alertObject == null)
            return;

        // The button label joins the localized Buy word and the price with one space: price "4.99"
        // yields the Buy word followed by " 4.99".
        alertObject.SetupAlert(AlertsCamera, title, message, bonusMoneyCoef, bonusExpCoef, bonusSkinCardsCoef, bonusEventBadges, 
            string.Format("{0} {1}", GameStrings.GetLocalizedString(GameStrings.Common_Buy), price), confirmCallback);

        ShowAlert(alertObject, EAlertMessageType.SelectPremiumOffer);
    }

    public void ShowDailyQuestAlert(EQuestType questType, float progress, float timer) 
    {
        var alertObject = GetAlert<UGUIAlertDailyQuest>(EAlertMessageType.DailyQuest, EAlertType.MessageBox);
        if (!alertObject || alertObject == null)
            return;

        alertObject.SetupDailyQuestAlert(AlertsCamera, questType, progress, timer);
        ShowAlert(alertObject, EAlertMessageType.DailyQuest);
    }

    public void ShowUpgradePerkAlert(PerkDataItem perkDataItem, PlayerStatsData playerData, Action callback)
    {
        // The prefab comes from the PerkNotEnoughMoney entry of the SpecialForm settings.
        var alertObject = GetAlert<UGUIAlertUpgradePerk>(EAlertMessageType.PerkNotEnoughMoney, EAlertType.SpecialForm);
        if (!alertObject || alertObject == null)
            return;

        alertObject.SetupUpgradePerkAlert(AlertsCamera, perkDataItem, playerData, callback);
        ShowAlert(alertObject, EAlertMessageType.PerkNotEnoughMoney);
    }

    #region BATTLE
    public void ShowRoundIncreaceAlert(int softProfit, int expProfit, int increaseCoeff, Action confirmAction, Action discardAction)
    {
        // The Battle category sends the prefab lookup to the single battle settings asset instead
        // of the category list.
        var alertObject = GetAlert<UGUIAlertRoundResultIncrease>(EAlertMessageType.RoundIncrease, EAlertType.Battle);
        if (!alertObject || alertObject == null)
            return;

        alertObject.SetupResultIncreaseAlert(AlertsCamera, softProfit, expProfit, increaseCoeff, confirmAction, discardAction);
        ShowAlert(alertObject, EAlertMessageType.RoundIncrease);
    }
    #endregion

    public void ShowExitGameAlert(UGUIAlertData alertData, string confirmLabel)
    {
        UGUIAlertBase alertObject = GetAlert<UGUIAlertBase>(EAlertMessageType.ExitGame, EAlertType.Battle);
        if (!alertObject || alertObject == null)
            return;

        // The fallback sprite comes from the battle asset's ExitGame entry. The confirm sprite
        // passed below is always null.
        if (alertData.Sprite == null)
            alertData.Sprite = GetAlertSprite(EAlertType.Battle, EAlertMessageType.ExitGame);

        if (string.IsNullOrEmpty(confirmLabel))
            confirmLabel = GameStrings.Common_Continue;

        alertObject.SetupAlert(AlertsCamera, alertData, confirmLabel, null);
        ShowAlert(alertObject, EAlertMessageType.ExitGame);
    }

    // Helpers
    private T GetAlert<T>(EAlertMessageType messageType, EAlertType alertType)
    {
        // Refuses a repeat of the message type already showing. A second ExitGame request while
        // ExitGame is current returns null, whereas a DailyQuest request goes on and later
        // replaces it. After the current alert is destroyed, the bool check fails and the same
        // type is allowed again.
        if (CurrentAlert && currentMessage == messageType)
            return default(T);

        return SetupAlertObject<T>(alertType, messageType);
    }

    private T SetupAlertObject<T>(EAlertType alertType, EAlertMessageType messageType)
    {
        GameObject alertPrefab = null;

        // The first entry with the requested message type wins. Its override prefab is used when
        // set, otherwise the asset's base message box prefab.
        if (alertType == EAlertType.Battle)
        {
            foreach (var alertData in BattleFactorySettings.AlertsData)
            {
                if (alertData.AlertType != messageType)
                    continue;

                alertPrefab = alertData.OverridePrefab ? alertData.OverridePrefab : BattleFactorySettings.BaseMessageBoxPrefab;
                break;
            }
        }
        else
        {
            // Only the first settings asset whose category matches is searched. The outer break
            // runs whether or not a message entry was found there, so later assets of that
            // category are not consulted for prefabs.
            foreach (var factorySetting in FactorySettings)
            {
                if (factorySetting.AlertType != alertType)
                    continue;

                foreach (var alertData in factorySetting.AlertsData)
                {
                    if (alertData.AlertType != messageType)
                        continue;

                    alertPrefab = alertData.OverridePrefab ? alertData.OverridePrefab : factorySetting.BaseMessageBoxPrefab;
                    break;
                }
                break;
            }
        }

        // No matching entry, or an entry with neither prefab set, ends here before anything is
        // instantiated.
        if (!alertPrefab)
            return default(T);

        GameObject alertObject = Instantiate(alertPrefab);
        // Names the instance after both enums, for example "Alert: Battle ExitGame".
        alertObject.name = $"Alert: {alertType.ToString()} {messageType.ToString()}";

        T alert = alertObject.GetComponent<T>();
        // A prefab lacking the requested component only logs an error. The null return then makes
        // the calling Show method skip setup and display.
        if (alert == null)
            ShowAlertError(messageType);

        return alert;
    }

    private Sprite GetAlertSprite(EAlertType alertType, EAlertMessageType messageType)
    {
        // Unlike the prefab lookup, the non-battle branch keeps scanning every settings asset of
        // the category until an entry matches. It returns null when none does.
        if (alertType == EAlertType.Battle)
        {
            foreach (var alertData in BattleFactorySettings.AlertsData)
            {
                if (alertData.AlertType == messageType)
                    return alertData.AlertSprite;
            }
        }
        else
        {
            foreach (var factorySetting in FactorySettings)
            {
                if (factorySetting.AlertType != alertType)
                    continue;

                foreach (var alertData in factorySetting.AlertsData)
                {
                    if (alertData.AlertType == messageType)
                        return alertData.AlertSprite;
                }
            }
        }

        return null;
    }

    private void ShowAlert(UGUIAlertBase newAlert, EAlertMessageType messageType)
    {
        ShowAlertImmediate(newAlert, messageType);
    }

    private void ShowAlertImmediate(UGUIAlertBase newAlert, EAlertMessageType messageType)
    {
        // Keeps one alert visible: the previous alert is hidden, not destroyed, and loses its
        // CurrentAlert slot.
        if (CurrentAlert)
            CurrentAlert.HideAlert();

        // Re-enables the camera that DisableAlert may have switched off.
        AlertsCamera.enabled = true;
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_alertShow, 0, -1);

        // CurrentAlert and currentMessage change together, so GetAlert's duplicate check always
        // matches the alert on screen.
        CurrentAlert = newAlert;
        currentMessage = messageType;
        CurrentAlert.ShowAlert();
    }

    // Setup Alerts
    private void SetupAlertsCamera()
    {
        // The camera sits on the factory's own object, so destroying the factory removes it too.
        alertsCamera                      = gameObject.AddComponent<Camera>();
        alertsCamera.orthographic         = true;
        // Cameras render in ascending depth order, so this one draws after any camera with a lower
        // depth.
        alertsCamera.depth                = 48;
        alertsCamera.orthographicSize     = 1;

        // With size 1 the view spans 2 world units vertically. A near plane at -10 also takes in
        // objects behind the camera's position, giving a 20-unit-deep slab.
        alertsCamera.farClipPlane         = 10;
        alertsCamera.nearClipPlane        = -10;

        // Clearing only depth keeps the image already drawn by earlier cameras, so alerts appear
        // on top of it.
        alertsCamera.clearFlags           = CameraClearFlags.Depth;
        // Shifting 1 by the layer index builds a single-layer mask (index 5 gives 32), so only
        // objects on the alert view layer are drawn.
        alertsCamera.cullingMask          = 1 << LayerManager.LAYER_UIALERTVIEW_INDEX;

        alertsCamera.useOcclusionCulling  = false;
        alertsCamera.allowHDR             = false;
        alertsCamera.allowMSAA            = false;
        alertsCamera.allowDynamicResolution = false;
    }

    private void ShowAlertError(EAlertMessageType messageType)
    {
        // Logged when an instantiated prefab lacks the requested component.
        Debug.LogError($"Alert fo message {messageType} not founded");
    }
}
