using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects: 2D ones on the manager's own sources, positioned ones at a transform. Clips are
/// loaded from Resources by name once and kept in the clip cache. A muted game plays none; the
/// effects volume scales every effect played with the default volume (-1).
/// </summary>
public class AudioManager : MonoBehaviour
{
	private const string MUTE_SFX_PREFS_KEY = "AudioManager_MuteSFX";
	private const string SFX_VOLUME_PREFS_KEY = "AudioManager_SfxVolume";

	private static AudioManager instance;

	public Dictionary<string, AudioClip> AudioClipCache = new Dictionary<string, AudioClip>();

	private readonly List<AudioSource> sources2d = new List<AudioSource>();

	public static AudioManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<AudioManager>();
				if (instance == null)
				{
					GameObject manager = new GameObject(typeof(AudioManager).Name);
					DontDestroyOnLoad(manager);
					instance = manager.AddComponent<AudioManager>();
				}
			}

			return instance;
		}
	}

	public static bool IsMuteSFX
	{
		get { return PlayerPrefs.GetInt(MUTE_SFX_PREFS_KEY, 0) == 1; }
		set { PlayerPrefs.SetInt(MUTE_SFX_PREFS_KEY, value ? 1 : 0); }
	}

	public static float SfxVolume
	{
		get { return PlayerPrefs.GetFloat(SFX_VOLUME_PREFS_KEY, 1f); }
		set { PlayerPrefs.SetFloat(SFX_VOLUME_PREFS_KEY, Mathf.Clamp01(value)); }
	}

	private AudioClip GetClip(string clipName)
	{
		AudioClip clip;
		if (string.IsNullOrEmpty(clipName))
		{
			return null;
		}

		if (!AudioClipCache.TryGetValue(clipName, out clip) || clip == null)
		{
			clip = Resources.Load<AudioClip>(clipName);
			AudioClipCache[clipName] = clip;
		}

		return clip;
	}

	private static float VolumeFor(float volume)
	{
		return volume < 0f ? SfxVolume : volume;
	}

	// A free 2D source, or a new one.
	private AudioSource Free2dSource()
	{
		AudioSource source = sources2d.Find(s => s != null && !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.spatialBlend = 0f;
			sources2d.Add(source);
		}

		return source;
	}

	public static void PlaySfx2dClip(string clipName, float delay = 0f, float volume = -1f)
	{
		if (IsMuteSFX)
		{
			return;
		}

		AudioClip clip = Instance.GetClip(clipName);
		if (clip == null)
		{
			return;
		}

		AudioSource source = Instance.Free2dSource();
		source.clip = clip;
		source.volume = VolumeFor(volume);
		source.PlayDelayed(delay);
	}

	public static void PlaySfxClip(AudioClip clip)
	{
		PlaySfxClip(clip, -1f, null);
	}

	/// <summary>
	/// Plays the clip at the transform's position (2D when there is none) on a source that is
	/// removed when the clip ends.
	/// </summary>
	public static void PlaySfxClip(AudioClip clip, float volume, Transform target, float delay = 0f)
	{
		if (IsMuteSFX || clip == null)
		{
			return;
		}

		GameObject sourceObject = new GameObject("Sfx_" + clip.name);
		if (target != null)
		{
			sourceObject.transform.position = target.position;
		}

		AudioSource source = sourceObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = clip;
		source.volume = VolumeFor(volume);
		source.spatialBlend = target != null ? 1f : 0f;
		source.PlayDelayed(delay);
		Destroy(sourceObject, delay + clip.length);
	}

	public static void PlaySfxClip(string clipName, Transform target, float delay, float volume)
	{
		PlaySfxClip(Instance.GetClip(clipName), volume, target, delay);
	}
}
