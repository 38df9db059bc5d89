/// <summary>
/// The aim of an ability as its button reports it and its positioning view shows it. The button
/// tells a drag begun, moved and ended; the view reads the same three states as shown, aimed and
/// hidden, so those names are one state each.
/// </summary>
public enum EAbilityState
{
	Show = 0,
	Hide = 1,
	Aiming = 2,
	BEGIN_DRAG = Show,
	DRAG = Aiming,
	END_DRAG = Hide,
}
