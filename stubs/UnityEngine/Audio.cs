// Stand-in for the Unity engine's audio (AudioSource, AudioListener): nothing is heard; a source keeps its settings
// and plays for its clip's length in engine time (unscaled), or until stopped.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float volumeValue = 1f;
        private bool playing, paused;
        private float start, pausedAt, oneShotsEnd;

        public AudioClip clip { get; set; }
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        private float Now => paused ? pausedAt : Time.unscaledTime;
        private float ClipSeconds => clip == null ? 0f : clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);

        // Seconds into the clip being played.
        public float time
        {
            get { return !playing || clip == null ? 0f : loop ? (Now - start) % ClipSeconds : Mathf.Min(Now - start, ClipSeconds); }
            set { start = Now - value; }
        }

        public bool isPlaying =>
            !paused && isActiveAndEnabled && ((playing && clip != null && (loop || Now - start < ClipSeconds)) || Time.unscaledTime < oneShotsEnd);

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = clip != null;
            paused = false;
            start = Time.unscaledTime;
        }

        public void PlayDelayed(float delay) { Play(); start += delay; }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            oneShotsEnd = Mathf.Max(oneShotsEnd, Time.unscaledTime + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
        }

        public void Stop() { playing = paused = false; oneShotsEnd = 0f; }

        public void Pause()
        {
            if (paused) return;
            paused = true;
            pausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            float gap = Time.unscaledTime - pausedAt;
            start += gap;
            if (oneShotsEnd > pausedAt) oneShotsEnd += gap;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.spatialBlend = 1f;
            source.Play();
            Destroy(go, clip.length);
        }

        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void OnDisable() => Stop();
    }

    public class AudioListener : Behaviour
    {
        private static float volumeValue = 1f;

        public static float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
        /// <summary>
        /// Setting this pauses nothing in this stub, unlike Unity, where it pauses every audio
        /// source that does not set ignoreListenerPause.
        /// </summary>
        public static bool pause { get; set; }
    }
}
