/*
 * Shows one task row made of a progress bar, a description label, a strike-through line and an
 * optional block overlay. Setup must run first. It stores the maximum and the task type that
 * UpdateTaskProgress, SetupTaskDescription and CompleteTask later read. It also fills the bar,
 * writes the text, and locks or unlocks the row according to TasksManager. CompleteTask drives the
 * bar to the maximum, recolors it and shows the strike line, while UnlockCell can nudge the
 * content sideways before hiding the block overlay.
 */
using UnityEngine;

public class TaskUIController : CachedMonoBehaviour
{
	[SerializeField]
	protected UISprite strikeLineUISprite;

	[SerializeField]
	protected UIProgressBar taskStateProgressBar;

	[SerializeField]
	protected UILabel descriptionUILabel;

	[SerializeField]
	protected Transform blockGroupTransform;

	[SerializeField]
	protected Transform contentGroupTransform;

	[SerializeField]
	protected Color completedIndicatorColor = Color.white;

	[SerializeField]
	protected System.Collections.Generic.List<TaskIndicatorColor> nocompletedIndicatorColors = new System.Collections.Generic.List<TaskIndicatorColor>();

	[SerializeField]
	protected Color nocompletedIndicatorColor = Color.white;

	/// <summary>
	/// Captured in Setup and used as the rest point of the unlock slide; it stays zero when no
	/// content group is assigned.
	/// </summary>
	private Vector3 defaultContentGroupPosition = Vector3.zero;

	/// <summary>
	/// Denominator of the bar fraction and base of the remaining count in descriptions; zero keeps
	/// the bar empty.
	/// </summary>
	private int progressMaxValue;

	private ETaskType taskType;

	public void Setup(TaskData taskData)
	{
		if (contentGroupTransform)
		{
			// Read before any tween moves the content group, so the unlock slide is measured from
			// the untouched position.
			defaultContentGroupPosition = contentGroupTransform.localPosition;
		}
		progressMaxValue = taskData.maxValue;
		taskType = taskData.type;
		taskStateProgressBar.foregroundWidget.color = GetIndicatorDefaultColor(taskData.type);
		// Only CompleteTask shows the strike line, so every row starts without it.
		NGUITools.SetActive(strikeLineUISprite.gameObject, false);
		UpdateTaskProgress(taskData.currentValue);
		SetupTaskDescription(taskData.currentValue);
		if (TasksManager.IsAvailableTask(taskData.id))
		{
			// Setup never animates the unlock, so an available task simply hides its block
			// overlay.
			UnlockCell(false);
		}
		else
		{
			LockCell();
		}
		NGUITools.SetLayer(CachedGameObject, LayerManager.LAYER_2DUI_INDEX);
	}

	public void LockCell()
	{
		if (blockGroupTransform)
		{
			NGUITools.SetActive(blockGroupTransform.gameObject, true);
		}
	}

	public void UnlockCell(bool animate, float delay = 0f)
	{
		// Without a block overlay there is nothing to hide or animate.
		if (!blockGroupTransform)
		{
			return;
		}
		if (animate)
		{
			// Slides the content 40 units right over 0.25 seconds after the given delay, starting
			// from its current position; when that finishes the tween plays back and the overlay
			// is hidden.
			TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(contentGroupTransform.gameObject, 0.25f);
			tweenPosition.delay = delay;
			tweenPosition.from = tweenPosition.value;
			tweenPosition.to = defaultContentGroupPosition + Vector3.right * 40f;
			tweenPosition.style = UITweener.Style.Once;
			tweenPosition.method = UITweener.Method.EaseIn;
			EventDelegate item = new EventDelegate(delegate
			{
				tweenPosition.PlayReverse();
				NGUITools.SetActive(blockGroupTransform.gameObject, false);
			});
			// oneShot removes the callback after its first run, so the finish of the reverse play
			// does not trigger it again.
			item.oneShot = true;
			tweenPosition.SetOnFinished(item);
		}
		else
		{
			NGUITools.SetActive(blockGroupTransform.gameObject, false);
		}
	}

	public Color GetIndicatorDefaultColor(ETaskType taskType)
	{
		// Linear search where the first entry with a matching type wins; an empty list or no match
		// falls back to nocompletedIndicatorColor.
		if (nocompletedIndicatorColors != null && nocompletedIndicatorColors.Count > 0)
		{
			for (int i = 0; i < nocompletedIndicatorColors.Count; i++)
			{
				TaskIndicatorColor taskIndicatorColor = nocompletedIndicatorColors[i];
				if (taskIndicatorColor.taskType == taskType)
				{
					return taskIndicatorColor.color;
				}
			}
		}
		return nocompletedIndicatorColor;
	}

