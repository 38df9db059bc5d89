/*
 * Resolves which servers the client uses and configures the REST, SmartFox and RabbitMQ clients
 * from the result. GetHostURL asks a fixed router for a host and stores it. Setup picks a config
 * by the saved server instance type, queries the balancer at that REST host, and fills Config from
 * the first entry in the reply before initializing all three clients. The server type and the
 * detected host are static fields: they are loaded from PlayerPrefsManager in the static
 * constructor and written back on every set.
 */
using IXDETIX.Network;
using System;
using System.Text.RegularExpressions;
using SyvaNix.Common;
using UnityEngine;

namespace IXDETIX {

public static class ConnectionConfigExtension
{
    /// <summary>
    /// Copies one balancer entry into the config. SmartFox uses secure HTTP when the HTTP protocol
    /// equals HTTPS in any letter case. When useConstantRestApiKeys is true, the REST key and
    /// secret come from GameConstants instead of the reply.
    /// </summary>
    public static void Setup(this ConnectionConfig config, ServerConnectionRestResponse.ServerConnectionData connectionData, bool useConstantRestApiKeys)
    {
        config.smartfoxHostUrl = connectionData.GAME_SERVER_HTTP.ip;
        config.smartfoxHttpPort = connectionData.GAME_SERVER_HTTP.port;
        config.smartfoxTcpPort = connectionData.GAME_SERVER_TCP.port;
        config.smartfoxUdpPort = connectionData.GAME_SERVER_UDP.port;
        config.smartfoxUsesSecureHttp = string.Compare(connectionData.GAME_SERVER_HTTP.protocol, "HTTPS", StringComparison.OrdinalIgnoreCase) == 0;

        config.restHostUrl = connectionData.REST.ip;
        config.restPort = connectionData.REST.port;
        config.restProtocol = connectionData.REST.protocol;
        config.restApiKey = useConstantRestApiKeys ? GameConstants.RestApiKey : connectionData.REST.key;
        config.restApiSecret = useConstantRestApiKeys ? GameConstants.RestApiSecretKey : connectionData.REST.secretKey;

        config.rabbitMQUrl = connectionData.RABBIT.ip;
        config.rabbitMQPort = connectionData.RABBIT.port;
    }
}

public static class ConnectionManager
{
    private static ConnectionConfig _config;
    private static EServerInstanceType _serverInstanceType;
    private static string _autoDetectedHostURL;

    static ConnectionManager()
    {
        _config = null;
        _serverInstanceType = EServerInstanceType.None;
        _autoDetectedHostURL = string.Empty;

        // Restores the saved server type, or GameConstants.DEFAULT_SERVER_INSTANCE_TYPE when none
        // is stored.
        _serverInstanceType = (EServerInstanceType)PlayerPrefsManager.GetInt(ConnectionManagerPrefsKeys.Server, (int)GameConstants.DEFAULT_SERVER_INSTANCE_TYPE, true);
        _autoDetectedHostURL = PlayerPrefsManager.GetString(ConnectionManagerPrefsKeys.AutoDetectedHostURL, string.Empty, true);
    }

    public static ConnectionConfig Config { get { return _config; } }

    public static bool HasConfig { get { return _config != null; } }

    public static EServerInstanceType ServerInstanceType
    {
        get { return _serverInstanceType; }

        set
        {
            _serverInstanceType = value;
            PlayerPrefsManager.SetInt(ConnectionManagerPrefsKeys.Server, (int)_serverInstanceType, true, true);
        }
    }

    public static string AutoDetectedHostURL
    {
        get { return _autoDetectedHostURL; }

        set
        {
            _autoDetectedHostURL = value;
            PlayerPrefsManager.SetString(ConnectionManagerPrefsKeys.AutoDetectedHostURL, _autoDetectedHostURL, true, true);
        }
    }

    public static bool HasClusterURL { get { return !string.IsNullOrEmpty(AutoDetectedHostURL); } }

