/*
 * Payload for an achievement popup, naming the medal to display.
 */
using UnityEngine;

public class AchievementGamePopupMessageData : BaseGamePopupMessageData 
{
	public EGameMedalsType achievementType;
}
