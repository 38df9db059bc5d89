using System;
using UnityEngine;

/// <summary>
/// A perk slot from the perk catalogue. The perk put in it is kept on the device, so Init restores
/// it after a reload.
/// </summary>
[Serializable]
public class PerkSlot
{
	private const string CURRENT_PERK_PREFS_KEY_FORMAT = "perk_slot_{0}";

	public int id;

	[SerializeField]
	private int currentPerkType;

	public int Id
	{
		get { return id; }
	}

	public EPerkType CurrentPerkType
	{
		get { return (EPerkType)currentPerkType; }
		set
		{
			currentPerkType = (int)value;
			PlayerPrefsManager.SetInt(string.Format(CURRENT_PERK_PREFS_KEY_FORMAT, id), currentPerkType, false, true);
		}
	}

	public void Init()
	{
		currentPerkType = PlayerPrefsManager.GetInt(string.Format(CURRENT_PERK_PREFS_KEY_FORMAT, id), currentPerkType, false);
	}
}
