using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game screen's control schemes, one for each EGameControllsType: the one the settings pick
/// (SettingsDataPrefsKeys.GameControllsType) is on, the others off.
/// </summary>
public class InputControllsManager : CachedMonoBehaviour
{
	[SerializeField]
	protected List<GameControlls> gameControlls = new List<GameControlls>();

	public static InputControllsManager Instance { get; private set; }

	public GameControlls InputControllsController { get; private set; }

	public EGameControllsType GameControllsType
	{
		get { return (EGameControllsType)PlayerPrefsManager.GetInt(SettingsDataPrefsKeys.GameControllsType, 0, false); }
	}

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	private void OnEnable()
	{
		int chosen = Mathf.Clamp((int)GameControllsType, 0, gameControlls.Count - 1);
		for (int i = 0; i < gameControlls.Count; i++)
		{
			gameControlls[i].CachedGameObject.SetActive(i == chosen);
		}
		InputControllsController = gameControlls[chosen];
	}
}
