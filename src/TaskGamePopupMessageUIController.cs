/*
 * Shows a task-complete popup by formatting the localized template with the task number, then lets
 * the base Show restart the tweens; other payload types are ignored.
 */
using UnityEngine;

public class TaskGamePopupMessageUIController : BaseGamePopupMessageUIController 
{
	[SerializeField]
	protected UILabel textLabel;

	public override void Show(BaseGamePopupMessageData messageData, EventDelegate onFinished = null)
	{
		var castedMessageData = messageData as TaskGamePopupMessageData;

		if(castedMessageData != null)
		{
			// The task number is passed as format argument {0}.
			textLabel.text = string.Format(GameStrings.GetLocalizedString(GameStrings.Game_TaskMissionCompleted), castedMessageData.taskNumber);

			base.Show(castedMessageData, onFinished);
		}
	}

	[ContextMenu("Test Show")]
	public void ShowTest()
	{
		TaskGamePopupMessageData messageData = new TaskGamePopupMessageData();
		messageData.taskNumber = 1;

		Show(messageData);
	}
}
