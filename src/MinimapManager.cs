using System.Collections.Generic;
using System.Linq;
using SFSAPI;
using Sfs2X.Entities.Data;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The players on the minimap by their MMO item id, from the server's minimap data (mmd): each
/// update holds every player shown (where it is on the map, how it moves and faces), so a player
/// missing from it leaves the minimap.
/// </summary>
public static class MinimapManager
{
	public static Dictionary<int, PlayerMinimapData> PlayersMinimapData { get; } = new Dictionary<int, PlayerMinimapData>();

	public static void UpdateWithSFSObject(ISFSObject data)
	{
		PlayersMinimapData.Clear();
		foreach (ISFSObject player in data.GetSFSArray(GameEventVariables.MinimapPlayers))
		{
			var playerData = new PlayerMinimapData
			{
				mmoId = player.GetInt(GameEventVariables.MinimapItemId),
				userId = player.GetInt(GameEventVariables.MinimapUserId),
				position = new Vector2(player.GetFloat(GameEventVariables.PositionX), player.GetFloat(GameEventVariables.PositionZ)),
				velocity = new Vector2(player.GetFloat(GameEventVariables.VelocityX), player.GetFloat(GameEventVariables.VelocityZ)),
				angle = player.GetFloat(GameEventVariables.Angle),
			};
			PlayersMinimapData[playerData.mmoId] = playerData;
		}

		MessageSystem.SendValueMessage(new OnMinimapUpdatedMessage { playersMinimapData = PlayersMinimapData.Values.ToArray() });
	}
}
