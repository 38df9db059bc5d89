using Sfs2X.Entities.Data;

/// <summary>
/// Static data that fills itself from the game server's data object.
/// </summary>
public interface ISFSSetupable
{
	void SetupWithSFSObject(SFSObject data);
}
