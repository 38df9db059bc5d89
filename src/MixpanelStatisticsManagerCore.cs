/*
 * Forwards statistics events, purchases and app launches to the Mixpanel SDK, calling the shared
 * base method first each time. The singleton is created lazily on a persistent holder GameObject.
 * On first access, the "Mixpanel" prefab from Resources is also instantiated as a child of that
 * holder. Event info is converted to strings: a single object becomes a "value" property, and a
 * dictionary becomes one property per key. A purchase is recorded as a people charge only when its
 * price string parses as a double.
 */
using System.Collections.Generic;

using UnityEngine;

using SyvaNix.Common;

using mixpanel;

public class MixpanelStatisticsManagerCore : StatisticsManagerCoreBase
{
    private static MixpanelStatisticsManagerCore mInstance = null;

    public static MixpanelStatisticsManagerCore Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject newHolder = new GameObject("_MixpanelStatisticsManager");

                mInstance = newHolder.AddComponent(typeof(MixpanelStatisticsManagerCore)) as MixpanelStatisticsManagerCore;

                // The prefab instance is parented under the holder, so it stays alive across scene
                // loads along with the holder.
                GameObject mixpanelInstance = GameObject.Instantiate(Resources.Load("Mixpanel") as GameObject);
                mixpanelInstance.transform.parent = newHolder.transform;

                DontDestroyOnLoad(mInstance);
            }

            return mInstance;
        }
    }

    public override StatisticFlags Flag
    {
        get { return StatisticFlags.MIXPANEL; }
    }

    public override void TrackPurchase(string productId, string productPrice, string productCurrencyCode)
    {
        base.TrackPurchase(productId, productPrice, productCurrencyCode);

        double priceDouble;
        // Parses with the current culture's number format. If parsing fails, no charge is sent and
        // the raw string is logged.
        if (double.TryParse(productPrice, out priceDouble))
        {
            Value properties = new Value();
            properties["productId"] = productId;
            properties["productCurrencyCode"] = productCurrencyCode;
            
            Mixpanel.people.TrackCharge(priceDouble, properties);
        }
        else
        {
            LogWraper.LogError("ERROR: MixpanelStatisticsManagerCore: Can not parse productPrice string to double: " + productPrice);
        }
    }

    public override void TrackEvent(string eventName, object info)
    {
        base.TrackEvent(eventName, info);

        // A null info sends the bare event name with no properties.
        if (info != null)
        {
            Value infoMix = new Value();
            infoMix["value"] = info.ToString();
            Mixpanel.Track(eventName, infoMix);
        }
        else
        {
            Mixpanel.Track(eventName);
        }
    }

    public override void TrackEvent(string eventName, Dictionary<string, object> info)
    {
        base.TrackEvent(eventName, info);

        // A null or empty dictionary sends the bare event name.
        if (info != null && info.Count > 0)
        {
            Value infoMix = new Value();
            foreach (var kvp in info)
            {
                infoMix[kvp.Key] = kvp.Value.ToString();
            }

            Mixpanel.Track(eventName, infoMix);
        }
        else
        {
            Mixpanel.Track(eventName);
        }
    }

    public override void TrackAppLaunch()
    {
        base.TrackAppLaunch();

        // App launch is sent as an ordinary event named AppLaunch.
        Mixpanel.Track("AppLaunch");
    }
}
