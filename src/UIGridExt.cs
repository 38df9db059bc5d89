using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI grid that also lists the cells it places and adds cells from a prefab.
/// </summary>
public class UIGridExt : UIGrid
{
	/// <summary>
	/// The cells in the order the grid places them; inactive ones are left out when hideInactive.
	/// </summary>
	public List<Transform> GetSortedCells()
	{
		List<Transform> cells = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (!hideInactive || child.gameObject.activeSelf)
			{
				cells.Add(child);
			}
		}

		return cells;
	}

	/// <summary>
	/// Adds a copy of the prefab as the last cell; reposition places the cells at once.
	/// </summary>
	public GameObject AddCell(GameObject cellPrefab, bool reposition)
	{
		GameObject cell = Instantiate(cellPrefab, transform);
		if (reposition)
		{
			Reposition();
		}

		return cell;
	}
}
