// The match from the game modes' Play in the host's scene, against the stand-in servers: the game loading screen's steps
// on the game server, and the round from its start to the end screen and back to the lobby.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A test in the host's scene that goes into a match.
    public abstract class MatchTest : ServerTest
    {
        /// <summary>
        /// Buffer that commands writes into; Show empties it before each "show", so the text it
        /// returns belongs to that one command and not to earlier taps or shows.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Drives the host by text, as in "tap Cancel", "tap continueButton" or "key Escape", and
        /// writes its output into output.
        /// </summary>
        protected readonly Commands commands;

        /// <summary>
        /// Every derived test starts with commands built and the game started; derived constructors
        /// run afterwards, so the GameServerSettings they write are in place before any test calls
        /// Play.
        /// </summary>
        protected MatchTest()
        {
            commands = new Commands(output);
            StartGame();
        }

        protected JsonObject GameServerSettings => server.State.Data["gameServer"].AsObject();

        protected string Show()
        {
            // Without this Clear the writer would keep every earlier output, and checks such as
            // Show().Contains(" killed ") could match text from a screen already gone.
            output.GetStringBuilder().Clear();
            commands.Run("show");
            return output.ToString();
        }

        // The screen shown, as the host's show names it.
        protected string Screen => Show().Split('\n')[0].Substring("screen: ".Length);

        // As the game modes' Play does, from the game modes.
        protected void Play(System.Action before = null, EGameModeType mode = EGameModeType.GAME_MODE_TDM, string map = "map_city")
        {
            // The game modes screen is pushed first and its slots are awaited, so the loading
            // screen is pushed from the state the game modes' own Play leaves behind.
            ScreensManager.Instance.PushGameModesScreen();
            RunUntil(() => GameModesData.Instance.GameModeSlots.Count > 0);
            // before runs after the slots have loaded and before the loading screen; the login
            // case of AFailedStepShowsItsErrorAndGoesBack uses it to spoil the access token only
            // after the game modes have fetched their data.
            before?.Invoke();
            // The last two arguments, false and 0, are passed as they stand for every mode and
            // map.
            ScreensManager.Instance.PushGameLoadingScreen(mode, map, false, 0);
        }

        // A round that begins at once, lasts a minute and in which the bots kill no one.
        protected void LongQuietRound()
        {
            // One ready second, a 60-second round and a bot kill time of 1000 seconds: the bots'
            // kill time lies far beyond the round's end.
            GameServerSettings["readySeconds"] = 1;
            GameServerSettings["roundSeconds"] = 60;
            GameServerSettings["botKillSeconds"] = 1000;
        }

        /// <summary>
        /// Picks the first world object that is a PlayerController whose user has this nickname;
        /// First throws InvalidOperationException when none matches, and the cast throws
        /// InvalidCastException if the match is not a HumanPlayerController.
        /// </summary>
        protected static HumanPlayerController Player(string nickname) =>
            (HumanPlayerController)GameLogic.Instance.worldController.MMOItemGameWorldObjects.Values.First(p => p is PlayerController && GameLogic.Instance.UsersManager.GetUser(((PlayerController)p).userId).nickname == nickname);

        // A finger on the named control of the scheme on screen (or the screen point), moved by the offset, held until
        // the condition holds.
        protected void Hold(string control, Vector2 offset, System.Func<bool> until)
        {
            // Only an active object of that name counts, so an inactive control of the same name
            // is passed over; First throws if none is active.
            GameObject controlObject = Object.FindObjectsOfType<Transform>().First(c => c.name == control && c.gameObject.activeInHierarchy).gameObject;
            // GetComponentInParent also checks the control itself; the screen point's z is dropped
            // by the cast to Vector2.
            Hold((Vector2)controlObject.GetComponentInParent<Camera>().WorldToScreenPoint(controlObject.transform.position), offset, until);
        }

        protected void Hold(Vector2 start, Vector2 offset, System.Func<bool> until)
        {
            // Finger 0 goes down at start, and one frame is stepped so the press is handled before
            // any move.
            StandInHost.Touch(0, start, TouchPhase.Began);
            StandInHost.Step(Frame);
            // The lambda re-sends the Moved touch at start + offset each time RunUntil checks it,
            // so the finger stays held at the offset while the condition is awaited, with 20f as
            // the limit.
            RunUntil(() => { StandInHost.Touch(0, start + offset, TouchPhase.Moved); return until(); }, 20f);
            // The finger is lifted at the offset point and a frame stepped, so a following Hold,
            // as in the bush test's three holds in a row, starts from a released finger.
            StandInHost.Touch(0, start + offset, TouchPhase.Ended);
            StandInHost.Step(Frame);
        }
    }

    public class GameLoadingTests : MatchTest
    {

        [Fact]
        public void TheLoadingScreenConnectsLogsInSearchesAndLoadsTheWorld()
        {
            Play();
            // While searching, the cancel button and the movement hint are shown and the top bar
            // is not; once loading reaches 100% the cancel button is gone.
            RunUntil(() => Show().Contains("\"Searching for a game...\""));
            Assert.Contains("[cancelSearchButton] Cancel", Show());
            Assert.Contains("\"Drag the left stick to move\"", Show());
            Assert.DoesNotContain("also: TopBar", Show());
            RunUntil(() => Show().Contains("\"Loading the world... 100%\""));
            Assert.DoesNotContain("cancelSearchButton", Show());
            // The default "map_city" is recorded as map id 2, and TDM shows the leaderboard flag.
            Assert.Equal(EGameModeType.GAME_MODE_TDM, GameStatisticsData.Instance.LastGameMode);
            Assert.Equal(2, GameStatisticsData.Instance.LastGameMapId);
            Assert.Equal(UIShowFlags.LeaderBoard, GameStatisticsData.Instance.LastGameUIShowFlags);
            // A non-zero UserId shows the game server login went through; the cancel and back-key
            // tests expect 0 once they have left.
            Assert.NotEqual(0, SmartFoxConnection.UserId);
        }

        [Fact]
        public void CancellingTheSearchLeadsBackToTheGameModes()
        {
            Play();
            RunUntil(() => Show().Contains("[cancelSearchButton]"));
            commands.Run("tap Cancel");
            RunUntil(() => ScreensManager.Instance.CurrentScreenName == ScreensManager.GAME_MODES_UI_SCREEN_NAME);
            // After three more seconds the screen is checked again, so a late step of the
            // cancelled search that pushed another screen would fail the test.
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
            // Each row spoils one step: the reachability URL is pointed at port 1 on the loopback
            // address, the server state is flagged "gameServerDown", or the access token is set to
            // "expired" inside before.
            if (step == "reachability") SmartFoxConnection.Config.reachabilityCheckURL = "http://127.0.0.1:1/";
            if (step == "connection") server.State.Data["gameServerDown"] = true;
            Play(() => { if (step == "login") IXDETIX.Network.RestAPICore.AccessToken = "expired"; });
            RunUntil(() => Show().Contains("\"" + message + "\""));
            Assert.Contains("\"Connection error\"", Show());
            // The error is asserted while the game modes screen is already current, so the message
            // is shown over the game modes.
            Assert.Equal(ScreensManager.GAME_MODES_UI_SCREEN_NAME, ScreensManager.Instance.CurrentScreenName);
        }
    }

    public class RoundTests : MatchTest
    {
        public RoundTests()
        {
            // One ready second, four-second rounds and a bot kill after one second let a whole
            // round with a kill finish inside the 20f and 30f limits below.
            GameServerSettings["readySeconds"] = 1;
            GameServerSettings["roundSeconds"] = 4;
            GameServerSettings["botKillSeconds"] = 1;
        }

        /// <summary>
        /// The account's soft money; tests take it before Play and compare it after the return to
        /// the lobby.
        /// </summary>
        private int Soft => UserData.Instance.GetMoneyCount(EMoneyType.Soft);

        [Fact]
        public void ARoundRunsFromTheLoadingScreenThroughTheGameScreenToTheEndScreenAndBackToTheLobby()
        {
            int soft = Soft;
            Play();
            RunUntil(() => Screen == ScreensManager.GAME_UI_SCREEN_NAME, 20f);
            Assert.Contains("\"Kill 1 player\"", Show());
            // Right after the game screen appears the round still waits for its start; it is
            // InGame once the kill feed shows " killed ".
            Assert.Equal(EGameLogicState.WaitingForRound, GameLogic.Instance.State);
            RunUntil(() => Show().Contains(" killed "), 20f);
            Assert.Equal(EGameLogicState.InGame, GameLogic.Instance.State);
            Assert.Equal(4, GameLogic.Instance.LeaderBoardManager.MaxUsersPosition);
            Assert.Equal(2, GameLogic.Instance.LeaderBoardManager.BoardsCount);

            RunUntil(() => Screen == ScreensManager.END_GAME_UI_SCREEN_NAME, 20f);
            // All three reward figures, "x1", "100" and "50", must be shown before the end
            // screen's tabs are tapped.
            RunUntil(() => Show().Contains("\"x1\"") && Show().Contains("\"100\"") && Show().Contains("\"50\""), 20f);
            commands.Run("tap Stats");
            Assert.Contains("\"Your team\"", Show());
            Assert.Contains("Player 0\"", Show());
            Assert.Contains("[ScoreContentTabButton] Reward", Show());

            commands.Run("tap continueButton");
            RunUntil(() => Show().Contains("Triple it"));
            // Button1 takes the plain reward: soft rises by 50, where confirmationButton in the
            // next test gives 3 * 50.
            commands.Run("tap Button1");
            RunUntil(() => Screen == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, 20f);
            // Leaving the match clears GameLogic.Instance.
            Assert.Null(GameLogic.Instance);
            Assert.Equal(soft + 50, Soft);
        }

        [Fact]
        public void TheTripledRewardRaisesTheAccountByThreeTimesTheRoundsFigures()
        {
            // Sets the experience reward inside the shared settings; with the soft reward of 50,
            // tripling must add 150 soft and 120 experience.
            GameServerSettings["rewards"]["experience"] = 40;
            int soft = Soft, experience = UserData.Instance.Experience;
            Play();
            RunUntil(() => Screen == ScreensManager.END_GAME_UI_SCREEN_NAME, 30f);
            RunUntil(() => Show().Contains("[continueButton]"));
            commands.Run("tap continueButton");
            RunUntil(() => Show().Contains("Triple it"));
            commands.Run("tap confirmationButton");
            RunUntil(() => Screen == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, 30f);
            Assert.Equal(soft + 3 * 50, Soft);
            Assert.Equal(experience + 3 * 40, UserData.Instance.Experience);
        }

        [Fact]
        public void TheTrainingRoundsEndLeadsBackToTheLobbyOnceTheChestsCardsAreClosed()
        {
            // The tutorial mode reads its round length from the "training" settings, not from the
            // top-level roundSeconds.
            GameServerSettings["training"]["roundSeconds"] = 4;
            Play(mode: EGameModeType.TutorialGame);
            RunUntil(() => Show().Contains("[tutorialOpenLootboxButton] Claim"), 30f);
            commands.Run("tap Claim");
            RunUntil(() => Show().Contains("[closeButton]"));
            commands.Run("tap closeButton");
            RunUntil(() => Screen == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, 20f);
            Assert.Null(GameLogic.Instance);
        }

        [Fact]
        public void ALevelGainedInTheRoundShowsTheLevelUpScreenWhoseClaimOpensItsBox()
        {
            // An experience reward of 200 is expected to bring the account to level 4, with a
            // level-up screen showing "4" and "x1000".
            GameServerSettings["rewards"]["experience"] = 200;
            Play();
            RunUntil(() => Screen == ScreensManager.END_GAME_UI_SCREEN_NAME, 30f);
            RunUntil(() => Show().Contains("[continueButton]"));
            commands.Run("tap continueButton");
            RunUntil(() => Show().Contains("Triple it"));
            commands.Run("tap Button1");
            RunUntil(() => Screen == ScreensManager.LEVELUP_UI_SCREEN_NAME);
            string levelUp = Show();
            Assert.Contains("\"Level up!\"", levelUp);
            Assert.Contains("\"4\"", levelUp);
            Assert.Contains("\"x1000\"", levelUp);
            // server.State.Count("Lootbox", 2) is 1 before Claim and is awaited to reach 0 once
            // Claim opens the box.
            Assert.Equal(1, server.State.Count("Lootbox", 2));

            commands.Run("tap Claim");
            RunUntil(() => server.State.Count("Lootbox", 2) == 0);
            // The box's contents end on either a close button or a next button; next is tapped
            // until only close remains.
            RunUntil(() => Show().Contains("[closeButton]") || Show().Contains("[nextButton]"));
            while (Show().Contains("[nextButton]")) commands.Run("tap nextButton");
            commands.Run("tap closeButton");
            RunUntil(() => Screen == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, 20f);
            Assert.Equal(4, UserData.Instance.Level);
        }

        [Fact]
        public void TheBackKeyInARoundLeavesItForTheLobbyWithoutItsRewards()
        {
            int soft = Soft;
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.State == EGameLogicState.InGame, 20f);
            commands.Run("key Escape");
            RunUntil(() => Screen == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, 20f);
            // Five more seconds in the lobby give any late reward time to arrive; soft must stay
            // unchanged and UserId back at 0.
            Run(5f);
            Assert.Equal(soft, Soft);
            Assert.Equal(0, SmartFoxConnection.UserId);
        }

        [Fact]
        public void AFailedGameOverShowsItsErrorAndGoesBackToTheLobby()
        {
            GameServer.GameRound.FailNextGameOver = true;
            Play();
            RunUntil(() => Show().Contains("\"Something went wrong.\""), 30f);
            commands.Run("tap OK");
            RunUntil(() => Screen == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, 20f);
            Assert.Null(GameLogic.Instance);
        }
    }
}

