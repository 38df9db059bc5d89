/// <summary>
/// Four named states, with undefined as the default zero value.
/// </summary>
public enum ERatingState
{
    undefined,
    started,
    finished,
    noStarted
}
