// Part of the game server stand-in (GameRound): the round's snapshots (gs), in the bit order of the game's Snapshot and
// its sections' readers (BitBufferWriter). h, the header: the server's time (ms), this snapshot's number, the number of
// the client's last command, and the snapshot this one is written against (the last one the client acknowledged in its
// commands, serverAck, while the server still keeps it; else 0, none); p, the players (game object id, user id); o, the
// dynamic objects (a bit, the id, then the static data id, position, angle, flags and health, each only when it differs
// from the snapshot written against); x, the local player's attributes (speed, shells a shot, seconds between shots; no
// ability's), against it as well; and the events since the last snapshot, each once: s, the shots (time, shooter,
// target), e, the explosions (time, type, point), d, the destroyed objects (time, id), i, the damage (time, id, points,
// whether armor took them); a, the local player's abilities' states (whether a cast blocks its moving, its turning (never),
// its abilities and its shooting; then for each of four abilities a bit, and when it is set its state, always Cooldown,
// and until when, only when it differs from the snapshot written against), then the abilities' uses since the last
// snapshot (time, user's object, ability, and a bit and the target's point when it has one).
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    internal sealed class GameSnapshots
    {
        internal sealed record DynamicObject(int GoId, int StaticId, float X, float Z, int HealthPercent, float MaxHealth);

        internal sealed record Attributes(float Speed, int ShootCount, float ShotTime);

        internal sealed record AbilityStates(bool Blocked, long[] Cooldowns);

        // The flag of an object's health among its flags, as the game reads them; the snapshots kept to write against,
        // fewer than the client keeps.
        private const int HealthFlag = 0x4, Kept = 16;

        private readonly Dictionary<int, (Dictionary<int, DynamicObject> Objects, Attributes Attributes, long[] Cooldowns)> sent = new Dictionary<int, (Dictionary<int, DynamicObject>, Attributes, long[])>();
        private readonly List<Action<BitBufferWriter>> abilityUses = new List<Action<BitBufferWriter>>();
        private readonly Dictionary<string, List<Action<BitBufferWriter>>> events = new Dictionary<string, List<Action<BitBufferWriter>>>
        {
            ["s"] = new List<Action<BitBufferWriter>>(), ["e"] = new List<Action<BitBufferWriter>>(),
            ["d"] = new List<Action<BitBufferWriter>>(), ["i"] = new List<Action<BitBufferWriter>>(),
        };
        private int seq, clientSeq, acknowledged;

        // A command's numbers: its own and the last snapshot the client had.
        public void Acknowledge(int clientSeq, int serverAck)
        {
            this.clientSeq = clientSeq;
            acknowledged = Math.Max(acknowledged, serverAck);
        }

        public void Shot(float now, int goId, float x, float z) => events["s"].Add(w => { w.PutLong(Ms(now)); w.PutInt(goId); w.PutFloat(x); w.PutFloat(z); });

        public void Explosion(float now, int type, float x, float z) => events["e"].Add(w => { w.PutLong(Ms(now)); w.PutInt(type); w.PutFloat(x); w.PutFloat(z); });

        public void Destroyed(float now, int goId) => events["d"].Add(w => { w.PutLong(Ms(now)); w.PutInt(goId); });

        public void Damage(float now, int goId, float points, bool armor) => events["i"].Add(w => { w.PutLong(Ms(now)); w.PutInt(goId); w.PutFloat(points); w.PutBit(armor); });

        public void AbilityUsed(float now, int goId, int abilityId, float? x, float? z) => abilityUses.Add(w =>
        {
            w.PutLong(Ms(now)); w.PutInt(goId); w.PutInt(abilityId);
            w.PutBit(x.HasValue);
            if (x.HasValue) { w.PutFloat(x.Value); w.PutFloat(z.Value); }
        });

        public SFSObject Write(float now, List<(int GoId, int UserId)> players, List<DynamicObject> objects, Attributes attributes, AbilityStates abilities)
        {
            bool hasBase = sent.TryGetValue(acknowledged, out var baseline);
            var data = new SFSObject();
            Put(data, "h", w => { w.PutLong(Ms(now)); w.PutInt(++seq); w.PutInt(clientSeq); w.PutInt(hasBase ? acknowledged : 0); });
            Put(data, "p", w =>
            {
                w.PutByte((byte)players.Count);
                foreach ((int goId, int userId) in players) { w.PutInt(goId); w.PutInt(userId); }
            });
            Put(data, "o", w =>
            {
                w.PutByte((byte)objects.Count);
                foreach (DynamicObject o in objects)
                {
                    DynamicObject was = hasBase ? baseline.Objects.GetValueOrDefault(o.GoId) : null;
                    w.PutBit(false);
                    w.PutInt(o.GoId);
                    w.PutOptionalInt(Changed(was?.StaticId, o.StaticId));
                    w.PutOptionalFloat(Changed(was?.X, o.X));
                    w.PutOptionalFloat(Changed(was?.Z, o.Z));
                    w.PutOptionalBits(was == null ? 0 : null, 10);
                    w.PutOptionalBits(was == null ? HealthFlag : null, 8);
                    w.PutOptionalBits(Changed(was?.HealthPercent, o.HealthPercent), 7);
                    w.PutOptionalFloat(Changed(was?.MaxHealth, o.MaxHealth));
                }
            });
            Attributes before = hasBase ? baseline.Attributes : null;
            Put(data, "x", w =>
            {
                w.PutOptionalFloat(Changed(before?.Speed, attributes.Speed));
                w.PutOptionalBits(Changed(before?.ShootCount, attributes.ShootCount), 8);
                w.PutOptionalFloat(Changed(before?.ShotTime, attributes.ShotTime));
                w.PutBit(false);
            });
            Put(data, "a", w =>
            {
                foreach (bool blocked in new[] { abilities.Blocked, false, abilities.Blocked, abilities.Blocked }) w.PutBit(blocked);
                for (int i = 0; i < abilities.Cooldowns.Length; i++)
                {
                    bool changed = !hasBase || baseline.Cooldowns[i] != abilities.Cooldowns[i];
                    w.PutBit(changed);
                    if (changed) { w.PutBits(0, 2); w.PutLong(abilities.Cooldowns[i]); }
                }
                w.PutByte((byte)abilityUses.Count);
                abilityUses.ForEach(write => write(w));
            });
            abilityUses.Clear();
            foreach (KeyValuePair<string, List<Action<BitBufferWriter>>> section in events)
            {
                Put(data, section.Key, w => { w.PutByte((byte)section.Value.Count); section.Value.ForEach(write => write(w)); });
                section.Value.Clear();
            }
            sent[seq] = (objects.ToDictionary(o => o.GoId), attributes, abilities.Cooldowns);
            sent.Remove(seq - Kept);
            return data;
        }

        private static void Put(SFSObject data, string key, Action<BitBufferWriter> write)
        {
            var writer = new BitBufferWriter();
            write(writer);
            data.PutByteArray(key, new ByteArray(writer.ToArray()));
        }

        // The value, or null (not written) when it is what the snapshot written against had.
        private static T? Changed<T>(T? was, T value) where T : struct => was.HasValue && was.Value.Equals(value) ? null : value;

        private static long Ms(float now) => (long)(now * 1000);
    }
}
