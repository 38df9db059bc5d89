/*
 * Builds the achievements screen. On enable it hides the grid, shows a loading indicator and asks
 * AchievementsData for the achievement states. The callback hides the indicator, and when it
 * receives a list, Setup fills the grid. Setup clones one cell per state and orders the states by
 * each achievement's sortingOrder before giving each cell its state. It then repositions the grid
 * and fits the drag collider to the grid's bounds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementsUIManager : ScreenUIManager
{
	[SerializeField]
	protected UITexture bgTexture;

	[SerializeField]
	protected UISprite bgContentUISprite;

	[SerializeField]
	protected UIGridExt achievementsUIGridExt;

	[SerializeField]
	protected UIScrollView achievementsUIScrollView;

	[SerializeField]
	protected BoxCollider dragScrollViewBoxCollider;

	[SerializeField]
	protected UILabel screenTitle;

	protected override void DoOnEnable()
	{
		bgTexture.mainTexture = ScreensManager.renderedSnapshot;
		base.DoOnEnable();
		TopBarUIManager.Instance.Show();
		TutorialUIManager.Instance.Hide();
		// The grid stays hidden until Setup runs, so a null result from the callback leaves only
		// the title and top bar on screen.
		NGUITools.SetActive(achievementsUIGridExt.gameObject, false);
		UILoadingIndicatorFactory.Show(true, true);
		GameObjectSingletone<AchievementsData>.Instance.GetAchievementsStates(delegate(List<AchievementState> states)
		{
			UILoadingIndicatorFactory.Hide();
			if (states != null)
			{
				Setup(states);
			}
		});
		screenTitle.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Achievement_ScreenTitle));
	}

	private void Setup(List<AchievementState> states)
	{
		NGUITools.SetActive(achievementsUIGridExt.gameObject, true);
		List<GameObject> cells = UIManager.CloneChildrens(achievementsUIGridExt.transform, states.Count);
		if (cells != null)
		{
			states = (from state in states
				orderby GameObjectSingletone<AchievementsData>.Instance.GetAchievementById(state.id).sortingOrder
				select state).ToList();
			// The loop runs to the shorter of the two lists, so a cloned count that differs from
			// states.Count cannot index past either list.
			for (int i = 0; i < cells.Count && i < states.Count; i++)
			{
				AchievementCellUIController cell = cells[i].GetComponent<AchievementCellUIController>();
				if (cell)
				{
					cell.Setup(states[i]);
				}
			}
			achievementsUIGridExt.Reposition();
			SetupDragScrollViewBoxCollider(achievementsUIGridExt.transform);
		}
		achievementsUIScrollView.ResetPosition();
	}

	protected void SetupDragScrollViewBoxCollider(Transform contentGroupTransform)
	{
		if (contentGroupTransform && contentGroupTransform.parent)
		{
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(contentGroupTransform.parent, contentGroupTransform, false, true);
			// The collider takes only the x/y extent of the grid relative to its parent, so drags
			// anywhere over the content move the scroll view.
			dragScrollViewBoxCollider.center = new Vector3(bounds.center.x, bounds.center.y, 1f);
			dragScrollViewBoxCollider.size = new Vector3(bounds.size.x, bounds.size.y, 0f);
		}
	}

	protected override bool OnAndroidBackButton()
	{
		base.OnAndroidBackButton();
		// Back pops this screen and returns true so the press counts as handled.
		ScreensManager.Instance.PopScreen(0f, 0.5f, false);
		return true;
	}
}
