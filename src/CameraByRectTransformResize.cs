using UnityEngine;

/// <summary>
/// Fits a camera's viewport to a screen-space rect, so a 3D model is drawn only over that part of
/// the screen.
/// </summary>
public class CameraByRectTransformResize : MonoBehaviour
{
	[SerializeField]
	protected Camera targetCamera;

	[SerializeField]
	protected RectTransform targetRectTransform;

	private readonly Vector3[] corners = new Vector3[4];

	public void SetupCamera()
	{
		// The corners of an overlay canvas's rect are screen pixels: bottom-left and top-right.
		targetRectTransform.GetWorldCorners(corners);
		Vector3 size = corners[2] - corners[0];
		targetCamera.rect = new Rect(corners[0].x / Screen.width, corners[0].y / Screen.height, size.x / Screen.width, size.y / Screen.height);
	}
}
