/*
 * Turns a touch into a point on the map. Each UpdateControll casts a ray from the game camera
 * through the touch and, on a hit, stores the point in the map objects group's local space as
 * position.
 */
using UnityEngine;

public class UITouch : GameInputControll
{
    #region Method's

    protected override void DoLateUpdate()
    {
        base.DoLateUpdate();

        // Same state handling as UIJoystick: it acts only on a change, and stays activated while
        // highLightColor is set.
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
    } //Method: DoLateUpdate

    public override void UpdateControll(TouchPhase touchPhase, Vector2 touchScreenPosition, float Sensitivity, Bounds touchBorderBounds)
    {
        base.UpdateControll(touchPhase, touchScreenPosition, Sensitivity, touchBorderBounds);

        if (IsActive)
        {
            Ray ray = GameLogic.Instance.cameraController.mCamera.ScreenPointToRay(touchScreenPosition);
            RaycastHit hit;
            // Only colliders on the Touchable layer within 1000 units count; on a miss, position
            // keeps its previous value.
            if (Physics.Raycast(ray, out hit, 1000, LayerMask.GetMask("Touchable")))
            {
                position = GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformPoint(hit.point);
            }

        }
    } //Method: UpdateControll

    #endregion

} //Class UITouch
