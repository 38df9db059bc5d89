/*
 * Serializable shape of the balancer's connection reply: a result array whose entries each hold
 * ip, port, protocol, key and secretKey for game-server HTTP, UDP and TCP, REST and RabbitMQ.
 */
using IXDETIX.Network;

[System.Serializable]
public class ServerConnectionRestResponse : RestResponse
{
    [System.Serializable]
    public class ServerConnectionData
    {
        [System.Serializable]
        public class ConnectionData
        {
            public string ip;
            public int port;
            public string protocol;
            public string key;
            public string secretKey;
        }

        public ConnectionData GAME_SERVER_HTTP;
        public ConnectionData REST;
        public ConnectionData GAME_SERVER_UDP;
        public ConnectionData GAME_SERVER_TCP;
        public ConnectionData RABBIT;
    }

    public ServerConnectionData[] result;
}
