using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lines up the active children of its object along a direction, each by the box of its widgets,
/// with spacing between them, the line centred on the object. It does so on the first frame it is
/// enabled, then turns itself off: enable it again to line them up again.
/// </summary>
public class UIAlignemt2D : CachedMonoBehaviour
{
	[SerializeField] protected Vector2 direction = Vector2.right;
	[SerializeField] protected float spacing;

	private void LateUpdate()
	{
		Align();
		enabled = false;
	}

	protected void Align()
	{
		List<KeyValuePair<Transform, Bounds>> cells = new List<KeyValuePair<Transform, Bounds>>();
		float position = spacing / 2f;
		foreach (Transform child in CachedTransform)
		{
			if (child.gameObject.activeSelf)
			{
				Bounds bounds = CellBounds(child);
				cells.Add(new KeyValuePair<Transform, Bounds>(child, bounds));
				position -= (Mathf.Abs(Vector2.Dot(bounds.size, direction)) + spacing) / 2f;
			}
		}

		foreach (KeyValuePair<Transform, Bounds> cell in cells)
		{
			float size = Mathf.Abs(Vector2.Dot(cell.Value.size, direction));
			cell.Key.localPosition += (Vector3)(direction * (position + size / 2f - Vector2.Dot(cell.Value.center, direction)));
			position += size + spacing;
		}
	}

	// The child's box in this object's space.
	protected virtual Bounds CellBounds(Transform cell)
	{
		return NGUIMath.CalculateRelativeWidgetBounds(CachedTransform, cell, false, true);
	}
}
