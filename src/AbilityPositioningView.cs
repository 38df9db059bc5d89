/*
 * Shows the aiming indicators for an ability: a range circle, an explosion marker and a
 * directional ray. SetState maps a state to Show, Hide or aiming, and Show chooses which
 * indicators are visible for the direction type. While aiming, 2D input is turned into a world
 * direction that places the explosion marker or turns the ray. Each frame UpdateObject resets this
 * object's forward to world forward, so child local positions line up with world axes whatever the
 * parent's rotation.
 */
using SyvaNix.Common;

using UnityEngine;

public class AbilityPositioningView : MonoBehaviour, IUpdated
{
	[SerializeField] protected Transform aimRadiusTransform;
	[SerializeField] protected Transform explosionRadiusTransform;
	[SerializeField] protected Transform DirectionTransform;
	[SerializeField] protected Renderer DirectionRenderer;

	[SerializeField] protected float DirectionTileTextureFactor = 2f;

	private bool isShowing;

	private DrawCircle aimRadiusDrawCircle;
	private DrawCircle explosionRadiusDrawCircle;

	public bool IsActive
	{
		get { return true; }
	}

	private DrawCircle AimRadiusDrawCircle
	{
		get
		{
			if (!this.aimRadiusDrawCircle)
			{
				this.aimRadiusDrawCircle = this.aimRadiusTransform.GetComponent<DrawCircle>();
			}

			return this.aimRadiusDrawCircle;
		}
	}

	private DrawCircle ExplosionRadiusDrawCircle
	{
		get
		{
			if (!this.explosionRadiusDrawCircle)
			{
				this.explosionRadiusDrawCircle = this.explosionRadiusTransform.GetComponent<DrawCircle>();
			}

			return this.explosionRadiusDrawCircle;
		}
	}

	private void OnEnable()
	{
		// Starts hidden each time it is enabled; registering makes MonobehaviourManager call
		// UpdateObject.
		this.Hide();
		MonobehaviourManager.Instance.RegisterUpdateObject(this);
	}

	private void OnDisable()
	{
		MonobehaviourManager.Instance.UnregisterUpdateObject(this);
	}

	public void SetState(EAbilityState state, EAbilityDirectionType type, Vector2 pos, float radius, float targetRadius = 0)
	{
		if (state == EAbilityState.Show)
		{
			this.Show(type, radius, targetRadius);
		}

		if (state == EAbilityState.Hide)
		{
			this.Hide();
		}

		if (state == EAbilityState.Aiming)
		{
			this.Show(type, radius, targetRadius);

			Vector3 aimPos = new Vector3(pos.x, 0, pos.y);
			// Near-zero input falls back to the local player's forward direction.
			aimPos = aimPos.sqrMagnitude <= 0.00001f ? GameLogic.Instance.LocalPlayer.CachedTransform.forward : aimPos;
			// Negating and adding 180° cancel out, so the net effect rotates the input by the
			// camera yaw. For example, input (0,1) at yaw 0 gives (0,0,1), and with radius 5 the
			// marker lands at (0,0,5).
			aimPos = Quaternion.Euler(0, 180 + GameLogic.Instance.cameraController.eulerAngles.y, 0) * -aimPos;

			if (type == EAbilityDirectionType.Explosion)
				this.explosionRadiusTransform.localPosition = aimPos * radius;

			if (type == EAbilityDirectionType.RayCast)
			{
				this.DirectionTransform.forward = aimPos;
				// The ray texture tiles once per unit divided by the factor: radius 5 with factor
				// 2 sets _Length to 10.
				this.DirectionRenderer.material.SetFloat("_Length", Mathf.Round(radius * this.DirectionTileTextureFactor));
			}
		}
	}

	public void Show(EAbilityDirectionType type, float radius = 0, float targetRadius = 0)
	{
		// The range circle appears for Explosion and RayCast; any other type hides all three
		// indicators.
		this.aimRadiusTransform.gameObject.SetActive(type == EAbilityDirectionType.Explosion || type == EAbilityDirectionType.RayCast);
		this.explosionRadiusTransform.gameObject.SetActive(type == EAbilityDirectionType.Explosion);
		this.DirectionTransform.gameObject.SetActive(type == EAbilityDirectionType.RayCast);
		// Ray depth is radius minus one, so radius 6 gives a length of 5.
		this.DirectionTransform.localScale = new Vector3(1.5f, 1, radius - 1);

		this.ExplosionRadiusDrawCircle.radius = targetRadius;
		this.AimRadiusDrawCircle.radius = radius;

		if (this.DirectionTransform.gameObject.activeSelf)
		{
			this.DirectionTransform.forward = GameLogic.Instance.LocalPlayer.CachedTransform.forward;
		}

		// The marker is centred only on the first show after a Hide, so repeated aiming updates
		// keep its position.
		if (!isShowing)
		{
			this.explosionRadiusTransform.localPosition = Vector3.zero;
		}

		this.isShowing = true;
	}

	public void Hide()
	{
		this.isShowing = false;
		this.explosionRadiusTransform.gameObject.SetActive(false);
		this.DirectionTransform.gameObject.SetActive(false);
		this.aimRadiusTransform.gameObject.SetActive(false);
	}

	public void UpdateObject()
	{
		if ((this.gameObject != null) && (this != null))
		{
			this.transform.forward = Vector3.forward;
		}
	}
}
