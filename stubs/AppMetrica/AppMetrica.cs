// Stand-in for the Yandex AppMetrica SDK: the AppMetrica component (its prefab's Awake makes it Instance) and the
// config type its callbacks take. It logs what it is sent and keeps each event, as "name {key=value, ...}", in
// ReportedEvents.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public struct YandexAppMetricaConfig
{
}

public class AppMetrica : MonoBehaviour
{
    public static readonly List<string> ReportedEvents = new List<string>();

    public static AppMetrica Instance { get; private set; }

    public string CustomAppVersion { get; private set; }

    private void Awake() => Instance = this;

    public void SetCustomAppVersion(string appVersion)
    {
        Debug.Log("AppMetrica: app version " + appVersion);
        CustomAppVersion = appVersion;
    }

    public void ReportEvent(string message) => Report(message);

    public void ReportEvent(string message, Dictionary<string, object> parameters) =>
        Report(message + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");

    private static void Report(string entry)
    {
        Debug.Log("AppMetrica: " + entry);
        ReportedEvents.Add(entry);
    }
}
