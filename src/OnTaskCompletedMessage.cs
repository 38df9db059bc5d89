/// <summary>
/// Payload naming a completed task by id; UITasksWidget marks its cell complete.
/// </summary>
public struct OnTaskCompletedMessage
{
    public int taskId;
}
