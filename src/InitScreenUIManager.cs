using System;
using System.Collections.Generic;
using IXDETIX;
using IXDETIX.Network;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The start screen (ScreensManager.INIT_SCREEN_UI_SCREEN_NAME): it finds the servers, asking the
/// router for the cluster's host and then the balancer for the addresses, signs the account in,
/// loads the catalogues one after another and then opens the main lobby. A failure is logged and
/// shown, and the screen stays.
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

		statusLabel.text = "Signing in...";
		UserAccountManager.Instance.SignIn(this, code =>
		{
			if (code != ERestErrorCodes.None)
			{
				ShowFailure("Sign-in failed: " + code);
				return;
			}

			LoadCatalogues(new Queue<Action<Action<ErrorResponse>>>(new Action<Action<ErrorResponse>>[]
			{
				// Rewards come first: the in-app products look their rewards up in them.
				RewardsData.Instance.LoadStaticData,
				MoneyShopData.Instance.LoadStaticData,
				SkinShopData.Instance.LoadStaticData,
				WeaponShopData.Instance.LoadStaticData,
				StartBoostShopData.Instance.LoadStaticData,
				PerkShopData.Instance.LoadStaticData,
				ShopData.Instance.LoadStaticData,
				InAppPurchaseShopData.Instance.LoadStaticData,
				// The store prices the in-app products just loaded; the lobby's offers show once it has answered.
				ReloadStoreProducts,
				PerkData.Instance.LoadStaticData,
				GlobalsData.Instance.LoadStaticData,
				SlotMachinesData.Instance.LoadStaticData,
				AdsConfigData.Instance.LoadStaticData,
				LeaguesData.Instance.LoadStaticData,
				AchievementsData.Instance.LoadStaticData,
				ExperienceData.Instance.LoadStaticData,
				GameData.Instance.LoadStaticData,
				SubscriptionsData.Instance.LoadStaticData,
				// The offers name in-app products and shop items, loaded above.
				PackOfferData.Instance.LoadStaticData,
				PackOfferData.Instance.UpdateActiveOffers,
				HeroesData.Instance.LoadStaticData,
				WeaponData.Instance.LoadStaticData,
				SkinData.Instance.LoadStaticData,
				PerksData.Instance.LoadStaticData,
				AbilitiesData.Instance.LoadStaticData,
				LootboxesData.Instance.LoadStaticData,
				TutorialData.Instance.LoadStaticData,
				// Without a festival running the list is empty, which is no failure.
				done => GameFestsData.Instance.GetGameFest(fests => done(null)),
			}));
		});
	}

	private void LoadCatalogues(Queue<Action<Action<ErrorResponse>>> loaders)
	{
		if (loaders.Count == 0)
		{
			FreeGiftData.Instance.UpdateFreeGift();
			ScreensManager.Instance.PushScreen(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME);
			return;
		}

		statusLabel.text = "Loading...";
		loaders.Dequeue()(error =>
		{
			if (error != null)
			{
				ShowFailure("Loading failed: " + error);
				return;
			}

			LoadCatalogues(loaders);
		});
	}

	/// <summary>
	/// Asks the store for the in-app products and goes on when it has answered, well or not (without its prices the
	/// lobby shows no offers). UnityInAppPurchasesManager, which tells whether the store has answered, listens from
	/// its first use, so it is made before the question.
	/// </summary>
	private static void ReloadStoreProducts(Action<ErrorResponse> done)
	{
		_ = UnityInAppPurchasesManager.Instance;
		InAppPurchasesManager.OnProductsListReloadedEvent reloaded = null;
		reloaded = error =>
		{
			InAppPurchasesManager.Instance.productsListReloadedEvent -= reloaded;
			done(null);
		};
		InAppPurchasesManager.Instance.productsListReloadedEvent += reloaded;
		InAppPurchasesManager.ReloadProductList();
	}

	private void ShowFailure(string message)
	{
		LogWraper.LogError("InitScreenUIManager: " + message);
		statusLabel.text = message;
	}
}
