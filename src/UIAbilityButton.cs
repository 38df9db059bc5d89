/*
 * Turns pointer input on an ability button into callbacks. Press and release report
 * onAbilityClicked with a normalized aim offset and the hold time. Holding longer than 0.2 s, or
 * starting a drag, reports BEGIN_DRAG. Dragging moves a handle inside a circular cast area and
 * reports DRAG, and ending reports END_DRAG. Only the pointer that began the press is followed, by
 * keeping its PointerEventData. OnEnable resets the press state and measures the radius from the
 * cast area image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIAbilityButton : CachedMonoBehaviour,
IPointerDownHandler, IPointerUpHandler,
IBeginDragHandler, IDragHandler, IEndDragHandler
{	
	/// <summary>
	/// For DRAG, pos is the handle offset divided by handlerRadius, so its length is at most 1.
	/// BEGIN_DRAG and END_DRAG pass zero.
	/// </summary>
	public delegate void OnAbilityAreaStateChanged(UIAbilityButton uiAbilityButton, EAbilityState state, Vector2 pos);

	/// <summary>
	/// time is the seconds between press and release.
	/// </summary>
	public delegate void OnAbilityClicked(Vector2 pos, float time);

	[SerializeField] protected GameObject castAreaGroup;
	[SerializeField] protected Transform castHandlerTransform;

	public GameObject tweenTarget;
	public bool useDifferentSpriteSizes = false;

	public Vector2 pressedSpriteSize = Vector2.zero;
	public Vector2 normalSpriteSize = Vector2.zero;

	private Camera parentCamera;
	private CanvasScaler parentCanvasScaler;

	[System.NonSerialized] protected float mPressedTime = 0f;
	[System.NonSerialized] protected bool mPressed = false;
	[System.NonSerialized] protected bool mDragging = false;

	public bool ShowRadius = true;

	private bool isActive = true;
	public bool IsActive
	{
		get { return isActive; }
		set
		{
			isActive = value;
			// Setting the value either way sends END_DRAG when ShowRadius is on and the component
			// is enabled, because a null eventData passes OnEndDrag's filter.
			OnEndDrag(null);
		}
	}

	private PointerEventData pointerEventData;

	private Coroutine PressTimerCoroutine;

	public OnAbilityClicked onAbilityClicked;
	public OnAbilityAreaStateChanged onAbilityAreaStateChanged;

	protected Camera ParentCamera
	{
		get
		{
			// Found in the parents once and then cached. Unity's null test repeats the search if
			// the camera is destroyed or was never found.
			parentCamera = parentCamera ? parentCamera : GetComponentInParent<Camera>();
			return parentCamera;
		}
	}
	protected CanvasScaler ParentCanvasScaler
	{
		get
		{
			parentCanvasScaler = parentCanvasScaler ? parentCanvasScaler : GetComponentInParent<CanvasScaler>();
			return parentCanvasScaler;
		}
	}

	/// <summary>
	/// The default of 2 holds only until OnEnable finds an Image on castAreaGroup.
	/// </summary>
	protected float handlerRadius = 2f;

	protected void OnEnable()
	{
		this.StopCoroutineSafely(PressTimerCoroutine);
		SetUIActive(false);
		mPressed = false;
		pointerEventData = null;

		if (castAreaGroup != null)
		{
			Image castAreaImage = castAreaGroup.GetComponent<Image>();
			if (castAreaImage)
			{
				// Half of the smaller side, so a 300x200 rect gives 100.
				handlerRadius = Mathf.Min(castAreaImage.rectTransform.rect.width, castAreaImage.rectTransform.rect.height) * 0.5f;
			}
		}
	}

	public void SetUIActive(bool uiActive)
	{
		if (castAreaGroup)
		{
			castAreaGroup.SetActive(uiActive);
		}
		if (castHandlerTransform)
		{
			castHandlerTransform.gameObject.SetActive(uiActive);
		}

		// Whichever state is set, the local player's ability positioning is hidden when that chain
		// exists.
		if (GameLogic.Instance && GameLogic.Instance.LocalPlayer && GameLogic.Instance.LocalPlayer.AnimatorController && GameLogic.Instance.LocalPlayer.AnimatorController.AbilityPositioning)
		{
			GameLogic.Instance.LocalPlayer.AnimatorController.AbilityPositioning.Hide();
		}
	}

	protected virtual void OnPress(bool isPressed, PointerEventData eventData)
	{
		// While inactive, new presses are ignored, but releases still pass so a press begun while
		// active can finish.
		if (!IsActive && isPressed)
		{
			return;
		}

		// A pending hold timer is cancelled on both press and release.
		this.StopCoroutineSafely(PressTimerCoroutine);
		if (ShowRadius)
		{
			SetUIActive(isPressed);
		}

		if (isPressed)
		{
			// A second pointer pressing while one is held is ignored, and only the first pointer's
			// data is kept.
			if (!mPressed)
			{
				pointerEventData = eventData;
				mPressed = true;
				if (ShowRadius)
				{
					castHandlerTransform.localPosition = Vector3.zero;
				}
				mPressedTime = Time.time;

				PressTimerCoroutine = StartCoroutine(PressTimer());
			}
		}
		else if (mPressed && pointerEventData.pointerId == eventData.pointerId)
		{
			// A release from another pointer doesn't end the press.
			mPressed = false;
			pointerEventData = null;
			// With the handle at (50,0) and a radius of 100, this gives (0.5,0,0). Without the
			// radius UI it gives zero.
			var pos = ShowRadius ? castHandlerTransform.localPosition / handlerRadius : Vector3.zero;
			if (onAbilityClicked != null)
			{
				onAbilityClicked(pos, Time.time - mPressedTime);
			}
		}

		if (useDifferentSpriteSizes)
		{
			if (tweenTarget != null)
			{
				Image img = tweenTarget.GetComponent<Image>();
				if (img != null)
				{
					// Sizes are truncated to whole numbers before they are applied.
					img.rectTransform.sizeDelta = new Vector2(((isPressed) ? (int)pressedSpriteSize.x : (int)normalSpriteSize.x), ((isPressed) ? (int)pressedSpriteSize.y : (int)normalSpriteSize.y));
				}
			}
		}
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		if (!IsActive)
		{
			OnEndDrag(null);
			return;
		}

		if (ShowRadius && castHandlerTransform != null)
		{
			// The handle follows the pointer's absolute screen position. That position goes
			// through the parent camera into the handle parent's local space, z is flattened, and
			// the result is clamped to the radius.
			var ray = ParentCamera.ScreenPointToRay(pointerEventData.position);
			var newPoint = castHandlerTransform.parent.InverseTransformPoint(ray.origin);
			newPoint.z = 0f;
			castHandlerTransform.localPosition = Vector3.ClampMagnitude(newPoint, handlerRadius);
			if (onAbilityAreaStateChanged != null)
			{
				onAbilityAreaStateChanged(this, EAbilityState.DRAG, castHandlerTransform.localPosition / handlerRadius);
			}
		}
	}

	private IEnumerator PressTimer()
	{
		float time = 0f;

		while (true)
		{
			time += Time.deltaTime;
			// Hold time builds up from Time.deltaTime each frame. A release before 0.2 s cancels
			// the coroutine, so BEGIN_DRAG is not sent.
			if (time > 0.2f)
			{
				if (onAbilityAreaStateChanged != null)
				{
					onAbilityAreaStateChanged(this, EAbilityState.BEGIN_DRAG, Vector3.zero);
				}
				yield break;
			}
			yield return null;
		}
	}

	#region IPointerDownHandler implementation
	public void OnPointerDown(PointerEventData eventData)
	{
		OnPress(true, eventData);
	}
	#endregion

	#region IPointerUpHandler implementation
	public void OnPointerUp(PointerEventData eventData)
	{
		OnPress(false, eventData);
	}
	#endregion

	#region IBeginDragHandler implementation
	public void OnBeginDrag(PointerEventData eventData)
	{
		// The check is by reference, so only the PointerEventData object saved at press time
		// passes.
		if (!ShowRadius || !enabled || eventData != pointerEventData)
			return;
		mDragging = true;
		if (onAbilityAreaStateChanged != null)
		{
			onAbilityAreaStateChanged(this, EAbilityState.BEGIN_DRAG, Vector3.zero);
		}
	}
	#endregion

	#region IDragHandler implementation
	public void OnDrag(PointerEventData eventData)
	{
		if (!ShowRadius || !enabled || eventData != pointerEventData)
			return;
		if (ParentCanvasScaler != null)
		{
			OnDragDropMove(eventData.delta * ParentCanvasScaler.referencePixelsPerUnit);
		}
		else
		{
			OnDragDropMove(eventData.delta);
		}
	}
	#endregion

	#region IEndDragHandler implementation
	public void OnEndDrag(PointerEventData eventData)
	{
		// Passes for a null eventData, for the pressed pointer's data, or when a drag is marked
		// but the press was already released and pointerEventData cleared.
		if (!ShowRadius || !enabled || (eventData != null && eventData != pointerEventData && !(mDragging && pointerEventData == null)))
			return;
		mDragging = false;
		if (onAbilityAreaStateChanged != null)
		{
			onAbilityAreaStateChanged(this, EAbilityState.END_DRAG, Vector3.zero);
		}
	}
	#endregion
}
