/*
 * Bundles a title with a base and an upgraded parameter string, passed together by value.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public struct UGUIAlertUpgradePerkData {
    public string Title;
    public string BaseParam;
    public string UpgradeParam;
}
