using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One level of a skin: its id is its type; a level takes a number of cards beyond the level
/// before, and gives its bonuses (SkinParams, "HEALTH" and so on).
/// </summary>
[Serializable]
public class SkinItem : ISerializationCallbackReceiver
{
	public int id;
	public EHeroType heroType;
	public SkinLevel skinLevel;
	public int levelRequiredCardsCount;
	public bool hideIfWasNotObtained;
	public bool isPremium;
	public string[] paramKeys = new string[0];
	public int[] paramValues = new int[0];

	public SkinItem()
	{
	}

	public SkinItem(ESkinType skinType)
	{
		id = (int)skinType;
	}

	public int Id { get { return id; } }

	public ESkinType SkinType { get { return (ESkinType)id; } }

	public EHeroType HeroType { get { return heroType; } }

	public SkinLevel SkinLevel { get { return skinLevel; } }

	public int LevelRequiredCardsCount { get { return levelRequiredCardsCount; } }

	/// <summary>
	/// Cards of this level and every level below it; SkinData sets it.
	/// </summary>
	public int LevelRequiredAllCardsCount { get; set; }

	public bool HideIfWasNotObtained { get { return hideIfWasNotObtained; } }

	public bool IsPremium { get { return isPremium; } }

	public Dictionary<string, int> SkinParams { get; private set; } = new Dictionary<string, int>();

	public void OnBeforeSerialize()
	{
		paramKeys = SkinParams.Keys.ToArray();
		paramValues = SkinParams.Values.ToArray();
	}

	public void OnAfterDeserialize()
	{
		SkinParams = new Dictionary<string, int>();
		for (int i = 0; i < paramKeys.Length && i < paramValues.Length; i++)
		{
			SkinParams[paramKeys[i]] = paramValues[i];
		}
	}
}
