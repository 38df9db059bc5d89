/*
 * Drives an on-screen joystick. UpdateControll turns a touch into a knob target clamped to a
 * circle around guiCenter, eases the knob toward it, and writes a normalized direction into
 * position.x and position.z. A dynamic joystick moves its whole content group under a touch that
 * starts away from it; a static one stays in place. DoLateUpdate switches the animator's activated
 * flag when the state changes, and ResetControll puts the knob and the group back.
 */
using System; 
using UnityEngine;
using UnityEngine.UI;

public class UIJoystick : GameInputControll
{
    
    [SerializeField] protected Transform fgUITransform;
    [SerializeField] protected Image innerElementImage;
    
    [SerializeField] protected Transform contentGroupTransform;

    [SerializeField] protected GameObject alphaGroupObject;

    [SerializeField] protected Animator animator;

    [SerializeField] protected bool isDynamic;

    [SerializeField] protected Bounds colliderRelativeBounds;
    [SerializeField] protected float guiTouchOffset = 100;
    
    [SerializeField] protected Color normalJoystickColor = new Color(1,1,1,0.5f);
    [SerializeField] protected Color normalInnerPartColor = Color.white;

    [SerializeField] protected Vector2 guiCenter = Vector2.zero;
    
    /// <summary>
    /// Set in Reset from guiCenter and guiTouchOffset. guiTchOffset has equal x and y, so its
    /// magnitude, used as the knob radius, is guiTouchOffset × √2: 100 gives about 141.4.
    /// </summary>
    private Vector2 fgUISpriteDefaultPosition = Vector2.zero;
    private Vector2 guiTchOffset = Vector2.zero;
    private Vector2 guiTouchPos = Vector2.zero;

    private Vector3 defaultPosition = Vector3.zero;

    /// <summary>
    /// Reset derives the knob defaults before any touch is handled.
    /// </summary>
    protected override void DoStart()
    {
        base.DoStart();
        ReturnJoystickToDefaultColor();
        Reset();
    }

    public void Reset()
    {
        fgUISpriteDefaultPosition = guiCenter;
        guiTchOffset =  new Vector2(guiTouchOffset, guiTouchOffset);
    }

    protected override void DoLateUpdate()
    {
        base.DoLateUpdate();

        // Reacts only to a change of state. While highLightColor is set, the joystick stays
        // activated whatever the state.
        if (State != lastGameInputControllState)
        {
            lastGameInputControllState = State; 
        if (!highLightColor)
        {
            switch (State)
            {
                case UIGameControllState.undefined:
                    DeactivateControll();
                    break;

                case UIGameControllState.moved:
                    ActivateControll();
                    break;

            }     
        }
        else
        {
            ActivateControll();
        }
    }
    }  
   
    public override void ActivateControll()
    {
        base.ActivateControll();   
        
        
        animator.SetBoolSafe("activated", true); 
        
    } 
    
    public override void DeactivateControll()
    {
        base.DeactivateControll();

        animator.SetBoolSafe("activated", false);  
        
    }
    
    /// <summary>
    /// Puts the knob back at its default position and the content group back at its origin, undoing
    /// any dynamic move.
    /// </summary>
    public override void ResetControll()
    {
        base.ResetControll();
        
        // reset fgUITransform position
        if (fgUITransform != null)
        {
           fgUITransform.localPosition = fgUISpriteDefaultPosition;
        } 
        
        // reset contentGroup position
        contentGroupTransform.localPosition = Vector3.zero; 
        
        
    }

    public void SetColorHighLightColor(Color color)
    { 
    }

    public void ReturnJoystickToDefaultColor(float duration = 0.1f)
    { 
    } 

    /// <summary>
    /// Editor gizmos in content group space: red marks guiCenter, blue the corner guiCenter +
    /// guiTchOffset, gray the latest touch offset.
    /// </summary>
    protected override void DoOnDrawGizmos()
    {
        base.DoOnDrawGizmos();

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(contentGroupTransform.TransformPoint(guiCenter), 0.1f);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(contentGroupTransform.TransformPoint(guiCenter + guiTchOffset), 0.05f);

        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere(contentGroupTransform.TransformPoint(guiTouchPos), 0.05f);
    }
    
