/*
 * Draws the touch-movement path as a chain of pooled markers and removes them as the player moves.
 * SetupMovingPath returns old markers to the pool, then walks from the player's position through
 * each path vertex. It drops a marker every movePointStepDistance along each segment and a finish
 * marker on the last vertex. UpdateMove hides everything when the player is missing, dead or
 * evacuated, or touch controls are not active. It also removes markers tied to an old target and
 * markers the player has passed. Vector3.up serves as a "no position" value for the touch target
 * and the running point.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveUIController : CachedMonoBehaviour 
{
	#region Variables
	
	[SerializeField]
	protected Camera gameUICamera = null;

	[SerializeField]
	protected MovePointUIController movePointPrefab = null;

	private List<MovePointUIController> movingPoints = new List<MovePointUIController>();
	/// <summary>
	/// Recreates the list if it was set to null.
	/// </summary>
	protected List<MovePointUIController> MovingPoints
	{
		get
		{
			if (movingPoints == null)
			{
				movingPoints = new List<MovePointUIController>();
			}
			
			return movingPoints; 
		}
		set { movingPoints = value; }
	}

	private GameObjectsPool<MovePointUIController> movePointsPool = new GameObjectsPool<MovePointUIController>();
	/// <summary>
	/// World distance between neighbouring markers on a segment.
	/// </summary>
	protected float movePointStepDistance = 1.2f;

	/// <summary>
	/// Touch target at the last build or check. When the target changes, markers whose user target
	/// lies near this value are removed.
	/// </summary>
	private Vector3 prevUserTargetPosition = Vector3.up;
    
	#endregion


	#region Public Methods
	
	public void ShowMoving()
	{
		NGUITools.SetActive(CachedGameObject, true);
	}

	public void HideMoving()
	{
		// All markers go back to the pool before the group is deactivated.
		if (MovingPoints != null && MovingPoints.Count > 0)
		{
			for (int i = 0; i < MovingPoints.Count; i++)
			{
				movePointsPool.Push(MovingPoints[i]);
			}
			
			MovingPoints.Clear();
		}
		
		NGUITools.SetActive(CachedGameObject, false);
	}

	public void UpdateMove(HumanPlayerController humanPlayerController)
	{
		if (CachedTransform)
		{
			if (humanPlayerController && !humanPlayerController.isDead && !humanPlayerController.isEvacuated && MovingPoints != null && MovingPoints.Count > 0 && GameLogic.Instance.InputControllsManager.InputControllsController is TouchTouchGameControlls)
			{
				var touchControlls = (TouchTouchGameControlls)GameLogic.Instance.InputControllsManager.InputControllsController;
				if (touchControlls && touchControlls.CurrentTargetMovingPosition != Vector3.up)
				{
					ShowMoving();

					var movingPointsForRemove = new List<MovePointUIController>();

					// Markers within a squared distance of 0.1 (about 0.32 units) of the old
					// target are queued. Each marker's user target is the vertex ending its
					// segment, so this hits the segment that led to the old target.
					if (prevUserTargetPosition != touchControlls.CurrentTargetMovingPosition)
					{
						for (int i = 0; i < MovingPoints.Count; i++)
						{
							if ((MovingPoints[i].TargetUserLocalPosition - prevUserTargetPosition).sqrMagnitude < 0.1f)
							{
								if (!movingPointsForRemove.Contains(MovingPoints[i]))
									movingPointsForRemove.Add(MovingPoints[i]);
							}
						}
						
						prevUserTargetPosition = touchControlls.CurrentTargetMovingPosition;
					}
					
					var pointPositionOffset = 2.0f;

					// Only markers on the segment ending at the current target are checked for
					// having been passed.
					for (int i = 0; i < MovingPoints.Count; i++)
					{
						if ((MovingPoints[i].TargetUserLocalPosition - touchControlls.CurrentTargetMovingPosition).sqrMagnitude < 0.1f)
						{
							var dir = (touchControlls.CurrentTargetMovingPosition - humanPlayerController.CachedTransform.localPosition).normalized;
							// dir is normalized, so its magnitude is 1, or 0 when the player
							// stands on the target, which caps the look-ahead at one unit.
							pointPositionOffset = Mathf.Clamp(pointPositionOffset, 0.0f, dir.magnitude);

							// Compares the way left to the target, measured from one unit ahead of
							// the player, with the direction from the player to the marker. With
							// the player at x 0, the target at x 5 and a marker at x -1: (5 - 1) ×
							// (-1) is negative, so the marker is removed. A marker at x 3 gives a
							// positive sign and stays.
							var signNextPoint = Mathf.Sign(Vector3.Dot((touchControlls.CurrentTargetMovingPosition - (humanPlayerController.CachedTransform.localPosition + dir * pointPositionOffset)), (MovingPoints[i].TargetLocalPosition - humanPlayerController.CachedTransform.localPosition)));
							if (signNextPoint < 0) //after
							{
								if (!movingPointsForRemove.Contains(MovingPoints[i]))
									movingPointsForRemove.Add(MovingPoints[i]);
							}
						}
					}

					// Removal happens after both loops, so MovingPoints is not changed while it is
					// being iterated.
					if (movingPointsForRemove.Count > 0)
					{
						for (int i = 0; i < movingPointsForRemove.Count; i++)
						{
							movePointsPool.Push(movingPointsForRemove[i]);
							MovingPoints.Remove(movingPointsForRemove[i]);
						}
					}
				}
				else
				{
					HideMoving();
				}
			}
			else
			{
				HideMoving();
			}
		}
	}

	public void SetupMovingPath(List<Vector3> movingPath)
	{
		if (MovingPoints.Count > 0)
		{
			for (int i = 0; i < MovingPoints.Count; i++)
			{
				// Destroyed markers compare as false and are not pushed.
				if (MovingPoints[i])
				{
					movePointsPool.Push(MovingPoints[i]);
				}
			}
		}
		
		MovingPoints.Clear();
		
		if (movingPath != null)
		{
			// Needs touch controls to be active, or this cast throws.
			var touchControlls = (TouchTouchGameControlls)GameLogic.Instance.InputControllsManager.InputControllsController;
			prevUserTargetPosition = touchControlls.CurrentTargetMovingPosition;

			var pathPoints = new List<Vector3>();
			// The player's current position is the first vertex, so the first segment starts at
			// the player.
			pathPoints.Add(GameLogic.Instance.CachedUserPlayerController.CachedTransform.localPosition);
			pathPoints.AddRange(movingPath);
			
			var currentPoint = Vector3.up;
			
			var delayStep = 0.002f;
			var delayTime = 0.0f;
			
			var animationsCount = 5;
            // With 5 animation phases the offset step is 0.25, so successive markers get pulse
            // offsets 0, 0.25, 0.5, 0.75, 1, 0, and so on.
            var delayOffsetStep = 1.0f / (animationsCount - 1);
			
			for (int i = 0; i < pathPoints.Count; i++)
			{
				var isFinish = i + 1 == pathPoints.Count;

				if (isFinish)
				{
					var movePointController = movePointsPool.Pop<MovePointUIController>(movePointPrefab.CachedGameObject);
					movePointController.CachedTransform.parent = GameLogic.Instance.worldController.mapObjectsGroupTransform;
					// The finish marker sits on the last vertex, is its own user target, and
					// reuses the current delayTime without advancing it.
					movePointController.Setup(pathPoints[i], Vector3.zero, gameUICamera, pathPoints[i], isFinish, true, (pathPoints.Count - delayTime) * delayStep, delayOffsetStep * (delayTime % animationsCount));
					MovingPoints.Add(movePointController);
				}
				else
				{
                    var direction = (pathPoints[i + 1] - pathPoints[i]).normalized * movePointStepDistance;
					
					var startPoint = pathPoints[i];
					var finishPoint = pathPoints[i + 1];
					
					// The first segment starts at its vertex, so its first marker lands one step
					// past the player. Later segments carry over the step left from the previous
					// segment's last marker. If that marker was 0.5 before the vertex, the next
					// one lands 1.2 - 0.5 = 0.7 past it, keeping spacing even around corners.
					currentPoint = currentPoint == Vector3.up ? startPoint : (startPoint - direction) + Vector3.ClampMagnitude(direction, (direction.magnitude - (startPoint - currentPoint).magnitude));
					
					do 
					{
						currentPoint += direction;
						
						var dist = (finishPoint - currentPoint).magnitude;
						// No marker is placed within 0.6 of a step (0.72 units) of the segment
						// end. The point steps back to the last placed marker so the next segment
						// can carry on from it.
						if (dist >= direction.magnitude * 0.6f)
						{
							var movePointController = movePointsPool.Pop<MovePointUIController>(movePointPrefab.CachedGameObject);
							if (movePointController)
							{
								movePointController.CachedTransform.parent = GameLogic.Instance.worldController.mapObjectsGroupTransform;
								// The delay shrinks as markers are added, e.g. with 3 vertices the
								// first marker waits 3 × 0.002 = 0.006 s and the second 0.004 s.
								movePointController.Setup(currentPoint, direction, gameUICamera, pathPoints[i + 1], isFinish, true, (pathPoints.Count - delayTime) * delayStep, delayOffsetStep * (delayTime % animationsCount));
								delayTime++;
								MovingPoints.Add(movePointController);
							}
							else
							{
                                Debug.LogError("ERROR: MoveUIController: SetupMovingPath: movePointController is NULL!");
								// If the pool returns nothing, the error is logged and the rest of
								// this segment is skipped.
								break;                        
							}
						}
						else
						{
							currentPoint -= direction;
							break;
						}
					} while (Vector3.Dot(currentPoint - finishPoint, startPoint - finishPoint) > 0);
				}
			}
		}
	}

	private float GetUIAngle(Vector2 toVector)
	{
		var angle = Vector2.Angle(Vector2.up, toVector);
		// Signed angle from up: positive for counter-clockwise turns. For example (1, 0) gives
		// Cross z = -1 and so -90.
		angle = Vector3.Cross(Vector2.up, toVector).z > 0 ? angle : -angle;
		return angle;
	}

	private void FadeGameObject(GameObject target, bool fade, bool fromBeginning, bool toBeginning, float duration, float delay, EventDelegate onFinished)
	{
		var tween = UITweener.Begin<UIMultiAlphaTween>(target, duration);
		tween.delay = delay;
		// fromBeginning starts at 1 when fading out and at 0 when fading in; otherwise the tween
		// starts from its current alpha. toBeginning does the same for the end value.
		tween.from = fromBeginning ? (fade ? 1 : 0) : tween.alpha;
		tween.to = toBeginning ? (fade ? 0 : 1) : tween.alpha;
		tween.Sample(0f, false);
		tween.SetOnFinished(onFinished);
	}
	
	#endregion
}
