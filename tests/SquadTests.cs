/*
 * Drives the game's SquadManager as one account and a second RabbitMQClient as the friend, over a
 * single broker. The tests cover a leader inviting and fighting, a member receiving invites,
 * answering, following refreshes and leaving, and the leader's invite expiry, a declined invite
 * and the four-member cap. The callbacks append to lists that RunUntil polls, and Settle is used
 * where a check needs a message not to arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Squad invites and fights over the message broker, Debian's rabbitmq-server at 127.0.0.1 and the port in
    // RABBITMQ_NODE_PORT (.ci/run starts one; the broker's own default, 5672, when unset): the game's SquadManager for
    // one account, and a friend's own RabbitMQClient on the same broker for the other. Messages reach the callbacks on
    // the main thread, in the frames run while waiting for them.
    public class SquadTests : EngineTest
    {
        private readonly SquadManager squad;
        private readonly RabbitMQClient friend = new RabbitMQClient();
        private readonly AccoutShortData ann = new AccoutShortData { id = 1, nickname = "Ann", Status = EFriendStatus.Online };
        private readonly AccoutShortData bob = new AccoutShortData { id = 2, nickname = "Bob", Status = EFriendStatus.Online };
        /// <summary>
        /// Records every OnSquadMemberStateChanged call; the tests check the last entry.
        /// </summary>
        private readonly List<(int id, ESquadMemberState state)> states = new List<(int, ESquadMemberState)>();

        public SquadTests()
        {
            // Clears the private static instance so SquadManager.Instance builds a new manager for
            // this test. Without this, squad state from an earlier test would carry over.
            typeof(SquadManager).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            squad = SquadManager.Instance;
            squad.OnSquadMemberStateChanged = (id, state) => states.Add((id, state));
            // Any value in the variable that is not a number makes int.Parse throw.
            int port = int.Parse(Environment.GetEnvironmentVariable("RABBITMQ_NODE_PORT") ?? "5672");
            RabbitMQClient.Instance.Init("127.0.0.1", port);
            friend.Init("127.0.0.1", port);
        }

        // Lets messages in flight arrive and reach the main thread, for checks that one does not come.
        private static void Settle()
        {
            System.Threading.Thread.Sleep(300);
            Run(Frame);
        }

        /// <summary>
        /// Builds {"response":{"account":{...},"answer":true}} (or false) from the account's JSON.
        /// </summary>
        private string Answer(AccoutShortData account, bool accept) =>
            "{\"response\":{\"account\":" + JsonUtility.ToJson(account) + ",\"answer\":" + (accept ? "true" : "false") + "}}";

        [Fact]
        public void LeaderInvitesAFriendWhoJoinsSeesTheSquadAndHearsTheFight()
        {
            JSONObject invite = null, fight = null;
            var refreshes = new List<string>();
            // The friend's invite, refresh and fight queues are set up before the squad starts, so
            // nothing sent to them is missed.
            friend.InitializeSquadInviteQueue(m => invite = m, bob.id);
            friend.InitializeSquadRefreshQueue(refreshes.Add);
            friend.InitializeSquadFightQueue(m => fight = m);
            squad.Init(ann);

            squad.StartOwnSquad();
            squad.InviteFriendsToSquad(bob);
            RunUntil(() => invite != null);

            Assert.Equal("Ann", invite["response"]["nickname"].str);
            Assert.Equal(1, (int)invite["response"]["id"].n);
            // Bob counts as invited as soon as the invite is sent, before any answer.
            Assert.Equal(ESquadMemberState.Invited, squad.SquadMemberState(bob.id));

            // The refresh queue is bound to ann's id before the answer is sent, so the refresh
            // that follows the join reaches the friend.
            friend.BindSquadRefreshQueue(ann.id);
            friend.SendSquadResponse(Answer(bob, true), ann.id);
            RunUntil(() => squad.SquadMemberState(bob.id) == ESquadMemberState.Joined && refreshes.Count > 0);

            Assert.Equal(ESquadMemberState.Joined, squad.SquadMemberState(bob.id));
            Assert.Equal((bob.id, ESquadMemberState.Joined), states.Last());
            SquadData seen = JsonUtility.FromJson<SquadData>(refreshes.Last());
            // The leader is listed first, so seen[1] is Bob.
            Assert.Equal(new[] { 1, 2 }, seen.members.Select(m => m.account.id));
            Assert.Equal(ESquadMemberState.Joined, seen[1].state);
            Assert.Equal(ann.id, squad.SquadId);

            // The fight queue is bound the same way. The fight message carries the squad id, 1,
            // with cancel false.
            friend.BindSquadFightQueue(ann.id);
            squad.Fight();
            RunUntil(() => fight != null);
            Assert.Equal(ann.id, (int)fight["id"].n);
            Assert.False(fight["cancel"].b);
        }

        [Fact]
        public void MemberTakesInvitesOnlyWhileOnlineAnswersFollowsTheLeaderAndLeavesWhenTheSquadEnds()
        {
            var invites = new List<(string nick, int id)>();
            var updates = new List<SquadData>();
            var fights = new List<bool>();
            var answers = new List<JSONObject>();
            squad.OnGotInvited = (nick, id) => invites.Add((nick, id));
            squad.OnSquadUpdated = updates.Add;
            squad.OnSquadFight = fights.Add;
            friend.InitializeSquadInviteResponseQueue(answers.Add, bob.id);
            string bobsInvite = "{\"response\":" + JsonUtility.ToJson(bob) + "}";

            // The status is set before Init. The invite sent while BUSY is never passed on, and
            // Settle makes sure it had time to arrive.
            ann.Status = EFriendStatus.BUSY;
            squad.Init(ann);
            friend.SendSquadInvite(bobsInvite, ann.id);
            Settle();
            Assert.Empty(invites);

            // Only the field changes; Init is not called again, and the next invite does come
            // through.
            ann.Status = EFriendStatus.Online;
            friend.SendSquadInvite(bobsInvite, ann.id);
            RunUntil(() => invites.Count > 0);
            Assert.Equal(("Bob", 2), Assert.Single(invites));

            // The answer goes out with ann's account and true, and it reaches the queue the friend
            // set up for bob.id.
            squad.ReturnInviteResponse(true);
            RunUntil(() => answers.Count > 0);
            JSONObject answer = Assert.Single(answers);
            Assert.True(answer["response"]["answer"].b);
            Assert.Equal("Ann", JsonUtility.FromJson<AccoutShortData>(answer["response"]["account"].ToString()).nickname);

            // Bob is inserted first, so the squad being joined has him ahead of ann, and the
            // refresh keeps that order: 2, 1.
            var leaders = new SquadData();
            leaders.InsertAccountInSquad(bob, ESquadMemberState.Joined);
            leaders.InsertAccountInSquad(ann, ESquadMemberState.Joined);
            squad.StartExistingSquad(leaders);
            friend.SendSquadRefresh(leaders.GetSquadState(), bob.id);
            RunUntil(() => updates.Count > 0);
            Assert.Equal(new[] { 2, 1 }, updates.Last().members.Select(m => m.account.id));
            // A fight with cancel true reaches OnSquadFight as true.
            friend.SendSquadFight("{\"id\":2,\"cancel\":true}", bob.id);
            RunUntil(() => fights.Count > 0);
            Assert.Equal(new[] { true }, fights);

            // The leader ends the squad: an empty refresh, after which the squad's messages no longer come.
            friend.SendSquadRefresh(string.Empty, bob.id);
            RunUntil(() => updates.Count > 1);
            // An empty refresh arrives as a null update and takes ann out of the squad.
            Assert.Null(updates.Last());
            Assert.False(squad.InSquad);
            friend.SendSquadFight("{\"id\":2,\"cancel\":false}", bob.id);
            friend.SendSquadRefresh(leaders.GetSquadState(), bob.id);
            // Settle gives the two late messages time to be dropped before the counts are checked.
            Settle();
            Assert.Single(fights);
            Assert.Null(updates.Last());
        }

        [Fact]
        public void LeadersUnansweredInviteExpiresAfterTwelveSecondsADeclineLeavesAndFourIsFull()
        {
            squad.Init(ann);
            squad.StartOwnSquad();
            squad.InviteFriendsToSquad(bob);
            Run(11f);
            // The invite is still pending at 11 s and gone by 12.5 s.
            Assert.Equal(ESquadMemberState.Invited, squad.SquadMemberState(bob.id));
            Run(1.5f);
            Assert.Equal(ESquadMemberState.None, squad.SquadMemberState(bob.id));
            Assert.Equal((bob.id, ESquadMemberState.None), states.Last());

            squad.InviteFriendsToSquad(bob);
            float invitedAt = Time.time;
            friend.SendSquadResponse(Answer(bob, false), ann.id);
            RunUntil(() => !squad.IsSquadMember(bob.id));
            // Under 12 s shows that the decline, not the expiry, removed Bob.
            Assert.True(Time.time - invitedAt < 12f);

            var invited = new List<int>();
            for (int id = 3; id <= 6; id++)
            {
                // The for variable is shared by every iteration, so each lambda captures its own
                // copy; without it, every callback would add 7.
                int friendId = id;
                friend.InitializeSquadInviteQueue(m => invited.Add(friendId), friendId);
                squad.InviteFriendsToSquad(new AccoutShortData { id = friendId, nickname = "F" + friendId });
            }
            RunUntil(() => invited.Count == 3);
            Settle();
            // The leader plus friends 3, 4 and 5 makes four, so friend 6 gets no invite. Settle
            // leaves time for a late one to show.
            Assert.Equal(new[] { 3, 4, 5 }, invited.OrderBy(id => id));
            Assert.True(squad.SquadFull);
        }
    }
}
