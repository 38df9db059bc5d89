// The heroes' abilities in a round: the local player's buttons on the game screen and each ability's use through its
// controller, a bot's use from the server's snapshots, the blocks of a cast; the abilities' section of a snapshot.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using SyvaNix.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The constructor writes the round's settings before any test calls Play, so a test can
    /// override one, such as energySeconds or roundSeconds, before the round starts.
    /// </summary>
    public class AbilityTests : MatchTest
    {
        /// <summary>
        /// Filled by the listener attached in the constructor; tests compare the ability ids in it
        /// with the expected ones, so an extra cooldown or one for another ability fails them.
        /// </summary>
        private readonly List<OnCooldownStartMessage> cooldowns = new List<OnCooldownStartMessage>();

        public AbilityTests()
        {
            LongQuietRound();
            GameServerSettings["energySeconds"] = 1;
            GameServerSettings["mapWidth"] = 16;
            GameServerSettings["mapHeight"] = 16;
            GameServerSettings["mapObjects"] = new JsonArray();
            // The player begins at 8, 4 facing the far side; Ghost (the Tank, whose first ability is the mine) stands 4 ahead.
            GameServerSettings["bots"] = JsonNode.Parse("[{\"nickname\": \"Ghost\", \"heroId\": 2, \"skinId\": 3, \"x\": 8, \"z\": 8}]");
            MessageSystem.AttachListener<OnCooldownStartMessage>(cooldowns.Add);
        }

        public override void Dispose()
        {
            // A new delegate for cooldowns.Add, equal to the attached one because it has the same
            // target and method.
            MessageSystem.DetachListener<OnCooldownStartMessage>(cooldowns.Add);
            base.Dispose();
        }

        // The local hero (the Ranger) with that one ability, in the client's catalogue and the server's.
        private void RangerWith(int abilityId)
        {
            // Clears the client's list in place and leaves the id as its only entry; on the
            // server, RangerWith(4) sets abilityId_1 to 4 and abilityId_2 to abilityId_4 to 0.
            // Every test calls this before Play.
            List<int> abilities = HeroesData.Instance.GetHeroData((EHeroType)1).abilityIds;
            abilities.Clear();
            abilities.Add(abilityId);
            JsonNode hero = server.State.Data["static"]["GetHeroesData"]["heroes"][0];
            for (int i = 1; i <= 4; i++) hero["abilityId_" + i] = i == 1 ? abilityId : 0;
        }

        /// <summary>
        /// Reads the named trigger on the player's Animator, so the test sees which cast animation
        /// was started.
        /// </summary>
        private static bool Played(PlayerController player, string animation) => player.GetComponent<Animator>().IsTriggerSet(animation);

        /// <summary>
        /// Each row gives the ability id, the button and label name, the animation trigger and
        /// whether the cast blocks both shooting and moving.
        /// </summary>
        [Theory]
        [InlineData(1, "Mine", "CastAbility1", true)]
        [InlineData(5, "Trap", "CastAbility1", true)]
        [InlineData(3, "Turret", "CastAbility1", true)]
        [InlineData(6, "Tremors", "UseAbility1", true)]
        [InlineData(7, "HeadShot", "CastAbility1", false)]
        [InlineData(4, "Armor", "CastAbility1", false)]
        public void AnAbilityTappedWhenChargedIsPlayedByItsControllerAndTakesEffectInTheRound(int abilityId, string name, string animation, bool blocks)
        {
            RangerWith(abilityId);
            Play();
            // Waiting for "charging" before "ready" makes the button reach ready by charging in
            // the round.
            RunUntil(() => Show().Contains("ability " + name + " charging"), 20f);
            RunUntil(() => Show().Contains("ability " + name + " ready"));
            HumanPlayerController me = GameLogic.Instance.LocalPlayer, ghost = Player("Ghost");

            commands.Run("tap " + name);
            // Checked right after the tap; the rows with false expect at most one of the two
            // blocks.
            Assert.Equal(blocks, me.AbilitiesController.IsBlockShooting && me.AbilitiesController.IsBlockMoving);
            // Armor does not hit Ghost, so its effect is read from the armor bar; every other row
            // waits for Ghost to lose health.
            if (name == "Armor")
            {
                RunUntil(() => Show().Contains("(Player/armorBar) 50%"));
            }
            else
            {
                RunUntil(() => ghost.healthPoints < 100);
            }
            Assert.True(Played(me, animation));
            // Exactly one cooldown, for the tapped ability.
            Assert.Equal(new[] { abilityId }, cooldowns.Select(c => c.abilityId));
            // Whatever the cast blocked must be released again.
            RunUntil(() => !me.AbilitiesController.IsBlockShooting && !me.AbilitiesController.IsBlockMoving);
        }

        [Fact]
        public void TheArmorsControllerLetsGoOfTheEffectsMessagesOnceItsPlayerIsGone()
        {
            RangerWith(4);
            // A four-second round, so the round ends and the test can leave to the lobby.
            GameServerSettings["roundSeconds"] = 4;
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null, 20f);
            HumanPlayerController me = GameLogic.Instance.LocalPlayer;
            AbilityController armor = me.AbilitiesController.Abilities[0];
            RunUntil(() => Show().Contains("[continueButton]"), 30f);
            commands.Run("tap continueButton");
            RunUntil(() => Show().Contains("Triple it"));
            commands.Run("tap Button1");
            RunUntil(() => Screen == ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME, 20f);
            // A destroyed Unity object converts to false, so this asserts the local player was
            // destroyed on leaving the round.
            Assert.False(me);

            MessageSystem.SendValueMessage(new OnEffectsChangedMessage());
            // Reads MessageSystem's private static listener table; indexing it by the message type
            // throws if that type has no entry, which also fails the test.
            var listeners = (Dictionary<System.Type, List<System.Delegate>>)typeof(MessageSystem).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.DoesNotContain(listeners[typeof(OnEffectsChangedMessage)], l => l.Target == armor);
        }

        [Fact]
        public void ADraggedButtonAimsTheMineThroughThePlayersPositioningViewAndThrowsItWhereItIsLetGo()
        {
            RangerWith(1);
            Play();
            RunUntil(() => Show().Contains("ability Mine ready"), 20f);
            HumanPlayerController me = GameLogic.Instance.LocalPlayer, ghost = Player("Ghost");
            UIAbilityButton button = Object.FindObjectsOfType<UIAbilityButton>().First(b => b.name == "Mine");
            // The pointer starts at the button's screen position, found through the camera of the
            // button's parent.
            var pointer = new PointerEventData(null) { position = button.GetComponentInParent<Camera>().WorldToScreenPoint(button.transform.position) };
            button.OnPointerDown(pointer);
            button.OnBeginDrag(pointer);
            // A 150-pixel drag to the right; the asserts then expect a 5-unit reach circle, a
            // 3-unit blast circle and the blast circle 5 units out along x.
            pointer.position += new Vector2(150f, 0f);
            button.OnDrag(pointer);
            Transform reach = me.AnimatorController.AbilityPositioning.transform.Find("aimRadiusTransform"), blast = me.AnimatorController.AbilityPositioning.transform.Find("explosionRadiusTransform");
            Assert.True(blast.gameObject.activeSelf);
            Assert.Equal((5f, 3f), (reach.GetComponent<DrawCircle>().radius, blast.GetComponent<DrawCircle>().radius));
            Assert.Equal(5f, blast.localPosition.x, 3);

            // The mine is released by pointer up followed by end drag, and the blast circle must
            // hide.
            button.OnPointerUp(pointer);
            button.OnEndDrag(pointer);
            Assert.False(blast.gameObject.activeSelf);
            // The mine has to travel past x 12, off to the side of Ghost at x 8.
            RunUntil(() => Object.FindObjectOfType<GrenadeAbilityObjectController>() is GrenadeAbilityObjectController mine && mine.transform.localPosition.x > 12f);
            Run(2f);
            // Two more seconds pass with Ghost untouched, so the mine thrown to the side did no
            // damage.
            Assert.Equal(100, ghost.healthPoints);
        }

        [Fact]
        public void ABotsMineFromTheSnapshotsIsCastByItsControllerAndFliesToThePlayerWhoseMedDronesHealTheDamage()
        {
            // Ability 2 is the Ranger's MedDrones here, and the bot uses its mine on the schedule
            // set here.
            GameServerSettings["botAbilitySeconds"] = 4;
            RangerWith(2);
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null, 20f);
            HumanPlayerController me = GameLogic.Instance.LocalPlayer, ghost = Player("Ghost");

            RunUntil(() => Object.FindObjectOfType<GrenadeAbilityObjectController>() != null, 20f);
            Assert.True(Played(ghost, "CastAbility1"));
            // The bot's mine costs the player half their health, and its object must be gone
            // before the test goes on.
            RunUntil(() => me.healthPoints == 50 && Object.FindObjectOfType<GrenadeAbilityObjectController>() == null);
            Assert.Contains("(Player/healthBar) 50%", Show());

            RunUntil(() => Show().Contains("ability MedDrones ready"));
            commands.Run("tap MedDrones");
            // MedDrones takes health from 50 back to 80.
            RunUntil(() => me.healthPoints == 80);
            // Only the player's own MedDrones is recorded; the bot's mine starts no local
            // cooldown.
            Assert.Equal(new[] { 2 }, cooldowns.Select(c => c.abilityId));
            Assert.False(Played(me, "CastAbility1"));
        }

        [Fact]
        public void AnAbilityWaitsForFullEnergyAndItsCastHoldsThePlayersShotsAndOtherUsesBack()
        {
            GameServerSettings["energySeconds"] = 0.2;
            RangerWith(1);
            Play();
            RunUntil(() => GameLogic.Instance != null && GameLogic.Instance.LocalPlayer != null, 20f);
            HumanPlayerController me = GameLogic.Instance.LocalPlayer;
            // Used before the energy is full, so no cooldown starts.
            AbilitiesData.Instance.UseAbility();
            Assert.Empty(cooldowns);

            RunUntil(() => Show().Contains("ability Mine ready"));
            commands.Run("tap Mine");
            // Shooting during the mine's cast makes no shell.
            GameLogic.Instance.PlayerShoot(new Vector2(8f, 12f));
            Assert.Empty(Object.FindObjectsOfType<BaseShellController>());
            // Energy refills while abilities are still blocked, so the next use tests the block
            // rather than the energy.
            RunUntil(() => me.AbilitiesController.IsBlockAbilities && me.energyPoints >= 1f);
            AbilitiesData.Instance.UseAbility();
            // Still only the tap's cooldown: the blocked use started none.
            Assert.Single(cooldowns);

            RunUntil(() => !me.AbilitiesController.IsBlockShooting && !me.AbilitiesController.IsBlockAbilities);
            // Once the blocks are released, a shot makes a shell and the next use starts a second
            // cooldown.
            GameLogic.Instance.PlayerShoot(new Vector2(8f, 12f));
            Assert.NotEmpty(Object.FindObjectsOfType<BaseShellController>());
            AbilitiesData.Instance.UseAbility();
            Assert.Equal(2, cooldowns.Count);
        }
    }

    public class AbilityStatesDecodingTests : EngineTest
    {
        [Fact]
        public void TheAbilitiesSectionBlocksAsEachSnapshotSaysKeepsACooldownLeftOutFromTheAcknowledgedOneAndTellsAUseOnce()
        {
            // A server-side writer: it records an ability use, writes snapshots and takes
            // acknowledgements, and Snapshot decodes what it writes.
            var server = new GameServer.GameSnapshots();
            var players = new List<(int, int)>();
            var objects = new List<GameServer.GameSnapshots.DynamicObject>();
            var attributes = new GameServer.GameSnapshots.Attributes(6f, 1, 0.3f);
            // Records ability 1 used by object 100 at target (3, 4), as asserted on the first
            // snapshot.
            server.AbilityUsed(1f, 100, 1, 3f, 4f);
            var first = new Snapshot();
            first.SetupWithSFSData(server.Write(1f, players, objects, attributes, new GameServer.GameSnapshots.AbilityStates(true, new long[] { 5000, 0, 0, 0 })), new List<Snapshot>());
            // Acknowledges the first snapshot before the second is written; the second is decoded
            // with the first as its base.
            server.Acknowledge(1, first.ServerSeq);
            var second = new Snapshot();
            second.SetupWithSFSData(server.Write(2f, players, objects, attributes, new GameServer.GameSnapshots.AbilityStates(false, new long[] { 5000, 0, 0, 0 })), new List<Snapshot> { first });

            AbilityStatesSnapshot blocked = first.abilitiesStateSnapshot, free = second.abilitiesStateSnapshot;
            // The single true passed to AbilityStates is expected to block moving, shooting and
            // abilities, but not stick rotation.
            Assert.Equal((true, true, true, false), (blocked.blockMove, blocked.blockShoot, blocked.blockAbilities, blocked.blockStickRotation));
            Assert.Equal((false, false, false), (free.blockMove, free.blockShoot, free.blockAbilities));
            // Both snapshots give slot 0 a cooldown of 5000; the assert expects the second to read
            // back as Cooldown at 5000.
            Assert.Equal((EAbilityControlState.Cooldown, 5000L), (free.abilityStateSnapshots[0].state, free.abilityStateSnapshots[0].serverTime));
            AbilitySnapshot use = first.Abilities[0].Data;
            Assert.Equal((100, 1, (Vector2?)new Vector2(3f, 4f)), (use.goId, use.abilityId, use.targetPosition));
            // The use is reported in the first snapshot only, not again after it was acknowledged.
            Assert.False(second.Abilities[0].Active);
        }
    }
}
