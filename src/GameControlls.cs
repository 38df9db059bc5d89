using System;
using System.Collections.Generic;
using UnityEngine;
using SyvaNix.Common;

/// <summary>
/// Base of the control schemes: a movement and an aim control, each with its tap field. Each frame
/// it takes the touches (and the keys: W, A, S, D to move, the arrows to aim), gives each finger to
/// the control whose field it began in, turns the controls' state into the local player's movement
/// and aim on the map, and shoots once the aim has been held for the weapon's aim delay. A change of
/// movement or aim goes to the match (GameLogic), which sends it to the game server.
/// </summary>
public class GameControlls : CachedMonoBehaviour
{
	/// <summary>
	/// How far from the player an aim stick's full tilt aims.
	/// </summary>
	protected const float AIM_DISTANCE = 8f;

	public GameInputControll MovementGameInputControll;
	public GameInputControll AimGameInputControll;

	/// <summary>
	/// The camera that shows the controls: screen points become the fields' world points through it.
	/// </summary>
	public Camera GameControllsCamera;

	[SerializeField]
	protected List<GameInputControllTapBounds> gameInputControllsTapBounds = new List<GameInputControllTapBounds>();

	/// <summary>
	/// Weapons that shoot without aiming.
	/// </summary>
	public List<EWeaponType> WithoutAimWeapons = new List<EWeaponType>();

	protected readonly Dictionary<int, GameInputControll> LockedFingers = new Dictionary<int, GameInputControll>();
	protected readonly Dictionary<GameInputControll, bool> GameControllsPressStates = new Dictionary<GameInputControll, bool>();

	protected bool movementHold;
	protected Vector2 movementDirection;
	protected Vector2 lastNoZeroMoveDirection;
	protected bool aimHold;
	protected Vector3 aimPosition;
	protected Vector2 aimDirection;
	protected bool isAiming;
	protected bool hasAimPosition;
	protected float currentAimTime;
	protected bool wasShoot;

	/// <summary>
	/// The abilities' uses that took the aim over from the weapon.
	/// </summary>
	[NonSerialized]
	public int countShootsPerTime;

	protected Action MoveGameInputControllCallbackAction;
	protected Action AimGameInputControllCallbackAction;

	/// <summary>
	/// The automatic aim's search (TargetSearch): the weight of an opponent's turn from the
	/// player's facing, that of its distance, and how near the point aimed at the opponent aimed
	/// at stays chosen.
	/// </summary>
	public float RadiusAnglePriority = 1f;

	[SerializeField]
	protected float radiusDistancePriority = 1f;

	[SerializeField]
	protected float radiusNeutralZone = 1.5f;

	/// <summary>
	/// The opponent the automatic aim has found; null for none.
	/// </summary>
	protected PlayerController aimTarget;

	public Vector2 MoveDirection
	{
		get { return movementDirection; }
	}

	public Vector2 AimDirection
	{
		get { return aimDirection; }
		set { aimDirection = value; }
	}

	/// <summary>
	/// The aimed point in the map's space.
	/// </summary>
	public Vector3 AimPosition
	{
		get { return aimPosition; }
		set { aimPosition = value; }
	}

	public Vector2 AimMapPosition
	{
		get { return new Vector2(aimPosition.x, aimPosition.z); }
	}

	public bool WasShoot
	{
		get { return wasShoot; }
	}

	/// <summary>
	/// The aim starts over: an aim held on waits the weapon's aim delay again before it shoots.
	/// </summary>
	public void ResetAimPosition()
	{
		hasAimPosition = false;
		currentAimTime = 0f;
	}

	protected virtual void Awake()
	{
		MoveGameInputControllCallbackAction = () => GameLogic.Instance.PlayerMove(movementDirection);
		AimGameInputControllCallbackAction = () => GameLogic.Instance.PlayerAimChanged(isAiming);
	}

	private void Update()
	{
		if (GameLogic.Instance != null && GameLogic.Instance.CachedUserPlayerController != null)
		{
			DoUpdate();
		}
	}

