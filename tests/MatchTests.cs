// The match from the game modes' Play in the host's scene, against the stand-in servers: the game loading screen's steps
// on the game server.
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameLoadingTests : ServerTest
    {
        private readonly StringWriter output = new StringWriter();
        private readonly Commands commands;

        public GameLoadingTests()
        {
            commands = new Commands(output);
            StartGame();
        }

        private string Show()
        {
            output.GetStringBuilder().Clear();
            commands.Run("show");
            return output.ToString();
        }

        // As the game modes' Play does, from the game modes.
        private void Play(System.Action before = null)
        {
            ScreensManager.Instance.PushGameModesScreen();
            RunUntil(() => GameModesData.Instance.GameModeSlots.Count > 0);
            before?.Invoke();
            ScreensManager.Instance.PushGameLoadingScreen(EGameModeType.GAME_MODE_TDM, "map_city", false, 0);
        }

        [Fact]
        public void TheLoadingScreenConnectsLogsInSearchesAndLoadsTheWorld()
        {
            Play();
            RunUntil(() => Show().Contains("\"Searching for a game...\""));
            Assert.Contains("[cancelSearchButton] Cancel", Show());
            Assert.Contains("\"Drag the left stick to move\"", Show());
            Assert.DoesNotContain("also: TopBar", Show());
            RunUntil(() => Show().Contains("\"Loading the world... 100%\""));
            Assert.DoesNotContain("cancelSearchButton", Show());
            Assert.Equal(EGameModeType.GAME_MODE_TDM, GameStatisticsData.Instance.LastGameMode);
            Assert.Equal(2, GameStatisticsData.Instance.LastGameMapId);
            Assert.Equal(UIShowFlags.LeaderBoard, GameStatisticsData.Instance.LastGameUIShowFlags);
            Assert.NotEqual(0, SmartFoxConnection.UserId);
        }

        [Fact]
        public void CancellingTheSearchLeadsBackToTheGameModes()
        {
            Play();
            RunUntil(() => Show().Contains("[cancelSearchButton]"));
            commands.Run("tap Cancel");
            RunUntil(() => ScreensManager.Instance.CurrentScreenName == ScreensManager.GAME_MODES_UI_SCREEN_NAME);
            Run(3f);
            Assert.Equal(ScreensManager.GAME_MODES_UI_SCREEN_NAME, ScreensManager.Instance.CurrentScreenName);
            Assert.Equal(0, SmartFoxConnection.UserId);
        }

        [Theory]
        [InlineData("reachability", "The game server cannot be reached.")]
        [InlineData("connection", "Could not connect to the game server.")]
        [InlineData("login", "Could not log in to the game server.")]
        public void AFailedStepShowsItsErrorAndGoesBack(string step, string message)
        {
            if (step == "reachability") SmartFoxConnection.Config.reachabilityCheckURL = "http://127.0.0.1:1/";
            if (step == "connection") server.State.Data["gameServerDown"] = true;
            Play(() => { if (step == "login") IXDETIX.Network.RestAPICore.AccessToken = "expired"; });
            RunUntil(() => Show().Contains("\"" + message + "\""));
            Assert.Contains("\"Connection error\"", Show());
            Assert.Equal(ScreensManager.GAME_MODES_UI_SCREEN_NAME, ScreensManager.Instance.CurrentScreenName);
        }
    }
}
