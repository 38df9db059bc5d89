using UnityEngine;

/// <summary>
/// One achievement on the achievements screen: its title, the account's progress in it, the steps
/// completed, and a mark while a completed step is not claimed yet.
/// </summary>
public class AchievementCellUIController : CachedMonoBehaviour
{
	[SerializeField]
	protected UILabel titleUILabel;

	[SerializeField]
	protected UILabel valueUILabel;

	[SerializeField]
	protected UILabel stepsUILabel;

	[SerializeField]
	protected GameObject newStepIndicator;

	public void Setup(AchievementState state)
	{
		titleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedAchievementTitle(state.id));
		valueUILabel.InitializeLabelWithTextSafely(Mathf.Max(state.value, 0).ToString(), false);
		stepsUILabel.InitializeLabelWithTextSafely(GameStrings.Achievement_StepsCompleted, new[] { new StringParam("0", Mathf.Max(state.stepsCompleted, 0).ToString()) });
		NGUITools.SetActive(newStepIndicator, state.stepsCompleted > state.stepsClaimed);
	}
}
