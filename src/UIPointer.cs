using UnityEngine;

/// <summary>
/// An on-screen pointer at a target of the world: over it while it is in view, else at the screen's
/// border towards it, with its arrow turned that way.
/// </summary>
public class UIPointer : CachedMonoBehaviour
{
	[SerializeField]
	protected Transform arrowTransform;

	[SerializeField]
	protected float screenBorder = 60f;

	protected UIRoot mRoot;

	public Transform Target { get; set; }

	public void UpdatePointer()
	{
		if (mRoot == null)
		{
			mRoot = NGUITools.FindInParents<UIRoot>(CachedGameObject);
		}

		// Viewport coordinates centred on the screen and scaled to the root; a target behind the
		// camera is pointed at the other way.
		Vector3 viewport = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(Target.position);
		Vector2 position = new Vector2((viewport.x - 0.5f) * mRoot.ActiveWidth, (viewport.y - 0.5f) * mRoot.activeHeight);
		if (viewport.z < 0f)
		{
			position = -position;
		}

		// How far past the border the target is, e.g. 2 for twice as far from the centre as the
		// border: the pointer is then pulled back onto the border along the same line.
		float beyondBorder = Mathf.Max(Mathf.Abs(position.x) / (mRoot.ActiveWidth * 0.5f - screenBorder),
			Mathf.Abs(position.y) / (mRoot.activeHeight * 0.5f - screenBorder));
		bool inView = viewport.z > 0f && beyondBorder <= 1f;
		if (!inView)
		{
			position /= beyondBorder;
		}

		CachedTransform.localPosition = position;
		arrowTransform.gameObject.SetActive(!inView);
		arrowTransform.localEulerAngles = Vector3.forward * Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
	}
}