	public void SetupTaskDescription(int currentVal)
	{
		// Remaining count is max minus current, except when they are equal, where the total is
		// shown instead: max 10 with current 3 gives 7, with current 10 gives 10.
		int shownCount = ((currentVal != progressMaxValue) ? (progressMaxValue - currentVal) : progressMaxValue);
		switch (taskType)
		{
		case ETaskType.KillZombies:
			// The singular string is picked only when exactly one remains.
			descriptionUILabel.InitializeLabelWithTextSafely(string.Format((shownCount == 1) ? GameStrings.GetLocalizedString(GameStrings.Game_TaskKillZombie) : GameStrings.GetLocalizedString(GameStrings.Game_TaskKillZombies), shownCount));
			break;
		case ETaskType.KillPlayers:
			descriptionUILabel.InitializeLabelWithTextSafely(string.Format((shownCount == 1) ? GameStrings.GetLocalizedString(GameStrings.Game_TaskKillPlayer) : GameStrings.GetLocalizedString(GameStrings.Game_TaskKillPlayers), shownCount));
			break;
		case ETaskType.FindNewWeapon:
			descriptionUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_TaskFindNewWeapon));
			break;
		case ETaskType.EvacuateFromTunnel:
			descriptionUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_GoToEvacMessage));
			break;
		case ETaskType.DestroyObjects:
			// DestroyObjects shows raw progress such as "3/10" rather than a remaining count;
			// types with no case leave the label unchanged.
			descriptionUILabel.InitializeLabelWithTextSafely(string.Format("{0} {1}/{2}", GameStrings.GetLocalizedString(GameStrings.Game_TaskDestroyObjects), currentVal, progressMaxValue));
			break;
		}
	}

	public void SetupTaskDescription(string taskDescription)
	{
		// Replaces the text directly, bypassing the per-type formatting of the other overload.
		descriptionUILabel.InitializeLabelWithTextSafely(taskDescription);
	}

	public void UpdateTaskProgress(int currentValue, bool isAnimate = false)
	{
		if (!taskStateProgressBar)
		{
			return;
		}
		// For example, 3 of 10 gives 0.3; the result is not clamped, so a current value above the
		// maximum yields a fraction above 1.
		float fillFraction = ((progressMaxValue != 0) ? ((float)currentValue / (float)progressMaxValue) : 0f);
		if (isAnimate)
		{
			// The bar tweens linearly over 0.5 seconds while the content group grows to 1.2 scale
			// in 0.25 seconds.
			UIProgressBarValueTween uIProgressBarValueTween = UITweener.Begin<UIProgressBarValueTween>(taskStateProgressBar.gameObject, 0.5f);
			uIProgressBarValueTween.delay = 0f;
			uIProgressBarValueTween.from = taskStateProgressBar.value;
			uIProgressBarValueTween.to = fillFraction;
			uIProgressBarValueTween.style = UITweener.Style.Once;
			uIProgressBarValueTween.method = UITweener.Method.Linear;
			if (contentGroupTransform)
			{
				TweenScale tweenScale = UITweener.Begin<TweenScale>(contentGroupTransform.gameObject, 0.25f);
				tweenScale.delay = 0f;
				tweenScale.from = tweenScale.value;
				tweenScale.to = 1.2f * Vector3.one;
				tweenScale.style = UITweener.Style.Once;
				tweenScale.method = UITweener.Method.EaseIn;
				EventDelegate item = new EventDelegate(delegate
				{
					// Once the grow tween finishes, a second 0.25-second tween brings the content
					// group back to unit scale.
					tweenScale = UITweener.Begin<TweenScale>(contentGroupTransform.gameObject, 0.25f);
					tweenScale.delay = 0f;
					tweenScale.from = tweenScale.value;
					tweenScale.to = Vector3.one;
					tweenScale.style = UITweener.Style.Once;
					tweenScale.method = UITweener.Method.EaseIn;
				});
				item.oneShot = true;
				tweenScale.SetOnFinished(item);
			}
		}
		else
		{
			taskStateProgressBar.value = fillFraction;
		}
	}

	public void CompleteTask(bool isAnimate = false)
	{
		// Passing the maximum makes SetupTaskDescription show the total count; FindNewWeapon keeps
		// its fixed text.
		UpdateTaskProgress(progressMaxValue, isAnimate);
		if (taskType != ETaskType.FindNewWeapon)
		{
			SetupTaskDescription(progressMaxValue);
		}
		// Applied after the progress update, so the completed color replaces the per-type color
		// set in Setup.
		taskStateProgressBar.foregroundWidget.color = completedIndicatorColor;
		NGUITools.SetActive(strikeLineUISprite.gameObject, true);
	}
}
