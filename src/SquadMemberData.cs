using System;

/// <summary>
/// One place of a squad: the account, whether it has joined or is only invited, and when (game time) it was invited.
/// </summary>
[Serializable]
public class SquadMemberData
{
	public AccoutShortData account;
	public ESquadMemberState state;
	public float invitedTime;
}
