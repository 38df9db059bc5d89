/*
 * Shows popup messages one at a time from pooled controllers, holding others in a FIFO queue. Each
 * controller returns to the pool when its longest tween ends, and after secondsBetweenMessages a
 * delayed EnableShow reopens the gate and shows the next queued message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePopupMessagesUIManager : CachedMonoBehaviour 
{
	[SerializeField]
	protected GameObject messagePrefab;

	[SerializeField]
	protected float secondsBetweenMessages = 1f;

	private GameObjectsPool<BaseGamePopupMessageUIController> messagesPool = new GameObjectsPool<BaseGamePopupMessageUIController>();
	private Queue<BaseGamePopupMessageData> messagesQueue = new Queue<BaseGamePopupMessageData>();
	private bool canShow = true;

	public void ShowMessage(BaseGamePopupMessageData messageData, bool force = false)
	{
		// force bypasses the gate; with a 1 second gap, three unforced calls at once show at 0, 1
		// and 2 seconds.
		if(canShow || force)
		{
			var messageController = messagesPool.Pop(messagePrefab);
			// Local transform is reset so a reused instance starts centred under this manager at
			// unit scale.
			messageController.CachedTransform.parent = CachedTransform;
			messageController.CachedTransform.localPosition = Vector3.zero;
			messageController.CachedTransform.localScale = Vector3.one;
			messageController.CachedTransform.localEulerAngles = Vector3.zero;

			messageController.Show(messageData, new EventDelegate(() => 
				{
					messagesPool.Push(messageController, true);
				}));

			DisableShow();

			CoroutineExecuter.Perform(() => 
				{
					EnableShow();
				}, gameObject, secondsBetweenMessages);
		}
		else
		{
			messagesQueue.Enqueue(messageData);
		}
	}

	public void ClearQueue()
	{
		messagesQueue.Clear();
	}

	//==========PRIVATE==========
	private void EnableShow()
	{
		canShow = true;
		if(messagesQueue.Count > 0)
		{
			ShowMessage(messagesQueue.Dequeue(), false);
		}
	}

	private void DisableShow()
	{
		canShow = false;
	}
}
