/// <summary>
/// The control schemes a player can choose; the number picks the scheme's icon: twin sticks, a
/// stick to move and a touch to aim, touches to walk and aim, a stick to move and a button to
/// shoot.
/// </summary>
public enum EGameControllsType
{
	Joysticks = 0,
	JoystickTouch = 1,
	TouchTouch = 2,
	JoystickButton = 3,
}
