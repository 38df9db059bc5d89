/// <summary>
/// What a daily quest counts: medals won or games played.
/// </summary>
public enum EQuestType
{
	MedalsCount = 0,
	GamesCount = 1,
}
