/*
 * Signs a player in through the Facebook SDK as one component, made on first use of Instance and
 * kept across scene loads. Init must finish before Login. The init listeners get null on success
 * or a message on failure, and Login without an initialized SDK reports an error at once. Each
 * log-in result passes through OnLoginResult into ReportLogin, which clears the stored ids on any
 * error before telling the log-in listeners.
 */
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;

namespace SocialManagerCore
{
	/// <summary>
	/// Facebook sign-in through the Facebook SDK. The token and user id are kept only from a log-in
	/// that succeeded; any error or cancel is reported to the log-in listeners and leaves them empty.
	/// </summary>
	public class FBSocialManagerCore : SocialManagerCoreBase
	{
		private static readonly List<string> ReadPermissions = new List<string>() { "public_profile" };

		private static FBSocialManagerCore mInstance;

		public static FBSocialManagerCore Instance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject holder = new GameObject("_FBSocialManagerCore");
					mInstance = holder.AddComponent<FBSocialManagerCore>();
					DontDestroyOnLoad(holder);
				}

				return mInstance;
			}
		}

		public override bool IsLoggedIn
		{
			// All three must hold, because the SDK can still count as logged in after Reset or a
			// failed log-in has emptied AccessToken.
			get { return FB.IsInitialized && FB.IsLoggedIn && !string.IsNullOrEmpty(AccessToken); }
		}

		public override void Init()
		{
			if (FB.IsInitialized)
			{
				OnInitCompleted();
			}
			else
			{
				FB.Init(OnInitCompleted);
			}
		}

		public override void Reset()
		{
			AccessToken = null;
			UserId = null;
		}

		public override void Login()
		{
			if (!FB.IsInitialized)
			{
				ReportLogin("Facebook SDK is not initialized");
				return;
			}

			FB.LogInWithReadPermissions(ReadPermissions, OnLoginResult);
		}

		public override void Logout(bool complete)
		{
			if (FB.IsInitialized && FB.IsLoggedIn)
			{
				FB.LogOut();
			}

			// Clears the stored token and user id whether or not the SDK was logged in.
			Reset();
		}

		private void OnInitCompleted()
		{
			if (onInitCompletedDelegates != null)
				onInitCompletedDelegates(FB.IsInitialized ? null : "Facebook SDK failed to initialize");
		}

		private void OnLoginResult(ILoginResult result)
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				ReportLogin(result.Error);
			}
			else if (result.Cancelled || result.AccessToken == null || !FB.IsLoggedIn)
			{
				ReportLogin("Facebook login cancelled");
			}
			else
			{
				AccessToken = result.AccessToken.TokenString;
				UserId = result.AccessToken.UserId;
				ReportLogin(null);
			}
		}

		private void ReportLogin(string errorMessage)
		{
			if (!string.IsNullOrEmpty(errorMessage))
				Reset();

			if (onLoginDelegates != null)
				onLoginDelegates(errorMessage);
		}
	}
}
