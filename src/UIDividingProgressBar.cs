using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A bar drawn as equal cells, each filled in order from left to right.
/// </summary>
public class UIDividingProgressBar : CachedMonoBehaviour
{
	[SerializeField]
	protected UIGridExt cellsUIGridExt;

	[SerializeField]
	protected float separateWidth = 3f;

	private Dictionary<int, UIDividingProgressBarCell> cellsControllers = new Dictionary<int, UIDividingProgressBarCell>();

	public void SetupBar(Vector2 barSize, int cellsCount, float value)
	{
		// Each grid slot gets an equal share of the width; cellsCount must be above zero.
		cellsUIGridExt.cellWidth = barSize.x / (float)cellsCount;
		// Shifts the grid left by half the bar minus half a cell so the row is centred. Example:
		// width 300, 3 cells gives 100 each and an offset of -100.
		cellsUIGridExt.transform.localPosition = new Vector3((0f - (float)cellsCount) * 0.5f * cellsUIGridExt.cellWidth + cellsUIGridExt.cellWidth * 0.5f, cellsUIGridExt.transform.localPosition.y, cellsUIGridExt.transform.localPosition.z);
		// Cell width adds back the gaps between cells. Example: width 300, 3 cells, gap 3 gives
		// round(306/3) = 102.
		Vector2 vector = new Vector2((float)Mathf.RoundToInt((barSize.x + (float)(cellsCount - 1) * separateWidth) / (float)cellsCount), barSize.y);
		Vector2 fgSize = new Vector2(vector.x - separateWidth * 2f, vector.y - separateWidth * 2f);
		float num = 1f / (float)cellsCount;
		// Cells before this index are full. Example: value 0.5 with 3 cells gives 1 full cell, the
		// next at 0.5 and the last at 0.
		int num2 = Mathf.FloorToInt(value / num);
		// The first child is the template to clone; with none the bar is left unchanged.
		if (!(cellsUIGridExt.transform.childCount > 0))
		{
			return;
		}
		List<GameObject> list = UIManager.CloneChildrens(cellsUIGridExt.transform, cellsCount);
		if (list != null && list.Count > 0)
		{
			// The controllers are rebuilt only if cloning returned objects, so an empty result
			// keeps the old cells.
			cellsControllers.Clear();
			for (int i = 0; i < list.Count; i++)
			{
				GameObject gameObject = list[i];
				UIDividingProgressBarCell component = gameObject.GetComponent<UIDividingProgressBarCell>();
				if ((bool)component)
				{
					component.SetupCell(vector, fgSize);
					component.SetValue(Mathf.Clamp01((i < num2) ? 1f : ((value - (float)i * num) / num)));
					cellsControllers[i] = component;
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
		float num = 1f / (float)cellsControllers.Count;
		int num2 = Mathf.FloorToInt(value / num);
		// Keys are sorted so fill order follows cell index, not dictionary order.
		List<int> list = cellsControllers.Keys.ToList();
		list.Sort();
		for (int i = 0; i < list.Count; i++)
		{
			UIDividingProgressBarCell uIDividingProgressBarCell = cellsControllers[list[i]];
			if ((bool)uIDividingProgressBarCell)
			{
				uIDividingProgressBarCell.SetValue(Mathf.Clamp01((i < num2) ? 1f : ((value - (float)i * num) / num)));
			}
		}
	}
}
