using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tooltip of the end screen's medals: a tap on a medal shows its title beside it, a tap on the
/// same medal hides it.
/// </summary>
public class MedalCellTooltipGUIController : CachedMonoBehaviour
{
	[SerializeField]
	protected Text tooltipText;

	private MedalCellGUIController shownCell;

	public void SetupTooltipController(List<MedalCellGUIController> cells)
	{
		Hide();
		foreach (MedalCellGUIController cell in cells)
		{
			cell.OnButtonClickAction = OnMedalClicked;
		}
	}

	public void ClearTooltipController(List<MedalCellGUIController> cells)
	{
		Hide();
		foreach (MedalCellGUIController cell in cells)
		{
			cell.OnButtonClickAction = null;
		}
	}

	private void OnMedalClicked(MedalCellGUIController cell)
	{
		if (shownCell == cell)
		{
			Hide();
			return;
		}

		shownCell = cell;
		CachedTransform.position = cell.CachedTransform.position;
		tooltipText.InitializeLabelWithTextSafely(GameStrings.MedalTitle(cell.MedalType));
		CachedGameObject.SetActive(true);
	}

	private void Hide()
	{
		shownCell = null;
		CachedGameObject.SetActive(false);
	}
}
