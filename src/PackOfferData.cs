using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// The pack offers catalogue and the account's active offers. Each active offer counts down on its
/// timer; when one runs out the active offers are asked for again, and every new list is announced
/// with OnActiveOffersReceivedMessage.
/// </summary>
public class PackOfferData : StaticData<PackOfferData, PackOfferDataResponse>
{
	private List<PackOfferItem> packOffers = new List<PackOfferItem>();

	private List<ActiveOffersDataResponse.ActiveOffer> activeOfferItems = new List<ActiveOffersDataResponse.ActiveOffer>();

	public PackOfferItem[] ActiveOffers { get; private set; }

	/// <summary>
	/// The active offers' countdowns by offer id.
	/// </summary>
	public Dictionary<int, Timer> ActiveOffersTimers { get; private set; }

	/// <summary>
	/// The in-app product that sells each kind of offer: the one whose store id is the offer's shop
	/// item name.
	/// </summary>
	public Dictionary<EOffersType, InAppPurchaseProduct> OffersInAppsProducts
	{
		get
		{
			Dictionary<EOffersType, InAppPurchaseProduct> products = new Dictionary<EOffersType, InAppPurchaseProduct>();
			foreach (PackOfferItem offer in packOffers)
			{
				InAppPurchaseProduct product = InAppPurchaseShopData.Instance.InAppPurchaseProducts.Find(p => p.StoreProductId == offer.shopItemName);
				if (product != null && !products.ContainsKey(offer.Type))
				{
					products[offer.Type] = product;
				}
			}

			return products;
		}
	}

	/// <summary>
	/// The first active offer, or null.
	/// </summary>
	public PackOfferItem CurrentShowOffer
	{
		get { return ActiveOffers != null && ActiveOffers.Length > 0 ? ActiveOffers[0] : null; }
	}

	public DateTime Now()
	{
		return DateTime.UtcNow;
	}

	/// <summary>
	/// Loads the catalogue if it is not loaded, then the active offers.
	/// </summary>
	public void Init()
	{
		if (IsInitialized)
		{
			UpdateActiveOffers(null);
		}
		else
		{
			LoadStaticData(error =>
			{
				if (error == null)
				{
					UpdateActiveOffers(null);
				}
			});
		}
	}

	public void UpdateActiveOffers(Action<ErrorResponse> onFinished)
	{
		RestAPICore.GetActiveOffersData(this, (response, error) => OnActiveOffersReply("UpdateActiveOffers", response, error, onFinished));
	}

	/// <summary>
	/// Tells the server the current offer is taken: it leaves the active offers.
	/// </summary>
	public void FinishCurrentOffer()
	{
		PackOfferItem offer = CurrentShowOffer;
		if (offer != null)
		{
			RestAPICore.AcceptOffer(this, offer.id, (response, error) => OnActiveOffersReply("FinishCurrentOffer", response, error, null));
		}
	}

	public bool IsDynamicActivePackOfferItem(string shopItemName)
	{
		return packOffers.Exists(offer => offer.shopItemName == shopItemName);
	}

	/// <summary>
	/// The active offer that sells the shop item, or null.
	/// </summary>
	public PackOfferItem GetActivePackOfferItem(string shopItemName)
	{
		return ActiveOffers != null ? ActiveOffers.FirstOrDefault(offer => offer.shopItemName == shopItemName) : null;
	}

	public List<int> GetActiveOffersIds()
	{
		return activeOfferItems.Select(item => item.id).ToList();
	}

	public ActiveOffersDataResponse.ActiveOffer GetActiveOfferItem(int offerId)
	{
		return activeOfferItems.Find(item => item.id == offerId);
	}

	/// <summary>
	/// The time the active offer has left; zero for an offer that is not active.
	/// </summary>
	public TimeSpan GetOfferTimerTimeSpan(int offerId)
	{
		Timer timer;
		return ActiveOffersTimers != null && ActiveOffersTimers.TryGetValue(offerId, out timer) ? TimeSpan.FromSeconds(timer.GetLeftSecond()) : TimeSpan.Zero;
	}

	protected void Update()
	{
		if (ActiveOffersTimers != null)
		{
			foreach (Timer timer in ActiveOffersTimers.Values.ToList())
			{
				timer.UpdateTime();
			}
		}
	}

	private void OnActiveOffersReply(string caller, ActiveOffersDataResponse response, ErrorResponse error, Action<ErrorResponse> onFinished)
	{
		if (error != null)
		{
			LogWraper.LogError("PackOfferData: " + caller + ": " + error);
		}
		else
		{
			// Offers with no time left or not in the catalogue are left out.
			activeOfferItems = (response.activeOffers ?? new List<ActiveOffersDataResponse.ActiveOffer>())
				.Where(item => item.secondsLeft > 0 && packOffers.Exists(offer => offer.id == item.id)).ToList();
			ActiveOffers = activeOfferItems.Select(item => packOffers.Find(offer => offer.id == item.id)).ToArray();
			ActiveOffersTimers = activeOfferItems.ToDictionary(item => item.id, item => new Timer(item.secondsLeft, Timer.ETimerState.Runned, OnOfferTimeEnd));
			MessageSystem.SendValueMessage(new OnActiveOffersReceivedMessage());
		}

		onFinished.SafeInvoke(error);
	}

	private void OnOfferTimeEnd(TimeEvent timeEvent)
	{
		UpdateActiveOffers(null);
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(PackOfferDataResponse response)
	{
		if (response == null || response.packOffers == null)
		{
			return ParsingDataErrorCode;
		}

		packOffers = new List<PackOfferItem>(response.packOffers);
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<PackOfferDataResponse>(target, ERestMethodType.GetPackOfferData, (response, error) => callback.SafeInvoke(response, error));
	}
}
