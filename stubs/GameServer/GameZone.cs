// Stand-in for the game server (a SmartFox zone and the game's extension), not a game server. It lives in this process,
// under the game-server address the balancer hands out (this machine and servicePorts.gameServerTcp of data.json; none
// while data.json's gameServerDown is true, so connections are refused), shares the REST stand-in's state, and answers
// the client stand-in (Sfs2X.SmartFox) with its events: a login with the account's REST access token, the net settings,
// the ping (p), and a game search (player.JoinGame) that finds a room after gameServer.searchSeconds, or is cancelled while
// it searches (player.CancelGame). The room plays a round (GameRound) on the room's requests (g.Init, g.Ready, g.c). It keeps
// the engine's clock and catches up each time a client processes its events.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace GameServer
{
    public sealed class GameZone
    {
        private static readonly Dictionary<string, GameZone> zones = new Dictionary<string, GameZone>();

        private readonly GameState state;
        private readonly Dictionary<SmartFox, Session> sessions = new Dictionary<SmartFox, Session>();
        private int lastUserId, lastRoomId;

        private sealed class Session
        {
            public User User;
            public float SearchEnds = -1;
            public int Mode;
            public string Map;
            public Room Room;
            public GameRound Round;
        }

        private GameZone(GameState state) { this.state = state; }

        private static float Now => UnityEngine.Time.time;

        private JsonObject Settings => state.Data["gameServer"]?.AsObject() ?? new JsonObject();

        // Puts the zone at the address (for the server's lifetime).
        internal static GameZone Start(string host, int port, GameState state)
        {
            var zone = new GameZone(state);
            lock (zones) zones[host + ":" + port] = zone;
            return zone;
        }

        internal void Stop()
        {
            lock (zones) foreach (string address in zones.Where(z => z.Value == this).Select(z => z.Key).ToList()) zones.Remove(address);
        }

        // The zone at the address, or null when none stands there or it is down.
        public static GameZone At(string host, int port)
        {
            lock (zones)
                return zones.TryGetValue(host + ":" + port, out GameZone zone) && zone.state.Data["gameServerDown"]?.GetValue<bool>() != true ? zone : null;
        }

        public void Open(SmartFox client) => sessions[client] = new Session();

        public void Close(SmartFox client) => sessions.Remove(client);

        public void Receive(SmartFox client, IRequest request)
        {
            if (!sessions.TryGetValue(client, out Session session)) return;
            if (request is LoginRequest login) Login(client, session, login);
            else if (request is ExtensionRequest extension && session.User != null)
            {
                if (extension.Room == null) Extension(client, session, extension.ExtCmd, extension.Params);
                else if (extension.Room == session.Room) RoomExtension(session, extension.ExtCmd, extension.Params);
            }
        }

        private void Login(SmartFox client, Session session, LoginRequest login)
        {
            if (!state.IsValidToken(login.Password))
            {
                client.Enqueue(new SFSEvent(SFSEvent.LOGIN_ERROR, new Dictionary<string, object> { ["errorMessage"] = "Invalid access token", ["errorCode"] = (short)2 }));
                return;
            }
            session.User = new User(++lastUserId, login.UserName);
            client.Enqueue(new SFSEvent(SFSEvent.LOGIN, new Dictionary<string, object> { ["user"] = session.User }));
        }

        private void Extension(SmartFox client, Session session, string command, ISFSObject data)
        {
            switch (command)
            {
                case "p":
                    var time = new SFSObject();
                    time.PutLong("t", (long)(Now * 1000));
                    Send(client, "p", time);
                    break;
                case "player.SetNetSettings":
                    Send(client, command, Answer(true));
                    break;
                case "player.JoinGame":
                    if (session.SearchEnds >= 0 || session.Room != null) { Send(client, "JoinGame", Answer(false, "JOIN_GAME_FAILED")); break; }
                    session.Mode = data.GetInt("mode");
                    session.Map = data.GetUtfString("map");
                    session.SearchEnds = Now + (Settings["searchSeconds"] is JsonNode seconds ? float.Parse(seconds.ToJsonString(), System.Globalization.CultureInfo.InvariantCulture) : 2f);
                    break;
                case "player.CancelGame":
                    bool searching = session.SearchEnds >= 0;
                    session.SearchEnds = -1;
                    Send(client, "CancelGame", Answer(searching, "SEARCH_GAME_CANCEL_ERROR"));
                    break;
            }
        }

        private void RoomExtension(Session session, string command, ISFSObject data)
        {
            switch (command)
            {
                case "g.Init":
                    session.Round.Init();
                    break;
                case "g.Ready":
                    session.Round.Ready(Now);
                    break;
                case "g.c":
                    session.Round.Command(Now, data);
                    break;
            }
        }

        // Runs what is due by the clock: searches that found their room, and the rounds.
        public void Update()
        {
            foreach (KeyValuePair<SmartFox, Session> pair in sessions.ToList())
            {
                Session session = pair.Value;
                session.Round?.Update(Now);
                if (session.SearchEnds < 0 || Now < session.SearchEnds) continue;
                session.SearchEnds = -1;
                session.Room = new Room(++lastRoomId, session.Mode + "_" + session.Map);
                SmartFox client = pair.Key;
                session.Round = new GameRound(state, session.User.Id, session.User.Name, session.Mode, session.Map, (command, data) => Send(client, command, data), client.Enqueue);
                pair.Key.Enqueue(new SFSEvent(SFSEvent.ROOM_JOIN, new Dictionary<string, object> { ["room"] = session.Room }));
                ISFSObject joined = Answer(true);
                joined.PutInt("mode", session.Mode);
                joined.PutUtfString("map", session.Map);
                Send(pair.Key, "JoinGame", joined);
            }
        }

        private static ISFSObject Answer(bool success, string error = null)
        {
            var answer = new SFSObject();
            answer.PutBool("success", success);
            if (!success) answer.PutUtfString("error", error);
            return answer;
        }

        private static void Send(SmartFox client, string command, ISFSObject data) =>
            client.Enqueue(new SFSEvent(SFSEvent.EXTENSION_RESPONSE, new Dictionary<string, object> { ["cmd"] = command, ["params"] = data }));
    }
}