    public override void UpdateControll(TouchPhase touchPhase, Vector2 touchScreenPosition, float Sensitivity, Bounds touchBorderBounds)
    {
        base.UpdateControll(touchPhase, touchScreenPosition, Sensitivity, touchBorderBounds);
        
        if (IsActive)
        {   
            
            Vector3 touchWorldPosition = ParentCamera.ScreenToWorldPoint(touchScreenPosition);
            
            // Touches outside touchBorderBounds do nothing except recentre the content group;
            // position keeps its last value.
            if (touchBorderBounds.Contains(touchWorldPosition))
            {
                // if necessary hide the unpress screen (whick appears when markerCanvas working)
                    if (unpressedGameControll) 
                    {
                        // When the control was marked unpressed, a touch that is beginning, moving
                        // or resting clears that mark and is handled as a fresh Began.
                        if(   touchPhase == TouchPhase.Moved 
                           || touchPhase == TouchPhase.Stationary 
                           || touchPhase == TouchPhase.Began)
                        {
                            unpressedGameControll = false;
                            touchPhase = TouchPhase.Began;
                        }
                    }

                // dynamic
                if (isDynamic)
                {
                    switch (touchPhase)
                    { 
                        case TouchPhase.Began:

                            // need to change Alpha group
                            Bounds alphaGroupBounds =
                                alphaGroupObject.GetComponent<RectTransform>().GetGlobalBounds();
                            // Repositions only when the touch falls outside the alpha group's
                            // circle, using its x extent as the radius. A touch inside leaves the
                            // group where it is.
                            if ((touchWorldPosition - alphaGroupBounds.center).magnitude > alphaGroupBounds.extents.x)
                            {  
                                 Vector3 touchLocalPosition = CachedTransform.InverseTransformPoint(touchWorldPosition);
                                 // The group jumps so its center lies under the touch, unless the
                                 // touch is within the knob radius of guiCenter; then it returns
                                 // to zero. Example: radius 141.4, guiCenter zero, touch at local
                                 // (300, 0) moves the group to (300, 0).
                                 contentGroupTransform.localPosition =
                                    ((Vector2)touchLocalPosition - guiCenter).magnitude > guiTchOffset.magnitude
                                        ? (Vector3) ((Vector2)touchLocalPosition - guiCenter)
                                        : Vector3.zero;
                            }

                            guiTouchPos = Vector2.zero;
                            break;

                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:

                            // reset fg sprite position
                            contentGroupTransform.localPosition = Vector3.zero;
                            break;
                    }
                }
                else
                {
                    switch (touchPhase)
                    {
                        case TouchPhase.Began:
                            guiTouchPos = Vector2.zero;
                            break;

                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            // reset fg sprite position
                            contentGroupTransform.localPosition = Vector3.zero;
                            break;
                    }
                }
                // Example with guiCenter zero and radius 141.4: a touch offset of (200, 0) clamps
                // to (141.4, 0). Once the knob reaches that point, position.x is 1 and position.z
                // is 0. Sensitivity × deltaTime sets how far the knob moves toward the target each
                // frame.
                guiTouchPos = (Vector2)contentGroupTransform.InverseTransformPoint(touchWorldPosition) - guiCenter;
                Vector3 controllGuiPosition = (Vector3)guiCenter + Vector3.ClampMagnitude(guiTouchPos, guiTchOffset.magnitude);
                fgUITransform.localPosition = Vector3.Slerp(fgUITransform.localPosition, controllGuiPosition, Time.deltaTime * Sensitivity);

                // The knob's local y becomes position.z, and dividing by the radius scales full
                // deflection to 1.
                position.x = (fgUITransform.localPosition.x - guiCenter.x) / guiTchOffset.magnitude;
                position.z = (fgUITransform.localPosition.y - guiCenter.y) / guiTchOffset.magnitude;
            }
            else
            {
                contentGroupTransform.localPosition = Vector3.zero; 
            }
        }
    }
} //Class UIJoystick
