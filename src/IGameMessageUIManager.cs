/*
 * Contract for a message UI shown through a coroutine with a delay between messages.
 */
using System.Collections;

public interface IGameMessageUIManager
{
    IEnumerator ShowMessageCoroutine(float betweenMessagesDelay);
    bool HasMessage();
    void HideMessage(bool isActivated);
}
