/// <summary>
/// The places where the game offers a rewarded ad; the server names them by number.
/// </summary>
public enum EAdType
{
	RewardedVideo = 1,
	DailyGift = 2,
	StartGameBoost = 3,
	StartGamePerk = 4,
	RewardSlotMachineFSpin = 5,
}
