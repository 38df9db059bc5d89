/// <summary>
/// Kinds of lootbox; the values are the box ids of the lootbox catalogue (LootboxesData), none is
/// named.
/// </summary>
public enum ELootboxType
{
}
