/// <summary>
/// Something counted by kind and id: money, a weapon, a skin card...
/// </summary>
public interface IEntityItem
{
	EEntityType GetEntityType();

	int GetEntitySubtype();

	int GetEntityCount();
}
