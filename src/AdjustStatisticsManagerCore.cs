using UnityEngine;

/// <summary>
/// Owns the Adjust SDK component and forwards game events and purchase revenue to it.
/// </summary>
public class AdjustStatisticsManagerCore : CachedMonoBehaviour 
{
	private static AdjustStatisticsManagerCore mInstance;

	/// <summary>
	/// Created on first access together with the Adjust component on the same object, so whichever
	/// caller comes first sets up tracking.
	/// </summary>
	public static AdjustStatisticsManagerCore Instance 
	{
		get 
		{
			if (mInstance == null) 
			{
				GameObject statisticsFacade = new GameObject ("_AdjustStatisticsManagerCore");

				mInstance = statisticsFacade.AddComponent(typeof(AdjustStatisticsManagerCore)) as AdjustStatisticsManagerCore;

				// Fields are set before Init so the SDK starts with them.
				com.adjust.sdk.Adjust adjustSDK = statisticsFacade.AddComponent(typeof(com.adjust.sdk.Adjust)) as com.adjust.sdk.Adjust;
				adjustSDK.startManually = false;
				adjustSDK.eventBuffering = false;
				adjustSDK.sendInBackground = false;
				adjustSDK.launchDeferredDeeplink = true;
				adjustSDK.appToken = "YOUR_ADJUST_APP_TOKEN";
				adjustSDK.logLevel = com.adjust.sdk.AdjustLogLevel.Info;
				adjustSDK.environment = com.adjust.sdk.AdjustEnvironment.Production;
				adjustSDK.Init();

				DontDestroyOnLoad(mInstance);
			}

			return mInstance;
		}
	}

	/// <summary>
	/// Only forces the instance to be created.
	/// </summary>
	public static void Init()
	{
		if (Instance == null) 
		{
			Debug.LogError("ERROR: AdjustStatisticsManagerCore init error!");
			return;
		}
	}	

	public void TrackEvent(string eventToken)
	{
		// Null or empty tokens are dropped without reporting.
		if (!string.IsNullOrEmpty(eventToken)) 
		{
			com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(eventToken);			
			com.adjust.sdk.Adjust.trackEvent (adjustEvent);
		} 		
	}

	public void TrackInAppPurchase(string eventToken, float price, string currency)
	{		
		com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(eventToken);
		adjustEvent.setRevenue(price, currency);
		com.adjust.sdk.Adjust.trackEvent (adjustEvent);
	}
}
