using System;
using UnityEngine;

/// <summary>
/// The text and outline colours that show a perk rarity.
/// </summary>
[Serializable]
public class PerkRareUIData
{
	public EPerkRare perkRare;
	public Color textColor = Color.white;
	public Color effectColor = Color.white;
}
