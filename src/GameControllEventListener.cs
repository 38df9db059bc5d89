/*
 * Forwards pointer down and up on this element to onPress, with true for down and false for up.
 * Before the call it sets the event's selected object to this GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameControllEventListener : CachedMonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public delegate void OnPressDelegate(PointerEventData eventData, bool isPress);
	public OnPressDelegate onPress; 

	public void OnPointerDown(PointerEventData eventData)
	{
		eventData.selectedObject = this.CachedGameObject;
		if(onPress != null)
			onPress(eventData, true);
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		eventData.selectedObject = this.CachedGameObject;
		if(onPress != null)
			onPress(eventData, false);
	}
}
