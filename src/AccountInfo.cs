/*
 * Holds account fields as public serializable values that start at -1 or empty until set, and its
 * ToString puts most of them, with devices comma-joined, on one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A value of -1 or an empty string means the server has not filled that field.
/// </summary>
[Serializable]
public class AccountInfo
{	
	public int id = -1;
    public int userGroupType = -1;
    public int experience = -1;
    public int currentLevelExperience = -1;
    public int nextLevelExperience = -1;
	public int level = -1;
    public int maxHealth = -1;
	public string nickname = String.Empty;
	public string facebookId = String.Empty;
    public string playerId = String.Empty;

	/// <summary>
	/// Starts as an empty list rather than null, so the string.Join in ToString gives an empty
	/// string instead of throwing.
	/// </summary>
	public List<string> devices = new List<string>();
    public int ageRange = -1;
	
	public override string ToString ()
	{
		// For example, devices "a" and "b" print as "devices:a,b".
		return string.Format("AccountInfo id:{0} userGroupType:{1} level:{2} experience:{3} cur_lvl_exp:{4} next_lvl_exp:{5} nickname:{6} devices:{7} facebookId:{8}, playerId:{9} max_health:{10}",
                             id, userGroupType, level, experience, currentLevelExperience, nextLevelExperience, 
                             nickname, string.Join(",", devices.ToArray()), facebookId, playerId, maxHealth);
	}
}
