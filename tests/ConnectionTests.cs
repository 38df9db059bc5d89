/*
 * Checks server discovery and REST setup against a server that each test starts and stops itself.
 * Discover asks for the host URL and, when asked, also runs Setup. The config assertions hold only
 * after both callbacks have been reached through engine time. A test that disposes the server
 * first gets the connection error instead.
 */
using IXDETIX;
using IXDETIX.Network;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConnectionTests : EngineTest
    {
        private readonly GameServer.StandInServer server = Host.Program.StartServers();

        /// <summary>
        /// The server is stopped before the base class tears the engine down.
        /// </summary>
        public override void Dispose()
        {
            server.Dispose();
            base.Dispose();
        }

        private IXDETIX.Error Discover(bool setup)
        {
            IXDETIX.Error result = null;
            bool done = false;
            ConnectionManager.GetHostURL(e => { result = e; done = true; });
            RunUntil(() => done);
            // An error, or a call that asks for discovery only, ends here without running Setup.
            if (result != null || !setup) return result;
            done = false;
            ConnectionManager.Setup(-1, e => { result = e; done = true; });
            RunUntil(() => done);
            return result;
        }

        [Fact]
        public void DiscoveryPointsRestSmartFoxAndRabbitAtTheBalancersFirstEntry()
        {
            Assert.Null(Discover(true));
            // The discovered host is stored in player prefs, and each client takes its port and
            // keys from the balancer's first entry.
            Assert.Equal("127.0.0.1", PlayerPrefsManager.GetString("host", "", true));
            ConnectionConfig config = ConnectionManager.Config;
            Assert.Equal(server.Port, config.restPort);
            Assert.Equal(GameConstants.RestApiKey, config.restApiKey);
            Assert.Equal(GameConstants.RestApiSecretKey, RestAPICore.Config.apiSecret);
            Assert.Equal(server.Port, SmartFoxConnection.Config.httpPort);
            // RabbitMQ is expected at port 18084, not at the test server's port.
            Assert.Equal(18084, RabbitMQClient.Instance.Port);
            Assert.Contains("Balancer", server.Calls);
        }

        [Fact]
        public void BalancerEntrySetupMatchesHttpsInAnyCaseAndTakesKeysAsAsked()
        {
            var entry = new ServerConnectionRestResponse.ServerConnectionData
            {
                GAME_SERVER_HTTP = new ServerConnectionRestResponse.ServerConnectionData.ConnectionData { ip = "h", port = 1, protocol = "HtTpS" },
                GAME_SERVER_TCP = new ServerConnectionRestResponse.ServerConnectionData.ConnectionData(),
                GAME_SERVER_UDP = new ServerConnectionRestResponse.ServerConnectionData.ConnectionData(),
                REST = new ServerConnectionRestResponse.ServerConnectionData.ConnectionData { key = "entry-key", secretKey = "entry-secret" },
                RABBIT = new ServerConnectionRestResponse.ServerConnectionData.ConnectionData(),
            };
            var config = new ConnectionConfig();
            config.Setup(entry, false);
            // The protocol matches https in any letter case.
            Assert.True(config.smartfoxUsesSecureHttp);
            Assert.Equal("entry-key", config.restApiKey);
            config.Setup(entry, true);
            // With true, the secret comes from GameConstants instead of the entry.
            Assert.Equal(GameConstants.RestApiSecretKey, config.restApiSecret);
        }

        [Fact]
        public void BalancerWithNoEntriesSucceedsWithoutAConfig()
        {
            server.State.Data["balancerEntries"] = 0;
            Assert.Null(Discover(true));
            // An empty balancer list still counts as a success but leaves no config.
            Assert.False(ConnectionManager.HasConfig);
        }

        [Fact]
        public void ServerDownGivesTheConnectionErrorCode()
        {
            server.Dispose();
            IXDETIX.Error error = Discover(false);
            // Error.code is an int here, so the enum is cast for the comparison.
            Assert.Equal((int)ERestErrorCodes.CannotConnectHost, error.code);
        }

        [Fact]
        public void RestErrorReplyReachesTheCallbackAsErrorResponse()
        {
            Assert.Null(Discover(true));
            TELBEVEX.Network.SettingsResponse settings = null;
            RestAPICore.Auth(null, "device", (auth, e) => new TELBEVEX.Network.GetSettingsRequest(RestAPICore.Config.BaseUrl + "GetSettings", "GET", 5f,
                (r, e2) => settings = r, null, auth.access_token, RuntimePlatform.Android).Execute());
            RunUntil(() => settings != null);
            // The settings reply to the request sent with RuntimePlatform.Android carries platform
            // 2.
            Assert.Equal(2, settings.platform);
            Assert.False(settings.mixPanelOff);
            ErrorResponse error = null;
            // A bad access token makes the static-data call fail with InvalidTokenError, and the
            // error records the request path.
            RestAPICore.AccessToken = "not-a-token";
            RestAPICore.GetStaticData<StaticDataResponse>(null, ERestMethodType.GetSlotMachinesData, (r, e) => error = e);
            RunUntil(() => error != null);
            Assert.Equal(ERestErrorCodes.InvalidTokenError, error.code);
            Assert.Equal("/GetSlotMachinesData", error.path);
        }
    }
}
