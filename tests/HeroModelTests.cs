/*
 * Checks model types that JsonUtility converts between server JSON and client fields, and the
 * static helper that fills a parameter bar. HeroItem and GameStatisticsItem are read from JSON and
 * written back, to show that typed properties such as HeroType and GameMedalsType stay in step
 * with the serialized fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Rules of first-commit model files that joined the build with the hero and match data types.
    public class HeroModelTests : EngineTest
    {
        [Fact]
        public void HeroFromTheServerTakesItsTypeFromItsIdAndGathersItsFourAbilities()
        {
            // Two ability ids in the JSON fill a four-slot abilityIds array, and the unset slots
            // stay 0. Setting HeroType writes heroId back.
            HeroItem hero = JsonUtility.FromJson<HeroItem>(@"{""heroId"":2,""abilityId_1"":5,""abilityId_2"":6}");
            Assert.Equal((EHeroType)2, hero.HeroType);
            Assert.Equal(new[] { 5, 6, 0, 0 }, hero.abilityIds);
            hero.HeroType = (EHeroType)3;
            Assert.Contains(@"""heroId"":3", JsonUtility.ToJson(hero));
        }

        [Fact]
        public void MedalConfigReadsTheMedalByItsServerNameItsGoldAndItsModes()
        {
            GameStatisticsItem item = JsonUtility.FromJson<GameStatisticsItem>(@"{""gold"":50,""name"":""RevengeMedal"",""gameMode"":[""GAME_MODE_FFA"",""Cup""]}");
            Assert.Equal(EGameMedalsType.RevengeMedal, item.GameMedalsType);
            Assert.Equal(50, item.SoftMoneyCount);
            Assert.Equal(new[] { EGameModeType.GAME_MODE_FFA, EGameModeType.Cup }, item.GameModes);
            Assert.Contains(@"""name"":""RevengeMedal""", JsonUtility.ToJson(item));

            // An unknown medal name maps to None rather than failing.
            item = JsonUtility.FromJson<GameStatisticsItem>(@"{""name"":""Unknown"",""gameMode"":[]}");
            Assert.Equal(EGameMedalsType.None, item.GameMedalsType);
        }

        [Fact]
        public void ParameterBarsShowTheSmallerValueBelowAndTheBonusInColour()
        {
            var root = new GameObject("Parameter");
            Text title = root.AddComponent<Text>(), value = new GameObject("Value").AddComponent<Text>();
            Slider low = new GameObject("Low").AddComponent<Slider>(), high = new GameObject("High").AddComponent<Slider>();

            // Value 100 of max 200 with a +20 bonus: the low bar shows 100/200 = 0.5 and the high
            // bar 120/200 = 0.6. With -20 the smaller 80 goes below (0.4) and 100 above (0.5). The
            // text keeps the base value and adds the signed bonus in colour.
            PlayerStatsData.SetupParameterUi(100f, 200f, 20f, title, "Health", value, low, high);
            Assert.Equal(0.5f, low.value);
            Assert.Equal(0.6f, high.value);
            Assert.Equal("100  <color=#FFA200>+20</color>", value.text);

            PlayerStatsData.SetupParameterUi(100f, 200f, -20f, title, "Health", value, low, high);
            Assert.Equal(0.4f, low.value);
            Assert.Equal(0.5f, high.value);
            Assert.Equal("100  <color=#FFA200>-20</color>", value.text);
        }
    }
}
