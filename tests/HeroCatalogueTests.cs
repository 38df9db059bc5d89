/*
 * Loads the weapon, hero, skin, perk, ability, lootbox, tutorial and reward catalogues from the
 * server that ServerTest starts, then checks the client rules built on them. Load runs frames
 * until a catalogue's callback reports no error. Give adds items to the client inventory so that a
 * level or stat can be read again at a new inventory state. Several tests then watch server.State
 * to confirm that a client change reached the server, waiting with RunUntil because those writes
 * arrive later.
 */
using System.Collections.Generic;
using System.Linq;
using IXDETIX;
using IXDETIX.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The weapon, hero, skin, perk, ability, lootbox and tutorial data from the stand-in server, and the first-commit
    // files that read them.
    public class HeroCatalogueTests : ServerTest
    {
        /// <summary>
        /// The same load-and-wait as in the ratings tests: a non-null error fails the assertion.
        /// </summary>
        private static void Load<T, R>(StaticData<T, R> data) where T : Component where R : StaticDataResponse
        {
            bool done = false;
            data.LoadStaticData(e => { Assert.Null(e); done = true; });
            RunUntil(() => done);
        }

        /// <summary>
        /// Wraps one InventoryItem in an array for AddItems. The stat and perk tests use it to
        /// raise levels before reading values again.
        /// </summary>
        private static void Give(EEntityType type, int id, int count) => InventoryData.Instance.AddItems(new[] { new InventoryItem(type, id, count) });

        [Fact]
        public void WeaponCatalogueLoadsByHeroAndAWeaponIsAvailableWithItsLevelAndRequiredWeapons()
        {
            Load(WeaponData.Instance);
            // The Weapons dictionary is keyed by hero (1 and 2), while GetWeapon takes a weapon
            // id.
            Assert.Equal(new[] { 1, 2 }, WeaponData.Instance.Weapons.Keys.OrderBy(k => k));
            Assert.Equal(EWeaponType.Flamethrower, WeaponData.Instance.GetWeapon(4).WeaponType);
            Assert.True(WeaponData.Instance.IsWeaponUnlocked((EWeaponType)1));
            // Unlocked and available are separate checks. Weapon 3 is available, while the
            // flamethrower and weapon 5 are not, and 5 reports level 4 as required.
            Assert.True(WeaponData.Instance.IsWeaponAvailable((EWeaponType)3));
            Assert.False(WeaponData.Instance.IsWeaponAvailable(EWeaponType.Flamethrower));
            Assert.False(WeaponData.Instance.IsWeaponAvailable((EWeaponType)5));
            Assert.Equal(4, WeaponData.Instance.GetRequiredLevel((EWeaponType)5));
            Assert.Equal(30, WeaponData.Instance.MaxDamage);

            // SetWeapon keeps one choice per hero: hero 1 takes 3 while hero 2 keeps 4. After hero
            // 2 is set to 1, CurrentWeaponId still reads 3, so it is not simply the last weapon
            // set.
            WeaponData.Instance.SetWeapon((EHeroType)1, 3);
            Assert.Equal(3, WeaponData.Instance.GetCurrentWeapon((EHeroType)1));
            Assert.Equal(4, WeaponData.Instance.GetCurrentWeapon((EHeroType)2));
            WeaponData.Instance.SetWeapon((EHeroType)2, 1);
            Assert.Equal(3, WeaponData.Instance.CurrentWeaponId);
        }

        /// <summary>
        /// Every catalogue PlayerStatsData reads is loaded before the stats object for hero 1 is
        /// made.
        /// </summary>
        private PlayerStatsData Ranger()
        {
            Load(HeroesData.Instance);
            Load(WeaponData.Instance);
            Load(SkinData.Instance);
            Load(PerksData.Instance);
            Load(AbilitiesData.Instance);
            return new PlayerStatsData { HeroType = (EHeroType)1 };
        }

        [Fact]
        public void PlayerHealthAndSpeedAreTheHerosPlusThePerksAtTheirLevelsPlusTheSkinsBonus()
        {
            // Base values with no skin and no perk upgrades.
            PlayerStatsData stats = Ranger();
            Assert.Equal(110, stats.Health);
            Assert.Equal(5f, stats.Speed);

            Give(EEntityType.Skin, 1, 1); // the account's skin 1 to level 2
            Give(EEntityType.PERK_UPGRADE, 2, 2);
            stats.SkinId = 1;
            // Health is worked out when it is read: 110 plus the skin's 20 gives 130 at once.
            // Speed keeps 5 until UpdatePlayerData recomputes it with the perk upgrades, giving 6.
            Assert.Equal(130, stats.Health);
            Assert.Equal(20, stats.SkinHealthUpgrade);
            Assert.Equal(5f, stats.Speed);
            stats.UpdatePlayerData();
            Assert.Equal(6f, stats.Speed);
            Assert.Equal(200, stats.MaxHealth);
        }

        [Fact]
        public void PerkValueOfKillDistanceIsTheCurrentWeaponsAndOfOtherKeysTheHerosAbilitys()
        {
            PlayerStatsData stats = Ranger();
            // The same perk object from level 1 is used throughout, yet after one more upgrade its
            // kill distance reads 9 instead of 8. So the value follows the inventory, not the
            // level of the item passed in.
            PerkDataItem perk = PerksData.Instance.GetPerk(3, 1);
            Assert.Equal(8f, stats.GetPerkValue(perk, "WEAPON.KILL_DISTANCE"));
            Give(EEntityType.PERK_UPGRADE, 3, 1);
            Assert.Equal(9f, stats.GetPerkValue(perk, "WEAPON.KILL_DISTANCE"));
            // Ability keys resolve through the hero's abilities: ability 2's HEAL gives 30 and
            // ability 1's DAMAGE gives 0 here. PLAYER.HEALTH matches Health.
            Assert.Equal(30f, stats.GetPerkValue(perk, "ABILITY.2.HEAL"));
            Assert.Equal(0f, stats.GetPerkValue(perk, "ABILITY.1.DAMAGE"));
            Assert.Equal(stats.Health, stats.GetPerkValue(perk, "PLAYER.HEALTH"));
        }

        [Fact]
        public void LevelStarsAreGreyAboveTheSkinsLevelAndLightLowestFirst()
        {
            Load(SkinData.Instance);
            var widget = new GameObject("Stars").AddComponent<UILevelCounterWidget>();
            var row = new GameObject("Row").AddComponent<HorizontalLayoutGroup>();
            row.gameObject.AddComponent<RectTransform>();
            row.transform.SetParent(widget.transform);
            var star = new GameObject("Star");
            star.AddComponent<RectTransform>();
            star.AddComponent<UILevelImageController>().transform.SetParent(row.transform);
            // The widget reads its stars through this private layout group, which the test fills
            // in directly.
            typeof(UILevelCounterWidget).GetField("levelIconsLayoutGroup", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(widget, row);

            widget.Setup(SkinData.Instance.GetSkinItem((EHeroType)1, 1, 1));
            // A star counts as lit when any particle system under it is playing. The row starts
            // with one star but holds four after Setup.
            bool[] lit = row.GetComponentsInChildren<UILevelImageController>().Select(s => s.GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying)).ToArray();
            Assert.Equal(new[] { true, false, false, false }, lit);
            // A skin at level 1 lights the lowest star only, and ColoredNextStar lights the next
            // one up.
            widget.ColoredNextStar();
            lit = row.GetComponentsInChildren<UILevelImageController>().Select(s => s.GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying)).ToArray();
            Assert.Equal(new[] { true, true, false, false }, lit);
        }

        [Fact]
        public void SkinCardsRaiseTheSkinALevelOnTheServer()
        {
            Load(SkinData.Instance);
            // The next level on offer is level two, which needs 10 cards, and a count of 12
            // already maps to level 2.
            SkinItem next = SkinData.Instance.SearchIsNewSkinLevelAvailable();
            Assert.Equal(SkinLevel.ONE + 1, next.SkinLevel);
            Assert.Equal(10, next.LevelRequiredAllCardsCount);
            Assert.Equal(2, SkinData.Instance.GetSkinLevel((EHeroType)1, 1, 12));

            bool upgraded = false;
            // The upgrade shows on both sides: skin 1's count becomes 2 on the server and on the
            // client, and no further level is offered.
            SkinData.Instance.UpgradeSkin(1, () => upgraded = true);
            RunUntil(() => upgraded);
            Assert.Equal(2, server.State.Count("Skin", 1));
            Assert.Equal(2, InventoryData.Instance.GetItemByTypeAndId(EEntityType.Skin, 1).GetEntityCount());
            Assert.Null(SkinData.Instance.SearchIsNewSkinLevelAvailable());
        }

        [Fact]
        public void OpeningAHeldLootboxTakesItAndGivesItsCardsAnUnheldOneFails()
        {
            Load(LootboxesData.Instance);
            Assert.Equal(1, LootboxesData.Instance.OpenedLootboxSlotItem.slotId);
            List<InventoryItem> cards = null;
            bool? opened = null;
            // Open has a two-argument and a three-argument callback form; this form also passes
            // the reward list.
            LootboxesData.Instance.Open((ELootboxType)1, (ok, rewards) => { opened = ok; cards = rewards; });
            RunUntil(() => opened != null);
            Assert.True(opened);
            // No lootbox of type 1 is left on the server, so the second Open below has nothing to
            // open and reports false.
            Assert.Equal(0, server.State.Count("Lootbox", 1));
            Assert.Contains(cards, c => c.EntityType == EEntityType.PERK && c.entityId == 1 && c.GetEntityCount() == 5);
            Assert.Equal(10, InventoryData.Instance.GetItemByTypeAndId(EEntityType.PERK, 1).GetEntityCount());

            opened = null;
            LootboxesData.Instance.Open((ELootboxType)1, (ok, showAds, rewards) => opened = ok);
            RunUntil(() => opened != null);
            Assert.False(opened);
        }

        [Fact]
        public void CompletedTutorialKeepsItsVersionsNamesAndTheServerKeepsIt()
        {
            // The server's tutorial entries start unfinished, so IsTutorialFinished is false, and
            // a type missing from the data reads NEW.
            server.State.Data["account"]["tutorial"]["tutorials"][2]["state"] = "Started";
            server.State.Data["account"]["tutorial"]["tutorials"][10]["state"] = "ETS_NONE";
            Load(TutorialData.Instance);
            Assert.False(TutorialData.Instance.IsTutorialFinished());
            Assert.Equal(ETutorialState.NEW, TutorialData.Instance.GetTutorialState((ETutorialType)99));

            // Two increments of 2 move ShowPresent through IN_PROGRESS to COMPLETE, while
            // CompleteTutorial gives Finished: two separate end states.
            TutorialData.Instance.IncrementTutorialState(ETutorialType.ShowPresent, 2);
            Assert.Equal(ETutorialState.IN_PROGRESS, TutorialData.Instance.GetTutorialState(ETutorialType.ShowPresent));
            TutorialData.Instance.IncrementTutorialState(ETutorialType.ShowPresent, 2);
            TutorialData.Instance.CompleteTutorial(ETutorialType.NickNameInput);
            Assert.Equal(ETutorialState.COMPLETE, TutorialData.Instance.GetTutorialState(ETutorialType.ShowPresent));
            Assert.Equal(ETutorialState.Finished, TutorialData.Instance.GetTutorialState(ETutorialType.NickNameInput));
            Assert.True(TutorialData.Instance.IsTutorialFinished());
            System.Text.Json.Nodes.JsonNode tutorials = server.State.Data["account"]["tutorial"]["tutorials"];
            // The client writes its states back to the server later, so the test waits until the
            // JSON shows both names.
            RunUntil(() => (string)tutorials[2]["state"] == "Finished" && (string)tutorials[10]["state"] == "COMPLETE");
        }

        [Fact]
        public void VictoryBonusShowsTheSkullRewardOfAWinOtherwiseTheWinToEarnTextOfTheMode()
        {
            // Reward 9 gives three of a resource; on a win the count label shows it as +3.
            server.State.Data["static"]["GetRewardsData"]["rewards"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse(@"{""id"":9,""entityType"":""EET_Resource"",""entityId"":1,""entityCount"":3}"));
            Load(RewardsData.Instance);
            var bonus = new GameObject("Bonus").AddComponent<UIVictoryBonusController>();
            // The labels and group are found by name among the component's children, inactive ones
            // included.
            UILabel text = bonus.GetComponentsInChildren<UILabel>(true).First(l => l.name == "textLabel");
            UILabel count = bonus.GetComponentsInChildren<UILabel>(true).First(l => l.name == "rewardCount");
            GameObject rewardGroup = bonus.transform.Find("rewardGroup").gameObject;
            var data = new RoundVictoryBonus { rewardId = 9, currentWins = 2, possibleWins = 3 };

            GameStatisticsData.Instance.RoundResult = EGameResultType.EGRT_Win;
            bonus.SetupWithVictoryBonusData(data);
            Assert.Equal("+3", count.text);
            Assert.True(rewardGroup.activeSelf);

            // On a loss the reward group hides and the title depends on the last mode: FFA uses
            // the multiplayer text, TutorialGame the single-player one.
            GameStatisticsData.Instance.RoundResult = EGameResultType.Lose;
            GameStatisticsData.Instance.LastGameMode = EGameModeType.GAME_MODE_FFA;
            bonus.SetupWithVictoryBonusData(data);
            Assert.Equal(GameStrings.GetLocalizedString(GameStrings.EndGame_VictoryBonusGetTitleMultiplayer), text.text);
            Assert.False(rewardGroup.activeSelf);
            GameStatisticsData.Instance.LastGameMode = EGameModeType.TutorialGame;
            bonus.SetupWithVictoryBonusData(data);
            Assert.Equal(GameStrings.GetLocalizedString(GameStrings.EndGame_VictoryBonusGetTitleSingleplayer), text.text);

            // A default RoundVictoryBonus hides the whole panel.
            bonus.SetupWithVictoryBonusData(new RoundVictoryBonus());
            Assert.False(bonus.gameObject.activeSelf);
        }
    }
}
