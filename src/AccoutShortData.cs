using System;

/// <summary>
/// An account as other players see it: squad messages carry it as JSON.
/// </summary>
[Serializable]
public class AccoutShortData
{
	public int id;
	public string nickname;
	public EFriendStatus Status;
}
