// Stand-in for the AppsFlyer SDK's AppsFlyer class: it logs what it is sent and keeps each event, as
// "name value" or "name {key=value, ...}", in TrackedEvents.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static readonly List<string> TrackedEvents = new List<string>();

    public static void setAppsFlyerKey(string key) => Debug.Log("AppsFlyer: key " + key);

    public static void setAppID(string appId) => Debug.Log("AppsFlyer: app id " + appId);

    public static void getConversionData() => Debug.Log("AppsFlyer: conversion data requested");

    public static void trackAppLaunch() => Track("app launch");

    public static void trackEvent(string eventName, string eventValue) => Track(eventName + " " + eventValue);

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        Track(eventName + " {" + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)) + "}");

    private static void Track(string entry)
    {
        Debug.Log("AppsFlyer: " + entry);
        TrackedEvents.Add(entry);
    }
}
