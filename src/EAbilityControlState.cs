/// <summary>
/// State of an ability's control as the server sends it in two bits; only Cooldown, which a
/// server time follows, is named by the code.
/// </summary>
public enum EAbilityControlState
{
	Cooldown = 0,
}
