/// <summary>
/// Payload with a task id and new value, shown by UITasksWidget as progress.
/// </summary>
public struct OnTaskUpdatedMessage
{
    public int taskId;
    public int currentValue;
}
