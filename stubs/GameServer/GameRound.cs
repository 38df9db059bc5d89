// Part of the game server stand-in (GameZone): one round in a room, the account's user against the data file's bots
// (gameServer.bots), teams by mode (team deathmatch: two teams; otherwise each user is a team). The match's data on
// g.Init (the static data of its objects and the missions), the users and the leaderboard; the countdown on g.Ready,
// then the round: its timer (gameServer.roundSeconds; an endless mode's round has none and ends when a user reaches
// gameServer.scoreLimit kills), bots killing one another now and then (gameServer.botKillSeconds), each kill in the
// feed and the scores; at its end the game over with the result, medals, figures and rewards, which reach the account.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace GameServer
{
    internal sealed class GameRound
    {
        private const int TeamDeathmatch = 2, FirstBotId = 1000;

        private sealed class RoundUser
        {
            public int UserId, TeamId, HeroId, SkinId, Score, Kills, Deaths, Streak, BestStreak;
            public string Nickname;
            public bool IsBot;
        }

        private readonly Action<string, ISFSObject> send;
        private readonly GameState state;
        private readonly Random random = new Random();
        private readonly List<RoundUser> users = new List<RoundUser>();
        private readonly RoundUser player;
        private readonly int mode;
        private readonly bool endless;
        private float roundStarts = -1, roundEnds = -1, nextBotKill;
        private bool over;

        // Test hook: the next round's game over fails (an error in its place), as a round the server could not finish.
        internal static bool FailNextGameOver;

        private JsonObject Settings => state.Data["gameServer"].AsObject();

        public GameRound(GameState state, int userId, string nickname, int mode, string map, Action<string, ISFSObject> send)
        {
            this.state = state;
            this.mode = mode;
            this.send = send;
            endless = state.Data["static"]["GetGameModeSlots"]["gameModeSlots"].AsArray()
                .Any(s => (int)s["gameModeId"] == mode && (string)s["gameMap"] == map && (bool)s["infinite"]);
            player = new RoundUser { UserId = userId, Nickname = nickname, HeroId = 1, SkinId = 1 };
            users.Add(player);
            foreach (JsonNode bot in Settings["bots"].AsArray())
                users.Add(new RoundUser { UserId = FirstBotId + users.Count, Nickname = (string)bot["nickname"], HeroId = (int)bot["heroId"], SkinId = (int)bot["skinId"], IsBot = true });
            for (int i = 0; i < users.Count; i++) users[i].TeamId = mode == TeamDeathmatch ? 1 + i % 2 : users[i].UserId;
        }

        private bool TeamMode => mode == TeamDeathmatch;

        // g.Init: the static data and missions, then the users and the leaderboard.
        public void Init()
        {
            var init = (SFSObject)ToSFS(new JsonObject { ["so"] = Settings["staticData"].DeepClone(), ["tasks"] = Settings["tasks"].DeepClone() });
            send("Init", init);
            var added = new SFSArray();
            foreach (RoundUser user in users)
            {
                var record = new SFSObject();
                record.PutInt("uid", user.UserId);
                record.PutUtfString("nn", user.Nickname);
                record.PutInt("tid", user.TeamId);
                record.PutInt("hid", user.HeroId);
                record.PutInt("sid", user.SkinId);
                record.PutBool("ib", user.IsBot);
                added.AddSFSObject(record);
            }
            var list = new SFSObject();
            list.PutSFSArray("au", added);
            send("ulu", list);
            var rows = new SFSArray();
            foreach (RoundUser user in users) rows.AddSFSObject(Row(user, true));
            var board = new SFSObject();
            board.PutSFSArray("u", rows);
            send("lbu", board);
            if (TeamMode) SendTeams();
        }

        // g.Ready: the countdown, after which the round starts.
        public void Ready(float now)
        {
            int seconds = (int)Setting("readySeconds", 3);
            var ready = new SFSObject();
            ready.PutInt("sec", seconds);
            send("Ready", ready);
            SendRoundState(0, 0);
            roundStarts = now + seconds;
        }

        public void Update(float now)
        {
            if (over) return;
            if (roundStarts >= 0 && now >= roundStarts)
            {
                roundStarts = -1;
                int seconds = endless ? 0 : (int)Setting("roundSeconds", 30);
                roundEnds = endless ? float.MaxValue : now + seconds;
                nextBotKill = now + BotKillSeconds;
                SendRoundState(1, seconds);
            }
            if (roundEnds < 0) return;
            if (now >= nextBotKill)
            {
                nextBotKill = now + BotKillSeconds;
                List<RoundUser> bots = users.Where(u => u.IsBot).ToList();
                RoundUser killer = bots[random.Next(bots.Count)];
                List<RoundUser> victims = bots.Where(u => u != killer && !(TeamMode && u.TeamId == killer.TeamId)).ToList();
                if (victims.Count > 0) Kill(killer, victims[random.Next(victims.Count)]);
            }
            if (now >= roundEnds || (endless && users.Any(u => u.Kills >= Setting("scoreLimit", 5)))) Finish();
        }

        private float BotKillSeconds => Setting("botKillSeconds", 3);

        // A number of the settings, however the data holds it.
        private float Setting(string name, float fallback) => Settings[name] is JsonNode value ? float.Parse(value.ToJsonString(), CultureInfo.InvariantCulture) : fallback;

        private void Kill(RoundUser killer, RoundUser victim)
        {
            killer.Kills++;
            killer.Score++;
            killer.Streak++;
            killer.BestStreak = Math.Max(killer.BestStreak, killer.Streak);
            victim.Deaths++;
            victim.Streak = 0;
            var kill = new SFSObject();
            kill.PutInt("k", killer.UserId);
            kill.PutInt("v", victim.UserId);
            kill.PutInt("m", killer == player ? Rewards("softMoneyPerKill") : 0);
            send("uk", kill);
            send("usu", Row(killer, false));
            send("usu", Row(victim, false));
            if (TeamMode) SendTeams();
        }

        // The round's end: the result by the scores (a team's, or the user's against the best other), the medals, the
        // figures and the box, applied to the account with the victory bonus.
        private void Finish()
        {
            over = true;
            SendRoundState(2, 0);
            if (FailNextGameOver)
            {
                FailNextGameOver = false;
                send("go", (SFSObject)ToSFS(new JsonObject { ["success"] = false, ["error"] = "UNKNOWN_ERROR" }));
                return;
            }
            int mine = TeamMode ? TeamScore(player.TeamId) : player.Score;
            int best = TeamMode ? TeamScore(3 - player.TeamId) : users.Where(u => u != player).Max(u => u.Score);
            int result = mine > best ? 3 : mine == best ? 2 : 1;
            var figures = new JsonObject
            {
                ["ScoreExpPoints"] = Rewards("experience") + player.Kills * Rewards("experiencePerKill"),
                ["ScoreRatingPoints"] = result == 3 ? Rewards("winRatingPoints") : 0,
                ["ScoreMoneySoft"] = Rewards("softMoney") + player.Kills * Rewards("softMoneyPerKill"),
                ["DestroyedTanksCount"] = player.Kills,
            };
            int lootbox = result == 3 ? Rewards("winLootbox") : 0;
            JsonObject bonus = state.FinishRound((int)figures["ScoreExpPoints"], (int)figures["ScoreMoneySoft"], (int)figures["ScoreRatingPoints"], lootbox, result == 3);

            var medals = new JsonArray();
            if (player.Deaths == 0) medals.Add(new JsonObject { ["mt"] = 2, ["mc"] = 1 });
            if (player.Kills > 0 && users.All(u => u.Kills <= player.Kills)) medals.Add(new JsonObject { ["mt"] = 7, ["mc"] = 1 });
            if (player.BestStreak > 1) medals.Add(new JsonObject { ["mt"] = 19, ["mc"] = player.BestStreak });
            var gameOver = (SFSObject)ToSFS(new JsonObject
            {
                ["success"] = true,
                ["res"] = result,
                ["med"] = medals,
                ["stat"] = figures,
                ["lb"] = lootbox,
                ["vb"] = new JsonObject { ["rid"] = bonus["rewardId"].DeepClone(), ["cw"] = bonus["currentWins"].DeepClone(), ["pw"] = bonus["possibleWins"].DeepClone(), ["sec"] = 0 },
            });
            send("go", gameOver);
        }

        private int Rewards(string name) => Settings["rewards"]?[name] is JsonNode value ? int.Parse(value.ToJsonString()) : 0;

        private int TeamScore(int teamId) => users.Where(u => u.TeamId == teamId).Sum(u => u.Score);

        private void SendTeams()
        {
            var teams = new SFSArray();
            foreach (int teamId in new[] { 1, 2 })
            {
                var team = new SFSObject();
                team.PutInt("tid", teamId);
                team.PutInt("sc", TeamScore(teamId));
                teams.AddSFSObject(team);
            }
            var data = new SFSObject();
            data.PutSFSArray("t", teams);
            send("tsu", data);
        }

        private void SendRoundState(int roundState, int roundSeconds)
        {
            var data = new SFSObject();
            data.PutInt("st", roundState);
            data.PutInt("rt", roundSeconds);
            send("chst", data);
        }

        private static SFSObject Row(RoundUser user, bool withName)
        {
            var row = new SFSObject();
            row.PutInt("uid", user.UserId);
            if (withName)
            {
                row.PutUtfString("nn", user.Nickname);
                row.PutInt("tid", user.TeamId);
            }
            row.PutInt("sc", user.Score);
            row.PutInt("k", user.Kills);
            row.PutInt("d", user.Deaths);
            return row;
        }

        // A JSON value as the game server's data: objects and arrays of objects as such, a number with a point or an
        // exponent as a float, any other as an int.
        internal static object ToSFS(JsonNode node)
        {
            if (node is JsonArray array)
            {
                var result = new SFSArray();
                foreach (JsonNode item in array) result.AddSFSObject((ISFSObject)ToSFS(item));
                return result;
            }
            if (node is JsonObject obj)
            {
                var result = new SFSObject();
                foreach (KeyValuePair<string, JsonNode> pair in obj)
                {
                    object value = ToSFS(pair.Value);
                    if (value is ISFSObject o) result.PutSFSObject(pair.Key, o);
                    else if (value is ISFSArray a) result.PutSFSArray(pair.Key, a);
                    else if (value is bool b) result.PutBool(pair.Key, b);
                    else if (value is string s) result.PutUtfString(pair.Key, s);
                    else if (value is float f) result.PutFloat(pair.Key, f);
                    else result.PutInt(pair.Key, (int)value);
                }
                return result;
            }
            JsonValue leaf = node.AsValue();
            if (leaf.TryGetValue(out bool flag)) return flag;
            if (leaf.TryGetValue(out string text)) return text;
            string raw = leaf.ToJsonString();
            return raw.Contains('.') || raw.Contains('e') || raw.Contains('E') ? (object)float.Parse(raw, CultureInfo.InvariantCulture) : int.Parse(raw);
        }
    }
}
