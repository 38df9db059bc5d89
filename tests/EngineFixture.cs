// Every test runs on a fresh engine stand-in: no objects, its own saved-data folder, frames run by the test.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class EngineTest : IDisposable
    {
        protected const float Frame = 1f / 30f;

        protected EngineTest()
        {
            StandInHost.Reset();
            StandInHost.SceneBuilder = null;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            // The start screen's name is static, as it outlives scene loads: each test starts the game afresh.
            typeof(ScreensManager).GetField("startScreenName_", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            // So are the coin fly's prefabs and pool: each test loads them afresh.
            foreach (string cache in new[] { "fxPrefabs", "fxPool" })
            {
                var field = typeof(AnimationUITools).GetField(cache, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                field.SetValue(null, Activator.CreateInstance(field.FieldType));
            }
        }

        protected static void Run(float seconds) => StandInHost.Run(seconds, Frame);

        // Runs frames, letting real time pass for replies from the servers, until the condition holds.
        protected static void RunUntil(Func<bool> done, float timeoutSeconds = 10f)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < timeoutSeconds, "timed out");
                StandInHost.Step(Frame);
                System.Threading.Thread.Sleep(2);
            }
        }

        public virtual void Dispose()
        {
            InAppPurchasesManager.DestroyInstance();
            StandInHost.Reset();
        }
    }

    // A test against the stand-in servers: they are started, found through discovery, and the account is signed in.
    public abstract class ServerTest : EngineTest
    {
        protected readonly GameServer.StandInServer server = Host.Program.StartServers();

        protected ServerTest()
        {
            bool done = false;
            IXDETIX.ConnectionManager.GetHostURL(e => IXDETIX.ConnectionManager.Setup(-1, e2 => done = true));
            RunUntil(() => done);
            IXDETIX.Network.ERestErrorCodes code = IXDETIX.Network.ERestErrorCodes.Undefined;
            UserAccountManager.Instance.SignIn(null, c => code = c);
            RunUntil(() => code != IXDETIX.Network.ERestErrorCodes.Undefined);
            Assert.Equal(IXDETIX.Network.ERestErrorCodes.None, code);
        }

        // Starts the game in the host's scene and waits for the main lobby, as the start does.
        protected static void StartGame()
        {
            StandInHost.SceneBuilder = Host.SceneBuilder.Build;
            StandInHost.LoadScene("Main");
            RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.CurrentScreenName == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, 20f);
        }

        public override void Dispose()
        {
            server.Dispose();
            base.Dispose();
        }
    }
}
