using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// The skin catalogue, every level of every skin, and the skin in use (kept on the device). The
/// account's Skin entities are the skins held, their count the level reached; its
/// InventorySkinLevel entities are the cards gathered for a skin's levels.
/// </summary>
public class SkinData : StaticData<SkinData, SkinDataResponse>
{
	/// <summary>
	/// The levels of each skin, lowest first, by hero and skin id.
	/// </summary>
	public Dictionary<EHeroType, Dictionary<int, SkinItem[]>> SortedSkinItems { get; private set; } = new Dictionary<EHeroType, Dictionary<int, SkinItem[]>>();

	/// <summary>
	/// Each skin once, at its lowest level; a copy, callers may change the list.
	/// </summary>
	public List<SkinItem> SkinItems
	{
		get { return SortedSkinItems.Values.SelectMany(h => h.Values).Select(levels => levels[0]).ToList(); }
	}

	/// <summary>
	/// The ids of the skins the account holds.
	/// </summary>
	public List<int> CurrentUnlockedSkins
	{
		get { return InventoryData.Instance.GetItemsByType(EEntityType.Skin).Where(i => i.GetEntityCount() > 0).Select(i => i.entityId).ToList(); }
	}

	/// <summary>
	/// The skin in use; at first the first skin held.
	/// </summary>
	public ESkinType CurrentSkin
	{
		get { return (ESkinType)PlayerPrefsManager.GetInt(SkinDataPrefsKeys.Skin, CurrentUnlockedSkins.FirstOrDefault(), true); }
		set { PlayerPrefsManager.SetInt(SkinDataPrefsKeys.Skin, (int)value, true, true); }
	}

	public bool IsSkinUnlocked(ESkinType skinType)
	{
		return InventoryData.Instance.HasItemByTypeAndId(EEntityType.Skin, (int)skinType);
	}

	/// <summary>
	/// The hero's skin in use: the current skin if it is the hero's, else the hero's first.
	/// </summary>
	public int GetCurrentSkinId(EHeroType heroType)
	{
		Dictionary<int, SkinItem[]> heroSkins;
		if (!SortedSkinItems.TryGetValue(heroType, out heroSkins) || heroSkins.Count == 0)
		{
			return 0;
		}

		return heroSkins.ContainsKey((int)CurrentSkin) ? (int)CurrentSkin : heroSkins.Keys.Min();
	}

	public SkinItem GetCurrentSkin(EHeroType heroType, int level)
	{
		return GetSkinItem(heroType, GetCurrentSkinId(heroType), level);
	}

	/// <summary>
	/// The skin at that level; null for a skin or level not in the catalogue.
	/// </summary>
	public SkinItem GetSkinItem(EHeroType heroType, int skinId, int level)
	{
		SkinItem[] levels = GetLevels(heroType, skinId);
		return levels != null ? levels.FirstOrDefault(s => (int)s.SkinLevel == level) : null;
	}

	/// <summary>
	/// The skin at that level, whichever hero's it is; a level past the skin's last gives the last.
	/// Null for a skin not in the catalogue.
	/// </summary>
	public SkinItem GetNodefaultSkinItem(int skinId, int level)
	{
		SkinItem[] levels = SortedSkinItems.Values.Where(h => h.ContainsKey(skinId)).Select(h => h[skinId]).FirstOrDefault();
		return levels != null ? levels.LastOrDefault(s => (int)s.SkinLevel <= level) ?? levels[0] : null;
	}

	/// <summary>
	/// The highest level the cards are enough for.
	/// </summary>
	public int GetSkinLevel(EHeroType heroType, int skinId, int cardsCount)
	{
		SkinItem[] levels = GetLevels(heroType, skinId);
		SkinItem reached = levels != null ? levels.LastOrDefault(s => s.LevelRequiredAllCardsCount <= cardsCount) : null;
		return reached != null ? (int)reached.SkinLevel : 0;
	}

	/// <summary>
	/// A held skin whose cards are enough for a level above the one reached: that next level.
	/// Null when there is none.
	/// </summary>
	public SkinItem SearchIsNewSkinLevelAvailable()
	{
		foreach (SkinItem skin in SkinItems)
		{
			int level = SkinCount(EEntityType.Skin, skin.Id);
			if (level > 0 && GetSkinLevel(skin.HeroType, skin.Id, SkinCount(EEntityType.InventorySkinLevel, skin.Id)) > level)
			{
				return GetSkinItem(skin.HeroType, skin.Id, level + 1);
			}
		}

		return null;
	}

	/// <summary>
	/// Has the server raise the skin one level with its cards; the callback runs when it answered.
	/// </summary>
	public void UpgradeSkin(int skinId, Action callback)
	{
		RestAPICore.UpgradeSkin(this, skinId, (response, error) =>
		{
			if (error == null)
			{
				UserData.Instance.UpdateAllWithMeResponse("upgradeSkin", response, true);
			}
			else
			{
				LogWraper.LogError("SkinData: UpgradeSkin: " + error);
			}

			callback.SafeInvoke();
		});
	}

	/// <summary>
	/// The skin's bonus of that kind ("HEALTH") at that level; 0 when it has none.
	/// </summary>
	public static float CalculateSkinHeroModify(EHeroType heroType, int skinId, int level, string key)
	{
		SkinItem skin = Instance.GetSkinItem(heroType, skinId, level);
		int value;
		return skin != null && skin.SkinParams.TryGetValue(key, out value) ? value : 0f;
	}

	private SkinItem[] GetLevels(EHeroType heroType, int skinId)
	{
		Dictionary<int, SkinItem[]> heroSkins;
		SkinItem[] levels;
		return SortedSkinItems.TryGetValue(heroType, out heroSkins) && heroSkins.TryGetValue(skinId, out levels) ? levels : null;
	}

	private static int SkinCount(EEntityType type, int skinId)
	{
		InventoryItem item = InventoryData.Instance.GetItemByTypeAndId(type, skinId);
		return item != null ? item.GetEntityCount() : 0;
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(SkinDataResponse response)
	{
		if (response == null || response.skins == null)
		{
			return ParsingDataErrorCode;
		}

		SortedSkinItems = response.skins.GroupBy(s => s.HeroType).ToDictionary(h => h.Key, h => h.GroupBy(s => s.Id).ToDictionary(s => s.Key, s => s.OrderBy(l => l.SkinLevel).ToArray()));
		foreach (SkinItem[] levels in SortedSkinItems.Values.SelectMany(h => h.Values))
		{
			int cards = 0;
			foreach (SkinItem level in levels)
			{
				cards += level.LevelRequiredCardsCount;
				level.LevelRequiredAllCardsCount = cards;
			}
		}

		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<SkinDataResponse>(target, ERestMethodType.GetSkinData, (response, error) => callback.SafeInvoke(response, error));
	}
}
