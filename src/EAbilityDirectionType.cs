/// <summary>
/// How an ability is aimed: not at all (it acts on its player), at a point within its reach where
/// it explodes, or along a ray.
/// </summary>
public enum EAbilityDirectionType
{
	None = 0,
	Explosion = 1,
	RayCast = 2,
}
