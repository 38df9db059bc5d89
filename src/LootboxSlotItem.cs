using System;
using UnityEngine;

/// <summary>
/// A lootbox slot of the account: the box in it (0 or less: empty) and the seconds until it is
/// open: more than 0 while it opens, 0 when open, less than 0 before its opening was started.
/// </summary>
[Serializable]
public class LootboxSlotItem : ISerializationCallbackReceiver
{
	public int slotId;
	public int currentLootBoxId;
	public int secondsToPrepare;

	/// <summary>
	/// The opening countdown, started when the slot arrives; LootboxesData moves it on.
	/// </summary>
	public Timer OpenCountDownTimer { get; private set; }

	/// <summary>
	/// Seconds left until the box is open; 0 when it is not opening.
	/// </summary>
	public int SwitchCountdownSeconds
	{
		get { return OpenCountDownTimer != null ? OpenCountDownTimer.GetLeftSecond() : 0; }
	}

	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
		OpenCountDownTimer = secondsToPrepare > 0 ? new Timer(secondsToPrepare) : null;
	}
}
