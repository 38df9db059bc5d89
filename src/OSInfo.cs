using UnityEngine;

/// <summary>
/// What the game needs to know of the device it runs on.
/// </summary>
public static class OSInfo
{
	private const int WEAK_DEVICE_MEMORY_MB = 1024;
	private const int WEAK_DEVICE_PROCESSORS = 2;

	// A device with little memory or few cores gets the cheaper effects.
	public static bool IsCurrentDeviceWeak
	{
		get { return SystemInfo.systemMemorySize <= WEAK_DEVICE_MEMORY_MB || SystemInfo.processorCount < WEAK_DEVICE_PROCESSORS; }
	}
}
