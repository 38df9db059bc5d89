// Stand-in for the Adjust SDK (com.adjust.sdk): the Adjust component, its events and log level. It logs what it is
// sent and keeps the tracked events in TrackedEvents. AdjustEnvironment is in the game's copy of the SDK files.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustLogLevel { Info }

    public class AdjustEvent
    {
        public readonly string token;
        public double revenue;
        public string currency;

        public AdjustEvent(string eventToken) { token = eventToken; }

        public void setRevenue(double amount, string currencyCode) { revenue = amount; currency = currencyCode; }

        public override string ToString() => currency == null ? token : token + " " + revenue + " " + currency;
    }

    public class Adjust : MonoBehaviour
    {
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        public bool startManually, eventBuffering, sendInBackground, launchDeferredDeeplink;
        public string appToken;
        public AdjustLogLevel logLevel;
        public Enum environment;

        public void Init() => Debug.Log("Adjust: started " + appToken + " (" + environment + ")");

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("Adjust: event " + adjustEvent);
            TrackedEvents.Add(adjustEvent);
        }
    }
}
