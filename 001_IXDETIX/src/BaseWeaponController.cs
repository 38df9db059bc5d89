using UnityEngine;

/// <summary>
/// A weapon model held by a hero: in the hand, or on the body (a weapon that is not hand-held).
/// </summary>
public class BaseWeaponController : CachedMonoBehaviour
{
	[SerializeField]
	protected bool isHandWeapon = true;

	public bool IsHandWeapon
	{
		get { return isHandWeapon; }
	}
}
