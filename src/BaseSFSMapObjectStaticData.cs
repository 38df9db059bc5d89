using Sfs2X.Entities.Data;

/// <summary>
/// A map object's static config from the game server; the server names its kind under "type", as
/// the map export does, its prefab under "prefabId" and its own id under "id". Data without them
/// leaves the kind Undefined and the ids 0.
/// </summary>
public class BaseSFSMapObjectStaticData
{
	public int id;

	public EObjectType objectType;

	public int prefabId;

	public virtual void SetupWithSFSObject(SFSObject data)
	{
		id = data.GetInt("id");
		objectType = (EObjectType)data.GetInt("type");
		prefabId = data.GetInt("prefabId");
	}
}
