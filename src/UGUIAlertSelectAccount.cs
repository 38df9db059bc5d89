/*
 * An alert for choosing between two accounts. The first shows the passed name and level, and the
 * second shows the current UserData nickname and level. Both select buttons get the same label.
 * The second button queues SecondAction through the usual hide path.
 */
using System;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertSelectAccount : UGUIAlertBase
{
	[Header("Account settings")]
	[SerializeField]
	private Text secondButtonLabel;
	[SerializeField]
	private Text firstAccountName;
	[SerializeField]
	private Text firstAccountLevel;
	[SerializeField]
	private Text secondAccountName;
	[SerializeField]
	private Text secondAccountLevel;

	protected Action SecondAction { get; set; }

	public void SetupSelectAccountAlert(Camera targetCamera, Action selectFirstCallback, Action selectSecondCallbacl, Action discardCallback, string firstName, int firstLevel)
	{
		string title = GameStrings.Setting_FacebookExistingAccountTitle;
		string message = GameStrings.Setting_FacebookExistingAccountMessage;
		string confirmLabel = GameStrings.Setting_FacebookExistingSelectTitle;
		// The base call clears the callbacks, so all three are assigned after it.
		base.SetupAlert(targetCamera, null, title, message, confirmLabel, true);
		this.ConfirmAction = selectFirstCallback;
		this.SecondAction = selectSecondCallbacl;
		this.DiscardAction = discardCallback;
		this.secondButtonLabel.InitializeLabelWithTextSafely(confirmLabel);
		this.firstAccountName.text = firstName;
		this.firstAccountLevel.text = firstLevel.ToString();
		this.secondAccountName.text = UserData.Instance.Nickname;
		this.secondAccountLevel.text = UserData.Instance.Level.ToString();
	}

	/// <summary>
	/// Works like OnConfirmButton, but queues SecondAction.
	/// </summary>
	public virtual void OnSecondAccountButton()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick, 0f, -1f);
		this.HideAlert();
		this.currentAction = this.SecondAction;
	}
}
