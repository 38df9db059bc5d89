/*
 * Turns a UI button into a game input control. Pointer down and up set a pressed flag, and each
 * UpdateControll turns that flag into the control's state and position.
 */
using UnityEngine; 
using UnityEngine.EventSystems;

public class UIButtonControll : GameInputControll, IPointerDownHandler, IPointerUpHandler
{
    private bool isPressed;

    public override bool IsActive
    {
        get { return isActive; }
        set
        {
            // Only a change to inactive does any work. Pressing is cleared and the state reset, so
            // a button held while it is disabled does not stay in the moved state.
            if (value != isActive)
            {
                isActive = value;
                if (!isActive)
                {
                    isPressed = false;
                    State = UIGameControllState.undefined;
                } 

            }
        }
    }
    
 
    
    public override void UpdateControll(TouchPhase touchPhase, Vector2 touchScreenPosition, float Sensitivity, Bounds touchBorderBounds)
    {
        base.UpdateControll(touchPhase, touchScreenPosition, Sensitivity, touchBorderBounds);
        
        if (IsActive)
        {    
            // A pressed button reports position one and state moved; a released one reports zero
            // and undefined.
            position = isPressed ? Vector2.one : Vector2.zero;
            State = isPressed ? UIGameControllState.moved : UIGameControllState.undefined;
            
        }
        else
        {
           State = UIGameControllState.undefined; 
        }
    }

    public void SetIsPressed(bool isPressed)
    {
        this.isPressed = isPressed;
        if (!isPressed)
        {
            State = UIGameControllState.undefined;
        }
    }

    /// <summary>
    /// Does nothing, so only a pointer-up or SetIsPressed(false) can release the button.
    /// </summary>
    public override void UnpressControll()
    {
        return;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (IsActive)
        {
            SetIsPressed(true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        
        
        // A release is applied unless the control is inactive and still pressed. A press, by
        // contrast, is accepted only while the control is active.
        if (IsActive || !isPressed)
        {
            SetIsPressed(false);
        }
    }
} //Class UIButtonControll
