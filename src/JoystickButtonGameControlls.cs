/*
 * Joystick-plus-button controls for the local player, run each frame through DoUpdate but only
 * while the game has started and the local player is alive. Touches, or the lack of them, go to
 * the base touch processing. Movement then comes from the movement control or the W/S/D/A keys,
 * and aiming comes from the overridden UpdateAimInput, which ignores the key codes it is passed.
 * With autoshoot on, aiming searches for an opponent at most every 0.2 seconds and aims at the
 * position found; with it off, aiming follows the aim control and points along the player's
 * facing. Each frame ends by broadcasting the aiming and moving states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JoystickButtonGameControlls : GameControlls {
    [SerializeField]
    protected Button shootButton;

    private bool lastIsPressed;
    private bool lastIsShooting;

    private float lastAutoshootSearching;
    private bool lastAutoshootIsPressed = false;
 
    #region Unity messages

    /// <summary>
    /// Coroutine start: polls once per frame until WidgetsPositionSetuper exists, then registers
    /// the shoot button's RectTransform with it only if autoshoot is off at that moment.
    /// </summary>
    private IEnumerator Start() {
        while (!WidgetsPositionSetuper.Instanse) {
            yield return null;
        }
        if (!GameLogic.Instance.AutoshootState) {
            WidgetsPositionSetuper.Instanse.RegistrationWidget(this.shootButton.GetComponent<RectTransform>());
        }
    }

    protected override void DoUpdate() {
        // The null checks come first in the chain, so the later conditions never touch a missing
        // GameLogic or player; when any check fails the frame does nothing at all, including
        // sending no state messages.
        if (GameLogic.Instance == null || GameLogic.Instance.LocalPlayer == null || !GameLogic.Instance.LocalPlayer.IsAlive || GameLogic.Instance.State != EGameLogicState.GameStarted) {
            return;
        }
        Touch[] currentTouches = Input.touches;

        // With no touches the controls are reset, and processing still runs with null maps in
        // place of touch data.
        if (currentTouches.Length == 0) {
            this.ResetAllControlls();
            this.ProcessGameControlls(null, null);
        } else {
            Dictionary<int, Vector2> touchPositions = new Dictionary<int, Vector2>();
            Dictionary<int, TouchPhase> touchPhases = new Dictionary<int, TouchPhase>();

            // ProcessTouches fills both maps through out parameters, and each is keyed by an int
            // per touch.
            this.ProcessTouches(currentTouches, out touchPositions, out touchPhases);
            this.ProcessGameControlls(touchPositions, touchPhases);
        }
        bool moving = UpdateMovingInput(
                MovementGameInputControll,
                KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.A,
                ref movementHold,
                MoveGameInputControllCallbackAction);

        // Keeps the last non-zero movement direction so that a facing survives frames with no
        // input.
        if (MoveDirection != Vector2.zero) {
            lastNoZeroMoveDirection = MoveDirection;
        }

        // Falls back to the player's forward vector projected onto the XZ plane only when nothing
        // is moving and no direction is stored; for example, forward (0.6, 0, 0.8) gives (0.6,
        // 0.8).
        if (GameLogic.Instance.LocalPlayer && !moving && lastNoZeroMoveDirection == Vector2.zero) {
            lastNoZeroMoveDirection = new Vector2(GameLogic.Instance.LocalPlayer.CachedTransform.forward.x, GameLogic.Instance.LocalPlayer.CachedTransform.forward.z);
        }
        isAiming = UpdateAimInput(
                AimGameInputControll,
                KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow,
                ref aimHold,
                ref aimPosition,
                AimGameInputControllCallbackAction);
        // AutoShootRecalculate runs only on frames that report aiming.
        if (isAiming) {
            this.AutoShootRecalculate();
        }

        // Both messages are sent on every frame that passes the early checks, not only when a
        // state changes.
        SyvaNix.Common.MessageSystem.SendValueMessage(new OnAimingStateChangedMessage() { aiming = isAiming });
        SyvaNix.Common.MessageSystem.SendValueMessage(new OnMovingStateChangedMessage() { moving = moving });
    }

    protected override bool UpdateAimInput(
            GameInputControll controll,
            KeyCode vertPositive,
            KeyCode vertNegative,
            KeyCode horPositive,
            KeyCode horNegative,
            ref bool holdFlag,
            ref Vector3 lastPosition,
            System.Action onInputChanged) {
        bool aiming = false;

        // The autoshoot branch does not read controll or the key codes.
        if (GameLogic.Instance.AutoshootState) {
            
            // Throttle: a search runs at most once per 0.2 s of Time.time, and between searches
            // aiming repeats the last result through lastAutoshootIsPressed.
            if (Time.time - lastAutoshootSearching >= 0.2f) {
                lastAutoshootSearching = Time.time;
                Vector3 terrainPoint = TargetSearch.SearchOpponentPosition(
                    GameLogic.Instance.LocalPlayer.CachedTransform,
                    AimMapPosition,
                    RadiusAnglePriority, radiusDistancePriority, radiusNeutralZone,
                    ref aimTarget,
                    true);
                if (aimTarget != null) {
                    lastAutoshootIsPressed = true;
                    // Aim is applied only when the previous result was not aiming, so while a
                    // target stays found, later searches go to the else-if and only refresh
                    // hasAimPosition.
                    if (!lastIsPressed &&
                        GameLogic.Instance.LocalPlayer &&
                        GameLogic.Instance.LocalPlayer.CurrentWeaponController) {
                        if (!GameLogic.Instance.LocalPlayer.IsShooting && GameLogic.Instance.LocalPlayer.BulletsCount > 0) {
                            hasAimPosition = true;
                        }
                        // The search returns a world point, and aiming works in the local space of
                        // the map objects group.
                        var localPos = GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformPoint(terrainPoint);
                        bool invokeFlag = this.AimPosition != new Vector3(localPos.x, 0, localPos.y) || !hasAimPosition;
                        float spawnDistace = 0;
                        if (GameLogic.Instance.LocalPlayer.CurrentWeaponController) {
                            spawnDistace = GameLogic.Instance.LocalPlayer.CurrentWeaponController.ShellSpawnRelativePoint.magnitude;
                        }
                        this.AimPosition = localPos;
                        AimDirection = CalculateShootDirection(GameLogic.Instance.LocalPlayer.MapPosition, AimMapPosition, GameLogic.Instance.LocalPlayer.CurrentWeaponController.ShellSpawnRelativePoint);
                        GameLogic.Instance.LocalPlayer.Aim(AimDirection);

                        // The first frame of a hold always fires onInputChanged, even if the
                        // position has not changed.
                        if (!holdFlag) {
                            holdFlag = true;
                            invokeFlag = true;
                        }

                        if (invokeFlag && onInputChanged != null) {
                            onInputChanged();
                        }
                    } else
                    if (GameLogic.Instance.LocalPlayer && !GameLogic.Instance.LocalPlayer.IsShooting && GameLogic.Instance.LocalPlayer.BulletsCount > 0) {
                        hasAimPosition = true;
                    }
                } else {
                    // Losing the target ends the hold and notifies once; if no hold is active,
                    // nothing is fired.
                    lastAutoshootIsPressed = false;
                    if (holdFlag) {
                        holdFlag = false;
                        if (onInputChanged != null) {
                            onInputChanged();
                        }
                    }
                }
            }
            aiming = lastAutoshootIsPressed;
        } else {
            aiming = aiming && !WidgetsPositionSetuper.Instanse.IsActiveSetuper && !GameMenuUIWidget.Instanse.IsActiveWidget;

            // Manual aiming is on while the aim control is in any state other than undefined.
            aiming = aiming || (controll.State != UIGameControllState.undefined);

            if (!aiming) {
                if (holdFlag) {
                    holdFlag = false;
                    if (onInputChanged != null) {
                        onInputChanged();
                    }
                }
            } else {
                // As with autoshoot, this block runs only on the frame aiming starts, and the
                // tutorial finger hint is hidden at that point.
                if (!lastIsPressed &&
                        GameLogic.Instance.LocalPlayer &&
                        GameLogic.Instance.LocalPlayer.CurrentWeaponController) {
                    TutorialUIManager.Instance.HideFingerTouch();
                    if (!GameLogic.Instance.LocalPlayer.IsShooting && GameLogic.Instance.LocalPlayer.BulletsCount > 0) {
                        hasAimPosition = true;
                        Vector2 dir = AimDirection;

                        // The player's forward vector is moved into map space and flattened to XZ
                        // to give the aim direction, and AimDirection is computed toward a point
                        // 10 units along it.
                        Vector3 mapForward = GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformVector(GameLogic.Instance.LocalPlayer.GetForwardTransform().forward).normalized;
                        dir = new Vector2(mapForward.x
                , mapForward.z);
                        AimDirection = CalculateShootDirection(GameLogic.Instance.LocalPlayer.MapPosition, GameLogic.Instance.LocalPlayer.MapPosition + dir * 10, GameLogic.Instance.LocalPlayer.CurrentWeaponController.ShellSpawnRelativePoint);
                        // The aim point sits ahead of the player by the weapon's
                        // MaxDistanceWithOffset, or by 1 when that is not positive: player local
                        // XZ (2, 3) with dir (0, 1) and distance 5 gives (2, 8), stored as
                        // AimPosition (2, 0, 8).
                        Vector2 aimPoint = new Vector2(GameLogic.Instance.LocalPlayer.CachedTransform.localPosition.x, GameLogic.Instance.LocalPlayer.CachedTransform.localPosition.z) + dir * (GameLogic.Instance.LocalPlayer.CurrentWeaponController && GameLogic.Instance.LocalPlayer.CurrentWeaponController.MaxDistanceWithOffset > 0 ? GameLogic.Instance.LocalPlayer.CurrentWeaponController.MaxDistanceWithOffset : 1);
                        bool invokeFlag = this.AimPosition != new Vector3(aimPoint.x, 0, aimPoint.y) || !hasAimPosition;
                        this.AimPosition = new Vector3(aimPoint.x, 0, aimPoint.y);

                        if (!holdFlag) {
                            holdFlag = true;
                            invokeFlag = true;
                        }

                        if (invokeFlag && onInputChanged != null) {
                            onInputChanged();
                        }
                    } else
                    if (GameLogic.Instance.LocalPlayer && !GameLogic.Instance.LocalPlayer.IsShooting && GameLogic.Instance.LocalPlayer.BulletsCount > 0) {
                        hasAimPosition = true;
                    }
                }
            }
        }

        // lastIsPressed keeps this call's result so that the next call can tell when aiming
        // starts.
        if (lastIsPressed != aiming) {
            lastIsPressed = aiming;
        }

        return aiming;

    }
    #endregion

}
