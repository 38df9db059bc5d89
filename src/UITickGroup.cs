/*
 * Pairs a button with a tick sprite. Setup titles the button and shows or hides the tick; if
 * either part is unassigned, that part is skipped.
 */
using System;
using UnityEngine;

[Serializable]
public class UITickGroup
{
    public UIButtonExt tickUIButtonExt;
    public UISprite tickUISprite;

    public void Setup(string text, bool tickState)
    {
        if( tickUIButtonExt )
        {
            tickUIButtonExt.InitializeWidgetWithTitleSafely(text);    
        }
        
        UpdateTick(tickState);
    }
    
    public void UpdateTick(bool tickState)
    {
        if( tickUISprite )
        {
            NGUITools.SetActive(tickUISprite.cachedGameObject, tickState);    
        }
    }
}
