// Stand-in for the Unity engine's animation: Animator (it keeps its parameters and the state played, and plays no
// motion), AnimatorStateInfo, StateMachineBehaviour, RuntimeAnimatorController, the legacy Animation, AnimationClip,
// and AnimationCurve/Keyframe, which evaluate for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// The list is always empty in this stub, while Unity gives the clips that the controller
        /// uses.
        /// </summary>
        public AnimationClip[] animationClips => new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float start;
        internal float speedValue;

        public int shortNameHash => hash;
        public int fullPathHash => Animator.StringToHash("Base Layer." + Animator.NameOf(hash));
        public int nameHash => fullPathHash;
        /// <summary>
        /// Length is always 1 and loop is always false here, whatever was played, while Unity takes
        /// both from the state's clip.
        /// </summary>
        public float length => 1f;
        public float speed => speedValue;
        public bool loop => false;
        public float normalizedTime => hash == 0 ? 0f : (Time.time - start) * speedValue / length;
        public bool IsName(string name) => Animator.StringToHash(name) == hash || Animator.StringToHash(name) == fullPathHash;
        /// <summary>
        /// No state has a tag in this stub, so IsTag is false for every tag, while Unity compares
        /// it with the tag set on the state.
        /// </summary>
        public bool IsTag(string tag) => false;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Parameters are taken by any name (the controller asset that would list them is not there). As in the engine, an
    // animator on an inactive object ignores them, and turning it off resets them and its state.
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private AnimatorStateInfo state;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController { name = "Controller" };
        public bool isInitialized => isActiveAndEnabled && runtimeAnimatorController != null;

        // FNV-1a: the same name gives the same hash on every run.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? string.Empty) h = (h ^ c) * 16777619;
            lock (names) names[(int)h] = name;
            return (int)h;
        }

        internal static string NameOf(int hash) { lock (names) return names.TryGetValue(hash, out string n) ? n : hash.ToString(); }

        private bool Live(int id)
        {
            if (isInitialized) return true;
            Debug.LogWarning("Animator is not playing an AnimatorController (" + name + ", " + NameOf(id) + ")");
            return false;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// A set trigger stays set until ResetTrigger or Rebind, since no transitions run to
        /// consume it as they do in Unity.
        /// </summary>
        public void SetTrigger(int id) { if (Live(id)) triggers.Add(id); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => triggers.Remove(id);
        internal bool IsTriggerSet(string name) => triggers.Contains(StringToHash(name));

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) { if (Live(id)) bools[id] = value; }
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) { if (Live(id)) floats[id] = value; }
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0f;

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) { if (Live(id)) ints[id] = value; }
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => ints.TryGetValue(id, out int v) ? v : 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);

        /// <summary>
        /// The layer is ignored, and an infinite time starts the state at zero, while in Unity
        /// negative infinity keeps the current time.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            if (!Live(stateNameHash)) return;
            float t = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
            state = new AnimatorStateInfo { hash = stateNameHash, start = Time.time - t / (speed != 0f ? speed : 1f), speedValue = speed };
        }

        /// <summary>
        /// One state is kept for all layers, so every layer index gives the last state played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;

        public void Rebind()
        {
            triggers.Clear(); bools.Clear(); floats.Clear(); ints.Clear();
            state = default;
        }

        private void OnDisable() => Rebind();
    }

    // The legacy animation component: it plays its clips by name for their length (or until stopped if they loop).
    public class Animation : Behaviour
    {
        private string playing;
        private float start;

        public AnimationClip clip { get; set; } = new AnimationClip { name = "Clip", legacy = true };
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public bool isPlaying => playing != null && isActiveAndEnabled
            && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || clip == null || clip.isLooping || Time.time - start < clip.length);

        public bool IsPlaying(string name) => isPlaying && playing == name;

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string animation)
        {
            if (!isActiveAndEnabled || string.IsNullOrEmpty(animation)) return false;
            // Any non-empty name counts as playing, even with no clip of that name, while Unity's
            // Play gives false for an unknown animation.
            playing = animation;
            start = Time.time;
            return true;
        }

        public void Stop() => playing = null;
        public void Stop(string name) { if (playing == name) playing = null; }

        private void OnEnable() { if (playAutomatically && clip != null) Play(); }
        private void OnDisable() => Stop();
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time, m_Value, m_InSlope, m_OutSlope;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InSlope = inTangent; m_OutSlope = outTangent; }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InSlope; } set { m_InSlope = value; } }
        public float outTangent { get { return m_OutSlope; } set { m_OutSlope = value; } }
    }

    // A curve through keys: cubic Hermite between neighbours (an infinite tangent holds the value), clamped outside.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Curve.ToArray(); }
            set { m_Curve = new List<Keyframe>(value ?? new Keyframe[0]); m_Curve.Sort((a, b) => a.time.CompareTo(b.time)); }
        }

        public int length => m_Curve.Count;
        public Keyframe this[int index] => m_Curve[index];
        /// <summary>
        /// Evaluate always clamps outside the keys, whatever these modes say, while Unity loops or
        /// ping-pongs when they ask for it.
        /// </summary>
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        public int AddKey(Keyframe key)
        {
            if (m_Curve.Exists(k => k.time == key.time)) return -1;
            int i = m_Curve.FindIndex(k => k.time > key.time);
            if (i < 0) i = m_Curve.Count;
            m_Curve.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            if (m_Curve.Count == 0) return 0f;
            if (time <= m_Curve[0].time) return m_Curve[0].value;
            Keyframe last = m_Curve[m_Curve.Count - 1];
            if (time >= last.time) return last.value;
            int i = m_Curve.FindIndex(k => k.time > time);
            Keyframe a = m_Curve[i - 1], b = m_Curve[i];
            float dt = b.time - a.time;
            if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
    }
}
