// Part of the game server stand-in (GameZone): one round in a room, the account's user against the data file's bots
// (gameServer.bots), teams by mode (team deathmatch: two teams; otherwise each user is a team). The match's data on
// g.Init (the static data of its objects, the map and the missions), the users and the leaderboard; the countdown on
// g.Ready, then the round: its timer (gameServer.roundSeconds; an endless mode's round has none and ends when a user
// reaches gameServer.scoreLimit kills). The users are players, MMO items with their user (uid), their packed state (d:
// health, armor, dead, weapon, shooting, magazines; f: energy) and target (t) and a position: the local player moves,
// aims and shoots by its commands (g.c) and reports its shells' hits, which take the victim's armor, then its health
// (the weapon's damage), and kill it; bots walk to and fro along the map (gameServer.botPathLength) and now and then
// one kills another (gameServer.botKillSeconds); the dead come back after gameServer.reviveSeconds where they began.
// Each kill goes in the feed and the scores, and the local player's in its missions to kill players. The local player's
// shots and kills (and destroyed obstacles) take the missions of those types on (ua). A training round (mode 6) takes
// its bots (placed ones stand still), missions and destroyable obstacles (map objects with their static data, sid, and
// health) and any other setting from gameServer.training first. At its end the game over with the result, medals,
// figures and rewards, which reach the account. At the update rate, the round's snapshot (gs, GameSnapshots): the
// players, the shots (the local player's, and a bot's that kills), the damage the server applies, the map's destroyable
// obstacles (map objects with hp, dynamic objects that are not in Init's map: the local player's hits take its weapon's
// damage from them; at none one is destroyed and explodes), the local player's attributes; the commands acknowledge the
// snapshots. The players' energy charges (f); a command's ability use (ab) of the player's hero's ability, at full energy,
// takes it and takes effect (armor with its effect's bit, e; health; damage in its reach, a thrown one exploding), and
// goes out with the local player's abilities' states in the snapshot (a); bots use theirs every
// gameServer.botAbilitySeconds when that is above 0.
// During the round the minimap's data (mmd: where the living players are, how they move and face) every
// gameServer.minimapSeconds, and the map's trigger zones (tzu, gameServer.triggerZones), each on until the local player
// steps in. King of the hill (its users are their own teams, as in free for all) has the control points
// (gameServer.controlPoints; cplu, whenever a capture starts, stops or ends): the only team standing in a point captures
// it in gameServer.captureSeconds (from nothing again when another takes over), and its holder scores a point every
// gameServer.holdScoreSeconds (usu).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace GameServer
{
    internal sealed class GameRound
    {
        private const int TeamDeathmatch = 2, KingOfTheHill = 3, FirstBotId = 1000, KillPlayersTask = 3;
        private const int TutorialGame = 6, ShotTask = 4, KillTask = 6;

        private sealed class RoundUser
        {
            public int UserId, TeamId, HeroId, SkinId, Score, Kills, Deaths, Streak, BestStreak;
            public string Nickname;
            public bool IsBot;
            // The player: its MMO item, where it began and is, where it goes, its state.
            public int ItemId, Health, Armor, Weapon, Magazines;
            public float X, Z, Angle, StartX, StartZ, MoveX, MoveZ, ShootingUntil, NextShot, NextReload, ReviveAt = -1, WalkDirection = 1f;
            public bool Dead, Damaged;
            public string LastState;
            // Its abilities: its energy (full at 100, which a use takes), its abilities' effects (a bit each, by their
            // order) and until when they last, until when a cast holds it, and until when each ability cools down (ms).
            public float Energy, EffectsUntil, CastUntil;
            public int Effects;
            public readonly long[] Cooldowns = new long[4];
        }

        // An ability's damage to come: at a point, within a radius, from its time on, again every so often until its end.
        private sealed class AbilityHit
        {
            public RoundUser User;
            public float At, Every, Until, X, Z, Radius;
            public int Damage;
            public bool Explodes;
        }

        private readonly List<AbilityHit> abilityHits = new List<AbilityHit>();
        private float nextBotAbility;

        private const int MaxPoints = 100, FirstItemId = 100, FirstObstacleId = 200;

        private sealed class Obstacle
        {
            public int GoId, StaticId, Health, MaxHealth;
            public float X, Z;
        }

        // A control point or a trigger zone of the map.
        private sealed class Area
        {
            public int Index, Type, ScoringTeamId = -1, CapturingTeamId = -1;
            public float X, Z, Radius, Progress, Speed, NextScore;
            public bool Enabled = true;
            public string LastState;
        }

        private readonly List<Area> controlPoints = new List<Area>(), triggerZones = new List<Area>();
        private float nextMinimap;

        private readonly Action<string, ISFSObject> send;
        private readonly Action<BaseEvent> sendEvent;
        private readonly GameState state;
        private readonly Random random = new Random();
        private readonly List<RoundUser> users = new List<RoundUser>();
        private readonly List<Obstacle> obstacles = new List<Obstacle>();
        private readonly Dictionary<int, int> tasksProgress = new Dictionary<int, int>();
        private readonly GameSnapshots snapshots = new GameSnapshots();
        private readonly RoundUser player;
        private readonly int mode;
        private readonly bool endless;
        private float roundStarts = -1, roundEnds = -1, nextBotKill, lastUpdate, nextSnapshot;
        private bool over, inWorld;

        // Test hook: the next round's game over fails (an error in its place), as a round the server could not finish.
        internal static bool FailNextGameOver;

        private JsonObject Settings => state.Data["gameServer"].AsObject();

        // A setting of the round: a training round's (gameServer.training) before the data file's.
        private JsonNode RoundSetting(string name) => (mode == TutorialGame ? Settings["training"]?[name] : null) ?? Settings[name];

        public GameRound(GameState state, int userId, string nickname, int mode, string map, Action<string, ISFSObject> send, Action<BaseEvent> sendEvent)
        {
            this.state = state;
            this.mode = mode;
            this.send = send;
            this.sendEvent = sendEvent;
            endless = state.Data["static"]["GetGameModeSlots"]["gameModeSlots"].AsArray()
                .Any(s => (int)s["gameModeId"] == mode && (string)s["gameMap"] == map && (bool)s["infinite"]);
            player = new RoundUser { UserId = userId, Nickname = nickname, HeroId = 1, SkinId = 1 };
            users.Add(player);
            foreach (JsonNode bot in RoundSetting("bots").AsArray())
                users.Add(new RoundUser { UserId = FirstBotId + users.Count, Nickname = (string)bot["nickname"], HeroId = (int)bot["heroId"], SkinId = (int)bot["skinId"], IsBot = true });
            float width = Setting("mapWidth", 40), height = Setting("mapHeight", 40);
            for (int i = 0; i < users.Count; i++)
            {
                RoundUser user = users[i];
                user.TeamId = mode == TeamDeathmatch ? 1 + i % 2 : user.UserId;
                user.ItemId = FirstItemId + i;
                user.Weapon = (int)state.Data["static"]["GetWeaponData"]["weapons"].AsArray().First(w => (int)w["heroType"] == user.HeroId)["id"];
                // The player begins in the near half, the bots spread along the far half (a bot the data file places
                // stands there).
                JsonNode place = user.IsBot ? RoundSetting("bots")[i - 1] : null;
                user.StartX = place?["x"] != null ? (float)place["x"] : user.IsBot ? width * i / users.Count : width * 0.5f;
                user.StartZ = place?["z"] != null ? (float)place["z"] : user.IsBot ? height * 0.75f : height * 0.25f;
                if (place?["x"] != null) user.WalkDirection = 0f;
                Revive(user);
            }
            if (mode == KingOfTheHill)
                foreach (JsonNode point in Settings["controlPoints"].AsArray())
                    controlPoints.Add(new Area { Index = controlPoints.Count, X = Number(point["x"]), Z = Number(point["z"]), Radius = Number(point["radius"]) });
            foreach (JsonNode zone in Settings["triggerZones"].AsArray())
                triggerZones.Add(new Area { Index = (int)zone["index"], Type = (int)zone["type"], X = Number(zone["x"]), Z = Number(zone["z"]), Radius = Number(zone["radius"]) });
            foreach (JsonNode mapObject in RoundSetting("mapObjects")?.AsArray().Where(o => o["hp"] != null) ?? Enumerable.Empty<JsonNode>())
                obstacles.Add(new Obstacle { GoId = FirstObstacleId + obstacles.Count, StaticId = (int)mapObject["sid"], X = (float)mapObject["x"], Z = (float)mapObject["z"], Health = (int)mapObject["hp"], MaxHealth = (int)mapObject["hp"] });
        }

        private void Revive(RoundUser user)
        {
            user.X = user.StartX;
            user.Z = user.StartZ;
            user.Health = MaxPoints;
            user.Armor = 0;
            user.Dead = false;
            user.ReviveAt = -1;
            user.Magazines = WeaponData(user.Weapon)?["magazineCount"]?.GetValue<int>() ?? 1;
        }

        private JsonNode WeaponData(int weapon) => Settings["staticData"].AsArray().FirstOrDefault(d => (int)d["type"] == 5 && (int)d["prefabId"] == weapon);

        private bool TeamMode => mode == TeamDeathmatch;

        // g.Init: the static data and missions, then the users and the leaderboard.
        public void Init()
        {
            var map = new JsonObject { ["w"] = Setting("mapWidth", 40), ["h"] = Setting("mapHeight", 40), ["o"] = new JsonArray(RoundSetting("mapObjects")?.AsArray().Where(o => o["hp"] == null).Select(o => o.DeepClone()).ToArray() ?? new JsonNode[0]) };
            var init = (SFSObject)ToSFS(new JsonObject { ["so"] = Settings["staticData"].DeepClone(), ["map"] = map, ["tasks"] = RoundSetting("tasks").DeepClone() });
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
            float deltaTime = now - lastUpdate;
            lastUpdate = now;
            if (over) return;
            if (roundStarts >= 0 && now >= roundStarts)
            {
                roundStarts = -1;
                int seconds = endless ? 0 : (int)Setting("roundSeconds", 30);
                roundEnds = endless ? float.MaxValue : now + seconds;
                nextBotKill = now + BotKillSeconds;
                SendRoundState(1, seconds);
                inWorld = true;
                sendEvent(new SFSEvent(SFSEvent.PROXIMITY_LIST_UPDATE, new Dictionary<string, object>
                {
                    ["addedItems"] = users.Select(u => (IMMOItem)Item(u)).ToList(), ["removedItems"] = new List<IMMOItem>(),
                }));
                foreach (RoundUser user in users) user.LastState = State(user);
                SendTriggerZones();
            }
            if (roundEnds < 0) return;
            foreach (RoundUser user in users) Move(user, now, deltaTime);
            AbilityHits(now);
            if (Setting("botAbilitySeconds", 0) > 0 && now >= nextBotAbility)
            {
                nextBotAbility = now + Setting("botAbilitySeconds", 0);
                foreach (RoundUser bot in users.Where(u => u.IsBot && HeroAbilities(u).Count > 0).ToList())
                {
                    RoundUser target = users.Where(u => u != bot && !u.Dead && !(TeamMode && u.TeamId == bot.TeamId)).OrderBy(u => Math.Pow(u.X - bot.X, 2) + Math.Pow(u.Z - bot.Z, 2)).FirstOrDefault();
                    UseAbility(bot, HeroAbilities(bot)[0], target?.X, target?.Z, now);
                }
            }
            Capture(now, deltaTime);
            if (triggerZones.Any(z => z.Enabled && Inside(player, z)))
            {
                foreach (Area zone in triggerZones.Where(z => Inside(player, z))) zone.Enabled = false;
                SendTriggerZones();
            }
            if (now >= nextMinimap)
            {
                nextMinimap = now + Setting("minimapSeconds", 0.5f);
                SendMinimap();
            }
            if (now >= nextSnapshot)
            {
                nextSnapshot = now + 1f / Setting("updateRate", 20);
                foreach (RoundUser user in users)
                {
                    string userState = State(user);
                    if (userState == user.LastState) continue;
                    user.LastState = userState;
                    sendEvent(new SFSEvent(SFSEvent.MMOITEM_VARIABLES_UPDATE, new Dictionary<string, object>
                    {
                        ["mmoItem"] = Item(user), ["changedVars"] = new List<string> { "uid", "d", "f", "t", "e" },
                    }));
                }
                JsonNode weapon = WeaponData(player.Weapon);
                send("gs", snapshots.Write(now, users.Select(u => (u.ItemId, u.UserId)).ToList(),
                    obstacles.Select(o => new GameSnapshots.DynamicObject(o.GoId, o.StaticId, o.X, o.Z, o.Health * 100 / o.MaxHealth, o.MaxHealth)).ToList(),
                    new GameSnapshots.Attributes(Setting("playerSpeed", 5), weapon?["shells"]?.AsArray().Count ?? 1, (weapon?["shootTime"]?.GetValue<int>() ?? 300) / 1000f),
                    new GameSnapshots.AbilityStates(now < player.CastUntil, (long[])player.Cooldowns.Clone())));
            }
            if (now >= nextBotKill)
            {
                nextBotKill = now + BotKillSeconds;
                List<RoundUser> bots = users.Where(u => u.IsBot).ToList();
                RoundUser killer = bots[random.Next(bots.Count)];
                List<RoundUser> victims = bots.Where(u => u != killer && !u.Dead && !(TeamMode && u.TeamId == killer.TeamId)).ToList();
                if (!killer.Dead && victims.Count > 0)
                {
                    RoundUser victim = victims[random.Next(victims.Count)];
                    snapshots.Shot(now, killer.ItemId, victim.X, victim.Z);
                    snapshots.Damage(now, victim.ItemId, victim.Health, false);
                    Kill(killer, victim, now);
                }
            }
            if (now >= roundEnds || (endless && users.Any(u => u.Kills >= Setting("scoreLimit", 5)))) Finish();
        }

        private float BotKillSeconds => Setting("botKillSeconds", 3);

        // A player's step: the dead come back in time; the living charge their energy (full in gameServer.energySeconds),
        // lose their abilities' effects in time, walk (a bot to and fro along the map, the local player as its commands go;
        // none while a cast holds them), reload, and stop shooting when the shot's time is over.
        private void Move(RoundUser user, float now, float deltaTime)
        {
            if (user.Dead)
            {
                if (user.ReviveAt >= 0 && now >= user.ReviveAt) Revive(user);
                return;
            }
            user.Energy = Math.Min(100f, user.Energy + 100f / Setting("energySeconds", 8) * deltaTime);
            if (now >= user.EffectsUntil) user.Effects = 0;
            if (user.IsBot)
            {
                float half = Setting("botPathLength", 6) * 0.5f;
                if (Math.Abs(user.X + user.WalkDirection * 0.01f - user.StartX) > half) user.WalkDirection = -user.WalkDirection;
                user.MoveX = user.WalkDirection;
                user.MoveZ = 0f;
            }
            float speed = now < user.CastUntil ? 0f : Setting("playerSpeed", 5);
            if (user.MoveX != 0f || user.MoveZ != 0f) user.Angle = (float)(Math.Atan2(user.MoveX, user.MoveZ) * 180.0 / Math.PI);
            user.X = Math.Clamp(user.X + user.MoveX * speed * deltaTime, 0f, Setting("mapWidth", 40));
            user.Z = Math.Clamp(user.Z + user.MoveZ * speed * deltaTime, 0f, Setting("mapHeight", 40));
            JsonNode weapon = WeaponData(user.Weapon);
            int magazines = weapon?["magazineCount"]?.GetValue<int>() ?? 1;
            if (user.Magazines < magazines && now >= user.NextReload)
            {
                user.Magazines++;
                user.NextReload = now + (weapon?["reloadingTime"]?.GetValue<int>() ?? 1000) / 1000f;
            }
        }

        // g.c: the local player's movement and shot (its last command), and its shells' hits.
        public void Command(float now, ISFSObject data)
        {
            snapshots.Acknowledge(data.GetInt("clientSeq"), data.GetInt("serverAck"));
            ISFSArray commands = data.GetSFSArray("commands");
            if (roundEnds < 0 || over || player.Dead || commands == null || commands.Size() == 0) return;
            ISFSObject command = commands.GetSFSObject(commands.Size() - 1);
            player.MoveX = command.GetFloat("mx");
            player.MoveZ = command.GetFloat("my");
            if (command.ContainsKey("ab")) UseAbility(player, command.GetInt("ab"), command.ContainsKey("abx") ? command.GetFloat("abx") : null, command.ContainsKey("abz") ? command.GetFloat("abz") : null, now);
            if (command.ContainsKey("sx") && player.Magazines > 0 && now >= player.NextShot && now >= player.CastUntil)
            {
                JsonNode weapon = WeaponData(player.Weapon);
                player.Magazines--;
                player.ShootingUntil = now + (weapon?["shootTime"]?.GetValue<int>() ?? 300) / 1000f;
                player.NextShot = player.ShootingUntil;
                player.NextReload = now + (weapon?["reloadingTime"]?.GetValue<int>() ?? 1000) / 1000f;
                Progress(ShotTask);
                snapshots.Shot(now, player.ItemId, command.GetFloat("sx"), command.GetFloat("sz"));
            }
            int damage = Damage(player);
            foreach (ISFSObject hit in data.GetSFSArray("hits") ?? new SFSArray())
            {
                Obstacle obstacle = obstacles.FirstOrDefault(o => o.GoId == hit.GetInt("victimId"));
                if (obstacle != null)
                {
                    int taken = Math.Min(obstacle.Health, (int)Math.Round(damage * hit.GetFloat("f")));
                    obstacle.Health -= taken;
                    snapshots.Damage(now, obstacle.GoId, taken, false);
                    if (obstacle.Health > 0) continue;
                    obstacles.Remove(obstacle);
                    snapshots.Destroyed(now, obstacle.GoId);
                    snapshots.Explosion(now, 1, obstacle.X, obstacle.Z);
                    Progress(KillTask);
                    continue;
                }
                RoundUser victim = users.FirstOrDefault(u => u.ItemId == hit.GetInt("victimId"));
                if (victim == null || victim == player || victim.Dead || (TeamMode && victim.TeamId == player.TeamId)) continue;
                Hit(player, victim, (int)Math.Round(damage * hit.GetFloat("f")), now);
            }
        }

        // Points of damage to a victim: its armor takes them first, then its health; at none it dies.
        private void Hit(RoundUser attacker, RoundUser victim, int points, float now)
        {
            int toArmor = Math.Min(victim.Armor, points);
            victim.Armor -= toArmor;
            victim.Health = Math.Max(0, victim.Health - (points - toArmor));
            if (toArmor > 0) snapshots.Damage(now, victim.ItemId, toArmor, true);
            if (points > toArmor) snapshots.Damage(now, victim.ItemId, points - toArmor, false);
            victim.Damaged = true;
            if (victim.Health == 0) Kill(attacker, victim, now);
        }

        // The abilities of a user's hero that the catalogue has, in the hero's order (abilityId_1..4).
        private List<int> HeroAbilities(RoundUser user)
        {
            JsonNode hero = state.Data["static"]["GetHeroesData"]["heroes"].AsArray().First(h => (int)h["heroId"] == user.HeroId);
            JsonArray abilities = state.Data["static"]["GetAbilitiesData"]["abilities"].AsArray();
            return Enumerable.Range(1, 4).Select(i => hero["abilityId_" + i]?.GetValue<int>() ?? 0).Where(id => abilities.Any(a => (int)a["id"] == id)).ToList();
        }

        // A use of an ability of the user's hero, at full energy and out of a cast: the energy starts again from nothing,
        // the ability cools down until it is full again, the cast (castDuration and animDelay of its abilityParams) holds
        // the user still and its shots and abilities back, and the use goes in the snapshot (a). Its values (paramKeys,
        // "ABILITY.<id>.<NAME>"): ARMOR raises the user's armor and shows its effect for DURATION seconds, HEAL raises its
        // health, DAMAGE hurts the opponents within its radius of the aimed point (else of the user) when its detonation
        // delay (then it explodes) or cast is over, and again RATE times a second for DURATION seconds if it has a RATE.
        private void UseAbility(RoundUser user, int abilityId, float? x, float? z, float now)
        {
            int slot = HeroAbilities(user).IndexOf(abilityId);
            if (slot < 0 || user.Dead || user.Energy < 100f || now < user.CastUntil) return;
            JsonNode ability = state.Data["static"]["GetAbilitiesData"]["abilities"].AsArray().First(a => (int)a["id"] == abilityId);
            float Timing(string name) => ability["abilityParams"]?[name] is JsonNode value ? Number(value) : 0f;
            float Value(string name)
            {
                int index = ability["paramKeys"].AsArray().Select(k => (string)k).ToList().IndexOf("ABILITY." + abilityId + "." + name);
                return index < 0 ? 0f : Number(ability["paramValues"][index]);
            }

            user.Energy = 0f;
            user.Cooldowns[slot] = (long)((now + Setting("energySeconds", 8)) * 1000);
            float cast = (Timing("castDuration") + Timing("animDelay")) / 1000f;
            user.CastUntil = now + cast;
            user.MoveX = user.MoveZ = 0f;
            snapshots.AbilityUsed(now, user.ItemId, abilityId, x, z);
            if (Value("ARMOR") > 0f)
            {
                user.Armor = Math.Min(MaxPoints, user.Armor + (int)Value("ARMOR"));
                user.Effects |= 1 << slot;
                user.EffectsUntil = now + Value("DURATION");
            }
            user.Health = Math.Min(MaxPoints, user.Health + (int)Value("HEAL"));
            if (Value("DAMAGE") > 0f)
            {
                float start = now + (Timing("detonationDelay") > 0f ? Timing("detonationDelay") / 1000f : cast);
                abilityHits.Add(new AbilityHit
                {
                    User = user, At = start, Every = Value("RATE") > 0f ? 1f / Value("RATE") : 0f, Until = start + (Value("RATE") > 0f ? Value("DURATION") : 0f),
                    X = x ?? user.X, Z = z ?? user.Z, Radius = Timing("radius"), Damage = (int)Value("DAMAGE"), Explodes = Timing("detonationDelay") > 0f,
                });
            }
        }

        // The abilities' damage that is due: the opponents in its reach are hit (a thrown one explodes there first).
        private void AbilityHits(float now)
        {
            foreach (AbilityHit hit in abilityHits.Where(h => now >= h.At).ToList())
            {
                if (hit.Explodes) snapshots.Explosion(now, 1, hit.X, hit.Z);
                foreach (RoundUser victim in users.Where(u => u != hit.User && !u.Dead && !(TeamMode && u.TeamId == hit.User.TeamId)
                    && Math.Pow(u.X - hit.X, 2) + Math.Pow(u.Z - hit.Z, 2) <= hit.Radius * hit.Radius).ToList())
                    Hit(hit.User, victim, hit.Damage, now);
                hit.At += hit.Every;
                if (hit.Every <= 0f || hit.At > hit.Until) abilityHits.Remove(hit);
            }
        }

        private int Damage(RoundUser user) => (int)state.Data["static"]["GetWeaponData"]["weapons"].AsArray().First(w => (int)w["id"] == user.Weapon)["damage"];

        private MMOItem Item(RoundUser user) => new MMOItem(user.ItemId, new Vec3D(user.X, 0f, user.Z), new List<IMMOItemVariable>
        {
            new MMOItemVariable("uid", user.UserId), new MMOItemVariable("d", PackedState(user)),
            new MMOItemVariable("f", Flags(user)), new MMOItemVariable("t", 0), new MMOItemVariable("e", user.Effects),
        });

        // The missions of the type (gameServer.tasks: a shot, a kill or a destroyed obstacle of the local player's, a
        // player killed) one step on, up to their value, sent as ua.
        private void Progress(int taskType)
        {
            var progress = new SFSArray();
            foreach (JsonNode task in RoundSetting("tasks").AsArray().Where(t => (int)t["type"] == taskType))
            {
                int id = (int)task["id"], value = Math.Min((int)task["value"], tasksProgress.GetValueOrDefault(id) + 1);
                if (value == tasksProgress.GetValueOrDefault(id)) continue;
                tasksProgress[id] = value;
                var entry = new SFSObject();
                entry.PutInt("id", id);
                entry.PutInt("value", value);
                progress.AddSFSObject(entry);
            }
            if (progress.Size() == 0) return;
            var data = new SFSObject();
            data.PutSFSArray("tasks", progress);
            send("ua", data);
        }

        // What a player's item shows: its position (to a hundredth) and its packed state.
        private string State(RoundUser user) => Math.Round(user.X, 2) + "," + Math.Round(user.Z, 2) + "," + PackedState(user) + "," + Flags(user) + "," + user.Effects;

        // f: energy (bits 0-6) and, the local player's, the active perks (gameServer.perks: a perk's bit from 8 on).
        private int Flags(RoundUser user) =>
            (int)user.Energy | (user == player ? Settings["perks"]?.AsArray().Sum(p => 1 << (8 + (int)p)) ?? 0 : 0);

        // d: health (bits 0-6), armor (7-13), weapon (14-18), dead (20), shooting (23), magazines (24-26).
        private int PackedState(RoundUser user) =>
            user.Health | user.Armor << 7 | (user.Weapon & 0x1F) << 14 | (user.Dead ? 1 : 0) << 20 | (lastUpdate < user.ShootingUntil ? 1 : 0) << 23 | (user.Magazines & 7) << 24;

        // A number of the settings, however the data holds it.
        private float Setting(string name, float fallback) => RoundSetting(name) is JsonNode value ? float.Parse(value.ToJsonString(), CultureInfo.InvariantCulture) : fallback;

        private void Kill(RoundUser killer, RoundUser victim, float now)
        {
            victim.Dead = true;
            victim.Health = 0;
            victim.MoveX = victim.MoveZ = 0f;
            victim.ReviveAt = now + Setting("reviveSeconds", 3);
            killer.Kills++;
            if (killer == player)
            {
                Progress(KillTask);
                Progress(KillPlayersTask);
            }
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
            if (!player.Damaged) medals.Add(new JsonObject { ["mt"] = 2, ["mc"] = 1 });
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

        private static bool Inside(RoundUser user, Area area) => !user.Dead && Math.Pow(user.X - area.X, 2) + Math.Pow(user.Z - area.Z, 2) <= area.Radius * area.Radius;

        private static float Number(JsonNode value) => float.Parse(value.ToJsonString(), CultureInfo.InvariantCulture);

        // The control points' capture; a change of who captures, how fast or who holds goes to the client.
        private void Capture(float now, float deltaTime)
        {
            foreach (Area point in controlPoints)
            {
                List<int> teams = users.Where(u => Inside(u, point)).Select(u => u.TeamId).Distinct().ToList();
                bool capturing = teams.Count == 1 && teams[0] != point.ScoringTeamId;
                if (capturing && teams[0] != point.CapturingTeamId)
                {
                    point.CapturingTeamId = teams[0];
                    point.Progress = 0f;
                }
                point.Speed = capturing ? 100f / Setting("captureSeconds", 5) : 0f;
                point.Progress = Math.Min(100f, point.Progress + point.Speed * deltaTime);
                if (capturing && point.Progress >= 100f)
                {
                    point.ScoringTeamId = point.CapturingTeamId;
                    point.Speed = 0f;
                    point.NextScore = now + Setting("holdScoreSeconds", 1);
                }
                if (point.ScoringTeamId > 0 && now >= point.NextScore)
                {
                    point.NextScore = now + Setting("holdScoreSeconds", 1);
                    RoundUser holder = users.First(u => u.TeamId == point.ScoringTeamId);
                    holder.Score++;
                    send("usu", Row(holder, false));
                }
            }
            if (controlPoints.Any(p => p.LastState != p.ScoringTeamId + "," + p.CapturingTeamId + "," + p.Speed)) SendControlPoints();
        }

        private void SendControlPoints()
        {
            var points = new SFSArray();
            foreach (Area point in controlPoints)
            {
                point.LastState = point.ScoringTeamId + "," + point.CapturingTeamId + "," + point.Speed;
                var data = new SFSObject();
                data.PutInt("i", point.Index);
                data.PutFloat("x", point.X);
                data.PutFloat("z", point.Z);
                data.PutInt("ctid", point.CapturingTeamId);
                data.PutFloat("cs", point.Speed);
                data.PutInt("stid", point.ScoringTeamId);
                data.PutFloat("pr", point.Progress);
                points.AddSFSObject(data);
            }
            var list = new SFSObject();
            list.PutSFSArray("cp", points);
            send("cplu", list);
        }

        private void SendTriggerZones()
        {
            var zones = new SFSArray();
            foreach (Area zone in triggerZones)
            {
                var data = new SFSObject();
                data.PutInt("i", zone.Index);
                data.PutInt("t", zone.Type);
                data.PutFloat("x", zone.X);
                data.PutFloat("z", zone.Z);
                data.PutBool("e", zone.Enabled);
                zones.AddSFSObject(data);
            }
            var list = new SFSObject();
            list.PutSFSArray("tz", zones);
            send("tzu", list);
        }

        private void SendMinimap()
        {
            float speed = Setting("playerSpeed", 5);
            var players = new SFSArray();
            foreach (RoundUser user in users.Where(u => !u.Dead))
            {
                var data = new SFSObject();
                data.PutInt("id", user.ItemId);
                data.PutInt("uid", user.UserId);
                data.PutFloat("x", user.X);
                data.PutFloat("z", user.Z);
                data.PutFloat("vx", user.MoveX * speed);
                data.PutFloat("vz", user.MoveZ * speed);
                data.PutFloat("a", user.Angle);
                players.AddSFSObject(data);
            }
            var minimap = new SFSObject();
            minimap.PutSFSArray("p", players);
            send("mmd", minimap);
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

        // A JSON value as the game server's data: objects and arrays of objects as such, a whole number written without
        // a point as an int, any other number as a float.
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
            return leaf.TryGetValue(out int whole) ? whole : (object)float.Parse(leaf.ToJsonString(), CultureInfo.InvariantCulture);
        }
    }
}
