/*
 * Keeps a health and armor overlay pinned over one player on screen, and fades it out for
 * disguised players who are neither the local user nor a teammate. Setup supplies the player and
 * fades the overlay in; until then LateUpdate only hides the bars. Each LateUpdate first moves the
 * widget to the player's projected screen point and then refreshes both bars. Visibility changes
 * go through Show and Hide, which share BeginTweenAlpha.
 */
using UnityEngine;

public class PlayerStatsUIController : CachedMonoBehaviour
{
	[SerializeField]
	protected UIProgressBar healthBar;

	[SerializeField]
	protected UIProgressBar armorBar;

	[SerializeField]
	protected bool hideHealthBarIfFit;

	[SerializeField]
	protected Color fullHealthColor = Color.green;

	[SerializeField]
	protected Color lowHealthColor = Color.yellow;

	protected PlayerController playerController;

	protected UIRoot mRoot;

	private bool isVisible = true;

	protected void Start()
	{
		// The UIRoot gives the virtual screen size used for positioning; if no UIRoot is found
		// among the parents, LateUpdate skips repositioning.
		mRoot = NGUITools.FindInParents<UIRoot>(CachedGameObject);
	}

	protected void LateUpdate()
	{
		if (playerController != null && mRoot != null)
		{
			Vector3 viewportPosition = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(playerController.CachedTransform.position);
			// Viewport coordinates run from 0 to 1 with the origin at the bottom left; scaling by
			// the root size and subtracting half of it gives a position relative to the centre.
			// For a 1280 by 720 root, viewport (0.75, 0.5) becomes (960, 360) and then (320, 0).
			Vector3 localPosition = new Vector3(mRoot.ActiveWidth * viewportPosition.x, mRoot.activeHeight * viewportPosition.y, 0f);
			localPosition.x -= mRoot.ActiveWidth * 0.5f;
			localPosition.y -= mRoot.activeHeight * 0.5f;
			CachedTransform.localPosition = localPosition;
		}
		if (playerController != null && NGUITools.GetActive(playerController.CachedGameObject) && !playerController.isDead && !playerController.isEvacuated)
		{
			UpdateHealthBar();
			UpdateArmorBar();
			if (playerController.isDisguised && !playerController.isMe && !GameLogic.Instance.UsersManager.IsUserTeammate(playerController.userId))
			{
				// The isVisible flag makes Hide and Show run only when visibility changes, so the
				// fade is not restarted every frame.
				if (isVisible)
				{
					Hide();
				}
			}
			else if (!isVisible)
			{
				Show();
			}
		}
		else
		{
			// Dead, evacuated, inactive or not-yet-set players get no bars, and the fade state is
			// left as it is.
			if (NGUITools.GetActive(healthBar.gameObject))
			{
				NGUITools.SetActive(healthBar.gameObject, false);
			}
			if (NGUITools.GetActive(armorBar.gameObject))
			{
				NGUITools.SetActive(armorBar.gameObject, false);
			}
		}
	}

	protected virtual void Show()
	{
		isVisible = true;
		BeginTweenAlpha(1f, 0.5f);
	}

	protected virtual void Hide()
	{
		isVisible = false;
		BeginTweenAlpha(0f, 0.5f);
	}

	public virtual void Setup(PlayerController playerController)
	{
		this.playerController = playerController;
		Show();
	}

	public virtual void UpdateHealthBar()
	{
		float healthFraction = playerController.healthPoints / 100f;
		if (healthFraction >= 1f && hideHealthBarIfFit)
		{
			if (NGUITools.GetActive(healthBar.gameObject))
			{
				NGUITools.SetActive(healthBar.gameObject, false);
			}
			return;
		}
		if (healthFraction > 0f)
		{
			if (!NGUITools.GetActive(healthBar.gameObject))
			{
				NGUITools.SetActive(healthBar.gameObject, true);
			}
			healthBar.Set(healthFraction);
			// The low colour is used at or below 0.4, so 40 health points (0.4) already shows
			// lowHealthColor while 41 shows fullHealthColor.
			Color color = ((!(healthFraction > 0.4f)) ? lowHealthColor : fullHealthColor);
			// Only the RGB channels are replaced, and the widget's current alpha is kept.
			healthBar.foregroundWidget.color = new Color(color.r, color.g, color.b, healthBar.foregroundWidget.color.a);
		}
		else
		{
			NGUITools.SetActive(healthBar.gameObject, false);
		}
	}

	public void UpdateArmorBar()
	{
		float armorFraction = playerController.armorPoints / 100f;
		if (armorFraction > 0f)
		{
			if (!NGUITools.GetActive(armorBar.gameObject))
			{
				NGUITools.SetActive(armorBar.gameObject, true);
			}
			armorBar.Set(armorFraction);
		}
		else
		{
			NGUITools.SetActive(armorBar.gameObject, false);
		}
	}

	private UIMultiAlphaTween BeginTweenAlpha(float targetAlpha, float maxDuration)
	{
		UIMultiAlphaTween alphaTween = UITweener.Begin<UIMultiAlphaTween>(CachedGameObject, 0f);
		float alphaDistance = Mathf.Abs(alphaTween.alpha - targetAlpha);
		alphaTween.ignoreTimeScale = false;
		// Duration scales with the remaining alpha distance. Fading from 0.3 to 1 with a 0.5
		// maximum takes 0.35 seconds, and a tween already at its target takes zero.
		alphaTween.duration = alphaDistance * maxDuration;
		alphaTween.from = alphaTween.alpha;
		alphaTween.to = targetAlpha;
		alphaTween.ResetToBeginning();
		alphaTween.PlayForward();
		return alphaTween;
	}
}
