using UnityEngine;

/// <summary>
/// Settings the build pipeline stamps into the build.
/// </summary>
public static class CustomBuildPipelineSettings
{
	// The version the build was made as.
	public static string BuildVersion
	{
		get { return Application.version; }
	}
}
