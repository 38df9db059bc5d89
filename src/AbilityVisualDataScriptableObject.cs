using UnityEngine;

/// <summary>
/// How an ability of the catalogue (by its id) is played: the kind of its controller and how it is
/// aimed. A settings asset in Resources/Abilities.
/// </summary>
public class AbilityVisualDataScriptableObject : ScriptableObject
{
	public int id;
	public EAbilityType abilityType;
	public EAbilityDirectionType directionType;
}
