/*
 * Plays the assigned clip through AudioManager, or does nothing without one.
 */
using UnityEngine;

public class Fx_LobbySound : MonoBehaviour
{
    public AudioClip _audioClip;
    public void PlaySound()
    {
        if (_audioClip)
        {
            AudioManager.PlaySfxClip(_audioClip);
        }
    }
}
