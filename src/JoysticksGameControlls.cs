/*
 * Turns touches into movement and aim each frame. With no touches it resets the controls;
 * otherwise it assigns touches to controls before reading movement and aim. It remembers the last
 * nonzero move direction, falling back to the player's facing. It computes the aim direction from
 * the aim map position relative to the player. It fires once the aim timer reaches the weapon's
 * AimDelay, aims while not shooting, broadcasts the aiming and moving states every frame, and
 * finally advances or resets the aim timer.
 */
using UnityEngine;
using System.Collections.Generic;
using SyvaNix.Common;

public class JoysticksGameControlls : GameControlls {
    private bool isAimHoldMode;
    public bool IsAimHoldMode {
        get {
            return isAimHoldMode;
        }
        protected set {
            isAimHoldMode = value;
        }
    }

    private bool canAimHoldMode = true;
    public bool CanAimHoldMode
    {
        get
        {
            return canAimHoldMode;
        }
        protected set
        {
            canAimHoldMode = value;
        }
    }

#region GameControlls implementation

    protected override void DoUpdate() {
        Touch[] touches = Input.touches;
        int touchCount = touches.Length;

        if (touchCount == 0) {
            ResetAllControlls();
            // Null dictionaries tell ProcessGameControlls that no touches are present.
            ProcessGameControlls(null, null);
        } else {
            Dictionary<int, Vector2> touchPositions = new Dictionary<int, Vector2>();
            Dictionary<int, TouchPhase> touchPhases = new Dictionary<int, TouchPhase>();

            // The out parameters replace the dictionaries allocated just above.
            ProcessTouches(touches, out touchPositions, out touchPhases);

            ProcessGameControlls(touchPositions, touchPhases);
        }



        bool isMoveInput = UpdateMovingInput(MovementGameInputControll, KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.A, ref movementHold, ref movementDirection, MoveGameInputControllCallbackAction);

        if (movementDirection != Vector2.zero) {
            lastNoZeroMoveDirection = movementDirection;
        }

        // Uses the player's forward projected onto XZ only while there is no move input and no
        // direction has been remembered yet.
        if(GameLogic.Instance.CachedUserPlayerController && !isMoveInput && lastNoZeroMoveDirection == Vector2.zero) {
            lastNoZeroMoveDirection = new Vector2(GameLogic.Instance.CachedUserPlayerController.CachedTransform.forward.x, GameLogic.Instance.CachedUserPlayerController.CachedTransform.forward.z);
        }

        bool isAimInput = UpdateAimInput(AimGameInputControll, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow, ref aimHold, ref aimPosition, AimGameInputControllCallbackAction);

        if(isAimInput) {
            // Uses local x and z of the player. For example, an aim map position of (5, 3) with
            // the player at (2, -1) gives (3, 4), which normalizes to (0.6, 0.8).
            aimDirection = (AimMapPosition - new Vector2(GameLogic.Instance.CachedUserPlayerController.CachedTransform.localPosition.x, GameLogic.Instance.CachedUserPlayerController.CachedTransform.localPosition.z)).normalized;

            //  auto shoot
            if (!wasShoot) {
                if (GameLogic.Instance.CachedUserPlayerController.CurrentWeaponController && currentAimTime >= GameLogic.Instance.CachedUserPlayerController.CurrentWeaponController.AimDelay) {
                    wasShoot = true;

                    AimAndShoot();

                    if (aimDirection != Vector2.zero) {
                        lastNoZeroMoveDirection = aimDirection;
                    }
                }
            } else {
                // After a shot, wasShoot stays true while the player is shooting or has zero
                // magazines. Once it clears, the next frame with a full timer fires again.
                wasShoot = GameLogic.Instance.CachedUserPlayerController.IsShooting || GameLogic.Instance.CachedUserPlayerController.MagazinesCount == 0;
            }

            //  аимит постоянно
            if (!(GameLogic.Instance.CachedUserPlayerController.IsShooting)) {
                GameLogic.Instance.PlayerAim(aimDirection);
            }
        }

        MessageSystem.SendValueMessage<OnAimingStateChangedMessage>(new OnAimingStateChangedMessage() { aiming = isAimInput });
        MessageSystem.SendValueMessage<OnMovingStateChangedMessage>(new OnMovingStateChangedMessage() { moving = isMoveInput });

        //  auto aim timer
        if (hasAimPosition) {
            // The timer runs after the shot check, so a shot comes at the earliest on the frame
            // after the timer fills. With AimDelay 0.5, a time of 0.48 and a delta of 0.033, the
            // sum of 0.513 is clamped to 0.5.
            if (GameLogic.Instance.CachedUserPlayerController.CurrentWeaponController && currentAimTime < GameLogic.Instance.CachedUserPlayerController.CurrentWeaponController.AimDelay) {
                currentAimTime += Time.deltaTime;

                if (currentAimTime > GameLogic.Instance.CachedUserPlayerController.CurrentWeaponController.AimDelay) {
                    currentAimTime = GameLogic.Instance.CachedUserPlayerController.CurrentWeaponController.AimDelay;
                }
            }
        } else {
            if (currentAimTime != 0) {
                currentAimTime = 0;
            }
        }
    }

#endregion
}
