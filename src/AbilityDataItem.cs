using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An ability of the catalogue with its values, by the keys perks upgrade ("ABILITY.1.DAMAGE"): its
/// name, its hero, whether it is blocked until its use takes effect (isBlock), its timing and reach.
/// </summary>
[Serializable]
public class AbilityDataItem : ISerializationCallbackReceiver
{
	public int id;
	public string name;
	public int heroId;
	public bool isBlock;
	public AbilityParams abilityParams = new AbilityParams();
	public string[] paramKeys = new string[0];
	public float[] paramValues = new float[0];

	public Dictionary<string, float> Params { get; private set; } = new Dictionary<string, float>();

	public EHeroType HeroType
	{
		get { return (EHeroType)heroId; }
	}

	public void OnBeforeSerialize()
	{
		paramKeys = Params.Keys.ToArray();
		paramValues = Params.Values.ToArray();
	}

	public void OnAfterDeserialize()
	{
		Params = new Dictionary<string, float>();
		for (int i = 0; i < paramKeys.Length && i < paramValues.Length; i++)
		{
			Params[paramKeys[i]] = paramValues[i];
		}
	}
}
