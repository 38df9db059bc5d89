using Sfs2X.Entities.Data;

/// <summary>
/// A map object's static config from the game server; the server names its kind under "type", as
/// the map export does. Data without it leaves the kind Undefined.
/// </summary>
public class BaseSFSMapObjectStaticData
{
	public EObjectType objectType;

	public virtual void SetupWithSFSObject(SFSObject data)
	{
		objectType = (EObjectType)data.GetInt("type");
	}
}
