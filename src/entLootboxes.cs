/// <summary>
/// Lootboxes by name, as their ids in the lootbox catalogue: the council's gift is the first box.
/// </summary>
public enum entLootboxes
{
	lb_council_gift = 1,
}
