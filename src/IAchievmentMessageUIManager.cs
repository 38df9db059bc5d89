/// <summary>
/// Contract for a UI that takes achievement data as untyped params arguments.
/// </summary>
public interface IAchievmentMessageUIManager
{
	void AchievmentCompleted(params object[] args);
	void AchievementShowingComplete();
}
