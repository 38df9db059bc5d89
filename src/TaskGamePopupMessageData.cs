/*
 * Payload for a task popup, holding the number of the task.
 */
using UnityEngine;

public class TaskGamePopupMessageData : BaseGamePopupMessageData 
{
	public int taskNumber;
}
