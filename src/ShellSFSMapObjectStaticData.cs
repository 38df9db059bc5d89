using Sfs2X.Entities.Data;

/// <summary>
/// One shell of a weapon's shot: the angle it leaves at, off the aim, and its speed.
/// </summary>
public class ShellSFSMapObjectStaticData : BaseSFSMapObjectStaticData, ISFSSetupable
{
	public float Angle;
	public float Speed;

	public ShellSFSMapObjectStaticData(SFSObject data)
	{
		SetupWithSFSObject(data);
	}

	public override void SetupWithSFSObject(SFSObject data)
	{
		base.SetupWithSFSObject(data);

		Angle = data.GetFloat(ShellGameSFSObjectVariables.InitShellsDataAngle);
		Speed = data.GetFloat("speed");
	}
}
