/*
 * Maps each EShaderType to a Unity shader looked up by name once, when the class is first used,
 * and hands it out through Get; Find passes any other name straight to Shader.Find.
 */
using System.Collections.Generic;
using SyvaNix.Common;

public static class ShaderWraper
{
	/// <summary>
	/// Shader.Find returns null for a shader missing from the build, so an entry can hold null,
	/// which Get returns without logging.
	/// </summary>
	private static Dictionary<EShaderType, UnityEngine.Shader> shaders = new Dictionary<EShaderType, UnityEngine.Shader>()
	{
		{EShaderType.ToonyRegular,              	 UnityEngine.Shader.Find("Toony Colors Free/Regular")},
        {EShaderType.ToonyRegularTransparent,        UnityEngine.Shader.Find("Toony Colors Free/Regular Transparent")},
		{EShaderType.UnlitTransparent,              UnityEngine.Shader.Find("Unlit/Transparent Colored")},
		{EShaderType.SpritesDefault,               UnityEngine.Shader.Find("Sprites/Default")},
		{EShaderType.CustomGrayScale,				UnityEngine.Shader.Find("Custom Shaders/GrayScale")}
	};

	public static UnityEngine.Shader Get(EShaderType type)
	{
		UnityEngine.Shader result = null;
		
		// Types not in the table log an error and return null.
		if(shaders.ContainsKey(type))
		{
			result = shaders[type];
		}
		else
		{
			LogWraper.LogError("ERROR: ShaderWraper: Get: wrong shader type - " + type);
		}

		return result;
	}

	public static UnityEngine.Shader Find (string name)
	{
		return UnityEngine.Shader.Find (name);
	}
}
