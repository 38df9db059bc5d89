using System;
using UnityEngine;

/// <summary>
/// The end screen's background for a round's result: its sprite and the group of its parts.
/// </summary>
[Serializable]
public class EndGameBgUIData
{
	public EGameResultType gameResultType;
	public string spriteName;
	public Transform bgGroupTransform;
}
