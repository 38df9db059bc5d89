using UnityEngine;

/// <summary>
/// The visual data of a thrown ability: the object that flies to its target, the height of its arc
/// over the flight (a curve over the detonation delay) and the arc's scale.
/// </summary>
public class GrenadeVisualDataScriptableObject : AbilityVisualDataScriptableObject
{
	public GrenadeAbilityObjectController grenadePrefab;
	public AnimationCurve trajectoryCurve = new AnimationCurve();
	public float heightFactor = 1f;
}
