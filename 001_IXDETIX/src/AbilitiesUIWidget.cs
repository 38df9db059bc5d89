using UnityEngine;

/// <summary>
/// The game screen's ability buttons' widget. A tutorial hides it while it teaches the controls
/// (isTutorHiding tells that it is the tutorial that hid it).
/// </summary>
public class AbilitiesUIWidget : CachedMonoBehaviour
{
	[System.NonSerialized]
	public bool isTutorHiding;

	public static AbilitiesUIWidget Instance { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	public void Hide()
	{
		CachedGameObject.SetActive(false);
	}
}
