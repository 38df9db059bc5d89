/*
 * Serializable pairing of a task type with a color, defaulting to white.
 */
using UnityEngine;
using Extensions;
using SyvaNix.Common;

[System.Serializable]
public class TaskIndicatorColor
{
	public ETaskType taskType;
	public Color color = Color.white;
}
