/*
 * Reports analytics events to Yandex AppMetrica through a lazily created singleton. The first
 * Instance access creates a persistent host object, instantiates the AppMetrica prefab from
 * Resources under it and sets the custom app version from the build settings. The TrackEvent
 * overrides then forward events to AppMetrica.
 */
using UnityEngine;
using System.Collections.Generic;

public class YandexAppMetricaStatisticsManagerCore : StatisticsManagerCoreBase
{
    private static YandexAppMetricaStatisticsManagerCore mInstance = null;
    public static YandexAppMetricaStatisticsManagerCore Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject handlerObj = new GameObject("_YandexAppMetricaStatisticsManager");
                mInstance = handlerObj.AddComponent(typeof(YandexAppMetricaStatisticsManagerCore)) as YandexAppMetricaStatisticsManagerCore;
                DontDestroyOnLoad(mInstance);

                string yandexAppName = "AppMetrica_android";

                if (!string.IsNullOrEmpty(yandexAppName))
                {
                    GameObject metricaGameObject = GameObject.Instantiate(Resources.Load(yandexAppName)) as GameObject;
                    metricaGameObject.transform.parent = handlerObj.transform;
                    AppMetrica.Instance.SetCustomAppVersion(CustomBuildPipelineSettings.BuildVersion);
                }
            }

            return mInstance;
        }
    }

    public override StatisticFlags Flag
    {
        get { return StatisticFlags.APP_METRICA; }
    }

    /// <summary>
    /// A non-null value is sent as a one-entry dictionary under the key "value"; null sends the
    /// bare event.
    /// </summary>
    public override void TrackEvent(string eventName, object info)
    {
        if(info != null)
        {
            AppMetrica.Instance.ReportEvent(eventName, new Dictionary<string, object>()
            {
                { "value", info }
            });
        }
        else
        {
            AppMetrica.Instance.ReportEvent(eventName);
        }
    }

    /// <summary>
    /// A null or empty dictionary sends the event without parameters.
    /// </summary>
    public override void TrackEvent(string eventName, Dictionary<string, object> info)
    {
        if(info != null && info.Count > 0)
        {
            AppMetrica.Instance.ReportEvent(eventName, info);
        }
        else
        {
            AppMetrica.Instance.ReportEvent(eventName);
        }
    }
}
