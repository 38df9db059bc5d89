using UnityEngine;

/// <summary>
/// A circle of that radius drawn on the ground around its object: an ability's reach or the area
/// of its effect.
/// </summary>
public class DrawCircle : MonoBehaviour
{
	public float radius;
}
