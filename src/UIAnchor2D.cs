using UnityEngine;

/// <summary>  
/// This is a sub-class of UIAnchor that applies the anchored position only on the enabled axes.
/// </summary>  
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Anchor2D")]
public class UIAnchor2D : UIAnchor
{
    public bool anchorX = true;
    public bool anchorY = true;
    /// <summary>  
    /// Anchor the object.  
    /// </summary>  
    public override void UpdateObject()
    {
        if( mTrans == null )
            return;
        // Position is saved before the base anchor moves it, so disabled axes can be put back.
        float localPosX = mTrans.localPosition.x;
        float localPosY = mTrans.localPosition.y;
        float localPosZ = mTrans.localPosition.z;
        base.UpdateObject();
        Vector3 pos = mTrans.localPosition;

        if( pos.z != localPosZ || pos.x != localPosX || pos.y != localPosY )
            mTrans.localPosition = new Vector3( anchorX ? pos.x : localPosX, anchorY ? pos.y : localPosY, localPosZ );
    }
}
