/// <summary>
/// Kinds of skin: a skin's type is its id in the skin catalogue (SkinData). NONE is no skin, an
/// empty cell of the skins shop.
/// </summary>
public enum ESkinType
{
	NONE = 0,
}
