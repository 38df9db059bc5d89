using System;
using IXDETIX.Network;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// Signs the device's account in and keeps UserData and InventoryData in step with the server.
/// </summary>
public class UserAccountManager
{
	private static UserAccountManager instance;

	public static UserAccountManager Instance
	{
		get { return instance ?? (instance = new UserAccountManager()); }
	}

	/// <summary>
	/// Signs in with the device's id, then loads the account.
	/// </summary>
	public void SignIn(object target, Action<ERestErrorCodes> onFinished)
	{
		RestAPICore.Auth(target, SystemInfo.deviceUniqueIdentifier, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("UserAccountManager: SignIn: " + error);
				onFinished.SafeInvoke(error.code);
				return;
			}

			RestAPICore.AccessToken = response.access_token;
			UpdateAccountData("signIn", target, onFinished);
		});
	}

	public void UpdateAccountData(string reason, object target, Action<ERestErrorCodes> onFinished)
	{
		UpdateAccountData(reason, target, true, true, onFinished);
	}

	/// <summary>
	/// Loads the account from the server. Without updateInventory only the player's figures are
	/// taken; notifyMoney sends the new balances. The callback gets None, or the error's code.
	/// </summary>
	public void UpdateAccountData(string reason, object target, bool updateInventory, bool notifyMoney, Action<ERestErrorCodes> onFinished)
	{
		RestAPICore.GetAccount(target, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("UserAccountManager: UpdateAccountData (" + reason + "): " + error);
				onFinished.SafeInvoke(error.code);
				return;
			}

			if (!updateInventory)
			{
				response.inventory = null;
			}

			UserData.Instance.UpdateAllWithMeResponse(reason, response, notifyMoney);
			onFinished.SafeInvoke(ERestErrorCodes.None);
		});
	}
}
