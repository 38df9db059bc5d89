// The uGUI alerts shown through UGUIAlertsFactory: their prefabs and settings from Resources/AlertsFactory,
// their texts and buttons as the host shows and taps them, and the callbacks that run once an alert has hidden.
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every test reaches alerts only through the factory singleton. It reads what is on screen
    /// with the "show" command and presses buttons with "tap". It then advances time with Run, so
    /// hide animations finish and the callbacks registered on an alert fire.
    /// </summary>
    public class UGUIAlertsTests : EngineTest
    {
        /// <summary>
        /// Collects everything the commands print; Do clears it before each command, so a returned
        /// string holds that command's output alone.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private readonly Commands commands;
        /// <summary>
        /// Callback names in the order they ran; tests compare the whole sequence, so both order
        /// and count are checked.
        /// </summary>
        private readonly List<string> calls = new List<string>();

        public UGUIAlertsTests() { commands = new Commands(output); }

        /// <summary>
        /// Read on every use, so each test works against whatever instance the factory currently
        /// exposes.
        /// </summary>
        private static UGUIAlertsFactory Factory => UGUIAlertsFactory.Instance;

        /// <summary>
        /// Builds a callback that only records its name in calls, letting assertions see which
        /// alert action ran and in what order.
        /// </summary>
        private System.Action Call(string name) => () => calls.Add(name);

        /// <summary>
        /// Clearing first matters: without it an earlier "show" would leak into Contains and
        /// DoesNotContain checks.
        /// </summary>
        private string Do(string command)
        {
            output.GetStringBuilder().Clear();
            commands.Run(command);
            return output.ToString();
        }

        /// <summary>
        /// Returns null when no such object exists, which is how tests tell that an alert has
        /// hidden itself.
        /// </summary>
        private static T Shown<T>() where T : Object => Object.FindObjectOfType<T>();

        [Fact]
        public void MessageBoxShowsItsTextsAndHidesOnContinueAndAnotherOfItsTypeIsDroppedMeanwhile()
        {
            Factory.ShowMessageBoxAlert(EAlertMessageType.ALERT, "Oops", "Something went wrong");
            // A second alert of the same type while the first is open; the asserts expect it to be
            // dropped rather than queued.
            Factory.ShowMessageBoxAlert(EAlertMessageType.ALERT, "Second", "Dropped");
            string shown = Do("show");
            Assert.Contains("also: Alert: MessageBox ALERT\n  \"Oops\"\n  \"Something went wrong\"", shown);
            Assert.Contains("[confirmButton] Continue", shown);
            Assert.DoesNotContain("Dropped", shown);
            Do("tap Continue");
            // 0.6 s covers the hide; afterwards no alert object remains and the factory's camera
            // is switched off again.
            Run(0.6f);
            Assert.Null(Shown<UGUIAlertBase>());
            Assert.False(Factory.GetComponent<Camera>().enabled);
            // For the in-app purchase type, the expected title is "Rewards", not the "Thanks"
            // passed in the data.
            Factory.ShowMessageBoxAlert(EAlertMessageType.InAppPurchase, new UGUIAlertData { Title = "Thanks", Message = "You got 100 gems", MessageIsKey = false });
            Assert.Contains("\"Rewards\"", Do("show"));
        }

        [Fact]
        public void DialogBoxCountsDownOnItsConfirmButtonAndThenDiscards()
        {
            var data = new UGUIAlertData(Call("confirm"), Call("discard"), "Next battle", "Join the next battle?", null);
            // The confirm label's {0} is filled with the seconds left, and the "Common_No" key
            // resolves to "No".
            Factory.ShowDialogBoxAlert(EAlertMessageType.Warning, data, new UGUIAlertButtonData("Join ({0})", null), new UGUIAlertButtonData("Common_No", null), 3);
            Assert.Contains("[confirmButton] Join (3)\n  [discardButton] No", Do("show"));
            Run(1.1f);
            // After 1.1 s, 3 - 1.1 leaves just under 2 s, shown as 2.
            Assert.Contains("[confirmButton] Join (2)", Do("show"));
            Run(2.5f);
            // By 3.6 s in total the countdown has run out, and the discard callback runs, not
            // confirm.
            Assert.Equal(new[] { "discard" }, calls);
            Assert.Null(Shown<UGUIAlertVerticalDialogBox>());
        }

        [Fact]
        public void ExitGameConfirmRunsTheConfirmActionAndCancelTheDiscardAction()
        {
            Factory.ShowExitGameAlert(new UGUIAlertData(Call("exit"), Call("stay"), "Exit", "Leave the battle?", null, null, false), "Leave");
            // Only the confirm label is passed; the discard button is expected to read "Cancel".
            Assert.Contains("[confirmButton] Leave\n  [discardButton] Cancel", Do("show"));
            Do("tap Cancel");
            Run(0.6f);
            Factory.ShowExitGameAlert(new UGUIAlertData(Call("exit"), Call("stay"), "Exit", "Leave the battle?", null, null, false), "Leave");
            Do("tap Leave");
            Run(0.6f);
            // Cancel ran the discard action, and Leave on the second alert ran the confirm action.
            Assert.Equal(new[] { "stay", "exit" }, calls);
        }

        [Fact]
        public void RateUsShowsItsMoodAndTheBackButtonOnlyWithABackCallback()
        {
            // With a null back callback, no Back button is expected.
            Factory.ShowRateUsMessageBoxAlert(EAlertMessageType.AlertRateUsLike, Call("rate"), Call("no"), null);
            string shown = Do("show");
            Assert.Contains("\"Thank you!\"", shown);
            Assert.DoesNotContain("Back", shown);
            // The like variant puts the happy sprite on the image named alertImage.
            Assert.Contains(Shown<UGUIAlertRateUs>().GetComponentsInChildren<Image>(), i => i.name == "alertImage" && i.sprite.name == "rateus_happy");
            Do("tap Yes");
            Run(0.6f);
            Factory.ShowRateUsMessageBoxAlert(EAlertMessageType.AlertRateUsDislike, Call("rate"), Call("no"), Call("back"));
            Assert.Contains("\"Sorry to hear that\"", Do("show"));
            Do("tap Back");
            Run(0.6f);
            // Yes ran the rate callback on the first alert, and Back ran the back callback on the
            // second; "no" never ran.
            Assert.Equal(new[] { "rate", "back" }, calls);
        }

        [Fact]
        public void NicknameInputRefusesAnEmptyNameAndCannotBeClosedBeforeItsTutorial()
        {
            string name = null;
            // A default value is passed, yet the field is expected to start empty.
            Factory.ShowInputFieldAlert(EAlertMessageType.InputField, n => name = n, Call("discard"), "Nickname", "Choose a name", "\ud83d\ude00 ");
            Assert.Contains("<inputField> \"\"", Do("show"));
            Assert.Contains("[confirmButton] OK (disabled)", Do("show"));
            // A name of spaces only keeps OK disabled, so the text is judged after trimming.
            Do("type inputField    ");
            Assert.Contains("(disabled)", Do("show"));
            // Before the nickname tutorial is complete, the close button leaves the alert open.
            Do("tap closeButton");
            Run(0.6f);
            Assert.NotNull(Shown<UGUIAlertInputField>());
            // "  Bob " reaches the confirm callback as "Bob", and no discard call is made.
            Do("type inputField  Bob ");
            Do("tap OK");
            Run(0.6f);
            Assert.Equal("Bob", name);
            Assert.Empty(calls);

            // After its tutorial, closing runs the discard callback and keeps the old name.
            TutorialData.Instance.CompleteTutorial(ETutorialType.NickNameInput);
            Factory.ShowInputFieldAlert(EAlertMessageType.InputField, n => name = n, Call("discard"), "Nickname", "Choose a name", "Ann");
            Do("tap closeButton");
            Run(0.6f);
            // Closing after the tutorial leaves the default "Ann" unused, so name still holds
            // "Bob".
            Assert.Equal("Bob", name);
            Assert.Equal(new[] { "discard" }, calls);
        }

        [Fact]
        public void AccountChooserShowsBothAccountsAndRunsTheChosenOnesCallback()
        {
            Factory.ShowSelectAccountAlert(Call("first"), Call("second"), Call("discard"), "Alice", 7);
            string shown = Do("show");
            Assert.Contains("\"Account exists\"", shown);
            // The account name and the number 7 appear as two consecutive texts.
            Assert.Contains("\"Alice\"\n  \"7\"", shown);
            Do("tap secondButton");
            Run(0.6f);
            // Only the chosen account's callback runs; the first and discard callbacks stay
            // silent.
            Assert.Equal(new[] { "second" }, calls);
        }

        [Fact]
        public void SubscriptionShowsTheFreePeriodOnlyWhenGivenAndStartsOnConfirm()
        {
            Factory.ShowSubscriptionAlert("Subscription", "Daily rewards", Call("start"), false);
            string shown = Do("show");
            // Passing false for the last argument hides the free-period line.
            Assert.DoesNotContain("Cancel any time.", shown);
            Assert.Contains("\"coins every day\"", shown);
            Assert.Contains("[privacyPolicyButton] Privacy policy", shown);
            // The privacy policy button is expected, and no restore button.
            Assert.DoesNotContain("restoreUIButton", shown);
            Do("tap Start now");
            Run(0.6f);
            Factory.ShowSubscriptionAlert("Subscription", "Daily rewards", Call("start"), true);
            Assert.Contains("Cancel any time.", Do("show"));
            // The second alert is only shown, never tapped, so "start" appears once.
            Assert.Equal(new[] { "start" }, calls);
        }

        [Fact]
        public void PremiumCountsItsBonusesUpAndBuysAtThePrice()
        {
            Factory.ShowPremiumAlert("Premium", "Play with more", 2, 3, 4, 5, "4.99", Call("buy"));
            // A second of play lets the bonus counters count up to their final values before they
            // are read.
            Run(1f);
            string shown = Do("show");
            Assert.Contains("\"More coins\"\n  \"2\"", shown);
            Assert.Contains("\"More event badges\"\n  \"5\"", shown);
            // The buy button's text joins "Buy" with the price string given.
            Do("tap Buy 4.99");
            Run(0.6f);
            Assert.Equal(new[] { "buy" }, calls);
        }

        [Fact]
        public void DailyQuestShowsProgressOrACooldownThatClosesTheAlert()
        {
            Factory.ShowDailyQuestAlert(EQuestType.MedalsCount, 0.5f, 0f);
            Assert.Contains("\"Earn medals in battle to fill the chest\"", Do("show"));
            // The progress value 0.5 goes straight onto the slider.
            Assert.Equal(0.5f, Shown<Slider>().value);
            Do("tap OK");
            Run(0.6f);
            Factory.ShowDailyQuestAlert(EQuestType.GamesCount, 1f, 2.5f);
            string shown = Do("show");
            Assert.Contains("\"Participant chest\"\n  \"New quests in\"", shown);
            // A cooldown of 2.5 s is shown as 00:02, so the seconds are truncated.
            Assert.Contains("\"00:02\"", shown);
            Run(3f);
            // Once the cooldown runs out, the alert closes itself.
            Assert.Null(Shown<UGUIAlertDailyQuest>());

            // Whole minutes count down by the minute, then by the second.
            Factory.ShowDailyQuestAlert(EQuestType.GamesCount, 1f, 120f);
            // 120 - 60.5 leaves 59.5 s, shown as 00:59.
            Run(60.5f);
            Assert.Contains("\"00:59\"", Do("show"));
        }

        [Fact]
        public void RoundResultBoostShowsTripleTheProfitAndHidesWhatIsZero()
        {
            Factory.ShowRoundIncreaceAlert(40, 0, 3, Call("boost"), Call("skip"));
            Run(1f);
            string shown = Do("show");
            // The multiplier 3 appears on the confirm button.
            Assert.Contains("[confirmButton] Triple it 3", shown);
            // The reward 40 is shown with 40 x 3 = 120 as what it could be; the zero second amount
            // is not shown.
            Assert.Contains("\"Your reward\"\n  \"40\"\n  \"Could be\"\n  \"120\"", shown);
            Do("tap closeButton");
            Run(0.6f);
            // The close button runs the skip callback, not the boost callback.
            Assert.Equal(new[] { "skip" }, calls);
            Factory.ShowRoundIncreaceAlert(40, 100, 2, Call("boost"), Call("skip"));
            Run(1f);
            // With a multiplier of 2, both amounts are doubled: 40 gives 80 and 100 gives 200.
            Assert.Contains("\"Could be\"\n  \"80\"\n  \"200\"", Do("show"));
        }

        [Fact]
        public void StaticOfferShowsItsContentsAndBuysAtTheStorePrice()
        {
            // Item id 601 is expected to map to the "Starter pack" texts; the price comes from
            // storePriceLabel.
            var offer = new ShopItem(601, 0, "Starter", EMoneyType.Money) { StoreData = new StoreData { storePriceLabel = "$1.99" } };
            Factory.ShowStaticOfferAlert(EAlertMessageType.ShopPurchase, offer, Call("buy"));
            string shown = Do("show");
            Assert.Contains("\"Starter pack\"", shown);
            Assert.Contains("\"2000 coins and 20 gems\"", shown);
            Assert.Contains("[buyButton] $1.99", shown);
            // A plain offer shows a buy button and no open button.
            Assert.DoesNotContain("openButton", shown);
            Do("tap buyButton");
            Run(0.6f);
            Assert.Equal(new[] { "buy" }, calls);
        }

        [Fact]
        public void LootboxAlertShowsItsCardsAndBuysStartsSpeedsUpOrOpens()
        {
            // Common drops at 100 % are listed plainly; rare drops at 30 % are listed under
            // "Chance to get".
            var box = new LootboxItem { boxId = 2, minutesToOpen = 180, commonDropPercent = 100, commonPerksCount = 4, rareDropPercent = 30, rarePerksCount = 1 };
            Factory.ShowLootboxAlert(EShopAlertType.LOOTBOX_BUY, box, Call("buy"), new LootboxAlertData(null, null, EMoneyType.Hard, 50));
            string shown = Do("show");
            Assert.Contains("\"Big chest\"", shown);
            Assert.Contains("\"x4\"\n  \"Common\"", shown);
            Assert.Contains("\"Chance to get\"", shown);
            Assert.Contains("\"x1\"\n  \"Rare\"", shown);
            Assert.Contains("[buyButton] 50", shown);
            Do("tap closeButton");
            Run(0.6f);
            // The close button does not dismiss this purchase alert.
            Assert.NotNull(Shown<UGUIAlertShopPurchase>());
            Do("tap buyButton");
            Run(0.6f);

            Factory.ShowLootboxAlert(EShopAlertType.LOOTBOX_START_OPEN, box, Call("start"));
            // 180 minutes to open is shown as 3h.
            Assert.Contains("[startButton] Open in 3h", Do("show"));
            Do("tap startButton");
            Run(0.6f);

            // A slot whose box needs 2 more seconds to prepare.
            var slot = JsonUtility.FromJson<LootboxSlotItem>("{\"slotId\":1,\"currentLootBoxId\":2,\"secondsToPrepare\":2}");
            Factory.ShowLootboxAlert(EShopAlertType.LOOTBOX_OPEN_SPEED_UP, box, Call("open"), new LootboxAlertData(Call("speed up"), slot, EMoneyType.Hard, 20));
            shown = Do("show");
            Assert.Contains("[openButton] Open now\n    \"20\"", shown);
            Assert.Contains("[speedUpButton] -30 min", shown);
            Run(2.5f);
            // After 2.5 s the prepare time is over, so the speed-up button disappears.
            Assert.DoesNotContain("speedUpButton", Do("show"));
            Do("tap openButton");
            Run(0.6f);

            Factory.ShowLootboxAlert(EShopAlertType.LOOTBOX_OPEN_SPEED_UP, box, Call("open"), new LootboxAlertData(Call("speed up"), slot, EMoneyType.Hard, 20));
            Do("tap speedUpButton");
            Run(0.6f);
            // Each alert ran only the callback for the button tapped on it, in this order.
            Assert.Equal(new[] { "buy", "start", "open", "speed up" }, calls);
        }

        [Fact]
        public void SpecialOfferShowsItsLootboxAndBonusAndBuysAtTheStorePrice()
        {
            var offer = new ShopItem(603, 0, "Pack", EMoneyType.Money) { StoreData = new StoreData { storePriceLabel = "$4.99" } };
            // A lootbox reward and a soft-money reward of 500.
            offer.rewards = new[] { new ShopRewardItem(EEntityType.Lootbox, 1, 1), new ShopRewardItem(EEntityType.Money, (int)EMoneyType.Soft, 500) };
            Factory.ShowSpecialOfferAlert(offer, Call("buy"));
            string shown = Do("show");
            Assert.Contains("\"Monsters pack\"", shown);
            Assert.Contains("\"Chest\"", shown);
            Assert.Contains("\"500\"", shown);
            // The soft-money reward's icon goes on the image named bonusImage.
            Assert.Contains(Shown<UGUIAlertSpecialOffer>().GetComponentsInChildren<Image>(), i => i.name == "bonusImage" && i.sprite.name == "icon_currency_soft_1");
            Do("tap $4.99");
            Run(0.6f);
            Assert.Equal(new[] { "buy" }, calls);
        }
    }

    // The perk upgrade alert over the perk catalogue and the account's cards from the stand-in server.
    public class UGUIAlertUpgradePerkTests : ServerTest
    {
        /// <summary>
        /// Loads the perk catalogue, then shows one perk that can still be upgraded and one that is
        /// at its top level.
        /// </summary>
        [Fact]
        public void UpgradePerkShowsTheCardsTheNextLevelsPriceAndTheMaximumLevel()
        {
            bool loaded = false;
            PerksData.Instance.LoadStaticData(e => loaded = true);
            // Loading finishes through a callback, so time is advanced until that callback has set
            // the flag.
            RunUntil(() => loaded);
            var output = new StringWriter();
            bool bought = false;
            UGUIAlertsFactory.Instance.ShowUpgradePerkAlert(PerksData.Instance.GetPerk(2, 1), new PlayerStatsData { Speed = 1.5f }, () => bought = true);
            new Commands(output).Run("show");
            Assert.Contains("\"Sprinter\"", output.ToString());
            Assert.Contains("\"Speed 1.5\"", output.ToString());
            // The perk shows 0 of the 2 cards needed, and 150 as the price of the next level.
            Assert.Contains("\"0/2\"", output.ToString());
            Assert.Contains("[confirmButton] 150", output.ToString());
            new Commands(output).Run("tap confirmButton");
            Run(0.6f);
            Assert.True(bought);

            UGUIAlertsFactory.Instance.ShowUpgradePerkAlert(PerksData.Instance.GetPerk(1, 1), new PlayerStatsData(), null);
            // The same writer keeps all earlier output, so this check only proves that "Maximum
            // level" appears somewhere.
            new Commands(output).Run("show");
            Assert.Contains("\"Maximum level\"", output.ToString());
        }
    }
}