namespace Game.Tests
{
    public class WorldTests : MatchTest
    {
        public WorldTests()
        {
            // A long quiet round on an empty 16 by 16 map with bots whose path length is 0, an aim
            // distance of 20 for the static entry with id 1, and every weapon's damage at 50.
            LongQuietRound();
            GameServerSettings["botPathLength"] = 0;
            GameServerSettings["mapWidth"] = 16;
            GameServerSettings["mapHeight"] = 16;
            // First throws if no static entry has id 1; only that entry's aimArea distance
            // changes.
            GameServerSettings["staticData"].AsArray().First(d => (int)d["id"] == 1)["aimArea"]["distance"] = 20.0;
            GameServerSettings["mapObjects"] = new System.Text.Json.Nodes.JsonArray();
            // Writes into the server's shared static weapon data, so the changed damage applies to
            // every weapon in this class's matches.
            foreach (System.Text.Json.Nodes.JsonNode weapon in server.State.Data["static"]["GetWeaponData"]["weapons"].AsArray()) weapon["damage"] = 50;
        }

        [Fact]
        public void ThePlayerMovesAndShootsABotDeadThroughTheTwinSticks()
        {
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null, 20f);
            HumanPlayerController me = GameLogic.Instance.LocalPlayer;
            HumanPlayerController raven = Player("Raven");
            float z = me.CachedTransform.localPosition.z;
            // The movement stick is held 150 pixels up until the player has moved more than 1
            // along z, then the aim stick is held up and to the right until Raven is dead.
            Hold("MovementGameInputControll", new Vector2(0f, 150f), () => me.CachedTransform.localPosition.z > z + 1f);
            Hold("AimGameInputControll", new Vector2(75f, 150f), () => raven.isDead);
            RunUntil(() => Show().Contains("\"Player killed Raven\""));
            string round = Show();
            Assert.Contains("\"25\"", round);
            Assert.Contains(Object.FindObjectsOfType<EarnMoneyGamePopupMessageUIController>(), t => t.GetComponentInChildren<UISprite>().spriteName == "icon_currency_soft_1");
            // Carriage returns are stripped so the two-line check holds whether the show uses \r\n
            // or \n.
            Assert.Contains("\"Mission 1 completed\"\n  \"Raven\"", round.Replace("\r", ""));
            Assert.Equal(1, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardData().Values.First(r => r.nickname == "Player").kills);
            // The kill gives team 1 a round score of 1 against 0 for team 2.
            Assert.Equal((1, 0), (GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(1), GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(2)));
            // Revived, it stands up again with its Animator on; its corpse lies as a ragdoll.
            RunUntil(() => !raven.isDead);
            // A few frames pass after the revival so the revived object's Animator has been
            // switched back on.
            Run(3 * Frame);
            Assert.True(raven.GetComponent<Animator>().enabled);
            // Single requires exactly one object named after Raven with " (Corpse)" appended; it
            // throws otherwise.
            Assert.False(Object.FindObjectsOfType<PlayerController>().Single(p => p.name == raven.name + " (Corpse)").GetComponent<Animator>().enabled);
        }