    /// <summary>
    /// Points RestAPICore at the router config, then requests a host. On success the host is saved
    /// through AutoDetectedHostURL. On failure, onFinished gets an Error with the REST code and
    /// path, and the stored host stays unchanged.
    /// </summary>
    public static void GetHostURL(Action<Error> onFinished = null)
    {
        RestAPICore.Init(new RestAPIConfig
        {
            protocol = GameConstants.RouterConfig.restProtocol,
            hostUrl = GameConstants.RouterConfig.restHostUrl,
            port = GameConstants.RouterConfig.restPort,
            apiKey = GameConstants.RouterConfig.restApiKey,
            apiSecret = GameConstants.RouterConfig.restApiSecret,
        });

        RestAPICore.GetHostUrlFromRouter(null, (routerResponce, errorResponce) =>
        {
            Error error = null;
            
            if (errorResponce != null)
            {
                error = new Error(Error.Type.Rest, (int)errorResponce.code, "Error getting hostUrl from router: " + errorResponce.path);
            }
            else
            {
                AutoDetectedHostURL = routerResponce.host;
            }
            
            onFinished.SafeInvoke(error);
        });
    }

    public static void Setup(int squadId = -1, Action<Error> onFinished = null)
    {
        // Cleared first, so HasConfig is false while the balancer request is pending.
        _config = null;

        ConnectionConfig config = GameConstants.GetConnectionConfig(ServerInstanceType);

        // A config with no REST host makes no request and reports an error at once.
        if (!string.IsNullOrEmpty(config.restHostUrl))
        {
            if (ServerInstanceType == EServerInstanceType.Standalone) // if local build we should use local balancer
                config.restHostUrl = AutoDetectedHostURL;
            
            RestAPICore.Init(new RestAPIConfig
            {
                protocol = config.restProtocol,
                hostUrl = config.restHostUrl,
                port = config.restPort,
                apiKey = config.restApiKey,
                apiSecret = config.restApiSecret,
            });

            // The build version is reduced to digits and dots before sending, so "1.4.2b" becomes
            // "1.4.2".
            RestAPICore.GetConnectionDataFromBalancer(null, squadId, Regex.Replace(CustomBuildPipelineSettings.BuildVersion, @"[^0-9.]", string.Empty), (ServerConnectionRestResponse response, ErrorResponse errorResponse) =>
            {
                _config = null;

                if (response != null && response.result != null && response.result.Length > 0)
                {
                    // Only the first entry is used. RestAPICore is then re-initialized with the
                    // host from the balancer.
                    _config = new ConnectionConfig();
                    _config.Setup(response.result[0], true);

                    RestAPICore.Init(new RestAPIConfig
                    {
                        protocol = _config.restProtocol,
                        hostUrl = _config.restHostUrl,
                        port = _config.restPort,
                        apiKey = _config.restApiKey,
                        apiSecret = _config.restApiSecret,
                    });

                    SmartFoxConnection.Init(new SmartFoxConnectionConfig
                    {
                        hostUrl = _config.smartfoxHostUrl,
                        tcpPort = _config.smartfoxTcpPort,
                        udpPort = _config.smartfoxUdpPort,
                        httpPort = _config.smartfoxHttpPort,
                        reachabilityCheckURL = _config.SmartfoxReachabilityCheckURL,
                    });

                    RabbitMQClient.Instance.Init(_config.rabbitMQUrl, _config.rabbitMQPort);
                }
                else
                    LogWraper.LogError("ConnectionManager: Setup: GetConnectionDataFromBalancer response is incorrect or empty");

                // onFinished gets an Error only when errorResponse is non-null. An empty reply
                // without errorResponse is logged, passes null and leaves Config null, so
                // HasConfig tells the two cases apart.
                onFinished.SafeInvoke(errorResponse != null ? new Error(Error.Type.Rest, 0, "GetConnectionDataFromBalancer error: " + (errorResponse != null ? errorResponse.message : string.Empty)) : null);
            });
        }
        else
        {
            onFinished.SafeInvoke(new Error(Error.Type.Rest, 0, "Balancer config is null"));

            LogWraper.LogError("ConnectionManager: Setup: Balancer config is null for server instance type: " + ServerInstanceType);
        }
    }

    public static void ResetConfig()
    {
        _config = null;
    }
}
}
