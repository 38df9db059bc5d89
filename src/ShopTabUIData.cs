/*
 * Ties one shop type to its tab button, its active and inactive tab states and its table manager.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopTabUIData
{
    public UIButtonExt tabButtonUIButtonExt;
    public Transform activeTabTransform;
    public Transform noActiveTabTransform;    
    public ShopTableUIManager shopTableUIManager; 
    public EShopType shopType; 
}