        [Fact]
        public void APlayersPackedStateReadsItsHealthArmorDeathWeaponShootingMagazinesEnergyAndPerks()
        {
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null, 20f);
            HumanPlayerController viper = Player("Viper");
            // Worked value: 40 + 20·128 + 2·16384 + 2^20 + 2^23 + 3·2^24 = 59804200; 40 and 20 are
            // below 128 and so stay inside their 7 bits, and the asserts read back health 40,
            // armor 20, weapon 2, magazines 3 and the death and shooting flags.
            int d = 40 | 20 << 7 | 2 << 14 | 1 << 20 | 1 << 23 | 3 << 24;
            // The low byte holds 100, which the asserts expect to read as energy 1.0; the bit at 8
            // plus the Explosion value is expected to give that one perk.
            int f = 100 | 1 << (8 + (int)EPerkType.Explosion);
            var variables = new System.Collections.Generic.List<Sfs2X.Entities.Variables.IMMOItemVariable>
            {
                new Sfs2X.Entities.Variables.MMOItemVariable("uid", viper.userId), new Sfs2X.Entities.Variables.MMOItemVariable("d", d),
                new Sfs2X.Entities.Variables.MMOItemVariable("f", f), new Sfs2X.Entities.Variables.MMOItemVariable("t", 0),
            };
            // Only the names listed as changed are read; "t" is sent as 0.
            viper.UpdateWithMMOItemVariables(variables, new System.Collections.Generic.List<string> { "d", "f", "t" });
            Assert.Equal((40, 20, true), (viper.healthPoints, viper.armorPoints, viper.isDead));
            Assert.Equal(((EWeaponType)2, true, 3), (viper.currentWeaponType, viper.IsShooting, viper.MagazinesCount));
            Assert.Equal(1f, viper.energyPoints, 3);
            Assert.Equal(new[] { EPerkType.Explosion }, viper.activePerks);
        }

        [Fact]
        public void TheTouchSchemeWalksTheTappedPathWithItsMarkers()
        {
            // The control scheme is stored before Play, so the match starts with the touch scheme,
            // as the IsType assert checks.
            PlayerPrefs.SetInt(SettingsDataPrefsKeys.GameControllsType, (int)EGameControllsType.TouchTouch);
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null, 20f);
            Assert.IsType<TouchTouchGameControlls>(GameLogic.Instance.InputControllsManager.InputControllsController);
            HumanPlayerController me = GameLogic.Instance.LocalPlayer;
            float z = me.CachedTransform.localPosition.z;
            Run(Frame);
            // A single tap with finger 1 at (960, 800), each phase followed by a frame, sets the
            // target away from Vector3.up; the player then walks along z and the move marker is
            // active.
            StandInHost.Touch(1, new Vector2(960f, 800f), TouchPhase.Began);
            StandInHost.Step(Frame);
            StandInHost.Touch(1, new Vector2(960f, 800f), TouchPhase.Ended);
            StandInHost.Step(Frame);
            Assert.NotEqual(Vector3.up, ((TouchTouchGameControlls)GameLogic.Instance.InputControllsManager.InputControllsController).CurrentTargetMovingPosition);
            RunUntil(() => me.CachedTransform.localPosition.z > z + 1f);
            Assert.True(Object.FindObjectOfType<MoveUIController>().gameObject.activeInHierarchy);
        }

        [Fact]
        public void ABushHidesAnOpponentInItAndTheLocalPlayerHearsItWhileInIt()
        {
            // Two bushes with sid 20: one at (12, 12), the other at (8, 8).
            GameServerSettings["mapObjects"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"sid\": 20, \"x\": 12.0, \"z\": 12.0}, {\"sid\": 20, \"x\": 8.0, \"z\": 8.0}]");
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null, 20f);
            HumanPlayerController me = GameLogic.Instance.LocalPlayer, raven = Player("Raven");
            RunUntil(() => raven.isDisguised);
            Run(1f);
            // Raven, hidden in its bush, has a fully transparent stats bar, while the local
            // player's own bar stays visible.
            Assert.Equal(0f, Object.FindObjectsOfType<PlayerStatsUIController>().First(b => b.name == "Raven").GetComponent<UIMultiAlphaTween>().alpha);
            Assert.NotEqual(0f, Object.FindObjectsOfType<PlayerStatsUIController>().First(b => b.name == "Player").GetComponent<UIMultiAlphaTween>().alpha);

            Hold("MovementGameInputControll", new Vector2(0f, 150f), () => me.isDisguised);
            // The rustle of the bush at z 8, which the local player has entered, must rise above
            // half volume.
            AudioSource rustle = Object.FindObjectsOfType<ObstacleLocalSFXController>().First(b => b.transform.localPosition.z == 8f).GetComponent<AudioSource>();
            RunUntil(() => rustle.volume > 0.5f);

            // In the opponent's bush with it, the local player sees it; once it has left, the opponent hides again.
            DisguisingObstacleController ravensBush = Object.FindObjectsOfType<DisguisingObstacleController>().First(b => b.transform.localPosition.z == 12f);
            // Moving diagonally takes the player into Raven's bush at z 12, which discovers it;
            // stepping back out hides Raven again.
            Hold("MovementGameInputControll", new Vector2(150f, 150f), () => ravensBush.IsDiscovered);
            Assert.False(raven.isDisguised);
            Hold("MovementGameInputControll", new Vector2(0f, -150f), () => !ravensBush.IsDiscovered);
            Assert.True(raven.isDisguised);
        }
    }
}
