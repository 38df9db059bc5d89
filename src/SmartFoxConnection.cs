using System;
using System.Collections.Generic;
using SFSAPI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The connection to the game server (SmartFox). It keeps the addresses it is set up with, connects
/// to the host's TCP port, logs in with the account's access token, sends extension requests and
/// hands the server's extension events and its world's MMO items (the items coming in and out of
/// view, and their changed variables) to listeners on the game's main thread, once a frame (the
/// scene's MonobehaviourManager runs it). While logged in it pings the server (p) and keeps the
/// average round trip.
/// </summary>
public static class SmartFoxConnection
{
	private const string ZONE_NAME = "Game";
	private const float PING_INTERVAL = 2f;
	private const int REACHABILITY_TIMEOUT = 5;

	private static SmartFox client;
	private static Action<string> onConnected;
	private static Action<string> onLoggedIn;
	private static float nextPingTime;
	private static float pingSentTime = -1f;
	private static int pingsCount;
	private static float pingsTotalMillis;

	public static SmartFoxConnectionConfig Config { get; private set; }

	/// <summary>
	/// The game server's id of the logged-in user; 0 before the login.
	/// </summary>
	public static int UserId { get; private set; }

	/// <summary>
	/// The average round trip of the pings, in milliseconds.
	/// </summary>
	public static int LagValue { get; private set; }

	/// <summary>
	/// The server's extension events (the command and its data object), on the main thread.
	/// </summary>
	public static event Action<string, ISFSObject> onExtensionResponse;

	/// <summary>
	/// MMO items that came into view and that left it.
	/// </summary>
	public static event Action<List<IMMOItem>, List<IMMOItem>> onProximityListUpdate;

	/// <summary>
	/// An MMO item whose variables changed, and their names.
	/// </summary>
	public static event Action<IMMOItem, List<string>> onMMOItemVariablesUpdate;

	public static void Init(SmartFoxConnectionConfig config)
	{
		Config = config;
	}

	/// <summary>
	/// Runs onConnected when the device reaches a network, else onNotConnected.
	/// </summary>
	public static void CheckForInternetConnection(System.Action onConnected, System.Action onNotConnected)
	{
		if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable)
		{
			onConnected.SafeInvoke();
		}
		else
		{
			onNotConnected.SafeInvoke();
		}
	}

	/// <summary>
	/// Asks the server's reachability address; onReachable when it answers.
	/// </summary>
	public static void CheckServerReachability(System.Action onReachable, System.Action onNotReachable)
	{
		UnityWebRequest request = UnityWebRequest.Get(Config.reachabilityCheckURL);
		request.timeout = REACHABILITY_TIMEOUT;
		request.SendWebRequest().completed += operation =>
		{
			bool reached = request.result == UnityWebRequest.Result.Success;
			request.Dispose();
			(reached ? onReachable : onNotReachable).SafeInvoke();
		};
	}

	/// <summary>
	/// Connects to the configured host and TCP port; the callback gets null, or the error's name
	/// (SFSErrorMessages).
	/// </summary>
	public static void Connect(Action<string> callback)
	{
		Disconnect();
		onConnected = callback;
		client = new SmartFox();
		client.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		client.AddEventListener(SFSEvent.LOGIN, e => FinishLogin(null));
		client.AddEventListener(SFSEvent.LOGIN_ERROR, e => FinishLogin(SFSErrorMessages.LOGIN_FAILED));
		client.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		client.AddEventListener(SFSEvent.PROXIMITY_LIST_UPDATE, e =>
		{
			if (onProximityListUpdate != null)
			{
				onProximityListUpdate((List<IMMOItem>)e.Params["addedItems"], (List<IMMOItem>)e.Params["removedItems"]);
			}
		});
		client.AddEventListener(SFSEvent.MMOITEM_VARIABLES_UPDATE, e =>
		{
			if (onMMOItemVariablesUpdate != null)
			{
				onMMOItemVariablesUpdate((IMMOItem)e.Params["mmoItem"], (List<string>)e.Params["changedVars"]);
			}
		});
		if (MonobehaviourManager.Instance != null)
		{
			MonobehaviourManager.Instance.RegisterUpdateObject(new EventsPump(client));
		}
		client.Connect(Config.hostUrl, Config.tcpPort);
	}

	/// <summary>
	/// Logs the account in with its access token; the callback gets null, or the error's name.
	/// </summary>
	public static void Login(Action<string> callback)
	{
		onLoggedIn = callback;
		UserId = 0;
		client.Send(new LoginRequest(UserData.Instance.Nickname, IXDETIX.Network.RestAPICore.AccessToken, ZONE_NAME));
	}

	/// <summary>
	/// Sends an extension request, to the zone or to the joined game's room.
	/// </summary>
	public static void Send(string command, ISFSObject data, bool toRoom = false)
	{
		if (client != null && client.IsConnected)
		{
			client.Send(new ExtensionRequest(command, data ?? new SFSObject(), toRoom ? client.LastJoinedRoom : null));
		}
	}

	public static void Disconnect()
	{
		if (client != null)
		{
			client.RemoveAllEventListeners();
			client.Disconnect();
			client = null;
		}
		UserId = 0;
		pingSentTime = -1f;
		pingsCount = 0;
		pingsTotalMillis = 0f;
	}

	private static void OnConnection(BaseEvent e)
	{
		Action<string> callback = onConnected;
		onConnected = null;
		callback.SafeInvoke((bool)e.Params[BaseEventVariables.success] ? null : SFSErrorMessages.CONNECTION_FAILED);
	}

	private static void FinishLogin(string error)
	{
		if (error == null)
		{
			UserId = client.MySelf.Id;
			nextPingTime = Time.realtimeSinceStartup;
		}
		Action<string> callback = onLoggedIn;
		onLoggedIn = null;
		callback.SafeInvoke(error);
	}

	private static void OnExtensionResponse(BaseEvent e)
	{
		string command = (string)e.Params[BaseEventVariables.cmd];
		ISFSObject data = (ISFSObject)e.Params[BaseEventVariables.response];
		if (command == ExtensionRequests.GetTime && pingSentTime >= 0f)
		{
			pingsTotalMillis += (Time.realtimeSinceStartup - pingSentTime) * 1000f;
			pingsCount++;
			LagValue = Mathf.RoundToInt(pingsTotalMillis / pingsCount);
			pingSentTime = -1f;
		}
		if (onExtensionResponse != null)
		{
			onExtensionResponse(command, data);
		}
	}

	// Runs the client's events each frame, and the ping when it is due.
	private class EventsPump : IUpdated
	{
		private readonly SmartFox pumped;

		public EventsPump(SmartFox pumped)
		{
			this.pumped = pumped;
		}

		public void UpdateObject()
		{
			if (pumped != client)
			{
				MonobehaviourManager.Instance.UnregisterUpdateObject(this);
				return;
			}
			if (UserId != 0 && pingSentTime < 0f && Time.realtimeSinceStartup >= nextPingTime)
			{
				pingSentTime = Time.realtimeSinceStartup;
				nextPingTime = pingSentTime + PING_INTERVAL;
				Send(ExtensionRequests.GetTime, null);
			}
			client.ProcessEvents();
		}
	}
}
