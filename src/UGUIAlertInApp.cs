/*
 * The standard alert from alert data, plus a prize title label filled after the base setup.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertInApp : UGUIAlertBase
{
	[SerializeField]
	private Text youPrizeTextLabel;

	public override void SetupAlert(Camera targetCamera, UGUIAlertData alertData, string confirmLabel = null, Sprite confirmSprite = null)
	{
		base.SetupAlert(targetCamera, alertData, confirmLabel, confirmSprite);
		this.youPrizeTextLabel.InitializeLabelWithTextSafely(GameStrings.Rewards_TitleAV);
	}
}
