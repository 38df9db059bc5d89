/*
 * Gives UI code sprites through GetSpriteByName. Every typed getter below turns its enum or id
 * into a resource name, mostly through ResourcesStrings, and then calls it. One dictionary caches
 * the sprites for all getters. SetupGrayscale and SetupColored only swap an Image's material.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sprites for Unity UI images, loaded from Resources by name and kept once loaded, and the
/// coloured and grey looks of an image (grey is the grayscale shader's material).
/// </summary>
public class SpritesData : GameObjectSingletone<SpritesData>
{
	private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	private Material grayscaleMaterial;

	public Sprite GetSpriteByName(string spriteName)
	{
		Sprite sprite;
		if (string.IsNullOrEmpty(spriteName))
		{
			return null;
		}

		// A name cached as null is looked up again, whether Resources.Load found nothing or the
		// sprite was destroyed. A missing sprite therefore costs a load on every call, and the
		// result, even null, is stored.
		if (!sprites.TryGetValue(spriteName, out sprite) || sprite == null)
		{
			sprite = Resources.Load<Sprite>(spriteName);
			sprites[spriteName] = sprite;
		}

		return sprite;
	}

	// The image's own look, or the given material's.
	public void SetupColored(Image image, Material material = null)
	{
		if (image != null)
		{
			image.material = material;
		}
	}

	public void SetupGrayscale(Image image)
	{
		if (image == null)
		{
			return;
		}

		if (grayscaleMaterial == null)
		{
			// Made once and shared by every grayed image, so changing this material changes all of
			// them.
			grayscaleMaterial = new Material(ShaderWraper.Get(EShaderType.CustomGrayScale));
		}

		image.material = grayscaleMaterial;
	}

	public Sprite GetShopSprite(string spriteName)
	{
		return GetSpriteByName(spriteName);
	}

	public Sprite GetLootboxSprite(string spriteName)
	{
		return GetSpriteByName(spriteName);
	}

	public Sprite GetEndGameBgSprite(string spriteName)
	{
		return GetSpriteByName(spriteName);
	}

	public Sprite GetMoneyIconSprite(EMoneyType moneyType)
	{
		return GetSpriteByName(ResourcesStrings.GetMoneyIconSpriteName(moneyType));
	}

	public Sprite GetPerkIconSprite(int perkId)
	{
		// The int id is cast straight to EPerkType, and nothing checks that it names a member.
		return GetSpriteByName(ResourcesStrings.GetPerkIconSpriteName((EPerkType)perkId));
	}

	public Sprite GetPerkBg2Sprite(EPerkRare rarity)
	{
		return GetSpriteByName(ResourcesStrings.GetPerkBg2SpriteName(rarity));
	}

	public Sprite GetMedalsSprite(EGameMedalsType medalType)
	{
		// The enum member's own name is the resource name, so renaming a member changes which
		// sprite loads.
		return GetSpriteByName(medalType.ToString());
	}

	public Sprite GetWeaponIconSprite(int weaponId)
	{
		return GetSpriteByName(ResourcesStrings.GetRenderedWeaponSpriteName((EWeaponType)weaponId));
	}

	public Sprite GetSkinIconSprite(EHeroType heroType, int skinId)
	{
		return GetSpriteByName(ResourcesStrings.GetRenderedSkinSpriteName(heroType, skinId));
	}

	public Sprite GetHeroAvatarSprite(EHeroType heroType, int skinId)
	{
		return GetSpriteByName(ResourcesStrings.GetHeroAvatarSpriteName(heroType, skinId));
	}

	public Sprite GetGameFestLogoBack(int gameFestId)
	{
		// Game fest id 3 loads "gamefest_logo_back_3", and the front logo follows the same
		// pattern.
		return GetSpriteByName("gamefest_logo_back_" + gameFestId);
	}

	public Sprite GetGameFestLogoFront(int gameFestId)
	{
		return GetSpriteByName("gamefest_logo_front_" + gameFestId);
	}

	public Sprite GetMinimapSprite(int mapId)
	{
		return GetSpriteByName(ResourcesStrings.GetMinimapSpriteName(mapId));
	}

	public Sprite GetMinimapContentSprite(int mapId)
	{
		return GetSpriteByName(ResourcesStrings.GetMinimapContentSpriteName(mapId));
	}
}
