/*
 * Per-category alert configuration asset with a default prefab plus per-message entries giving a
 * sprite and an optional override prefab; the alerts factory loads these from Resources.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AlertsFactoryData", menuName = "UGUI/Alerts/Data", order = 1)]
public class UGUIAlertsFactorySettings : ScriptableObject
{
    [Header("Main Data")]
    public EAlertType AlertType;

    [Header("Alerts Data")]
    [SerializeField] public GameObject BaseMessageBoxPrefab;
    public AlertDataStructure[] AlertsData;
    
    [System.Serializable]
    public struct AlertDataStructure
    {
        public string Name;
        public EAlertMessageType AlertType;
        public Sprite AlertSprite;
        public GameObject OverridePrefab;
    }
}
