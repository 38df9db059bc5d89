/*
 * Holds references to the game's shared UI atlases, which are loaded once from a prefab through
 * the singleton base. It also maps the two atlases that have greyscale twins, Common2 and Perks,
 * to their greyscale counterparts and back.
 */
using UnityEngine;

public class AtlasData : PrefabSingletone<AtlasData>
{
    public UIAtlas MedalsAtlas;
    public UIAtlas InAppItemsAtlas;
    public UIAtlas ShopItemsAtlas;
    public UIAtlas LootboxItemsAtlas;
    public UIAtlas HeroesIconsAtlas;

    public UIAtlas Common2Atlas;
    public UIAtlas Common2GreyscaleAtlas;

    public UIAtlas PerksAtlas;
    public UIAtlas PerksGreyscaleAtlas;

    public UIAtlas RenderedItemsAtlas;
    public UIAtlas RenderedItemsGreyscaleAtlas;

    public static AtlasData Instance
    {
        get
        {
            return PrefabSingletone<AtlasData>.GetInstance("Prefabs/UI/AtlasData");
        }
    }

    /// <summary>
    /// Any atlas other than Common2Atlas or PerksAtlas comes back unchanged, including one that is
    /// already greyscale, so calling this twice gives the same result.
    /// </summary>
    public UIAtlas GetGreyscaleVariant(UIAtlas atlas)
    {
        UIAtlas result = atlas;

        if (atlas == Common2Atlas)
        {
            result = Common2GreyscaleAtlas;
        }
        else if (atlas == PerksAtlas)
        {
            result = PerksGreyscaleAtlas;
        }

        return result;
    }

    /// <summary>
    /// This is the inverse of GetGreyscaleVariant: the greyscale Common2 and Perks atlases map back
    /// to their coloured ones, and any other atlas is returned as given.
    /// </summary>
    public UIAtlas GetColoredVariant(UIAtlas atlas)
    {
        UIAtlas result = atlas;

        if (atlas == Common2GreyscaleAtlas)
        {
            result = Common2Atlas;
        }
        else if (atlas == PerksGreyscaleAtlas)
        {
            result = PerksAtlas;
        }

        return result;
    }
}
