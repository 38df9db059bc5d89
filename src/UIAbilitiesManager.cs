/*
 * Declares an ability-widget state enum with undefined as default, plus five plain message structs
 * covering king appearance and death, shooting state, damage taken and shots.
 */
using UnityEngine;

public enum EAbilityWidgetState
{
	undefined,

	noactive,

	active,

	cooldown,

	locked

};

public struct OnKingAppearMessage
{
    public int kingUid;
}

public struct OnKingDeathMessage
{
    public int killerUid;
}

public struct OnShootingStateChangedMessage
{
    public bool isShooting;
}

public struct OnPlayerGotDamageMessage
{
    public PlayerController controller;
    public float damage;
}

public struct OnPlayerShootMessage
{
    public int shooterUid;
    public Vector2 targetPosition;
}
