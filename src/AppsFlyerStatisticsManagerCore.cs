/*
 * Forwards statistics events, purchases and app launches to the AppsFlyer SDK, calling the shared
 * base method first each time. The singleton is created lazily on its own GameObject, which
 * DontDestroyOnLoad keeps across scene loads. The first access to Instance also sets the SDK key
 * and app id and requests conversion data. A purchase is sent as one rich purchase event that
 * carries only the product id, price and currency that are non-empty.
 */
using System.Collections.Generic;

using UnityEngine;

public class AppsFlyerStatisticsManagerCore : StatisticsManagerCoreBase
{
    #region Consts

    private const string INAPP_EVENT_KEY = "af_purchase";
    private const string INAPP_PURCHASE_ID_PARAM_KEY = "af_content_id";
    private const string INAPP_AMOUNT_PARAM_KEY = "af_revenue";
    private const string INAPP_CURRENCY_PARAM_KEY = "af_currency";

    #endregion 

    private static AppsFlyerStatisticsManagerCore mInstance = null;

    /// <summary>
    /// Builds the holder object and configures the SDK on first use only. Later calls return the
    /// cached component.
    /// </summary>
    public static AppsFlyerStatisticsManagerCore Instance
    {
        get 
        {
            if (mInstance == null) 
            {
                GameObject newHolder = new GameObject("_AppsFlyerStatisticsManager");

                mInstance = newHolder.AddComponent(typeof(AppsFlyerStatisticsManagerCore)) as AppsFlyerStatisticsManagerCore;

                DontDestroyOnLoad(mInstance);

                AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
                AppsFlyer.setAppID("YOUR_APP_ID");
                AppsFlyer.getConversionData();
            }

            return mInstance;
        }
    }

    public override StatisticFlags Flag
    {
        get { return StatisticFlags.APPS_FLYER; }
    }

    public override void TrackEvent(string eventName, object info)
    {
        base.TrackEvent(eventName, info);

        // A null info is sent as an empty string instead of being passed through.
        if (info != null)
        {
            AppsFlyer.trackEvent(eventName, info.ToString());
        }
        else
        {
            AppsFlyer.trackEvent(eventName, string.Empty);
        }
    }

    public override void TrackPurchase(string productId, string productPrice, string productCurrencyCode)
    {
        base.TrackPurchase(productId, productPrice, productCurrencyCode);
            
        Dictionary<string, string> eventValues = new Dictionary<string, string>();

        // Null or empty fields are left out of the dictionary. If all three are empty, the event
        // is still sent with no parameters.
        if (!string.IsNullOrEmpty(productId))
        {
            eventValues[INAPP_PURCHASE_ID_PARAM_KEY] = productId;
        }
        if (!string.IsNullOrEmpty(productPrice))
        {
            eventValues[INAPP_AMOUNT_PARAM_KEY] = productPrice;
        }
        if (!string.IsNullOrEmpty(productCurrencyCode))
        {
            eventValues[INAPP_CURRENCY_PARAM_KEY] = productCurrencyCode;
        }

        AppsFlyer.trackRichEvent(INAPP_EVENT_KEY, eventValues);
    }

    public override void TrackAppLaunch()
    {
        base.TrackAppLaunch();

        AppsFlyer.trackAppLaunch();
    }
}
