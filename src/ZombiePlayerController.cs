/*
 * Zombie player that plays a random idle sound every 2 to 10 seconds while enabled.
 */
using UnityEngine;

public class ZombiePlayerController : PlayerController
{
    float minIdleSFXDelay = 2.0f;
    float maxIdleSFXDelay = 10.0f;

    protected void OnEnable()
    {
        base.OnEnable();

        // Starts a self-rescheduling chain that OnDisable cancels.
        Invoke("PlayRandomIdleSFX", Random.Range(minIdleSFXDelay, maxIdleSFXDelay));
    }

    protected void OnDisable()
    {
        CancelInvoke("PlayRandomIdleSFX");
    }

    void PlayRandomIdleSFX()
    {
        // The chain stops once the game is not Playing or the object is inactive, and only
        // OnEnable starts it again.
        if (GameLogic.Instance.State == EGameLogicState.Playing && gameObject.activeInHierarchy)
        {
            AudioManager.PlaySfxClip(GetRandomIdleSFX(),
                                        transform,
                                        0.0f, -1);

            Invoke("PlayRandomIdleSFX", Random.Range(minIdleSFXDelay, maxIdleSFXDelay));
        }
    }

    string GetRandomIdleSFX()
    {
        // Random.Range with int bounds excludes the upper bound, so every index is valid.
        int randomIndex = Random.Range(0, ResourcesStrings.sfx_ZombieIdles.Length);

        return ResourcesStrings.sfx_ZombieIdles[randomIndex];
    }
    }
