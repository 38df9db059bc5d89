using UnityEngine;

/// <summary>
/// Turns its object about the vertical axis while a finger drags across the screen.
/// </summary>
public class TouchDragRotation : MonoBehaviour
{
	[SerializeField]
	protected float degreesPerPixel = 0.5f;

	public bool IsEnabled { get; set; } = true;

	private void Update()
	{
		if (IsEnabled && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
		{
			transform.Rotate(0f, -Input.GetTouch(0).deltaPosition.x * degreesPerPixel, 0f);
		}
	}
}
