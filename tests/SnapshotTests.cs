// The game server's snapshots (gs): written by the stand-in (GameSnapshots through its BitBufferWriter) and read back
// through Snapshot, alone and into a round's world; the client's acknowledgement of them in its commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using SyvaNix.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The constructor sets up a long quiet round, a player speed of 6 and one obstacle with sid
    /// 21. It also attaches the two listeners to the static MessageSystem; Dispose detaches them so
    /// they do not fire in later tests.
    /// </summary>
    public class SnapshotTests : MatchTest
    {
        private readonly List<OnGameObjectShootMessage> shots = new List<OnGameObjectShootMessage>();
        private readonly List<OnGameObjectDamagedMessage> damage = new List<OnGameObjectDamagedMessage>();
        /// <summary>
        /// Starts as true, so the bot test's assert on it passes only if a shot arrived while its
        /// shooter's CanShoot was false.
        /// </summary>
        private bool shooterReady = true;

        public SnapshotTests()
        {
            LongQuietRound();
            GameServerSettings["playerSpeed"] = 6;
            // The player begins at 20, 10: the obstacle stands 3 ahead, and goes at two shots (a damage of 10 each).
            GameServerSettings["mapObjects"] = JsonNode.Parse("[{\"sid\": 21, \"x\": 20.0, \"z\": 13.0, \"hp\": 20}]");
            MessageSystem.AttachListener<OnGameObjectShootMessage>(OnShot);
            MessageSystem.AttachListener<OnGameObjectDamagedMessage>(damage.Add);
        }

        public override void Dispose()
        {
            MessageSystem.DetachListener<OnGameObjectShootMessage>(OnShot);
            MessageSystem.DetachListener<OnGameObjectDamagedMessage>(damage.Add);
            base.Dispose();
        }

        // A shot, and whether its shooter's weapon was ready when it came.
        private void OnShot(OnGameObjectShootMessage shot)
        {
            shots.Add(shot);
            // Reads CanShoot at the moment the message is handled. The cast requires the shooter
            // to be a HumanPlayerController; any other type throws.
            shooterReady = ((HumanPlayerController)GameLogic.Instance.worldController.MMOItemGameWorldObjects[shot.goId]).CanShoot;
        }

        /// <summary>
        /// The obstacle is matched by staticMapDataId 21, the sid from the settings. This gives
        /// null once it has left the world.
        /// </summary>
        private static GameWorldObjectController Obstacle =>
            GameLogic.Instance.worldController.MMOItemGameWorldObjects.Values.FirstOrDefault(o => o.staticMapDataId == 21);

        [Fact]
        public void TheLocalPlayersShotsDamageAnObstacleOfTheSnapshotsTillItLeavesTheWorldAndItsExplosionPushesThePlayer()
        {
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null && Obstacle != null, 20f);
            HumanPlayerController me = GameLogic.Instance.LocalPlayer;
            GameWorldObjectController obstacle = Obstacle;
            Assert.Equal(new Vector3(20f, 0f, 13f), obstacle.CachedTransform.localPosition);
            Assert.Equal(6f, me.normalSpeed);

            // Aims upward until the captured obstacle compares equal to null, which Unity's ==
            // does for a destroyed object.
            Hold("AimGameInputControll", new Vector2(0f, 150f), () => obstacle == null);
            Assert.True(me.playerAnimator.ragdoll.HasPotencialImpulse);
            // Object 200 takes two hits of 10, which is exactly its 20 hp.
            Assert.Equal(new[] { 10, 10 }, damage.Where(d => d.goid == 200).Select(d => d.damageValue));
            Assert.Contains(shots, s => s.goId == me.GoId && s.targetPosition.y > 13f);
            Assert.Null(Obstacle);
        }

        [Fact]
        public void ABotsKillComesAsItsShotThatItFiresAndTheVictimsDamage()
        {
            // One second until the bot kill, so the kill comes early in the round.
            GameServerSettings["botKillSeconds"] = 1;
            Play();
            RunUntil(() => shots.Count > 0, 30f);
            Assert.False(shooterReady);
            // The 100 damage lands on an object other than the first shot's shooter.
            Assert.Contains(damage, d => d.damageValue == 100 && d.goid != shots[0].goId);
        }

        [Fact]
        public void TheNextCommandAcknowledgesTheLastSnapshotAndTheServerWritesTheNextAgainstIt()
        {
            var headers = new List<(int Seq, int Ack)>();
            Action<string, ISFSObject> onResponse = (command, data) =>
            {
                if (command != "gs") return;
                // The fields must be read in the order they are written: a long, the sequence
                // number, an int that is skipped, then the acknowledged sequence.
                var header = new BitBufferReader(data.GetByteArray("h").Bytes);
                header.getLong();
                int seq = header.getInt();
                header.getInt();
                headers.Add((seq, header.getInt()));
            };
            // The event is static, so the finally block removes the handler even when the wait
            // fails.
            SmartFoxConnection.onExtensionResponse += onResponse;
            try
            {
                Play();
                RunUntil(() => headers.Count > 20, 30f);
            }
            finally
            {
                SmartFoxConnection.onExtensionResponse -= onResponse;
            }
            // The first snapshot acknowledges nothing (0). From the eleventh snapshot on, the
            // acknowledgement trails by one to three; seq 40, for example, allows an ack of 37 to
            // 39.
            Assert.Equal(0, headers[0].Ack);
            Assert.All(headers.Skip(10), h => Assert.InRange(h.Ack, h.Seq - 3, h.Seq - 1));
        }
    }

    /// <summary>
    /// Snapshots are written and decoded directly here, with no round or connection.
    /// </summary>
    public class SnapshotDecodingTests : EngineTest
    {
        [Fact]
        public void ASnapshotWrittenAgainstAnAcknowledgedOneTakesWhatItLeavesOutFromIt()
        {
            var server = new GameServer.GameSnapshots();
            var players = new List<(int, int)>();
            var attributes = new GameServer.GameSnapshots.Attributes(6f, 1, 0.3f);
            var abilities = new GameServer.GameSnapshots.AbilityStates(false, new long[4]);
            var first = new Snapshot();
            // The first snapshot is decoded with an empty list of earlier snapshots: object 7, map
            // id 21, at 3, 4.
            first.SetupWithSFSData(server.Write(1f, players, new List<GameServer.GameSnapshots.DynamicObject> { new(7, 21, 3f, 4f, 50, 200f) }, attributes, abilities), new List<Snapshot>());
            // After this acknowledgement, the next write is made against the first snapshot.
            server.Acknowledge(1, first.ServerSeq);
            var second = new Snapshot();
            // The first snapshot is passed as the one the second may have been written against.
            // Only the x position differs between the two writes, 3 to 5.
            second.SetupWithSFSData(server.Write(2f, players, new List<GameServer.GameSnapshots.DynamicObject> { new(7, 21, 5f, 4f, 50, 200f) }, attributes, abilities), new List<Snapshot> { first });

            Assert.Equal(first.ServerSeq, second.ServerAck);
            GameObjectSnapshot moved = second.DynamicObjects[0].Data;
            // The moved position comes from the second snapshot. The map id and health are checked
            // on the same decoded object, even though they did not change between the writes.
            Assert.Equal((21, new Vector2(5f, 4f), 100f), (moved.mapId, moved.V2Position, moved.Health));
            Assert.Equal((6f, (byte)1, 0.3f), (second.attributesSnapshot.speed, second.attributesSnapshot.shootCount, second.attributesSnapshot.shotTime));
        }
    }
}
