/*
 * Fills a popup label with the localized medal title and an icon whose sprite name is the medal's
 * enum name, then hands off to the base Show to restart the tweens.
 */
using UnityEngine;

public class AchievementGamePopupMessageUIController : BaseGamePopupMessageUIController 
{
	[SerializeField]
	protected UILabel textLabel;

	[SerializeField]
	protected UISprite iconSprite;

	public override void Show(BaseGamePopupMessageData messageData, EventDelegate onFinished = null)
	{
		var castedMessageData = messageData as AchievementGamePopupMessageData;

		// Other payload types are ignored, so nothing animates.
		if(castedMessageData != null)
		{
			textLabel.text = GameStrings.GetLocalizedString(GameStrings.MedalTitle(castedMessageData.achievementType));
			iconSprite.spriteName = castedMessageData.achievementType.ToString();
			iconSprite.MakePixelPerfect();

			base.Show(castedMessageData, onFinished);
		}
	}

	[ContextMenu("Test Show")]
	public void ShowTest()
	{
		AchievementGamePopupMessageData messageData = new AchievementGamePopupMessageData();

		Show(messageData);
	}
}
