/// <summary>
/// Lists reasons autoshoot can be force-disabled; undefined is zero, the enum's default value.
/// </summary>
public enum EForceDisableAutoshootReason
{
	undefined = 0,
	wisperInvise,
}
