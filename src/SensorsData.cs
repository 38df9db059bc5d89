/// <summary>
/// Joystick state flag, plus a message carrying whether aiming is now active.
/// </summary>
public enum UIJoystickState
{
	undefined,
	moved
}

public struct OnAimingActiveChangedMessage
{
    public bool aiming;
}
