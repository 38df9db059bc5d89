using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One level of a hero's perk: the cards it takes beyond the level before (stack), the player
/// level it needs (lvl), its upgrade price and the values it gives (PerksParams, by keys such as
/// "PLAYER.HEALTH").
/// </summary>
[Serializable]
public class PerkDataItem : ISerializationCallbackReceiver
{
	public int id;
	public EHeroType heroType;
	public int lvlPerk;
	public int lvl;
	public int stack;
	public int price;
	public EPerkRare rarity;
	public EMoneyType currencyCode;
	public string[] paramKeys = new string[0];
	public float[] paramValues = new float[0];

	public EPerkRare Rarity { get { return rarity; } }

	public EMoneyType CurrencyCode { get { return currencyCode; } }

	public Dictionary<string, float> PerksParams { get; private set; } = new Dictionary<string, float>();

	public void OnBeforeSerialize()
	{
		paramKeys = PerksParams.Keys.ToArray();
		paramValues = PerksParams.Values.ToArray();
	}

	public void OnAfterDeserialize()
	{
		PerksParams = new Dictionary<string, float>();
		for (int i = 0; i < paramKeys.Length && i < paramValues.Length; i++)
		{
			PerksParams[paramKeys[i]] = paramValues[i];
		}
	}
}
