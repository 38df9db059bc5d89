/// <summary>
/// Payload naming a task group id; UITasksWidget then unlocks the next group's cells.
/// </summary>
public struct OnTasksGroupCompletedMessage
{
    public int taskGroupId;
}
