using UnityEngine;

/// <summary>
/// UIAlignemt2D for Unity UI: the children are lined up by their rectangles; UpdateObject lines
/// them up at once.
/// </summary>
public class UnityUIAligment2D : UIAlignemt2D, IUpdated
{
	public void UpdateObject()
	{
		Align();
	}

	protected override Bounds CellBounds(Transform cell)
	{
		RectTransform rectTransform = cell as RectTransform;
		return rectTransform != null ? new Bounds(cell.localPosition + (Vector3)rectTransform.rect.center, rectTransform.rect.size) : new Bounds(cell.localPosition, Vector3.zero);
	}
}
