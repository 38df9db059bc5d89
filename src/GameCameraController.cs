using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The match's camera: it looks down on its target (the local player) from its angle and distance,
/// following it.
/// </summary>
public class GameCameraController : CachedMonoBehaviour
{
	public Camera mCamera;

	[SerializeField]
	protected Vector3 targetOffset = new Vector3(0f, 14f, -8f);

	private Transform target;

	public Vector3 eulerAngles
	{
		get { return CachedTransform.eulerAngles; }
	}

	protected override void Awake()
	{
		base.Awake();
		CachedTransform.rotation = Quaternion.LookRotation(-targetOffset);
		MessageSystem.AttachListener<OnCameraTargetSetMessage>(OnCameraTargetSet);
	}

	private void OnDestroy()
	{
		MessageSystem.DetachListener<OnCameraTargetSetMessage>(OnCameraTargetSet);
	}

	private void OnCameraTargetSet(OnCameraTargetSetMessage message)
	{
		target = message.target != null ? message.target.transform : null;
		// It stands over its target at once, so that what is in view is known in this frame.
		LateUpdate();
	}

	private void LateUpdate()
	{
		if (target != null)
		{
			CachedTransform.position = target.position + targetOffset;
		}
	}
}
