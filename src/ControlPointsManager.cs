using SFSAPI;
using Sfs2X.Entities.Data;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The map's control points from the server's control points list (cplu): their capture (Points)
/// and, in the same order, where each stands in the world (Targets, a point of the map's objects'
/// group made the first time the point comes).
/// </summary>
public static class ControlPointsManager
{
	public static ControlPointData[] Points { get; private set; }

	public static Transform[] Targets { get; private set; }

	public static void UpdateWithSFSObject(ISFSObject data)
	{
		ISFSArray points = data.GetSFSArray(GameEventVariables.ControlPoints);
		Points = new ControlPointData[points.Size()];
		Targets = new Transform[points.Size()];
		for (int i = 0; i < points.Size(); i++)
		{
			ISFSObject point = points.GetSFSObject(i);
			Points[i] = new ControlPointData
			{
				index = point.GetInt(GameEventVariables.Index),
				capturingTeamId = point.GetInt(GameEventVariables.CapturingTeamId),
				capturingSpeed = point.GetFloat(GameEventVariables.CapturingSpeed),
				scoringTeamId = point.GetInt(GameEventVariables.ScoringTeamId),
				CapturingProgress = point.GetFloat(GameEventVariables.CapturingProgress),
			};
			Targets[i] = GameLogic.Instance.worldController.GetMapPoint<Transform>("ControlPoint" + Points[i].index);
			Targets[i].localPosition = new Vector3(point.GetFloat(GameEventVariables.PositionX), 0f, point.GetFloat(GameEventVariables.PositionZ));
		}

		MessageSystem.SendValueMessage(new OnControlPointsListUpdatedMessage { controlPointsData = Points, controlPointsTransforms = Targets });
	}

	/// <summary>
	/// A new match has no points until the server sends them.
	/// </summary>
	public static void Clear()
	{
		Points = null;
		Targets = null;
	}
}
