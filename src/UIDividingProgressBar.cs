/*
 * Splits a bar into equal cells and fills each cell by its share of an overall value from 0 to 1.
 * SetupBar sizes and centres the grid, clones cell objects from the grid's existing child, and
 * stores the cells by index. SetValue then refills the stored cells.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIDividingProgressBar : CachedMonoBehaviour
{
	[SerializeField]
	protected UIGridExt cellsUIGridExt;

	[SerializeField]
	protected float separateWidth = 3f;

	/// <summary>
	/// Keyed by cell index; SetValue walks the keys in sorted order.
	/// </summary>
	private Dictionary<int, UIDividingProgressBarCell> cellsControllers = new Dictionary<int, UIDividingProgressBarCell>();

	public void SetupBar(Vector2 barSize, int cellsCount, float value)
	{
		cellsUIGridExt.cellWidth = barSize.x / cellsCount;
		// Centres the grid: 4 cells of width 50 start at -4*0.5*50+25 = -75, so cell centres run
		// from -75 to 75.
		cellsUIGridExt.transform.localPosition = new Vector3((0f - cellsCount) * 0.5f * cellsUIGridExt.cellWidth + cellsUIGridExt.cellWidth * 0.5f, cellsUIGridExt.transform.localPosition.y, cellsUIGridExt.transform.localPosition.z);
		// With a bar width of 200, 4 cells and a separator of 3, this gives (200+9)/4 = 52.25,
		// rounded to 52; the foreground shrinks by twice the separator on each axis.
		Vector2 cellSize = new Vector2(Mathf.RoundToInt((barSize.x + (cellsCount - 1) * separateWidth) / cellsCount), barSize.y);
		Vector2 fgSize = new Vector2(cellSize.x - separateWidth * 2f, cellSize.y - separateWidth * 2f);
		float cellShare = 1f / cellsCount;
		int fullCellCount = Mathf.FloorToInt(value / cellShare);
		// Without a template child nothing is cloned and the grid is not repositioned.
		if (!(cellsUIGridExt.transform.childCount > 0))
		{
			return;
		}
		List<GameObject> cellObjects = UIManager.CloneChildrens(cellsUIGridExt.transform, cellsCount);
		if (cellObjects != null && cellObjects.Count > 0)
		{
			cellsControllers.Clear();
			for (int i = 0; i < cellObjects.Count; i++)
			{
				UIDividingProgressBarCell cell = cellObjects[i].GetComponent<UIDividingProgressBarCell>();
				if (cell)
				{
					cell.SetupCell(cellSize, fgSize);
					// A value of 0.6 with 4 cells has a share of 0.25: cells 0 and 1 are full,
					// cell 2 gets (0.6-0.5)/0.25 = 0.4, and cell 3 clamps to 0.
					cell.SetValue(Mathf.Clamp01((i < fullCellCount) ? 1f : ((value - i * cellShare) / cellShare)));
					cellsControllers[i] = cell;
				}
			}
		}
		cellsUIGridExt.Reposition();
	}

	public void SetValue(float value)
	{
		if (cellsControllers == null || cellsControllers.Count <= 0)
		{
			return;
		}
		float cellShare = 1f / cellsControllers.Count;
		int fullCellCount = Mathf.FloorToInt(value / cellShare);
		List<int> cellIndices = cellsControllers.Keys.ToList();
		cellIndices.Sort();
		for (int i = 0; i < cellIndices.Count; i++)
		{
			UIDividingProgressBarCell cell = cellsControllers[cellIndices[i]];
			if (cell)
			{
				cell.SetValue(Mathf.Clamp01((i < fullCellCount) ? 1f : ((value - i * cellShare) / cellShare)));
			}
		}
	}
}
