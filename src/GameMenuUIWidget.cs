using UnityEngine;

/// <summary>
/// The in-round menu; while it is open (IsActiveWidget) the controls take no aim.
/// </summary>
public class GameMenuUIWidget : CachedMonoBehaviour
{
	public static GameMenuUIWidget Instanse { get; private set; }

	public bool IsActiveWidget
	{
		get { return CachedGameObject.activeInHierarchy; }
	}

	protected override void Awake()
	{
		base.Awake();
		Instanse = this;
	}
}
