// The main lobby's widgets, the top bar and the game modes in the host's scene against the stand-in servers, as a new
// user finds them from the start.
using System.IO;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a new game. The values asserted show a new user with 1500 soft and 40
    /// hard currency, xp 150 of 300 and cups 20 of 100.
    /// </summary>
    public class LobbyTests : ServerTest
    {
        /// <summary>
        /// Collects everything the commands write. Show clears it first, so each call returns only
        /// the newest listing.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private readonly Commands commands;

        public LobbyTests()
        {
            commands = new Commands(output);
            // The store manager lives on from earlier tests: the start must ask the store itself.
            typeof(UnityInAppPurchasesManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // Starts the game, then gives the lobby one second of game time to load before any
            // test reads it.
            StartGame();
            Run(1f);
        }

        private string Show()
        {
            output.GetStringBuilder().Clear();
            commands.Run("show");
            // Removing "\r" lets the expected multi-line strings, written with "\n" only, match
            // whatever line ending the writer uses.
            return output.ToString().Replace("\r", "");
        }

        /// <summary>
        /// Half a second is enough for a screen to respond. Callers pass longer waits where a
        /// server round trip follows the tap.
        /// </summary>
        private void Tap(string name, float seconds = 0.5f)
        {
            commands.Run("tap " + name);
            Run(seconds);
        }

        [Fact]
        public void OnArrivalTheOffersStripHasTwoCellsTheSecondBuysWithGameMoneyUntilThereIsNotEnough()
        {
            // Counts lines that read exactly [offerCellButton] once the indentation is trimmed.
            Assert.Equal(2, Show().Split('\n').Count(l => l.Trim() == "[offerCellButton]"));
            Assert.Contains("\"$0.99\"", Show());

            // 15 of the 40 gems a time.
            for (int hard = 25; hard >= 10; hard -= 15)
            {
                Tap("Offer2/offerCellButton");
                Assert.Contains("\"Coins offer\"", Show());
                Tap("confirmationButton", 1f);
                // Trace: 40 hard minus 15 is 25, then 10. Each pass waits for the client to show
                // that value.
                RunUntil(() => UserData.Instance.GetMoneyCount(EMoneyType.Hard) == hard);
            }
            // Two buys take hard from 40 to 10 and raise soft from 1500 to 3500, 1000 per buy. The
            // server's money record agrees on 10.
            Assert.Equal((3500, 10), (UserData.Instance.GetMoneyCount(EMoneyType.Soft), server.State.Count("Money", 1)));
            Assert.False(MoneyModalWindowUIManager.Instance.IsProductScreenActive);
            // With 10 left, less than the price of 15, the same offer opens the product screen
            // instead of buying.
            Tap("Offer2/offerCellButton");
            Tap("confirmationButton");
            Assert.True(MoneyModalWindowUIManager.Instance.IsProductScreenActive);
        }

        [Fact]
        public void PackOfferOpensItsDialogWithTheRewardsAndAPurchaseAnswersUnpaid()
        {
            Tap("offerButton");
            RunUntil(() => Show().Contains("\"-50%\""));
            // The listing indents children by two spaces, so this checks the dialog's title, price
            // button, discount and two rewards, in order.
            Assert.Contains("\"Special offer\"\n  [confirmationButton] $0.99\n  \"-50%\"\n  \"+1000\"\n  \"+60\"", Show());
            Tap("confirmationButton", 1f);
            // The purchase is not paid, so a failure message appears and both currencies stay at
            // their starting 1500 and 40.
            RunUntil(() => Show().Contains("\"Purchase failed\""));
            Assert.Equal((1500, 40), (UserData.Instance.GetMoneyCount(EMoneyType.Soft), UserData.Instance.GetMoneyCount(EMoneyType.Hard)));
        }

        [Fact]
        public void APerkGoesIntoASlotFromTheTableComesOutWithRemoveAndItsPlusButtonBuysAPack()
        {
            // Three empty slots, each with an Add button.
            Assert.Equal(3, Show().Split('\n').Count(l => l.Trim() == "[plusCellUIButtonExt] Add"));
            Assert.DoesNotContain("Perks\"", Show());
            Tap("Add");
            // The perk table lists one perk with count x2, one with x0 and a row locked behind
            // level 5.
            Assert.Contains("\"Perks\"\n  \"x2\"\n  [plusUIButtonExt]\n  [cellContentUIButtonExt]\n  \"x0\"\n  [plusUIButtonExt]\n  [cellContentUIButtonExt]\n  \"Required level 5\"", Show());
            // Tapping the first perk's cell puts it into slot 1, which is expected to hold
            // Explosion.
            Tap("cellContentUIButtonExt");
            Assert.Equal(EPerkType.Explosion, PerkData.Instance.GetPerkSlot(1).CurrentPerkType);
            // The filled slot shows Remove in place of Add, and the perk table has closed.
            Assert.Contains("\"Perk slots\"\n  \"x2\"\n  [minusCellUIButtonExt] Remove\n  [slotContentUIButtonExt]\n  [plusCellUIButtonExt] Add", Show());
            Assert.DoesNotContain("\"Perks\"", Show());
            Tap("Remove");
            Assert.Equal(EPerkType.None, PerkData.Instance.GetPerkSlot(1).CurrentPerkType);
            Assert.Contains("\"Perk slots\"\n  [plusCellUIButtonExt] Add\n  [slotContentUIButtonExt]\n  [plusCellUIButtonExt] Add", Show());

            Tap("Add");
            // The plus button on the first table row buys a pack. The confirmation shows a price
            // of 30 with the soft currency icon.
            Tap("plusUIButtonExt");
            Assert.Contains("[confirmationButton] 30", Show());
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UISprite>(), s => s.spriteName == "icon_currency_soft_1");
            Tap("confirmationButton", 1f);
            RunUntil(() => Show().Contains("\"Perks\"\n  \"x3\""));
            // Trace: soft 1500 − 30 = 1470. The server's count for Perk 3 becomes 3, matching the
            // x3 shown on screen.
            Assert.Equal((1470, 3), (UserData.Instance.GetMoneyCount(EMoneyType.Soft), server.State.Count("Perk", 3)));
        }

        [Fact]
        public void TheRatingsButtonShowsItsCountdownAndItsInnerButtonOpensTheAchievements()
        {
            // Waits for the countdown text to appear. The four-space indent shows uiButtonExt
            // nested inside ratingsButton.
            RunUntil(() => Show().Contains("\"4h 59m\""));
            Assert.Contains("[ratingsButton] Rating\n    [uiButtonExt] Rating\n    \"5\"\n    \"4h 59m\"", Show());
            Tap("uiButtonExt");
            RunUntil(() => Show().Contains("\"Collector\""));
            Assert.Equal("AchievementsUI", ScreensManager.Instance.CurrentScreenName);
        }

        [Fact]
        public void TheFreeGiftScreenHidesTheXpAndLeagueBars()
        {
            // Progress bars print their path in parentheses and their fill as a percentage: 150 of
            // 300 xp is 50%, and 20 of 100 cups is 20%.
            Assert.Contains("(expUIGameObject/expUIProgressBar) 50%\n  \"150/300\"\n  \"Level 3\"\n  (leaguesUIGameObject/cupsUIProgressBar) 20%\n  \"20/100\"\n  \"4\"", Show());
            Tap("freeGiftButton");
            RunUntil(() => Show().Contains("\"+250\""));
            Assert.Equal("FreeGiftUI", ScreensManager.Instance.CurrentScreenName);
            // Trace: a gift of 250 raises soft from 1500 to 1750. Under "also:", only the top
            // bar's settings button and its two money counts are listed.
            RunUntil(() => Show().Contains("\"1750\""));
            Assert.Contains("also: TopBar\n  [settingsButton]\n  \"1750\"\n  \"40\"", Show());

            // Opened before the next gift after a restart, it offers to double a gift for an ad.
            StartGame();
            // After the restart the next gift is not due yet, so opening the gift screen offers
            // the double button.
            RunUntil(() => Show().Contains("[freeGiftButton]"));
            Tap("freeGiftButton");
            RunUntil(() => Show().Contains("[doubleButton] Double it"));
            Tap("doubleButton");
            Assert.Contains("\"Watch a video to double your gift?\"", Show());
        }

        [Fact]
        public void ASecondGameModeIsPickedWithItsOwnTimerAndAMissingPerkInASlotIsOfferedBeforePlay()
        {
            Tap("Play");
            RunUntil(() => Show().Contains("[GameModeCell] Team deathmatch"));
            Assert.Contains("\"Free for all\"\n  \"Every player", Show());
            // Team deathmatch shows its own timer, which starts below an hour at "59:5…". The next
            // mode is listed only as "Level 5".
            Assert.Contains("[GameModeCell] Team deathmatch\n    \"59:5", Show());
            Assert.Contains("[GameModeCell] Free for all\n  [GameModeCell] Level 5", Show());
            Tap("Team deathmatch");
            Assert.Contains("\"Team deathmatch\"\n  \"59:5", Show());

            // The server offers the perk before a match at a chance: here always.
            server.State.Data["static"]["GetAdsData"]["adsConfig"][3]["chance"] = 100;
            // Puts perk type 4 into slot 2 although the user owns none of it, so the pre-match
            // offer sells it. Trace: 1500 − 40 = 1460 soft, and the server then holds 1 of Perk 4.
            PerkData.Instance.ActivatePerk(2, (EPerkType)4);
            Tap("playButton");
            RunUntil(() => Show().Contains("[confirmationButton] 40"));
            Tap("confirmationButton", 1f);
            RunUntil(() => UserData.Instance.GetMoneyCount(EMoneyType.Soft) == 1460);
            Assert.Equal(1, server.State.Count("Perk", 4));
        }

        [Fact]
        public void TheBoostOfferClosedByTheBackKeyStartsTheMatchWithoutTheBoost()
        {
            // A chance of 100 on entry 2 of adsConfig makes the boost offer appear before every
            // match.
            server.State.Data["static"]["GetAdsData"]["adsConfig"][2]["chance"] = 100;
            Tap("Play");
            RunUntil(() => Show().Contains("[GameModeCell] Team deathmatch"));
            Tap("playButton");
            RunUntil(() => Show().Contains("\"Take a boost into the battle?\""));
            // Escape declines the offer: the match loads with no alert view left, no rewarded
            // video loaded and no start boost weapon set.
            commands.Run("key Escape");
            RunUntil(() => ScreensManager.Instance.CurrentScreenName == ScreensManager.GAME_LOADING_UI_SCREEN_NAME);
            Run(1f);
            Assert.DoesNotContain("UIAlertViewFactory", Show());
            Assert.False(Appodeal.IsRewardedVideoLoaded);
            Assert.Equal(EWeaponType.Empty, WeaponData.Instance.StartBoostWeaponType);
        }
    }
}
