/*
 * Plays local ambient sound while the local player stands inside an obstacle's trigger area.
 * Entering raises a target volume, and Update moves the audio source's volume toward it. In random
 * mode, clips are scheduled at random delays and each playback schedules the next. Leaving the
 * area or the game ending fades the volume back to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleLocalSFXController : MonoBehaviour
{
    [SerializeField]
    protected AudioSource localAudioSource;

    [SerializeField]
    protected List<AudioClip> localAudioClips = new List<AudioClip>();

    [SerializeField]
    protected bool isRandom = true;
    [SerializeField]
    protected float minLocalAudioClipDelay = 2f;
    [SerializeField]
    protected float maxLocalAudioClipDelay = 8f;

    [SerializeField]
    protected ColliderTriggerManager localColliderTriggerManager;

    [SerializeField]
    protected float localAudioSourceDefaultVolume = 1f;
    [SerializeField]
    protected float changingLocalSFXVolumeDuration = 1f;

    float targetLocalSFXVolume = 0;

    private float RandomLocalAudioClipDelay
    {
        get
        {
            // The float overload of Random.Range can return any value from 2 to 8 seconds with the
            // defaults.
            return Random.Range(minLocalAudioClipDelay, maxLocalAudioClipDelay);
        }
    }

    void Update()
    {
        // The step is deltaTime divided by the duration, so with a 1-second duration a full fade
        // from 0 to 1 takes one second.
        localAudioSource.volume = Mathf.MoveTowards(localAudioSource.volume, targetLocalSFXVolume, Time.deltaTime / changingLocalSFXVolumeDuration);
    }

    /// <summary>
    /// Listeners are attached in Awake and removed in OnDestroy, so handlers stop once the object
    /// is destroyed.
    /// </summary>
    void Awake()
    {
        SetupAllEventsListeners();
    }

    void OnDestroy()
    {
        RemoveAllEventsListeners();
    }

    void SetupAllEventsListeners()
    {
        if (localColliderTriggerManager)
        {
            localColliderTriggerManager.onTriggerEnterEvent += OnLocalTriggerEnter;
            localColliderTriggerManager.onTriggerExitEvent += OnLocalTriggerExit;
        }
        SyvaNix.Common.MessageSystem.AttachListener<OnGameEndedMessage>(OnGameEnded);
    }
    void RemoveAllEventsListeners()
    {
        if (localColliderTriggerManager)
        {
            localColliderTriggerManager.onTriggerEnterEvent -= OnLocalTriggerEnter;
            localColliderTriggerManager.onTriggerExitEvent -= OnLocalTriggerExit;
        }
        SyvaNix.Common.MessageSystem.DetachListener<OnGameEndedMessage>(OnGameEnded);
    }

    void OnGameEnded(OnGameEndedMessage message)
    {
        // Only fades the volume; any scheduled random clip stays scheduled.
        targetLocalSFXVolume = 0;
    }
    void OnLocalTriggerEnter(Collider other)
    {
        PlayerController player = other.GetComponentInParent<PlayerController>();

        if (player && player.isMe)
        {
            if (localAudioClips != null && localAudioClips.Count > 0)
            {
                if (!AudioManager.IsMuteSFX)
                {
                    // The target follows the global SFX volume at the moment of entry; nothing
                    // changes when SFX is muted.
                    targetLocalSFXVolume = 1f * AudioManager.SfxVolume;
                    if (isRandom)
                    {
                        // Invoke takes the method name as a string, so renaming
                        // PlayRandomLocalAudioClip breaks this call and the cancel on exit.
                        Invoke("PlayRandomLocalAudioClip", RandomLocalAudioClipDelay);
                    }
                    else
                    {
                        localAudioSource.Play();
                    }
                }
            }
        }
    }

    void OnLocalTriggerExit(Collider other)
    {
        PlayerController player = other.GetComponentInParent<PlayerController>();

        if (player && player.isMe)
        {
            targetLocalSFXVolume = 0;
            if (isRandom)
            {
                CancelInvoke("PlayRandomLocalAudioClip");
            }
        }
    }

    void PlayRandomLocalAudioClip()
    {
        // The integer overload of Random.Range excludes its upper bound, so the index is always a
        // valid list position.
        int randomIndex = Random.Range(0, localAudioClips.Count);
        AudioClip randomClip = localAudioClips[randomIndex];
        // The one-shot is scaled by the source's current, possibly fading, volume; the method then
        // schedules itself again, until CancelInvoke on exit.
        localAudioSource.PlayOneShot(randomClip, localAudioSource.volume);

        Invoke("PlayRandomLocalAudioClip", RandomLocalAudioClipDelay);
    }
}
