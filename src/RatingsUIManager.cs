using UnityEngine;

/// <summary>
/// The ratings screen (ScreensManager.RATINGS_UI_SCREEN_NAME): a tab for each rating, the daily one
/// first. The chosen tab's header shows as active and its content loads; the other tabs' headers are
/// the buttons that choose them. While a bottom banner is shown the content is scaled down to leave
/// it room.
/// </summary>
public class RatingsUIManager : ScreenUIManager
{
	[SerializeField]
	protected RatingsContentTab[] ratingsContentTabs;

	[SerializeField]
	protected Transform contentGroupTransform;

	[SerializeField]
	protected float scalingForBottomBanner = 0.85f;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		TopBarUIManager.Instance.Show();
		for (int i = 0; i < ratingsContentTabs.Length; i++)
		{
			string title = GameStrings.GetLocalizedRatingTabTitle(ratingsContentTabs[i].ratingType);
			ratingsContentTabs[i].activeTabTitleUILabel.InitializeLabelWithTextSafely(title);
			ratingsContentTabs[i].noActiveTabTitleUILabel.InitializeLabelWithTextSafely(title);
		}

		ActivateTab(ERatingType.daily);
	}

	protected override void DoOnDisable()
	{
		if (AdvertiseManager.Instance.HasBottomBanner)
		{
			AdvertiseManager.Instance.HideBottomBanner();
		}

		base.DoOnDisable();
	}

	protected override bool OnAndroidBackButton()
	{
		base.OnAndroidBackButton();
		ScreensManager.Instance.PopScreen();
		return true;
	}

	/// <summary>
	/// Shows the tab of the rating; the others' contents are hidden first.
	/// </summary>
	public void ActivateTab(ERatingType ratingType)
	{
		RatingsContentTab shownTab = null;
		for (int i = 0; i < ratingsContentTabs.Length; i++)
		{
			RatingsContentTab tab = ratingsContentTabs[i];
			bool active = tab.ratingType == ratingType;
			NGUITools.SetActive(tab.activeTabTransform.gameObject, active);
			NGUITools.SetActive(tab.noActiveTabTransform.gameObject, !active);
			if (active)
			{
				shownTab = tab;
			}
			else
			{
				tab.uiRatingsContentController.Hide();
			}
		}

		if (shownTab != null)
		{
			shownTab.uiRatingsContentController.Show();
		}
	}

	public void RedesignWithBottomBanner()
	{
		contentGroupTransform.localScale = Vector3.one * scalingForBottomBanner;
	}

	public void RedesignWithoutBottomBanner()
	{
		contentGroupTransform.localScale = Vector3.one;
	}
}
