/*
 * Turns raw touches into per-finger positions and phases for the base GameControlls, locking
 * fingers to the movement or aim control. A short tap in the movement field becomes a NavMesh path
 * from the player to the tapped point. The path corners are queued in map-local space and followed
 * one by one by UpdateMovingInput. Long presses and swipes go to the aim control through
 * CheckAimTouch. Vector3.up marks that no move target is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using SyvaNix.Common;

public class TouchTouchGameControlls : GameControlls {
	/// <summary>
	/// UpdateMovingInput also uses this value as the squared distance at which a path corner counts
	/// as reached.
	/// </summary>
	public const float TOUCH_LONG_PERIOD = 0.15f;

    /// <summary>
    /// Shared by all fingers; each Began overwrites the start time and position.
    /// </summary>
    protected Vector2 touchBeginPosition = Vector2.zero;
    protected float touchBeginTime;
	/// <summary>
	/// Squared screen distance: by default a touch must move about 31.6 pixels from its start to
	/// become a swipe.
	/// </summary>
	protected float swipeMinSqrLength = 1000;
	protected bool wasSwipe;
	private bool ignoreCanceledTouch;

	private bool pressMoveBounds;
	private bool pressAimBounds;

	private Vector3 currentTargetMovingPosition = Vector3.up;
	private Queue<Vector3> movingPath;

	public Vector3 CurrentTargetMovingPosition {
		get {
			return currentTargetMovingPosition;
		}
	}

	protected override void ProcessTouches(Touch[] touches, out Dictionary<int, Vector2> touchesPositions, out Dictionary<int, TouchPhase> touchesPhases){
        NavMeshHit hit;
		touchesPositions = new Dictionary<int, Vector2>();
		touchesPhases = new Dictionary<int, TouchPhase>();
		if (touches.Length > 0) {
			for (int i = 0; i < touches.Length; ++i ) {
				var finger = touches[i];
				
				var fingerId = finger.fingerId;
				var position = finger.position;
				var phase = finger.phase;
				
				//trick with repairing locked fingers
				//compare screen space bounds!
				if (LockedFingers.ContainsKey(fingerId) && phase == TouchPhase.Began) {
					var controll = LockedFingers[fingerId];
					
					GameInputControllTapBounds currentBounds = GetGameInputControllTapBounds(controll);
					
					Vector3 pointWorldPos = GameControllsCamera.ScreenToWorldPoint(position);
					
					if (!currentBounds.tapFieldUIWidgetBounds.Contains(pointWorldPos)) {
						LockedFingers.Remove(fingerId);
					}
				}
				
				if (phase == TouchPhase.Began) {
					touchBeginTime = Time.time;
                    touchBeginPosition = position;
					// Captured at Began and read when the touch ends.
					pressMoveBounds = GameControllsPressStates.ContainsKey(MovementGameInputControll) && GameControllsPressStates[MovementGameInputControll];
					pressAimBounds = GameControllsPressStates.ContainsKey(AimGameInputControll) && GameControllsPressStates[AimGameInputControll];
				}
                else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) {
                    if (!ignoreCanceledTouch) {
                        // A tap is a release within TOUCH_LONG_PERIOD without a swipe, that began
                        // in the movement field, when no finger is locked or movement already is.
                        if (Time.time - touchBeginTime < TOUCH_LONG_PERIOD && !wasSwipe) {
                            if (LockedFingers.Count == 0 || LockedFingers.ContainsValue(MovementGameInputControll)) {
                                if (pressMoveBounds) {
                                    var movingBounds = GetGameInputControllTapBounds(MovementGameInputControll);
                                    MovementGameInputControll.UpdateControll(phase, position, MovementGameInputControll.Sensitivity, movingBounds.tapFieldUIWidgetBounds);
                                    NavMeshPath movingNavMeshPath = new NavMeshPath();
                                    // The control position is local to the map group, so it is
                                    // transformed to world space. If no path reaches it, a path to
                                    // the closest NavMesh edge is tried, and every failure falls
                                    // back to CheckAimTouch. On success the finger locks to
                                    // movement and its phase is reported as Began instead of Ended
                                    // or Canceled.
                                    if (NavMesh.CalculatePath(GameLogic.Instance.CachedUserPlayerController.CachedTransform.position, GameLogic.Instance.worldController.mapObjectsGroupTransform.TransformPoint(MovementGameInputControll.Position), NavMesh.AllAreas, movingNavMeshPath)) {
                                        SetupMoveNavMeshPath(movingNavMeshPath);
                                        LockedFingers[fingerId] = MovementGameInputControll;
                                        phase = TouchPhase.Began;
                                    }
                                    else if (NavMesh.FindClosestEdge(GameLogic.Instance.worldController.mapObjectsGroupTransform.TransformPoint(MovementGameInputControll.Position), out hit, NavMesh.AllAreas)) {
                                        if (NavMesh.CalculatePath(GameLogic.Instance.CachedUserPlayerController.CachedTransform.position, hit.position, NavMesh.AllAreas, movingNavMeshPath)) {
                                            SetupMoveNavMeshPath(movingNavMeshPath);
                                            LockedFingers[fingerId] = MovementGameInputControll;
                                            phase = TouchPhase.Began;
                                        } else
                                            CheckAimTouch(fingerId, ref phase);
                                    }
                                    else {
                                        CheckAimTouch(fingerId, ref phase);
                                    }
                                }
                                else {
                                    CheckAimTouch(fingerId, ref phase);
                                }
                            }
                            else {
                                CheckAimTouch(fingerId, ref phase);
                            }
                        }
                        else {
                            CheckAimTouch(fingerId, ref phase);
                        }
                    }

					if (ignoreCanceledTouch) {
						ignoreCanceledTouch = false;
					}

					if (wasSwipe) {
						wasSwipe = false;
					}
				}else{
					// Once a touch passes the swipe distance or is held past TOUCH_LONG_PERIOD, it
					// is checked for aim on each frame.
					if ((position - touchBeginPosition).sqrMagnitude >= swipeMinSqrLength && !wasSwipe) {
						wasSwipe = true;
					}
					
					if (Time.time - touchBeginTime >= TOUCH_LONG_PERIOD || wasSwipe) {
						CheckAimTouch(fingerId, ref phase);
					}
				}
				
				touchesPositions[fingerId] = position;
				touchesPhases[fingerId] = phase;
			}
		}else{
			// With no touches, every finger lock is dropped.
			LockedFingers.Clear();
		}
	}
	
	/// <summary>
	/// The first NavMesh corner is the path start, so it is dropped. The message carries the
	/// corners ahead, and the target becomes the next corner or Vector3.up. Example: corners A, B,
	/// C give a message with B and C, target B, and C left queued. An empty path leaves the target
	/// unchanged.
	/// </summary>
	private void SetupMoveNavMeshPath(NavMeshPath movingNavMeshPath) {
		if (movingNavMeshPath != null && movingNavMeshPath.corners != null && movingNavMeshPath.corners.Length > 0) {
			movingPath = new Queue<Vector3>();
			for (int i = 0; i < movingNavMeshPath.corners.Length; i++) {
				Vector3 pointPosition = GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformPoint(movingNavMeshPath.corners[i]);
				movingPath.Enqueue(pointPosition);
			}

			currentTargetMovingPosition = movingPath.Dequeue();
			MessageSystem.SendValueMessage(new OnMovingPathChangedMessage() {movingPath = new List<Vector3>(movingPath)});
			currentTargetMovingPosition = movingPath.Count > 0 ? movingPath.Dequeue() : Vector3.up;
		}
	}

	/// <summary>
	/// Requires a weapon not in WithoutAimWeapons. With no locks, or with aim already locked, a
	/// touch begun in the aim field locks this finger to aim and reports Began. Otherwise, whenever
	/// aim holds no lock, all locks are cleared.
	/// </summary>
	private void CheckAimTouch(int fingerId, ref TouchPhase touchPhase) {
		if (GameLogic.Instance.CachedUserPlayerController && GameLogic.Instance.CachedUserPlayerController.CurrentWeaponController && 
		    !WithoutAimWeapons.Contains(GameLogic.Instance.CachedUserPlayerController.CurrentWeaponController.weaponType)) {
			if (LockedFingers.Count == 0 || LockedFingers.ContainsValue(AimGameInputControll)) {
				if (pressAimBounds) {
					LockedFingers[fingerId] = AimGameInputControll;
					touchPhase = TouchPhase.Began;
				}else if (!LockedFingers.ContainsValue(AimGameInputControll)) {
					LockedFingers.Clear();
				}
			}else if (!LockedFingers.ContainsValue(AimGameInputControll)) {
				LockedFingers.Clear();
			}
		}
	}

	/// <summary>
	/// Holding means a move target is set; on release, lastDirection is zeroed and listeners are
	/// notified once. The offset is taken before a reached corner is replaced, so that frame still
	/// steers toward the old corner.
	/// </summary>
	protected override bool UpdateMovingInput(GameInputControll controll, KeyCode vertPositive, KeyCode vertNegative, KeyCode horPositive, KeyCode horNegative, ref bool holdFlag, ref Vector2 lastDirection, System.Action onInputChanged) {
		bool holding = false;

        float sh = 0, sv = 0;

		holding = currentTargetMovingPosition != Vector3.up;
		
		if (!holding) {
			if (holdFlag) {
				holdFlag = false;
				lastDirection = Vector2.zero;
				if (onInputChanged != null) {
					onInputChanged();
				}
			}
		}else{
			Vector3 differencePosition = currentTargetMovingPosition - GameLogic.Instance.CachedUserPlayerController.CachedTransform.localPosition;
			float sqrMagnitude = differencePosition.sqrMagnitude;

			// A squared distance below 0.15, about 0.39 units, counts as reaching the corner.
			if (sqrMagnitude < TOUCH_LONG_PERIOD) {
				currentTargetMovingPosition = movingPath != null && movingPath.Count > 0 ? movingPath.Dequeue() : Vector3.up;
			}

			if (currentTargetMovingPosition != Vector3.up) {
				// The direction flips sign when the map faces away from the camera, then is
				// rotated by camera pitch and by yaw plus 180 degrees and negated.
				var cameraFraction = Mathf.Sign(Vector3.Dot(GameLogic.Instance.worldController.mapObjectsGroupTransform.forward,
				                                        GameLogic.Instance.cameraController.CachedTransform.forward));

				Vector2 direction = new Vector2(differencePosition.x, differencePosition.z).normalized * cameraFraction;

				if (direction != Vector2.zero) {
					Vector3 position = new Vector3(direction.x, 0, direction.y);
					position = Quaternion.Euler(new Vector3(GameLogic.Instance.cameraController.eulerAngles.x, 180 + GameLogic.Instance.cameraController.eulerAngles.y, 0)) * -position;

					direction = new Vector2(position.x, position.z);
				}

				// Changes are reported when holding starts, or when the direction changes while
				// WasShoot is false.
				if (!holdFlag || (lastDirection != direction && !WasShoot)) {
					lastDirection = direction;
					if (onInputChanged != null) {
						onInputChanged();
					}
				}

				if (!holdFlag) {
					holdFlag = true;
				}
			}
		}

		return holding;
	}

	/// <summary>
	/// Holding comes from any of the four keys or from a control state other than undefined. The
	/// position is the control position only in the moved state and zero otherwise. Listeners hear
	/// of the first holding frame, each position change and the release.
	/// </summary>
	protected override bool UpdateAimInput(GameInputControll controll, KeyCode vertPositive, KeyCode vertNegative, KeyCode horPositive, KeyCode horNegative, ref bool holdFlag, ref Vector3 lastPosition, System.Action onInputChanged) {
		bool isHolding = false;

		isHolding |= Input.GetKey(vertPositive);
		isHolding |= Input.GetKey(vertNegative);
		isHolding |= Input.GetKey(horPositive);
		isHolding |= Input.GetKey(horNegative);
		isHolding |= (controll.State != UIGameControllState.undefined);
		
		if (!isHolding) {
			if (holdFlag) {
				holdFlag = false;
				if (onInputChanged != null) {
					onInputChanged();
				}
			}
		}else{
			// Set while the player is not shooting, and not cleared here.
			if (GameLogic.Instance.CachedUserPlayerController && !GameLogic.Instance.CachedUserPlayerController.IsShooting) {
				hasAimPosition = true;
			}

			Vector3 stateVector = Vector3.zero;

			if (controll.State == UIGameControllState.moved && GameLogic.Instance.CachedUserPlayerController) {
				stateVector = controll.Position;
			}
			
			bool hasDifference = (stateVector != lastPosition);
			lastPosition = stateVector;

			if (!holdFlag) {
				holdFlag = true;
				hasDifference = true;
			}

			if (hasDifference && onInputChanged != null) {
				onInputChanged ();
			}
		}

		return isHolding;
	}

	/// <summary>
	/// The next UpdateMovingInput call then reports release.
	/// </summary>
	public void ClearMovePath() {
		if (movingPath != null && movingPath.Count > 0) {
			movingPath.Clear();
		}

		currentTargetMovingPosition = Vector3.up;
	}

}
