// The shop screens in the host's scene: the weapons and skins shops, the festival shop and the level-up screens.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game and runs one second in the constructor. The balances asserted
    /// below fit a start of 1500 soft money: 1500 - 600 = 900 and 1500 - 1200 = 300.
    /// </summary>
    public class ShopScreensTests : ServerTest
    {
        /// <summary>
        /// The output of these commands goes to a writer that nothing reads; here they are used
        /// only for taps.
        /// </summary>
        private readonly Commands commands = new Commands(new StringWriter());

        public ShopScreensTests()
        {
            StartGame();
            Run(1f);
        }

        /// <summary>
        /// Returns the T component on whichever screen is active at the moment of the call, or null
        /// if that screen has none.
        /// </summary>
        private static T Screen<T>() where T : Component => ScreensManager.Instance.ActiveScreen.GetComponent<T>();

        // Waits for the screen to be shown, and its content.
        private static void Shown(string screen)
        {
            RunUntil(() => ScreensManager.Instance.ActiveScreen.name == screen);
            Run(0.5f);
        }

        private static void Push(string screen)
        {
            ScreensManager.Instance.PushScreen(screen);
            Shown(screen);
        }

        // The init screen loads the festivals.
        private static GameFestItem Fest() => GameFestsData.Instance.CurrentGameFests[0];

        [Fact]
        public void WeaponsShopBuysTheChosenWeaponWithGameMoneyShowsItOnTheModelAndSelectsAnother()
        {
            Push("WeaponsShopUI");
            commands.Run("tap 600");
            // Tapping the 600 cell puts weapon 2's model, named "2(Clone)", under the shop screen
            // before anything is bought.
            Assert.Contains(Screen<WeaponsShopUIManager>().GetComponentsInChildren<BaseWeaponController>(), w => w.name == "2(Clone)");
            commands.Run("tap buyButton");
            // The client's balance and current weapon change at once. The server's copy is polled
            // next, with RunUntil.
            Assert.Equal(900, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
            Assert.Equal((EWeaponType)2, WeaponData.Instance.CurrentWeapon);
            // On the server, money id 0 is the soft money. The account must hold one weapon 2 and
            // 900 of that money.
            RunUntil(() => server.State.Count("Weapon", 2) == 1 && server.State.Count("Money", 0) == 900);

            // Tapping WeaponCell and then select makes weapon 1 current again, so selecting works
            // apart from buying.
            commands.Run("tap WeaponCell");
            commands.Run("tap selectButton");
            Assert.Equal((EWeaponType)1, WeaponData.Instance.CurrentWeapon);
        }

        [Fact]
        public void WeaponsShopShowsTheMoneyCountersWhosePacksOpenOnItsButtonOrWithoutEnoughMoneyAndGoWithTheShop()
        {
            Push("WeaponsShopUI");
            // The money counters appear as soon as the shop is pushed, with their product screen
            // closed.
            Assert.True(MoneyModalWindowUIManager.Instance.IsShown);
            Assert.False(MoneyModalWindowUIManager.Instance.IsProductScreenActive);
            commands.Run("tap MoneyModalWindow/addMoneyButton");
            Assert.True(MoneyModalWindowUIManager.Instance.IsProductScreenActive);
            commands.Run("tap closeButton");
            Assert.False(MoneyModalWindowUIManager.Instance.IsProductScreenActive);
            // After the 1200 purchase only 300 is left. The next tap on the 600 weapon therefore
            // opens the product screen instead of buying, and weapon 2 stays locked.
            commands.Run("tap 1200");
            commands.Run("tap buyButton");
            commands.Run("tap 600");
            commands.Run("tap buyButton");
            Assert.True(MoneyModalWindowUIManager.Instance.IsProductScreenActive);
            Assert.Equal(300, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
            Assert.False(WeaponData.Instance.IsWeaponUnlocked(2));

            // Leaving through the back handler returns to the main lobby, and both modal windows
            // go with the shop.
            Screen<WeaponsShopUIManager>().OnBackClick();
            Shown(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME);
            Assert.False(MoneyModalWindowUIManager.Instance.IsShown);
            Assert.False(ExperienceModalWindowUIManager.Instance.IsShown);
        }

        [Fact]
        public void SkinsShopBuysTheSkinSwipedToAndEquipsIt()
        {
            Push("SkinsShopUI");
            UIScrollView scroll = Screen<SkinsShopUIManager>().skinsScroll;
            UISkinShopProductCell ranger = Screen<SkinsShopUIManager>().GetComponentsInChildren<UISkinShopProductCell>().First(c => c.skin == (ESkinType)2);
            scroll.currentMomentum = new Vector3(0.01f, 0f, 0f);
            // The scrollbar is placed at the middle of the ranger cell's selection range; a range
            // of 0.4 to 0.6, for example, gives 0.5. The momentum is set for a single frame and
            // cleared again afterwards.
            scroll.horizontalScrollBar.value = (ranger.selectionRangeMin + ranger.selectionRangeMax) / 2f;
            Run(Frame);
            scroll.currentMomentum = Vector3.zero;
            Assert.True(ranger.IsSelected);

            commands.Run("tap purchaseButton");
            // The skin costs 800, which takes 1500 down to 700. It is unlocked at once, but it
            // becomes current only after the play button.
            Assert.Equal(700, UserData.Instance.GetMoneyCount(EMoneyType.Soft));
            Assert.True(SkinData.Instance.IsSkinUnlocked((ESkinType)2));
            commands.Run("tap playButton");
            Assert.Equal((ESkinType)2, SkinData.Instance.CurrentSkin);
        }

        [Fact]
        public void FestivalShopSellsTheWeaponUpgradeAndSkinCardsForFestivalMoneyAndShowsTheLevelUps()
        {
            // Opens the first current festival's shop on its weapon upgrade tab.
            ScreensManager.Instance.PushGameFestShopScreen(Fest(), EShopType.GameFestWeaponUpgrade);
            Shown("GameFestShopUI");
            commands.Run("tap WeaponsTabCell(Clone)");
            Shown(ScreensManager.WEAPON_LEVEL_UP_UI_SCREEN_NAME);
            // The weapon card unlocks weapon 5, leaves 200 festival money and shows the weapon
            // level-up screen. Continue then returns to the festival shop.
            Assert.Equal(200, UserData.Instance.GetMoneyCount(EMoneyType.FestMoney));
            Assert.True(WeaponData.Instance.IsWeaponUnlocked(5));
            commands.Run("tap Continue");
            Shown("GameFestShopUI");

            commands.Run("tap SkinsTab");
            commands.Run("tap SkinsTabCell(Clone)");
            Shown(ScreensManager.SKIN_LEVEL_UP_UI_SCREEN_NAME);
            // The skin card costs another 50 festival money (200 to 150) and brings skin level
            // item 1 to 22.
            Assert.Equal(150, UserData.Instance.GetMoneyCount(EMoneyType.FestMoney));
            Assert.Equal(22, InventoryData.Instance.GetItemByTypeAndId(EEntityType.InventorySkinLevel, 1).GetEntityCount());

            // A festival is over once its countdown has passed.
            GameFestItem fest = JsonUtility.FromJson<GameFestItem>("{\"active\":true,\"countdown\":1}");
            Assert.True(fest.Active);
            // The wait is real time, through Thread.Sleep, and no frames are run. The one-second
            // countdown has therefore passed by wall clock alone.
            System.Threading.Thread.Sleep(1100);
            Assert.False(fest.Active);
        }

        [Fact]
        public void SkinLevelUpShowsTheNewLevelAndClaimsItOnTheServer()
        {
            bool claimed = false;
            ScreensManager.Instance.PushSkinLevelUpScreen(SkinData.Instance.GetSkinItem((EHeroType)1, 1, 2), null, () => claimed = true);
            Shown(ScreensManager.SKIN_LEVEL_UP_UI_SCREEN_NAME);
            // A single touch at the screen origin, plus one frame, leaves exactly two level images
            // with particles playing.
            StandInHost.Touch(0, Vector2.zero, TouchPhase.Began);
            Run(Frame);
            Assert.Equal(2, Screen<SkinLevelUpUIManager>().GetComponentsInChildren<UILevelImageController>().Count(s => s.GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying)));
            commands.Run("tap Continue");
            // The claim callback is waited for, and after it the server counts 2 for skin 1.
            RunUntil(() => claimed);
            Assert.Equal(2, server.State.Count("Skin", 1));
        }

        [Fact]
        public void WeaponLevelUpShowsTheWeaponsPowerAndClaims()
        {
            bool claimed = false;
            ScreensManager.Instance.PushWeaponLevelUpScreen(SkinData.Instance.GetSkinItem((EHeroType)1, 1, 1), WeaponData.Instance.GetWeapon(2), null, () => claimed = true);
            Shown(ScreensManager.WEAPON_LEVEL_UP_UI_SCREEN_NAME);
            // A separate writer is used so the output of show can be searched for the "Power"
            // label.
            var output = new StringWriter();
            new Commands(output).Run("show");
            Assert.Contains("\"Power\"", output.ToString());
            Assert.Contains(Screen<WeaponLevelUpUIManager>().GetComponentsInChildren<BaseWeaponController>(), w => w.name == "2(Clone)");
            commands.Run("tap Continue");
            // Here the claim is checked right after the tap, without waiting, unlike on the skin
            // level-up screen.
            Assert.True(claimed);
        }
    }
}
