using UnityEngine;

/// <summary>
/// The player's profile panel; screens that cover it hide it.
/// </summary>
public class UserProfileUIWidget : GameObjectSingletone<UserProfileUIWidget>
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
