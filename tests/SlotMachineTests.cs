// The slot machine screen in the host's scene against the stand-in server: a spin paid with the spin item, with an ad
// watched for one, or with money; the reward alert, and its claim.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SlotMachineTests : ServerTest
    {
        private readonly StringWriter output = new StringWriter();
        private readonly Commands commands;
        private readonly JsonObject machine;

        public SlotMachineTests()
        {
            commands = new Commands(output);
            machine = server.State.Data["static"]["GetSlotMachinesData"]["slotMachineConfigs"][0].AsObject();
            // Every spin wins the first slot: 150 soft money.
            foreach (JsonNode slot in machine["slots"].AsArray().Skip(1)) slot["slotWeight"] = 0;
        }

        private void Open()
        {
            StartGame();
            ScreensManager.Instance.PushScreen("SlotMachineUI");
            RunUntil(() => Show().Contains("[rotateButton]"));
        }

        private string Show()
        {
            output.GetStringBuilder().Clear();
            commands.Run("show");
            return output.ToString();
        }

        // Spins, waits for the reward alert and claims it.
        private void SpinAndClaim(float timeout = 20f)
        {
            commands.Run("tap rotateButton");
            RunUntil(() => Show().Contains("[confirmButton] Continue"), timeout);
            Assert.Contains("\"X150\"", Show());
            commands.Run("tap Continue");
            RunUntil(() => Show().Contains("[exitButton]"));
        }

        [Fact]
        public void ASpinPaidWithTheSpinItemWinsASlotAndClaimingItAddsTheReward()
        {
            Open();
            Assert.Contains(Object.FindObjectsOfType<SlotMachineCellController>(), c => c.GetSprite()?.name == "icon_currency_soft_1");
            MoneyUIController counters = TopBarUIManager.Instance.MoneyUIController;
            counters.HardMoneyCounter.CachedTransform.position = new Vector3(9f, 0f, 0f);
            SpinAndClaim();
            // The won soft money flies to the top bar's soft counter.
            ParticlesTarget fly = Object.FindObjectOfType<ParticlesTarget>();
            Assert.Equal(counters.FlySoftMoneyTargetPosition, (Vector3)typeof(ParticlesTarget).GetField("targetPosition", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fly));
            Assert.Equal(0, server.State.Count("EET_Resource", 1));
            Assert.Equal(1650, server.State.Count("Money", 0));
            RunUntil(() => Show().Contains("\"1650\""));
            // The spin item is gone on the client too: the next spin is the ad's, and it spins.
            Assert.Equal(0, GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.EET_Resource, 1).GetEntityCount());
            SpinAndClaim();
            Assert.Contains("GetAdsReward", server.Calls);
            Assert.Equal(1800, server.State.Count("Money", 0));
            // With a shadow, the fly opens a hole over the counter it flies to (100 x 100 on the screen) within half a
            // second, and closes it after the coins.
            var centre = new Vector4(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f, 0f);
            foreach (var (type, x) in new[] { (EMoneyType.Soft, 0f), (EMoneyType.Hard, 9f) })
            {
                var shadow = new GameObject("Shadow", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
                shadow.material = new Material((Shader)null);
                AnimationUITools.ShowMoneyFlyAnimation(new EntityItem(EEntityType.Money, (int)type, 100), TopBarUIManager.Instance.ParentForMoneyFly, TopBarUIManager.Instance.mCamera, shadow);
                Run(0.5f);
                Assert.True((centre + new Vector4(x, 0f, 100f, 100f) - shadow.material.GetVector("_HoleBounds")).magnitude < 0.5f, type + " " + shadow.material.GetVector("_HoleBounds"));
                Run(8f);
                Assert.True((centre + new Vector4(x, 0f, 0f, 0f) - shadow.material.GetVector("_HoleBounds")).magnitude < 0.5f, type + " " + shadow.material.GetVector("_HoleBounds"));
            }
        }

        [Fact]
        public void WithoutTheSpinItemAnAdWatchedToItsEndPaysForTheSpin()
        {
            server.State.Data["account"]["inventory"].AsArray().Single(i => (string)i["entityType"] == "EET_Resource")["entityCount"] = 0;
            Open();
            SpinAndClaim();
            Assert.Contains("GetAdsReward", server.Calls);
            Assert.Equal(0, server.State.Count("EET_Resource", 1));
            Assert.Equal(1650, server.State.Count("Money", 0));
        }

        [Fact]
        public void WithoutTheSpinItemOrAnAdLeftASpinCostsMoney()
        {
            server.State.Data["account"]["inventory"].AsArray().Single(i => (string)i["entityType"] == "EET_Resource")["entityCount"] = 0;
            server.State.Data["static"]["GetAdsData"]["adsConfig"].AsArray().Single(a => (int)a["id"] == (int)EAdType.RewardSlotMachineFSpin)["limit"] = 0;
            Open();
            Assert.Contains("\"5\"", Show());
            SpinAndClaim();
            Assert.DoesNotContain("GetAdsReward", server.Calls);
            Assert.Equal(35, server.State.Count("Money", 1));
            Assert.Equal(35, UserData.Instance.GetMoneyCount(EMoneyType.Hard));
        }
    }
}
