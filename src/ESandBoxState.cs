/*
 * Sandbox progress states whose zero default is NotStarted, while Completed is 100.
 */
using UnityEngine;


public enum ESandBoxState
{
	NotStarted = 0,
	Completed = 100
}
