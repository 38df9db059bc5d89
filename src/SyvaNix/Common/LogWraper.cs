using UnityEngine;

namespace SyvaNix.Common
{
	/// <summary>
	/// One place for the game's log output; it hands each message to the engine's console.
	/// </summary>
	public static class LogWraper
	{
		public static void LogError(object message)
		{
			Debug.LogError(message);
		}

		public static void LogWarning(object message)
		{
			Debug.LogWarning(message);
		}
	}
}
