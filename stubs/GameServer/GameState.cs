// Stand-in for the game's servers: the state they keep (one account and the catalogues from data.json) and the REST
// methods that read and change it.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class GameState
    {
        private readonly object gate = new object();
        private readonly HashSet<string> tokens = new HashSet<string>();

        public JsonObject Data { get; }

        public GameState(JsonObject data) { Data = data; }

        public bool IsValidToken(string token)
        {
            lock (gate) return !string.IsNullOrEmpty(token) && tokens.Contains(token);
        }

        // The answer to a REST method, or null with an error code and message.
        public JsonNode Handle(string method, Dictionary<string, string> parameters, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = null;
            lock (gate)
            {
                switch (method)
                {
                    case "Auth":
                        string token = Guid.NewGuid().ToString("N");
                        tokens.Add(token);
                        return new JsonObject { ["access_token"] = token, ["id"] = Data["account"]?["id"]?.DeepClone() };
                }
                // Catalogues are answered as the data file holds them.
                if (Data["static"] is JsonObject catalogues && catalogues[method] is JsonNode catalogue)
                    return catalogue.DeepClone();
            }
            errorCode = StandInServer.NotFoundError;
            errorMessage = "Unknown method " + method;
            return null;
        }
    }
}
