/*
 * Extends the base export with three collision flags for zombies, players and shells. The flags
 * default to true, are set in the inspector and can only be read from code.
 */
using UnityEngine;

// BaseObstacle_ExportData is parent class for all game objects, which
// can to affect of player, zombies and shells 
public class BaseObstacleExportData : BaseExportData
{
    [SerializeField] protected bool isCollideWithZombies = true;
    [SerializeField] protected bool isCollideWithPlayers = true;
    [SerializeField] protected bool isCollideWithShells = true;

    #region GS
     
    public bool IsCollideWithZombies
    {
        get { return isCollideWithZombies; }
    }

    public bool IsCollideWithPlayers
    {
        get { return isCollideWithPlayers; }
    }

    public bool IsCollideWithShells
    {
        get { return isCollideWithShells; }
    }
    #endregion GS

    #region JSon
     
    public override JSONObject GetJsonObject()
    {
        JSONObject result = base.GetJsonObject();
        // The flags are written as bool.ToString() text, so the JSON holds "True" or "False"
        // strings rather than booleans.
        result.AddField("isCollideWithZombies", isCollideWithZombies.ToString());
        result.AddField("isCollideWithPlayers", isCollideWithPlayers.ToString());
        result.AddField("isCollideWithShells", isCollideWithShells.ToString());
        return result;
    }
    #endregion JSon
}
