/*
 * Supplies aim input only from the on-screen touch control's state and ignores the key codes
 * passed in. Each call reports whether the control is engaged. It tracks press and release through
 * the caller's hold flag, stores the latest position in the caller's last-position reference, and
 * fires the callback when the press, release or position changes.
 */
using UnityEngine;
using System;

public class JoystickTouchGameControlls : GameControlls {
    protected override bool UpdateAimInput(GameInputControll controll, KeyCode vertPositive, KeyCode vertNegative, KeyCode horPositive, KeyCode horNegative, ref bool holdFlag, ref Vector3 lastPosition, Action onInputChanged) {
        bool isInput = false;
        float deltaA = 0;
        float deltaB = 0;

        isInput = isInput || (controll.State != UIGameControllState.undefined);

        if (!isInput) {
            if (holdFlag) {
                holdFlag = false;

                if (onInputChanged != null) {
                    onInputChanged();
                }
            }
        } else {
            if (GameLogic.Instance.CachedUserPlayerController && !GameLogic.Instance.CachedUserPlayerController.IsShooting) {
                hasAimPosition = true;
            }
            Vector3 position = Vector3.zero;

            // Position stays zero unless the control is in the moved state and a player controller
            // exists. A control that is pressed but not moved reports zero, and that still counts
            // as a change if the last position was nonzero.
            if (controll.State == UIGameControllState.moved && GameLogic.Instance.CachedUserPlayerController) {
                position = controll.Position;
            }

            bool inputChanged = ((position != lastPosition));
            lastPosition = position;

            if (!holdFlag) {
                holdFlag = true;
                inputChanged = true;
            }

            if (inputChanged && onInputChanged != null) {
                onInputChanged();
            }


        }


        return isInput;
    }
}
