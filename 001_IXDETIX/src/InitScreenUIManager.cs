using IXDETIX;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The start screen (ScreensManager.INIT_SCREEN_UI_SCREEN_NAME): it finds the servers, asking the
/// router for the cluster's host and then the balancer for the addresses, and then opens the main
/// lobby. A failure is logged and shown, and the screen stays.
/// </summary>
public class InitScreenUIManager : ScreenUIManager
{
	[SerializeField]
	private UILabel statusLabel;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		statusLabel.text = "Connecting...";
		ConnectionManager.GetHostURL(OnHostURLReceived);
	}

	private void OnHostURLReceived(IXDETIX.Error error)
	{
		if (error != null)
		{
			ShowFailure(error.ToString());
			return;
		}

		ConnectionManager.Setup(-1, OnConnectionSetUp);
	}

	private void OnConnectionSetUp(IXDETIX.Error error)
	{
		if (error != null || !ConnectionManager.HasConfig)
		{
			ShowFailure(error != null ? error.ToString() : "No servers available");
			return;
		}

		ScreensManager.Instance.PushScreen(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME);
	}

	private void ShowFailure(string message)
	{
		LogWraper.LogError("InitScreenUIManager: " + message);
		statusLabel.text = message;
	}
}
