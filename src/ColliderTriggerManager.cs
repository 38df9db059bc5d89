using System;
using UnityEngine;

/// <summary>
/// Hands its object's trigger contacts on to listeners.
/// </summary>
public class ColliderTriggerManager : MonoBehaviour
{
	public event Action<Collider> onTriggerEnterEvent;
	public event Action<Collider> onTriggerExitEvent;

	private void OnTriggerEnter(Collider other)
	{
		if (onTriggerEnterEvent != null)
		{
			onTriggerEnterEvent(other);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (onTriggerExitEvent != null)
		{
			onTriggerExitEvent(other);
		}
	}
}
