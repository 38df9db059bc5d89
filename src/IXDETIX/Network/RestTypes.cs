/*
 * Declares the REST layer's vocabulary: HTTP verbs, numeric error codes, request method
 * identifiers, and the IRequest contract. Every enum member has an explicit number. The integer
 * value, not the name or its place in the list, identifies a code or method when it is converted
 * to or from an int.
 */
namespace IXDETIX.Network
{
	public enum EHttpMethod
	{
		Undefined = 0,
		POST = 1,
		GET = 2,
	}

	public enum ERestErrorCodes
	{
		NSURLErrorNotConnectedToInternet = -1009,
		/// <summary>
		/// None is -1 while Undefined is 0, so default(ERestErrorCodes) is Undefined, not None.
		/// </summary>
		None = -1,
		Undefined = 0,
		InvalidRequestError = 2,
		InternalServerError = 3,
		NotFoundError = 4,
		AuthenticationError = 10,
		AccessDeniedError = 11,
		OAuth2Error = 12,
		InvalidTokenError = 13,
		InvalidApiVersion = 14,
		SQLError = 100,
		AccountNotFoundError = 1000,
		AccountCreationError = 1001,
		AccountUpdateError = 1002,
		FacebookIDAlreadyExistsError = 1003,
		PlayerIDAlreadyExistError = 1004,
		FriendsCantAcceptYourself = 2000,
		FriendsCantInviteYourself = 2001,
		FriendsAlreadyInvited = 2002,
		FriendsTooManyInvites = 2003,
		FriendsTooManyRequests = 2004,
		FriendsRequestDoesNotExist = 2005,
		FriendsAlreadyFriends = 2006,
		FriendsYouHaveTooManyFriends = 2007,
		FriendsFriendHasTooManyFriends = 2008,
		FriendsFriendDoesNotExist = 2009,
		FriendsGetFacebookFriends = 2010,
		CannotConnectHost = 9993,
		CannotResolveHost = 9994,
		NoInternetConnection = 9995,
		ParsingError = 9996,
		TimeOut = 9997,
		InvalidURL = 9998,
		WebRequestError = 9999,
	}

	/// <summary>
	/// The values do not follow declaration order (ChangeAvatarUrl is 73 right after ChangeNickname
	/// at 4), and numbers such as 5 and 16 are unused. A new member needs a number not already
	/// taken, because C# accepts duplicate enum values without error, and Enum.GetName then cannot
	/// tell the two apart.
	/// </summary>
	public enum ERestMethodType
	{
		Undefined = 0,
		Auth = 1,
		RefreshToken = 2,
		GetAccount = 3,
		ChangeNickname = 4,
		ChangeAvatarUrl = 73,
		GetSettings = 6,
		SubmitConnectionTest = 7,
		CommitAndroidInAppPurchase = 8,
		CommitIOSInAppPurchase = 9,
		Router = 10,
		GetStaticData = 11,
		GetRating = 12,
		GetMyRating = 80,
		GetInventory = 13,
		ClaimReward = 14,
		FinishRating = 15,
		GetAdsData = 17,
		GetTutorialData = 18,
		TutorialComplete = 74,
		TutorialReset = 75,
		GetGameData = 20,
		GetSkinShopData = 22,
		GetStartBoostShopData = 24,
		GetRewardsData = 25,
		GetSkinData = 26,
		GetWeaponData = 27,
		PurchaseItem = 30,
		ResetAccount = 32,
		SetUserAge = 33,
		GetAdsStates = 34,
		GetAdsReward = 35,
		FreeGift = 36,
		FreeGiftReward = 37,
		FreeGiftDoubleReward = 38,
		GetConversionInfo = 40,
		ApplyConversion = 41,
		GetGameModeSlots = 43,
		GetLeaguesData = 44,
		GetFirstEventIfAvailable = 46,
		GetMyRank = 47,
		GetSeasonEndTime = 48,
		GetPreviousBestRank = 49,
		GetAchievmentsData = 50,
		GetAchievmentProgress = 51,
		GetAchievmentClaim = 81,
		ClaimAchievementStepReward = 52,
		GetHeroesData = 53,
		GetAbilitiesData = 54,
		GetPerksData = 55,
		GetLootboxesSlots = 56,
		LootboxSlotRunTimer = 57,
		LootboxSlotClaim = 58,
		LootboxSlotSpeedUpWithAd = 59,
		LootboxSlotSpeedUpWithHardMoney = 60,
		GetLootboxes = 61,
		LootboxOpen = 63,
		GetLootboxSlot = 66,
		GetShopData = 62,
		DebugAddEntities = 64,
		GetExperienceData = 65,
		GetPackOfferData = 19,
		GetActiveOffersData = 69,
		AcceptOffer = 71,
		GetSubscriptions = 72,
		GetGlobalsData = 70,
		GetMoneyShopData = 42,
		GetWeaponShopData = 21,
		GetPerkShopData = 23,
		GetPerkData = 28,
		GetInAppPurchaseData = 29,
		GetSlotMachinesData = 82,
		GetDailyQuestsData = 76,
		ClaimDailyQuest = 77,
		GetGameEvents = 78,
		ApplyGameEvent = 79,
	}

	/// <summary>
	/// Exposes only Execute and Stop, neither returning anything, so results and state must reach
	/// callers through the implementing type rather than through this interface.
	/// </summary>
	public interface IRequest
	{
		void Execute();
		void Stop();
	}
}
