using UnityEngine;


public struct AbilityStateSnapshot
{
    public EAbilityControlState state;
    public long serverTime;
}

/// <summary>
/// Each snapshot pairs an ability state with the server time it applies to.
/// </summary>
public struct OnAbilitiesControlsStatesUpdatedMessage
{
   public AbilityStateSnapshot[] states;

   public bool blockShoot;
   public bool blockMove;
   public bool blockAbilities;
}

public struct OnPlayerStunedMessage
{
    public IStats statsObject;
    public bool isStun;
}
/// <summary>
/// Keys under which the chosen server and the auto-detected host are saved in the local settings.
/// </summary>
public static class ConnectionManagerPrefsKeys
{
	public const string Server			    = "srv";

    public const string AutoDetectedHostURL = "host";
}
