/*
 * Builds and starts the game's REST calls. Init stores the config that MethodUrl puts before each
 * method name, CurrentAccessToken reads AccessToken, and ForTarget wraps each callback. Most
 * public methods go through Call, which sends its name-value pairs after the token in a
 * ParamsRequest, while SpinSlotMachine builds its own request type. Init has to run before the
 * first call, since the base URL and RestRequest's key headers both come from the stored config.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace IXDETIX.Network
{
	/// <summary>
	/// The game's REST API: one method per call. Each call goes to "&lt;base url&gt;&lt;method&gt;" with
	/// the access token, and its callback gets the parsed reply or an ErrorResponse. A callback whose
	/// target is a Unity object destroyed in the meantime is not called.
	/// </summary>
	public static class RestAPICore
	{
		/// <summary>
		/// Seconds each call may take; RestRequest rounds it up to whole seconds for the web
		/// request.
		/// </summary>
		public const float DEFAULT_TIMEOUT = 15f;

		/// <summary>
		/// Method names with no ERestMethodType entry; the other calls send the enum member's name
		/// as the method.
		/// </summary>
		public const string BALANCER_METHOD = "Balancer";

		public const string SPIN_SLOT_MACHINE_METHOD = "SpinSlotMachine";

		public const string UPGRADE_SKIN_METHOD = "UpgradeSkin";

		public const string UPGRADE_WEAPON_METHOD = "UpgradeWeapon";

		/// <summary>
		/// Set only by Init, and read both here for URLs and by RestRequest for the key and
		/// signature headers.
		/// </summary>
		private static RestAPIConfig config;

		public static RestAPIConfig Config
		{
			get { return config; }
		}

		// The token the server gave the account; empty until the account has signed in.
		public static string AccessToken { get; set; }

		/// <summary>
		/// Keeps the object itself, so later changes to its fields show in the URLs and headers of
		/// calls made afterwards.
		/// </summary>
		public static void Init(RestAPIConfig restAPIConfig)
		{
			config = restAPIConfig;
		}

		/// <summary>
		/// Hex HMAC-SHA256 of "path?params" with the API secret.
		/// </summary>
		public static string Sign(string path, string urlParams, string secret)
		{
			// A null secret is taken as empty. The key is the secret's UTF-8 bytes, and the
			// message is the path, a question mark and the parameters, e.g.
			// "/Auth?access_token=&device_id=x".
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret ?? string.Empty)))
			{
				byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(path + "?" + urlParams));
				// BitConverter gives upper-case pairs joined by dashes, so the bytes 0xAB 0x0F
				// become "AB-0F" and then "ab0f"; the 32-byte hash ends as 64 characters.
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
			}
		}

		private static string MethodUrl(string method)
		{
			// Without Init the result is the bare method name, with no scheme or host.
			return (config != null ? config.BaseUrl : string.Empty) + method;
		}

		/// <summary>
		/// Passed as a delegate, not as its value: the request reads AccessToken when it builds its
		/// parameters, so a token set after Call still reaches a request that has not built them
		/// yet.
		/// </summary>
		private static string CurrentAccessToken()
		{
			return AccessToken ?? string.Empty;
		}

		private static Action<T, ErrorResponse> ForTarget<T>(object target, Action<T, ErrorResponse> callback)
		{
			// Decided once, when the wrapper is made: a null or non-Unity target always lets the
			// callback through.
			bool hasTarget = target is UnityEngine.Object;
			return (response, error) =>
			{
				// The cast makes Unity's overloaded comparison apply, which counts a destroyed
				// object as null, so the reply is dropped once the target is destroyed.
				if (!hasTarget || (UnityEngine.Object)target != null)
				{
					callback.SafeInvoke(response, error);
				}
			};
		}

		/// <summary>
		/// Sends a call whose parameters, after the access token, are "name=value" pairs.
		/// </summary>
		public static void Call<T>(object target, string method, EHttpMethod httpMethod, Action<T, ErrorResponse> callback, params object[] parameters) where T : RestResponse
		{
			new ParamsRequest<T>(MethodUrl(method), httpMethod.ToString(), DEFAULT_TIMEOUT, ForTarget(target, callback), CurrentAccessToken, parameters).Execute();
		}

		public static void GetHostUrlFromRouter(object target, Action<RouterResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.Router.ToString(), EHttpMethod.GET, callback);
		}

		public static void GetConnectionDataFromBalancer(object target, int squadId, string version, Action<ServerConnectionRestResponse, ErrorResponse> callback)
		{
			Call(target, BALANCER_METHOD, EHttpMethod.GET, callback, "squad_id", squadId, "version", version);
		}

		public static void GetStaticData<T>(object target, ERestMethodType method, Action<T, ErrorResponse> callback, EHttpMethod httpMethod = EHttpMethod.GET) where T : StaticDataResponse
		{
			// The caller picks T, and JsonUtility fills only the fields of T that the reply names,
			// so a T that does not match the reply is left with its defaults.
			Call(target, method.ToString(), httpMethod, callback);
		}

		public static void Auth(object target, string deviceId, Action<AuthResponse, ErrorResponse> callback)
		{
			// Sent before any token exists, so access_token goes out empty; the device id is the
			// only other parameter.
			Call(target, ERestMethodType.Auth.ToString(), EHttpMethod.POST, callback, "device_id", deviceId);
		}

		public static void GetAccount(object target, Action<MeResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.GetAccount.ToString(), EHttpMethod.GET, callback);
		}

		public static void PurchaseItem(object target, int shopItemId, int count, Action<MeResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.PurchaseItem.ToString(), EHttpMethod.POST, callback, "id", shopItemId, "count", count);
		}

		public static void ClaimReward(object target, string rewardIds, string source, Action<MeResponse, ErrorResponse> callback)
		{
			// The ids travel as one string value that is escaped whole, so "1,2" is sent as
			// "1%2C2".
			Call(target, ERestMethodType.ClaimReward.ToString(), EHttpMethod.POST, callback, "ids", rewardIds, "source", source);
		}

		public static void GetAdsReward(object target, int adType, Action<MeResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.GetAdsReward.ToString(), EHttpMethod.POST, callback, "ad_type", adType);
		}

		/// <summary>
		/// Commits a Google Play purchase: the server gives the product's rewards and answers the
		/// account.
		/// </summary>
		public static void CommitAndroidInAppPurchase(string productId, string purchaseToken, string orderId, object target, Action<MeResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.CommitAndroidInAppPurchase.ToString(), EHttpMethod.POST, callback, "product_id", productId, "purchase_token", purchaseToken, "order_id", orderId);
		}

		public static void GetAdsStates(object target, Action<AdsStatesResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.GetAdsStates.ToString(), EHttpMethod.GET, callback);
		}

		public static void SpinSlotMachine(object target, int slotMachineId, bool respin, Action<SlotMachineSpinResponse, ErrorResponse> callback)
		{
			// Built directly rather than through Call: the machine id and the respin flag go to
			// SpinSlotMachineRequest as typed arguments instead of name-value pairs.
			new SpinSlotMachineRequest(MethodUrl(SPIN_SLOT_MACHINE_METHOD), EHttpMethod.POST.ToString(), DEFAULT_TIMEOUT, ForTarget(target, callback), CurrentAccessToken, slotMachineId, respin).Execute();
		}

		public static void GetGameFestData(object target, Action<GameFestDataResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.GetGameEvents.ToString(), EHttpMethod.GET, callback);
		}

		public static void GetFreeGiftState(object target, Action<FreeGiftStateResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.FreeGift.ToString(), EHttpMethod.GET, callback);
		}

		public static void GetFreeGiftReward(object target, Action<FreeGiftRewardResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.FreeGiftReward.ToString(), EHttpMethod.POST, callback);
		}

		public static void ClaimFreeGiftDoubleReward(object target, Action<MeResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.FreeGiftDoubleReward.ToString(), EHttpMethod.POST, callback);
		}

		public static void GetRating(object target, ERatingType ratingType, Action<RatingDataResponse, ErrorResponse> callback)
		{
			// Convert.ToString writes an enum value as its member name, not its number, so type
			// carries the name of the rating type.
			Call(target, ERestMethodType.GetRating.ToString(), EHttpMethod.GET, callback, "type", ratingType);
		}

		public static void GetMyRating(object target, ERatingType ratingType, Action<RatingDataResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.GetMyRating.ToString(), EHttpMethod.GET, callback, "type", ratingType);
		}

		public static void FinishRating(object target, ERatingType ratingType, Action<MeResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.FinishRating.ToString(), EHttpMethod.POST, callback, "type", ratingType);
		}

		public static void GetActiveOffersData(object target, Action<ActiveOffersDataResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.GetActiveOffersData.ToString(), EHttpMethod.GET, callback);
		}

		public static void AcceptOffer(object target, int offerId, Action<ActiveOffersDataResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.AcceptOffer.ToString(), EHttpMethod.POST, callback, "id", offerId);
		}

		public static void GetAchievmentProgress(object target, Action<AchievementsStateResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.GetAchievmentProgress.ToString(), EHttpMethod.GET, callback);
		}

		public static void TutorialComplete(object target, ETutorialType tutorial, ETutorialState state, Action<TutorialDataResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.TutorialComplete.ToString(), EHttpMethod.POST, callback, "type", tutorial, "state", state);
		}

		public static void UpgradeSkin(object target, int skinId, Action<MeResponse, ErrorResponse> callback)
		{
			Call(target, UPGRADE_SKIN_METHOD, EHttpMethod.POST, callback, "id", skinId);
		}

		public static void UpgradeWeapon(object target, int weaponId, Action<MeResponse, ErrorResponse> callback)
		{
			Call(target, UPGRADE_WEAPON_METHOD, EHttpMethod.POST, callback, "id", weaponId);
		}

		public static void LootboxOpen(object target, int boxId, Action<LootboxOpenResponse, ErrorResponse> callback)
		{
			Call(target, ERestMethodType.LootboxOpen.ToString(), EHttpMethod.POST, callback, "id", boxId);
		}

		/// <summary>
		/// Adds Call's name-value pairs after the access token that RequestWithAccessToken puts
		/// first.
		/// </summary>
		private class ParamsRequest<T> : RequestWithAccessToken<T, ErrorResponse> where T : RestResponse
		{
			private readonly object[] parameters;

			public ParamsRequest(string url, string httpMethod, float timeOut, Action<T, ErrorResponse> callback, GetAccessTokenDelegate getAccessToken, object[] parameters)
				: base(url, httpMethod, timeOut, callback, getAccessToken)
			{
				this.parameters = parameters;
			}

			protected override string GetURLParams()
			{
				StringBuilder urlParams = new StringBuilder(base.GetURLParams());
				// Takes pairs only while both halves exist: with an odd count the last name is
				// dropped, and an empty array leaves only the token. For ("id", 5, "count", 2) and
				// the token t this gives access_token=t&id=5&count=2.
				for (int i = 0; i + 1 < parameters.Length; i += 2)
				{
					// Values are formatted with the invariant culture, so 1.5f stays "1.5"
					// whatever the device's locale, and are then escaped; a null value becomes an
					// empty one. Names are appended as they are.
					urlParams.Append('&').Append(parameters[i]).Append('=').Append(Uri.EscapeDataString(Convert.ToString(parameters[i + 1], System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty));
				}

				return urlParams.ToString();
			}
		}
	}
}
