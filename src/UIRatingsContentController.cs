/*
 * Base controller for a ratings tab that loads one rating's data and picks a display state from
 * it. Show resets the tab's visuals, hides the bottom banner and requests data for RatingType
 * behind a loading indicator. Once the request succeeds, OnRatingDataReceived sets the banner
 * layout and chooses the started, finished or not-started state. Each state switch records
 * ratingsState and calls HideUnstableElements, which subclasses override to rebuild their visuals.
 * Helpers size the drag collider to the content and scroll the leaderboard to a given row.
 */
using UnityEngine;
using SyvaNix.Common;
using Extensions;
using System;
using IXDETIX.Network;

public class UIRatingsContentController : UITabContentController
{
	protected ERatingState ratingsState;
	
	[SerializeField]
	protected BoxCollider dragScrollViewBoxCollider;
	[SerializeField]
	protected UIScrollView leaderboardUIScrollView;
	[SerializeField]
	protected RatingsUIManager ratingsUIManager;
	
	/// <summary>
	/// Subclasses override this so that the request in GetRatingData targets their own rating.
	/// </summary>
	protected virtual ERatingType RatingType
	{
		get { return ERatingType.none; }
	}
	
	public override void Show()
	{
		base.Show();

		HideUnstableElements();

		AdvertiseManager.Instance.HideBottomBanner();

		GetRatingData();
	}
	
	protected virtual void OnRatingDataReceived()
	{
		if (GameObjectSingletone<AdsData>.Instance.CanShowBanner)
		{
			TryShowBottomBanner();
		}
		else
		{
			TryHideBottomBanner();
		}
		
		// A positive time left means the rating is running. Otherwise the user's item decides: a
		// position above zero gives finished, while a null item or a position of 0 or -1 gives not
		// started.
		float countSecondsLeft = GameObjectSingletone<RatingsData>.Instance.GetCountSecondsLeft(RatingType);
		
		if (countSecondsLeft > 0)
		{
			SwitchToStartedState();
		}
		else
		{
			RatingItem userRatingItem = GameObjectSingletone<RatingsData>.Instance.GetUserRatingItem(RatingType);
			if (userRatingItem != null && userRatingItem.position > 0)
			{
				SwitchToFinishedState();
			}
			else
			{
				SwitchToNoStartedState();
			}
		}
	}
	
	protected void TryShowBottomBanner()
	{
		if (GameObjectSingletone<AdsData>.Instance.CanShowBanner)
		{
			ratingsUIManager.RedesignWithBottomBanner();
			
			AdvertiseManager.Instance.TryToShowBottomBanner();
		}
		else
		{
			ratingsUIManager.RedesignWithoutBottomBanner();
		}
	}
	
	protected void TryHideBottomBanner()
	{
		// The layout is switched to no-banner only while the tutorial has no selected element or
		// arrow, but an existing banner is hidden in every case.
		if (!(TutorialUIManager.Instance.HasSelectedElement || TutorialUIManager.Instance.HasArrow))
		{
			ratingsUIManager.RedesignWithoutBottomBanner();
		}
		
		if (AdvertiseManager.Instance.HasBottomBanner)
		{
			AdvertiseManager.Instance.HideBottomBanner();
		}
	}
	
	protected void SetupDragScrollViewBoxCollider(Transform contentGroupTransform)
	{
		if (contentGroupTransform && contentGroupTransform.parent)
		{
			// Bounds are measured relative to the content's parent, and only their x and y go into
			// the collider's center and size.
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(contentGroupTransform.parent, contentGroupTransform, false, true);
			
			dragScrollViewBoxCollider.center = new Vector3(bounds.center.x, bounds.center.y, 1);
			dragScrollViewBoxCollider.size = new Vector3(bounds.size.x, bounds.size.y, 0);
		}
	}
	
	protected void ScrollingToCell(UIRatingsLeaderboardRowController uiRatingsLeaderboardRowController)
	{
		if (uiRatingsLeaderboardRowController)
		{
			// Worked example: with content 1000 high, panel 400 and the row at y -700, the
			// vertical drag amount is (700 - 400) / (1000 - 400) = 0.5.
			float totalSize = leaderboardUIScrollView.bounds.size.y;
			float panelSize = leaderboardUIScrollView.panel.height;
			
			float itemPosition = leaderboardUIScrollView.transform.InverseTransformPoint(uiRatingsLeaderboardRowController.CachedTransform.position).y;
			
			leaderboardUIScrollView.SetDragAmount(0f, (Mathf.Abs(itemPosition) - panelSize) / (totalSize - panelSize), false);
		}
	}
	
	[ContextMenu("SwitchToStartedState")]
	protected virtual void SwitchToStartedState()
	{
		ratingsState = ERatingState.started;
		
		HideUnstableElements();
	}
	
	[ContextMenu("SwitchToFinishedState")]
    protected virtual void SwitchToFinishedState()
	{
		ratingsState = ERatingState.finished;
		
		HideUnstableElements();
	}
	
	[ContextMenu("SwitchToNoStartedState")]
	protected virtual void SwitchToNoStartedState()
	{
		ratingsState = ERatingState.noStarted;
		
		HideUnstableElements();
	}
	
	protected virtual void HideUnstableElements()
	{
		
	}
	
	/// <summary>
	/// The loading indicator is hidden once the reply arrives; on error the callback is not run.
	/// </summary>
	private void GetRatingData(ERatingType ratingsType, System.Action callback)
	{
		UILoadingIndicatorFactory.Show(true, true, null);
		
		GameObjectSingletone<RatingsData>.Instance.GetRating(ratingsType, false, (error) =>
		{
            UILoadingIndicatorFactory.Hide();

            // The callback runs only when the request reports no error, and a null callback is
            // skipped.
            if (error == ERestErrorCodes.None)
            {
                if (callback != null)
                    callback();
            }
            else
                LogWraper.LogError(string.Format("ERROR: {0}: GetRatingData: error on update rating data - {1}", GetType(), error));
		});
    }
	
	protected void GetRatingData()
	{
		// Public entry point that ties the request to this tab's RatingType and state selection.
		GetRatingData(RatingType, () =>
		{
			OnRatingDataReceived();
		});
	}
}
