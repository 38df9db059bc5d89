using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// The lootbox catalogue and the account's lootbox slots, whose opening countdowns run on this
/// object's frames. Opening a box the account holds gives its cards.
/// </summary>
public class LootboxesData : StaticData<LootboxesData, LootboxesDataResponse>
{
	private List<LootboxItem> lootboxes = new List<LootboxItem>();
	private List<LootboxSlotItem> lootboxSlots = new List<LootboxSlotItem>();

	/// <summary>
	/// The slot whose box is opening now; null when none is.
	/// </summary>
	public LootboxSlotItem OpenedLootboxSlotItem
	{
		get { return lootboxSlots.FirstOrDefault(s => s.currentLootBoxId > 0 && s.OpenCountDownTimer != null && !s.OpenCountDownTimer.IsTimeEnd()); }
	}

	public LootboxItem GetLootboxItem(int boxId)
	{
		return lootboxes.FirstOrDefault(l => l.boxId == boxId);
	}

	/// <summary>
	/// Opens a box of that kind the account holds: the server takes it and gives its cards, and
	/// the account is updated. The callback gets whether it opened and the cards.
	/// </summary>
	public void Open(ELootboxType boxType, Action<bool, List<InventoryItem>> callback)
	{
		Open(boxType, (success, showAds, rewards) => callback.SafeInvoke(success, rewards));
	}

	/// <summary>
	/// As Open above; the callback also gets whether the cards may be doubled by an ad.
	/// </summary>
	public void Open(ELootboxType boxType, Action<bool, bool, List<InventoryItem>> callback)
	{
		RestAPICore.LootboxOpen(this, (int)boxType, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("LootboxesData: Open: " + error);
			}
			else
			{
				UserData.Instance.UpdateAllWithMeResponse("lootboxOpen", response, true);
			}

			if (callback != null)
			{
				callback(error == null, error == null && response.showAds, error == null && response.rewards != null ? response.rewards : new List<InventoryItem>());
			}
		});
	}

	private void Update()
	{
		foreach (LootboxSlotItem slot in lootboxSlots)
		{
			if (slot.OpenCountDownTimer != null)
			{
				slot.OpenCountDownTimer.UpdateTime();
			}
		}
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(LootboxesDataResponse response)
	{
		if (response == null || response.lootboxes == null || response.lootboxSlots == null)
		{
			return ParsingDataErrorCode;
		}

		lootboxes = response.lootboxes;
		lootboxSlots = response.lootboxSlots;
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<LootboxesDataResponse>(target, ERestMethodType.GetLootboxes, (response, error) => callback.SafeInvoke(response, error));
	}
}
