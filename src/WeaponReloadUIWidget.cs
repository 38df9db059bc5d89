using UnityEngine;

/// <summary>
/// The game screen's weapon reload widget, shown and hidden by the abilities that take the weapon
/// away and by the training round's tutorial.
/// </summary>
public class WeaponReloadUIWidget : CachedMonoBehaviour
{
	public static WeaponReloadUIWidget Instance { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	public void Show(bool animated)
	{
		CachedGameObject.SetActive(true);
	}

	public void Hide(bool animated)
	{
		CachedGameObject.SetActive(false);
	}
}
