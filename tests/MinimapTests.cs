// The minimap, the control points and the trigger zones' pointers in a round, from the game server stand-in's mmd, cplu
// and tzu, as the host's show prints them.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MinimapTests : MatchTest
    {
        public MinimapTests()
        {
            LongQuietRound();
            GameServerSettings["botPathLength"] = 0;
        }

        private static int Count(string shown, string text) => Regex.Matches(shown, Regex.Escape(text)).Count;

        [Fact]
        public void TheMinimapShowsTheLocalPlayerWhereItStandsItsTeammateAndItsEnemies()
        {
            Play();
            RunUntil(() => Show().Contains("minimap friend"), 20f);
            string shown = Show();
            // The player begins at (20, 10) of the 40 by 40 map, which the minimap's 100 units show.
            Assert.Contains("minimap player at 50,25", shown);
            Assert.Equal(1, Count(shown, "minimap player"));
            Assert.Equal(1, Count(shown, "minimap friend"));
            Assert.Equal(2, Count(shown, "minimap enemy"));
        }

        [Fact]
        public void StandingInTheKingsPointCapturesItAndHoldingItScores()
        {
            GameServerSettings["controlPoints"][0]["z"] = 10;
            GameServerSettings["captureSeconds"] = 2;
            Play(mode: EGameModeType.GAME_MODE_KING, map: "map_desert");
            RunUntil(() => Show().Contains("point A at 50,25 held: none, capture: "), 20f);
            Assert.Matches(@"capture: [1-9]?\d% yours", Show());
            RunUntil(() => Show().Contains("point A at 50,25 held: yours, capture: 100% yours"), 20f);
            GameUsersLeaderBoardRecord me = GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardData().Values.First(r => r.nickname == "Player");
            RunUntil(() => me.score > 1);
            Assert.Equal(0, me.kills);
            Assert.Contains("\"1/4\"", Show());
        }

        [Fact]
        public void APointerFollowsATriggerZoneUntilThePlayerStepsIn()
        {
            GameServerSettings["triggerZones"][0]["x"] = 20;
            GameServerSettings["triggerZones"][0]["z"] = 17;
            Play();
            RunUntil(() => Object.FindObjectsOfType<UIPointer>().Any(p => p.gameObject.activeInHierarchy), 20f);
            Transform pointer = Object.FindObjectsOfType<UIPointer>().First(p => p.gameObject.activeInHierarchy).transform;
            Run(0.5f);
            Assert.Matches(@"pointer EvacuationPointer at 0,\d+\r?\n", Show());
            float y = pointer.localPosition.y;

            // The stick held forward: the player walks to the zone, the camera with it, and the pointer comes down.
            bool cameDown = false;
            Hold("MovementGameInputControll", new Vector2(0f, 150f), () =>
            {
                cameDown |= pointer.gameObject.activeInHierarchy && pointer.localPosition.y < y - 50f;
                return !pointer.gameObject.activeInHierarchy;
            });
            Assert.True(cameDown);
            string shown = Show();
            Assert.StartsWith("screen: GameUI", shown);
            Assert.DoesNotContain("pointer", shown);
        }
    }
}
