using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Names the game server's extension uses in its replies.
/// </summary>
public static class SFSExtensionResponseVariables
{
	/// <summary>
	/// The server's name of each medal: the medal's own name.
	/// </summary>
	public static readonly Dictionary<EGameMedalsType, string> MedalsKeys = Enum.GetValues(typeof(EGameMedalsType)).Cast<EGameMedalsType>().ToDictionary(m => m, m => m.ToString());
}
