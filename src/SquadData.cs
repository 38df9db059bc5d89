using System.Collections.Generic;

/// <summary>
/// The party that the squad screen opens with, handed over as a screen parameter: up to four places, the leader's
/// first. The leader sends it to the members as JSON.
/// </summary>
[System.Serializable]
public class SquadData
{
	private const int MaxMembers = 4;

	public List<SquadMemberData> members = new List<SquadMemberData>();

	// The member in this place, or null for a free place.
	public SquadMemberData this[int index]
	{
		get { return index >= 0 && index < members.Count ? members[index] : null; }
	}

	public int MembersCount
	{
		get { return members.Count; }
	}

	public bool HasFreeSlot()
	{
		return members.Count < MaxMembers;
	}

	// An account already in the squad takes the new state; another takes a free place, if there is one.
	public void InsertAccountInSquad(AccoutShortData account, ESquadMemberState state, float invitedTime = 0f)
	{
		SquadMemberData member = members.Find(m => m.account.id == account.id);
		if (member == null)
		{
			if (!HasFreeSlot())
				return;
			member = new SquadMemberData();
			members.Add(member);
		}

		member.account = account;
		member.state = state;
		member.invitedTime = invitedTime;
	}

	public void RemoveFromSquad(int accountId)
	{
		members.RemoveAll(m => m.account.id == accountId);
	}

	public void ClearMembers()
	{
		members.Clear();
	}

	public string GetSquadState()
	{
		return UnityEngine.JsonUtility.ToJson(this);
	}
}
