using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings, read from Resources (Settings/GameConstants): the router, the server set of
/// each server type, the REST key pair sent to the game's servers, the store key and the legal
/// links.
/// </summary>
public static class GameConstants
{
	private const string SETTINGS_PATH = "Settings/GameConstants";

	public const string TERMS_OF_USE_BTN = "Terms of Use";
	public const string SUBSCRIPTION_PRIVACY_POLICE_DESCRIPTION = "Payment is charged to your account at confirmation of purchase. The subscription renews automatically unless cancelled at least 24 hours before the end of the current period.";

	[Serializable]
	private class ServerSettings
	{
		public EServerInstanceType type;
		public ConnectionConfig config;
	}

	[Serializable]
	private class Settings
	{
		public EServerInstanceType defaultServerInstanceType;
		public ConnectionConfig router;
		public List<ServerSettings> servers;
		public string restApiKey;
		public string restApiSecretKey;
		public string androidInAppKey;
		public string privacyPoliceUrl;
		public string termsOfUseUrl;
	}

	private static Settings settings;

	private static Settings Current
	{
		get
		{
			if (settings == null)
			{
				TextAsset asset = Resources.Load<TextAsset>(SETTINGS_PATH);
				settings = asset != null ? JsonUtility.FromJson<Settings>(asset.text) : new Settings();
			}

			return settings;
		}
	}

	public static EServerInstanceType DEFAULT_SERVER_INSTANCE_TYPE
	{
		get { return Current.defaultServerInstanceType; }
	}

	public static ConnectionConfig RouterConfig
	{
		get { return Current.router ?? (Current.router = new ConnectionConfig()); }
	}

	public static string RestApiKey
	{
		get { return Current.restApiKey; }
	}

	public static string RestApiSecretKey
	{
		get { return Current.restApiSecretKey; }
	}

	public static string androidInAppKey
	{
		get { return Current.androidInAppKey; }
	}

	public static string PRIVACY_POLICE_URL
	{
		get { return Current.privacyPoliceUrl; }
	}

	public static string TERMS_OF_USE_URL
	{
		get { return Current.termsOfUseUrl; }
	}

	/// <summary>
	/// The server set of the type; an empty one (no REST host) for a type with none.
	/// </summary>
	public static ConnectionConfig GetConnectionConfig(EServerInstanceType serverInstanceType)
	{
		if (Current.servers != null)
		{
			ServerSettings server = Current.servers.Find(s => s.type == serverInstanceType);
			if (server != null && server.config != null)
			{
				return server.config;
			}
		}

		return new ConnectionConfig();
	}
}
