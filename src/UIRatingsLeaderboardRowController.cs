/*
 * Displays one leaderboard row, either as a data row with position, nickname and points or as a
 * separator. Each state switch first hides every optional element and then enables only what that
 * state needs. This lets a reused row be set up again without visuals left over from a previous
 * setup.
 */
using UnityEngine;
using Extensions;
using System.Collections.Generic;

public class UIRatingsLeaderboardRowController : CachedMonoBehaviour
{
	[SerializeField]
	protected Transform dataStateGroupTransform;
	
	[SerializeField]
	protected UILabel positionUILabel;
	[SerializeField]
	protected UILabel nicknameUILabel;
	[SerializeField]
	protected UILabel pointsUILabel;
	
	[SerializeField]
	protected Transform oddRowBgGroupTransform;
	
	[SerializeField]
	protected Transform userRowBgGroupTransform;
	
	[SerializeField]
	protected Transform separatorStateGroupTransform;
	
	[SerializeField]
	protected List<Transform> positionsIconsList = new List<Transform>();
	
	/// <summary>
	/// Switching to the data state first clears the highlight, stripe and icons left from any
	/// earlier setup.
	/// </summary>
	public void Setup(bool isUser, int position, string nickname, int points, int rowIndex)
	{
		SwitchToDataState();
	
		NGUITools.SetActive(userRowBgGroupTransform.gameObject, isUser);
		
		// A value of -1 for position or points is shown as a dash.
		positionUILabel.InitializeLabelWithTextSafely((position != -1)? position.ToString() : "-");
        nicknameUILabel.InitializeLabelWithTextSafely(nickname);
        pointsUILabel.InitializeLabelWithTextSafely((points != -1)? points.ToString() : "-");
		
		// Odd rows (1, 3, 5...) get the stripe background, but the user's row keeps its own
		// highlight instead.
		if (rowIndex % 2 == 1 && !isUser)
		{
			NGUITools.SetActive(oddRowBgGroupTransform.gameObject, true);
		}
		
		// Positions 1 to the icon count map to index position - 1. For example, with three icons
		// position 2 shows index 1, while position 4 or -1 shows none.
		if (0 < position && position <= positionsIconsList.Count)
		{
			NGUITools.SetActive(positionsIconsList[position - 1].gameObject, true);
		}
	}
	
	public void SetupSeparate()
	{
		SwitchToSeparateState();
	}
	
	/// <summary>
	/// Every element is null-checked here, so rows whose prefab lacks some groups still switch
	/// states.
	/// </summary>
	private void HideUnstableElements()
	{
		if (dataStateGroupTransform)
		{
			NGUITools.SetActive(dataStateGroupTransform.gameObject, false);
		}
		
		if (separatorStateGroupTransform)
		{
			NGUITools.SetActive(separatorStateGroupTransform.gameObject, false);
		}
		
		if (oddRowBgGroupTransform)
		{
			NGUITools.SetActive(oddRowBgGroupTransform.gameObject, false);
		}
		
		if (userRowBgGroupTransform)
		{
			NGUITools.SetActive(userRowBgGroupTransform.gameObject, false);
		}
		
		if (positionsIconsList != null)
		{
			for (int i = 0; i < positionsIconsList.Count; ++i)
			{
				if (positionsIconsList[i])
				{
					NGUITools.SetActive(positionsIconsList[i].gameObject, false);
				}
			}
		}
	}
	
	public void SwitchToDataState()
	{
		HideUnstableElements();
		
		if (dataStateGroupTransform)
		{
			NGUITools.SetActive(dataStateGroupTransform.gameObject, true);
		}
	}
	
	public void SwitchToSeparateState()
	{
		HideUnstableElements();
		
		if (separatorStateGroupTransform)
		{
			NGUITools.SetActive(separatorStateGroupTransform.gameObject, true);
		}
	}
}
