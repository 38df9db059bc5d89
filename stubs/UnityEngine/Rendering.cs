// Stand-in for the Unity engine's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter), particle systems
// and Gizmos: nothing is drawn; they keep their materials, flags and particles, and bounds are computed for real.
using System.Collections.Generic;

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Reading mesh returns the assigned shared mesh itself, whereas Unity gives this filter
        /// its own copy of the shared mesh on first read. A new mesh is made only when none is
        /// assigned.
        /// </summary>
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh { name = name }); } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        private Material[] shared;
        private bool instanced;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only the enabled flag and the object's active state count here. In Unity this reports
        /// whether any camera currently sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        /// <summary>
        /// The name and the ID are stored separately, whereas in Unity setting one also changes the
        /// other.
        /// </summary>
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; } = true;

        private Material[] Shared => shared ?? (shared = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } });

        public Material sharedMaterial
        {
            get { return Shared.Length > 0 ? Shared[0] : null; }
            set { shared = new[] { value }; instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared.Clone(); }
            set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = false; }
        }

        // The first read makes this renderer's own copies of its materials, as the engine does.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = System.Array.ConvertAll(Shared, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Material material
        {
            get { Material[] all = materials; return all.Length > 0 ? all[0] : null; }
            set { sharedMaterial = value; instanced = true; }
        }

        protected virtual Mesh BoundsMesh => GetComponent<MeshFilter>()?.sharedMesh;

        // The mesh's box in world space; without a mesh, an empty box at the object's position.
        public Bounds bounds => BoundsMesh is Mesh m ? Physics.ToWorld(transform, m.bounds) : new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        protected override Mesh BoundsMesh => sharedMesh;
    }

    public class ParticleSystemRenderer : Renderer { }

    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    // Emits particles only through Emit; particles age in engine time and are dropped when their lifetime is over.
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this(constant, constant) { mode = ParticleSystemCurveMode.Constant; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct Particle
        {
            internal float born;
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float remainingLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
        }

        // The modules are views on their particle system, as in the engine: setting a copy's property sets the system's.
        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public MinMaxCurve startDelay { get { return ps.startDelay; } set { ps.startDelay = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
            public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = Mathf.Max(0, value); } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return ps.rateOverTime.constant; } set { ps.rateOverTime = value; } }
        }

        private float duration = 5f, simulationSpeed = 1f, started;
        private bool loop = true, playOnAwake = true, emissionEnabled = true, playing, paused;
        private MinMaxCurve startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, rateOverTime = 10f;
        private int maxParticles = 1000;
        private readonly List<Particle> particles = new List<Particle>();

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public bool isPlaying => playing && !paused && (loop || Time.time - started < duration + startDelay.constant + startLifetime.constantMax);
        public bool isPaused => paused;
        public bool isStopped => !isPlaying && !paused;
        public bool isEmitting => isPlaying && emissionEnabled && (loop || Time.time - started < duration + startDelay.constant);
        public int particleCount { get { Age(); return particles.Count; } }
        public float time => playing ? Time.time - started : 0f;

        private IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.playing || !ps.isPlaying) ps.started = Time.time;
                ps.playing = true;
                ps.paused = false;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.playing = ps.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.particles.Clear();
            }
        }

        public void Pause(bool withChildren = true) { foreach (ParticleSystem ps in Systems(withChildren)) ps.paused = ps.playing; }

        public void Clear(bool withChildren = true) { foreach (ParticleSystem ps in Systems(withChildren)) ps.particles.Clear(); }

        public void Emit(int count)
        {
            Age();
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle
                {
                    born = Time.time, position = transform.position, velocity = transform.forward * startSpeed.constant,
                    startLifetime = startLifetime.constant, remainingLifetime = startLifetime.constant, startSize = startSize.constant,
                    startColor = new Color32(255, 255, 255, 255)
                });
        }

        private void Age()
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                // Only the remaining lifetime is updated, so particles stay where Emit put them,
                // whereas Unity's simulation moves each particle by its velocity.
                Particle p = particles[i];
                p.remainingLifetime = p.startLifetime - (Time.time - p.born);
                if (p.remainingLifetime <= 0f) particles.RemoveAt(i); else particles[i] = p;
            }
        }

        public int GetParticles(Particle[] buffer)
        {
            Age();
            int n = Mathf.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            for (int i = 0; i < size && i < buffer.Length && i < maxParticles; i++)
            {
                Particle p = buffer[i];
                p.born = Time.time - (p.startLifetime - p.remainingLifetime);
                particles.Add(p);
            }
        }
    }

    // Editor drawing aids: nothing is drawn; the colour and matrix are kept.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
