using UnityEngine;
using System.Collections.Generic;

public class BaseGamePopupMessageUIController : CachedMonoBehaviour 
{
	public List<UITweener> tweeners = new List<UITweener>();

	/// <summary>
	/// Restarts every tweener from its start. The optional callback is attached only to the tweener
	/// whose delay plus duration is largest, so it fires once, when the whole animation ends.
	/// </summary>
	public virtual void Show(BaseGamePopupMessageData messageData, EventDelegate onFinished = null)
	{
		UITweener longestTween = null;
		float longestTweenTime = 0;

		//Еще раз настраем трансформы, поигравшись с ними в редакторе мы могли их сбить.
		foreach(var tweener in tweeners)
		{
			//Ищем самый долгоиграющий твиннер
			float timeForThisTween = tweener.delay + tweener.duration;
			// Strict greater-than: on a tie the first such tweener in the list wins. If every sum
			// is zero, none is picked and onFinished is never attached.
			if(timeForThisTween > longestTweenTime)
			{
				longestTweenTime = timeForThisTween;
				longestTween = tweener;
			}

			//Удаляем делегаты окончания проигрывания
			tweener.onFinished.Clear();

			//Настраиваем параметры на начало проигрывания
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}

		//Если убрали все делегаты с твинеров, то скорее всего в прошлом уже был достигнут конец проигрывания и стоял делегат,
		//который здесь очищается, поэтому вернем делегат, если нужно
		if(onFinished != null && longestTween != null)
		{
			// Set replaces the list contents, so a reused pooled object never keeps the previous
			// show's callback.
			EventDelegate.Set(longestTween.onFinished, onFinished);
		}
	}
}
