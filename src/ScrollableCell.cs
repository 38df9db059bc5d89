using UnityEngine;

/// <summary>
/// A cell of a scrolled Unity UI list that ScrollBarPool turns on only near the view; the cell
/// keeps its place in the layout, only its content goes on and off.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class ScrollableCell : CachedMonoBehaviour
{
	[SerializeField] protected GameObject content;

	private readonly Vector3[] corners = new Vector3[4];

	public void EnableCell(bool enable)
	{
		content.SetActive(enable);
	}

	/// <summary>
	/// Whether the cell's rectangle reaches into the band between the two world heights.
	/// </summary>
	public bool IsCellInBound(float bottom, float top)
	{
		((RectTransform)CachedTransform).GetWorldCorners(corners);
		return corners[1].y >= bottom && corners[0].y <= top;
	}
}
