using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial overlay: a mentor with a message, a finger and an arrow placed at screen points,
/// a collider that blocks input, and UI elements lifted above the overlay while they are selected.
/// </summary>
public class TutorialUIManager : UIManager
{
	private static TutorialUIManager instance;

	public Transform mentorBottom;
	public Transform mentorTopLeft;

	[SerializeField]
	protected GameObject contentGroup;

	[SerializeField]
	protected UIWidget mentorWidget;

	[SerializeField]
	protected UILabel mentorLabel;

	[SerializeField]
	protected UISprite fingerTouchSprite;

	[SerializeField]
	protected UISprite arrowSprite;

	[SerializeField]
	protected BoxCollider blockCollider;

	[SerializeField]
	protected Transform selectedElementsGroup;

	// Where each lifted element came from.
	private readonly List<KeyValuePair<Transform, Transform>> selectedElements = new List<KeyValuePair<Transform, Transform>>();

	public static TutorialUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<TutorialUIManager>();
			}

			return instance;
		}
	}

	public bool HasArrow
	{
		get { return NGUITools.GetActive(arrowSprite.gameObject); }
	}

	public bool HasSelectedElement
	{
		get { return selectedElements.Count > 0; }
	}

	protected override void Awake()
	{
		base.Awake();
		NGUITools.SetActive(contentGroup, false);
	}

	private static UIWidget.Pivot ToPivot(EPivot pivot)
	{
		return pivot == EPivot.Bottom || pivot == EPivot.BOTTOM ? UIWidget.Pivot.Bottom : UIWidget.Pivot.Center;
	}

	private Vector3 ScreenToWorld(Vector3 screenPosition)
	{
		Camera overlayCamera = mCamera != null ? mCamera : Camera.main;
		return overlayCamera != null ? overlayCamera.ScreenToWorldPoint(screenPosition) : screenPosition;
	}

	// Shows the overlay with every part hidden.
	public void Setup()
	{
		NGUITools.SetActive(contentGroup, true);
		HideMentor();
		HideFingerTouch();
		HideArrow();
		SetActiveCollider(true);
	}

	public void Hide()
	{
		UnselectCurrentUIElements();
		NGUITools.SetActive(contentGroup, false);
	}

	public void SetActiveCollider(bool active)
	{
		blockCollider.enabled = active;
	}

	public void ShowMentor(string message, EPivot pivot, Vector2 screenPosition)
	{
		ShowMentor(message, ToPivot(pivot), screenPosition, false);
	}

	/// <summary>
	/// The message is a localization key or a text (a text shows as it is).
	/// </summary>
	public void ShowMentor(string message, UIWidget.Pivot pivot, Vector2 screenPosition, bool animated)
	{
		NGUITools.SetActive(contentGroup, true);
		NGUITools.SetActive(mentorWidget.gameObject, true);
		mentorWidget.pivot = pivot;
		mentorWidget.cachedTransform.position = ScreenToWorld(screenPosition);
		mentorLabel.InitializeLabelWithTextSafely(message);
		if (animated)
		{
			UIMultiAlphaTween.Begin(mentorWidget.gameObject, 0.3f, 1f);
		}
	}

	public void ShowMentorWithTutorialAnchor(string message, EPivot pivot, Transform anchor)
	{
		NGUITools.SetActive(contentGroup, true);
		NGUITools.SetActive(mentorWidget.gameObject, true);
		mentorWidget.pivot = ToPivot(pivot);
		mentorWidget.cachedTransform.position = anchor.position;
		mentorLabel.InitializeLabelWithTextSafely(message);
	}

	public void HideMentor(bool animated = false)
	{
		if (animated && NGUITools.GetActive(mentorWidget.gameObject))
		{
			UIMultiAlphaTween.Begin(mentorWidget.gameObject, 0.3f, 0f).SetOnFinished(() => NGUITools.SetActive(mentorWidget.gameObject, false));
			return;
		}

		NGUITools.SetActive(mentorWidget.gameObject, false);
	}

	public void ShowFingerTouch(Vector3 screenPosition, EPivot pivot, Vector2 offset = default(Vector2))
	{
		ShowFingerTouch(screenPosition, ToPivot(pivot), offset, false);
	}

	public void ShowFingerTouch(Camera targetCamera, Transform target, EPivot pivot)
	{
		ShowFingerTouch(targetCamera.WorldToScreenPoint(target.position), pivot);
	}

	/// <summary>
	/// Places the finger at the screen point, moved by offset (a share of the screen's height).
	/// </summary>
	public void ShowFingerTouch(Vector3 screenPosition, UIWidget.Pivot pivot, Vector2 offset, bool animated)
	{
		NGUITools.SetActive(contentGroup, true);
		NGUITools.SetActive(fingerTouchSprite.gameObject, true);
		fingerTouchSprite.pivot = pivot;
		fingerTouchSprite.cachedTransform.position = ScreenToWorld(screenPosition + (Vector3)(offset * Screen.height));
		if (animated)
		{
			UIMultiAlphaTween.Begin(fingerTouchSprite.gameObject, 0.3f, 1f);
		}
	}

	public void HideFingerTouch()
	{
		NGUITools.SetActive(fingerTouchSprite.gameObject, false);
	}

	/// <summary>
	/// Points the arrow at the screen point, moved by offset in pixels.
	/// </summary>
	public void ShowArrow(Vector3 screenPosition, UIWidget.Pivot pivot, Vector2 offset)
	{
		NGUITools.SetActive(contentGroup, true);
		NGUITools.SetActive(arrowSprite.gameObject, true);
		arrowSprite.pivot = pivot;
		arrowSprite.cachedTransform.position = ScreenToWorld(screenPosition + (Vector3)offset);
	}

	public void HideArrow()
	{
		NGUITools.SetActive(arrowSprite.gameObject, false);
	}

	/// <summary>
	/// One more arrow, beside the overlay's own, pointing at the screen point moved by offset in
	/// pixels (an object of the world); HideArrow3D takes it away.
	/// </summary>
	public Transform ShowArrow3D(Vector3 screenPosition, UIWidget.Pivot pivot, Vector2 offset, bool animated)
	{
		NGUITools.SetActive(contentGroup, true);
		UISprite arrow = Instantiate(arrowSprite, arrowSprite.cachedTransform.parent, false);
		NGUITools.SetActive(arrow.gameObject, true);
		arrow.pivot = pivot;
		arrow.cachedTransform.position = ScreenToWorld(screenPosition + (Vector3)offset);
		if (animated)
		{
			UIMultiAlphaTween.Begin(arrow.gameObject, 0.3f, 1f);
		}
		return arrow.cachedTransform;
	}

	public void HideArrow3D(Transform arrow)
	{
		if (arrow != null)
		{
			Destroy(arrow.gameObject);
		}
	}

	/// <summary>
	/// Lifts the elements above the overlay; the ones selected before go back first.
	/// </summary>
	public void SelectUIElements(Transform[] elements)
	{
		UnselectCurrentUIElements();
		foreach (Transform element in elements)
		{
			if (element != null)
			{
				selectedElements.Add(new KeyValuePair<Transform, Transform>(element, element.parent));
				element.SetParent(selectedElementsGroup, true);
			}
		}
	}

	public void UnselectCurrentUIElements(bool animated = false)
	{
		foreach (KeyValuePair<Transform, Transform> selected in selectedElements)
		{
			if (selected.Key != null)
			{
				selected.Key.SetParent(selected.Value, true);
			}
		}

		selectedElements.Clear();
	}
}