	protected virtual void DoUpdate()
	{
		Touch[] touches = Input.touches;
		if (touches.Length == 0)
		{
			ResetAllControlls();
			ProcessGameControlls(null, null);
		}
		else
		{
			UpdatePressStates(touches);
			Dictionary<int, Vector2> touchPositions;
			Dictionary<int, TouchPhase> touchPhases;
			ProcessTouches(touches, out touchPositions, out touchPhases);
			ProcessGameControlls(touchPositions, touchPhases);
		}

		bool isMoveInput = UpdateMovingInput(MovementGameInputControll, KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.A, ref movementHold, ref movementDirection, MoveGameInputControllCallbackAction);
		bool wasAiming = isAiming;
		isAiming = UpdateAimInput(AimGameInputControll, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow, ref aimHold, ref aimPosition, AimGameInputControllCallbackAction);
		HumanPlayerController player = GameLogic.Instance.CachedUserPlayerController;
		if (isAiming)
		{
			aimDirection = (AimMapPosition - new Vector2(player.CachedTransform.localPosition.x, player.CachedTransform.localPosition.z)).normalized;
			if (!wasShoot)
			{
				if (player.CurrentWeaponController && currentAimTime >= player.CurrentWeaponController.AimDelay)
				{
					wasShoot = true;
					AimAndShoot();
				}
			}
			else
			{
				wasShoot = player.IsShooting || !player.CanShoot;
			}

			if (!player.IsShooting)
			{
				GameLogic.Instance.PlayerAim(aimDirection);
			}
		}
		else if (wasAiming)
		{
			wasShoot = false;
		}

		MessageSystem.SendValueMessage(new OnAimingStateChangedMessage { aiming = isAiming });
		MessageSystem.SendValueMessage(new OnMovingStateChangedMessage { moving = isMoveInput });

		if (hasAimPosition && player.CurrentWeaponController)
		{
			currentAimTime = Mathf.Min(currentAimTime + Time.deltaTime, player.CurrentWeaponController.AimDelay);
		}
		else
		{
			currentAimTime = 0f;
		}
	}

	/// <summary>
	/// The touches' positions and phases by finger; the fields pressed by the touches that begin.
	/// </summary>
	protected virtual void ProcessTouches(Touch[] touches, out Dictionary<int, Vector2> touchesPositions, out Dictionary<int, TouchPhase> touchesPhases)
	{
		touchesPositions = new Dictionary<int, Vector2>();
		touchesPhases = new Dictionary<int, TouchPhase>();
		foreach (Touch touch in touches)
		{
			touchesPositions[touch.fingerId] = touch.position;
			touchesPhases[touch.fingerId] = touch.phase;
		}
	}

	/// <summary>
	/// Gives each finger to the control whose field it began in, and each control its finger's
	/// touch; a control without a finger is reset.
	/// </summary>
	protected void ProcessGameControlls(Dictionary<int, Vector2> touchesPositions, Dictionary<int, TouchPhase> touchesPhases)
	{
		var touched = new HashSet<GameInputControll>();
		if (touchesPositions != null)
		{
			foreach (KeyValuePair<int, Vector2> touch in touchesPositions)
			{
				TouchPhase phase = touchesPhases[touch.Key];
				GameInputControll controll;
				if (!LockedFingers.TryGetValue(touch.Key, out controll))
				{
					if (phase != TouchPhase.Began)
					{
						continue;
					}
					controll = ControllAt(touch.Value);
					if (controll == null || LockedFingers.ContainsValue(controll))
					{
						continue;
					}
					LockedFingers[touch.Key] = controll;
				}

				GameInputControllTapBounds bounds = GetGameInputControllTapBounds(controll);
				controll.UpdateControll(phase, touch.Value, controll.Sensitivity, bounds.tapFieldUIWidgetBounds);
				if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
				{
					LockedFingers.Remove(touch.Key);
					controll.ResetControll();
				}
				else
				{
					controll.SetState(UIGameControllState.moved);
					touched.Add(controll);
				}
			}
		}

		foreach (GameInputControll controll in new[] { MovementGameInputControll, AimGameInputControll })
		{
			if (controll != null && !touched.Contains(controll))
			{
				controll.ResetControll();
			}
		}
	}

