// Stand-in for the game's servers (router, balancer and REST API) on loopback: one HTTP listener that checks each
// call's API key and signature, answers the router and the balancer with this machine's addresses, and answers the
// REST methods from the catalogues and the one account in data.json (GameState). An unknown method, a bad key or a
// missing access token gets an error reply {code, path, message} as the real API sends it. The game server's
// reachability check (its HTTP address, "/") is answered here too, and the game server (GameZone) starts beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public sealed class StandInServer : IDisposable
    {
        public const string Host = "127.0.0.1";

        // Error codes of the REST API.
        public const int NotFoundError = 4, AuthenticationError = 10, AccessDeniedError = 11, InvalidTokenError = 13, InvalidRequestError = 2;

        private static readonly HashSet<string> openMethods = new HashSet<string> { "Router", "Balancer", "Auth" };

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> secrets;
        private readonly Thread thread;
        private readonly GameZone zone;

        public int Port { get; }
        public GameState State { get; }

        // Calls answered so far, as "Method" (for whoever watches the server).
        public List<string> Calls { get; } = new List<string>();

        private StandInServer(int port, Dictionary<string, string> secrets, GameState state)
        {
            Port = port;
            this.secrets = secrets;
            State = state;
            listener.Prefixes.Add("http://" + Host + ":" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "StandInServer" };
            thread.Start();
            zone = GameZone.Start(Host, state.Data["servicePorts"]?["gameServerTcp"]?.GetValue<int>() ?? 0, state);
        }

        public static string DefaultDataPath => Path.Combine(AppContext.BaseDirectory, "GameServer", "data.json");

        // Starts on the port (0: a free one) with the API key pairs it accepts, serving the data file's state.
        public static StandInServer Start(int port, IDictionary<string, string> keyPairs, string dataPath = null)
        {
            if (port == 0)
            {
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var state = new GameState(JsonNode.Parse(File.ReadAllText(dataPath ?? DefaultDataPath)).AsObject());
            return new StandInServer(port, new Dictionary<string, string>(keyPairs), state);
        }

        public void Dispose()
        {
            zone.Stop();
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                try { Answer(context); }
                catch (Exception e)
                {
                    // A reply cut off by the server's stop is dropped.
                    try { Reply(context, 500, Error(3, context.Request.Url.AbsolutePath, e.Message)); }
                    catch (Exception) { }
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string method = path.Trim('/');
            string rawParams = request.HttpMethod == "POST"
                ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()
                : request.Url.Query.TrimStart('?');
            Dictionary<string, string> parameters = ParseParams(rawParams);
            lock (Calls) Calls.Add(method);
            if (method.Length == 0)
            {
                Reply(context, 200, new JsonObject());
                return;
            }

            string key = request.Headers["X-Api-Key"] ?? string.Empty;
            if (!secrets.TryGetValue(key, out string secret))
            {
                Reply(context, 401, Error(AuthenticationError, path, "Unknown API key"));
                return;
            }
            if (request.Headers["X-Api-Signature"] != Sign(path, rawParams, secret))
            {
                Reply(context, 403, Error(AccessDeniedError, path, "Bad signature"));
                return;
            }
            if (!openMethods.Contains(method) && !State.IsValidToken(parameters.GetValueOrDefault("access_token")))
            {
                Reply(context, 401, Error(InvalidTokenError, path, "Invalid access token"));
                return;
            }

            JsonNode answer;
            switch (method)
            {
                case "Router":
                    answer = new JsonObject { ["host"] = Host };
                    break;
                case "Balancer":
                    answer = Balancer(key, secret);
                    break;
                default:
                    answer = State.Handle(method, parameters, out int errorCode, out string errorMessage);
                    if (answer == null)
                    {
                        Reply(context, errorCode == NotFoundError ? 404 : 400, Error(errorCode, path, errorMessage));
                        return;
                    }
                    break;
            }
            Reply(context, 200, answer);
        }

        // As many entries as the data file's balancerEntries (one by default): this server for REST and the game server's
        // reachability check, and the game server and message broker addresses from the data file.
        private JsonNode Balancer(string key, string secret)
        {
            JsonObject Address(int port, string protocol) => new JsonObject { ["ip"] = Host, ["port"] = port, ["protocol"] = protocol };
            JsonObject rest = Address(Port, "http");
            rest["key"] = key;
            rest["secretKey"] = secret;
            JsonObject ports = State.Data["servicePorts"]?.AsObject() ?? new JsonObject();
            int PortOf(string name) => ports[name]?.GetValue<int>() ?? 0;
            var result = new JsonArray();
            for (int i = State.Data["balancerEntries"]?.GetValue<int>() ?? 1; i > 0; i--)
                result.Add(new JsonObject
                {
                    ["REST"] = rest.DeepClone(),
                    ["GAME_SERVER_HTTP"] = Address(Port, "http"),
                    ["GAME_SERVER_TCP"] = Address(PortOf("gameServerTcp"), "tcp"),
                    ["GAME_SERVER_UDP"] = Address(PortOf("gameServerUdp"), "udp"),
                    ["RABBIT"] = Address(PortOf("rabbit"), "amqp"),
                });
            return new JsonObject { ["result"] = result };
        }

        public static JsonObject Error(int code, string path, string message) =>
            new JsonObject { ["code"] = code, ["path"] = path, ["message"] = message };

        public static string Sign(string path, string urlParams, string secret)
        {
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret ?? string.Empty));
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(path + "?" + urlParams))).ToLowerInvariant();
        }

        private static Dictionary<string, string> ParseParams(string raw)
        {
            var result = new Dictionary<string, string>();
            foreach (string pair in raw.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                result[name] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return result;
        }

        private static void Reply(HttpListenerContext context, int status, JsonNode body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
