using System;

/// <summary>
/// Where one tutorial of the account stands.
/// </summary>
[Serializable]
public class TutorialItem
{
	public ETutorialType type;
	public ETutorialState state;
}
