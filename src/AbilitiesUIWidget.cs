using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game screen's ability buttons' widget: a button for each ability of the local player's hero
/// (its state shown by UIAbilityButtonWidget; a tap uses the ability, a drag aims it through the
/// player's positioning view and uses it where it is let go) and a cell for each of the player's
/// active perks. A tutorial hides it while it teaches the controls (isTutorHiding tells that it is
/// the tutorial that hid it).
/// </summary>
public class AbilitiesUIWidget : CachedMonoBehaviour
{
	[System.NonSerialized]
	public bool isTutorHiding;

	// The buttons' grid and the perks', each with its template cell first.
	[SerializeField]
	protected UIGrid abilitiesGrid;

	[SerializeField]
	protected UIGrid perksGrid;

	private HumanPlayerController player;
	private readonly List<EPerkType> shownPerks = new List<EPerkType>();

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

	/// <summary>
	/// The buttons of the player's abilities, each named after its ability.
	/// </summary>
	public void Setup(HumanPlayerController player)
	{
		this.player = player;
		List<AbilityController> abilities = player.AbilitiesController.Abilities;
		NGUITools.SetActive(abilitiesGrid.gameObject, abilities.Count > 0);
		if (abilities.Count == 0)
		{
			return;
		}

		List<GameObject> cells = UIManager.CloneChildrens(abilitiesGrid.transform, abilities.Count);
		for (int i = 0; i < cells.Count; i++)
		{
			int orderId = i;
			AbilityDataItem data = abilities[i].Data;
			AbilityVisualDataScriptableObject visualData = AbilitiesData.Instance.visualDatas[data.id];
			cells[i].name = data.name;
			cells[i].GetComponentInChildren<UIButtonExt>(true).titleLabel.text = data.name;
			cells[i].GetComponent<UIAbilityButtonWidget>().Setup(visualData.abilityType);
			UIAbilityButton button = cells[i].GetComponent<UIAbilityButton>();
			button.onAbilityClicked = (position, time) => AbilitiesData.Instance.UseAbility(orderId, new AbilityClickData { position = position });
			button.onAbilityAreaStateChanged = (abilityButton, state, position) => player.AnimatorController.AbilityPositioning.SetState(state, visualData.directionType, position, data.abilityParams.distance, data.abilityParams.radius);
		}
		abilitiesGrid.Reposition();
	}

	// The player's active perks, a cell each, as they change.
	private void Update()
	{
		if (player == null || (shownPerks.Count == player.activePerks.Count && shownPerks.TrueForAll(player.activePerks.Contains)))
		{
			return;
		}

		shownPerks.Clear();
		shownPerks.AddRange(player.activePerks);
		NGUITools.SetActive(perksGrid.gameObject, shownPerks.Count > 0);
		if (shownPerks.Count > 0)
		{
			List<GameObject> cells = UIManager.CloneChildrens(perksGrid.transform, shownPerks.Count);
			for (int i = 0; i < cells.Count; i++)
			{
				cells[i].GetComponent<HumanPlayerPerkCellUIController>().Setup(shownPerks[i]);
			}
			perksGrid.Reposition();
		}
	}
}
