using Sfs2X.Entities.Data;

/// <summary>
/// A player's static config from the game server: the speed of its walk.
/// </summary>
public class PlayerSFSMapObjectStaticData : BaseSFSMapObjectStaticData, ISFSSetupable
{
	public float speed;

	public override void SetupWithSFSObject(SFSObject data)
	{
		base.SetupWithSFSObject(data);
		speed = data.GetFloat("speed");
	}
}