	protected void ResetAllControlls()
	{
		LockedFingers.Clear();
		GameControllsPressStates.Clear();
	}

	// Which fields the touches that begin now press.
	private void UpdatePressStates(Touch[] touches)
	{
		foreach (Touch touch in touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				foreach (GameInputControllTapBounds bounds in gameInputControllsTapBounds)
				{
					GameControllsPressStates[bounds.gameInputControll] = IsInField(bounds.gameInputControll, touch.position);
				}
			}
		}
	}

	private bool IsInField(GameInputControll controll, Vector2 screenPosition)
	{
		return GetGameInputControllTapBounds(controll).tapFieldUIWidgetBounds.Contains(GameControllsCamera.ScreenToWorldPoint(screenPosition));
	}

	// The first active control whose field holds the point.
	private GameInputControll ControllAt(Vector2 screenPosition)
	{
		foreach (GameInputControllTapBounds bounds in gameInputControllsTapBounds)
		{
			if (bounds.gameInputControll.IsActive && IsInField(bounds.gameInputControll, screenPosition))
			{
				return bounds.gameInputControll;
			}
		}
		return null;
	}

	/// <summary>
	/// The control's tap field, its world bounds worked out from its image as it stands now.
	/// </summary>
	protected GameInputControllTapBounds GetGameInputControllTapBounds(GameInputControll controll)
	{
		GameInputControllTapBounds bounds = gameInputControllsTapBounds.Find(b => b.gameInputControll == controll);
		var corners = new Vector3[4];
		bounds.tapFieldImage.rectTransform.GetWorldCorners(corners);
		var fieldBounds = new Bounds(corners[0], Vector3.zero);
		foreach (Vector3 corner in corners)
		{
			fieldBounds.Encapsulate(corner);
		}
		// The field is flat: it takes any depth along the camera's view.
		fieldBounds.Expand(new Vector3(0f, 0f, GameControllsCamera.farClipPlane * 2f));
		bounds.tapFieldUIWidgetBounds = fieldBounds;
		return bounds;
	}

	/// <summary>
	/// The movement: the keys or the movement control's tilt, turned as the camera turns on the map.
	/// </summary>
	protected virtual bool UpdateMovingInput(GameInputControll controll, KeyCode vertPositive, KeyCode vertNegative, KeyCode horPositive, KeyCode horNegative, ref bool holdFlag, ref Vector2 lastDirection, Action onInputChanged)
	{
		Vector2 direction = new Vector2((Input.GetKey(horPositive) ? 1f : 0f) - (Input.GetKey(horNegative) ? 1f : 0f),
			(Input.GetKey(vertPositive) ? 1f : 0f) - (Input.GetKey(vertNegative) ? 1f : 0f));
		if (direction == Vector2.zero && controll != null && controll.State != UIGameControllState.undefined)
		{
			direction = new Vector2(controll.Position.x, controll.Position.z);
		}

		bool holding = direction != Vector2.zero;
		if (holding)
		{
			direction = CameraTurned(direction).normalized;
		}

		if (holding != holdFlag || (holding && direction != lastDirection))
		{
			holdFlag = holding;
			lastDirection = holding ? direction : Vector2.zero;
			if (onInputChanged != null)
			{
				onInputChanged();
			}
		}
		return holding;
	}

	protected bool UpdateMovingInput(GameInputControll controll, KeyCode vertPositive, KeyCode vertNegative, KeyCode horPositive, KeyCode horNegative, ref bool holdFlag, Action onInputChanged)
	{
		return UpdateMovingInput(controll, vertPositive, vertNegative, horPositive, horNegative, ref holdFlag, ref movementDirection, onInputChanged);
	}

	/// <summary>
	/// The aim: the keys or the aim control. A touch control gives the touched point of the map; a
	/// stick's tilt gives the point that far from the player, up to AIM_DISTANCE.
	/// </summary>
	protected virtual bool UpdateAimInput(GameInputControll controll, KeyCode vertPositive, KeyCode vertNegative, KeyCode horPositive, KeyCode horNegative, ref bool holdFlag, ref Vector3 lastPosition, Action onInputChanged)
	{
		Vector2 tilt = new Vector2((Input.GetKey(horPositive) ? 1f : 0f) - (Input.GetKey(horNegative) ? 1f : 0f),
			(Input.GetKey(vertPositive) ? 1f : 0f) - (Input.GetKey(vertNegative) ? 1f : 0f));
		bool holding = tilt != Vector2.zero || (controll != null && controll.State != UIGameControllState.undefined);
		if (!holding)
		{
			hasAimPosition = false;
			if (holdFlag)
			{
				holdFlag = false;
				if (onInputChanged != null)
				{
					onInputChanged();
				}
			}
			return false;
		}

		HumanPlayerController player = GameLogic.Instance.CachedUserPlayerController;
		if (!player.IsShooting)
		{
			hasAimPosition = true;
		}

		Vector3 position;
		if (tilt == Vector2.zero && controll is UITouch)
		{
			position = controll.Position;
		}
		else
		{
			if (tilt == Vector2.zero)
			{
				tilt = new Vector2(controll.Position.x, controll.Position.z);
			}
			Vector2 offset = CameraTurned(Vector2.ClampMagnitude(tilt, 1f)) * AIM_DISTANCE;
			position = player.CachedTransform.localPosition + new Vector3(offset.x, 0f, offset.y);
		}

		bool changed = position != lastPosition || !holdFlag;
		lastPosition = position;
		holdFlag = true;
		if (changed && onInputChanged != null)
		{
			onInputChanged();
		}
		return true;
	}

	/// <summary>
	/// A direction on the screen as a direction on the map, the camera's turn applied.
	/// </summary>
	protected Vector2 CameraTurned(Vector2 direction)
	{
		Vector3 turned = Quaternion.Euler(0f, GameLogic.Instance.cameraController.eulerAngles.y, 0f) * new Vector3(direction.x, 0f, direction.y);
		return new Vector2(turned.x, turned.z);
	}

	/// <summary>
	/// The direction, on the map's plane, in which a player at from faces so that the shells
	/// coming out at its weapon's spawn point (from its centre as it faces forward) fly to the
	/// point to.
	/// </summary>
	protected Vector2 CalculateShootDirection(Vector2 from, Vector2 to, Vector2 shellSpawnRelativePoint)
	{
		Vector2 direction = (to - from).normalized;
		if (direction == Vector2.zero)
		{
			return direction;
		}
		Vector3 muzzle = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.y)) * new Vector3(shellSpawnRelativePoint.x, 0f, shellSpawnRelativePoint.y);
		Vector2 fromMuzzle = to - (from + new Vector2(muzzle.x, muzzle.z));
		return fromMuzzle.sqrMagnitude > 0f ? fromMuzzle.normalized : direction;
	}

	/// <summary>
	/// A held aim of a scheme that sets its own aim point (the shoot button, the automatic aim):
	/// the local player aims along AimDirection and shoots at the aimed point once the aim has
	/// been held for the weapon's aim delay, then again each time its weapon is ready.
	/// </summary>
	protected void AutoShootRecalculate()
	{
		HumanPlayerController player = GameLogic.Instance.CachedUserPlayerController;
		if (!player.IsShooting)
		{
			GameLogic.Instance.PlayerAim(aimDirection);
		}
		if (!hasAimPosition || !player.CurrentWeaponController)
		{
			currentAimTime = 0f;
			return;
		}

		currentAimTime = Mathf.Min(currentAimTime + Time.deltaTime, player.CurrentWeaponController.AimDelay);
		if (!wasShoot && currentAimTime >= player.CurrentWeaponController.AimDelay)
		{
			wasShoot = true;
			AimAndShoot();
		}
		else if (wasShoot)
		{
			wasShoot = player.IsShooting || !player.CanShoot;
		}
	}

	/// <summary>
	/// The local player shoots at the aimed point, when its weapon is ready.
	/// </summary>
	protected void AimAndShoot()
	{
		HumanPlayerController player = GameLogic.Instance.CachedUserPlayerController;
		if (player.CanShoot && player.MagazinesCount > 0)
		{
			GameLogic.Instance.PlayerShoot(AimMapPosition);
		}
	}
}
