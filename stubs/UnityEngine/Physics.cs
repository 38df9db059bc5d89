// Stand-in for the Unity engine's 3D physics (Collider, BoxCollider, SphereCollider, CapsuleCollider, Rigidbody,
// Collision, RaycastHit, LayerMask, Physics): simple but real. Colliders are boxes aligned to the world axes (their
// bounds); rays and overlap queries test those boxes by layer; each fixed step moves the non-kinematic bodies by
// gravity, velocity and drag, stops them at solid colliders, and sends them OnCollision/OnTrigger Enter and Exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every Collider and Rigidbody created is kept in a static list, and destroyed ones are pruned
    /// on each query or step. Only boxes are compared, so spheres and capsules act as the boxes
    /// around them, unlike Unity, which uses the exact shapes.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        // The project's layers: the engine's built-in ones (0-5) and the game's (8 on).
        private static readonly string[] layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Touchable", "Human", "HumanIgnoreDisguise", "MeleeWeapon", "Obstacle", "Spectator", "2DUI", "UIAlertView",
        };

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < layers.Length ? layers[layer] ?? string.Empty : string.Empty;

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames ?? new string[0])
                if (NameToLayer(n) is int layer && layer >= 0) mask |= 1 << layer;
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity) { collider = other; this.relativeVelocity = relativeVelocity; }
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();

        public Collider() { all.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        // The centre of the shapes that have one (boxes, spheres, capsules), in the object's space.
        public Vector3 center { get; set; }
        public Rigidbody attachedRigidbody => owner != null ? GetComponentInParent<Rigidbody>() : null;

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
        public Bounds bounds => Physics.ToWorld(transform, LocalBounds);

        internal bool Live => !isDestroyed && enabled && owner != null && owner.activeInHierarchy;

        /// <summary>
        /// Both methods use the collider's box, so on a rotated box, a sphere or a capsule they
        /// give a different point from Unity, which uses the real shape.
        /// </summary>
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Physics.Hit(this, ray, maxDistance, out hitInfo);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * (2f * radius));
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds LocalBounds
        {
            get
            {
                Vector3 size = Vector3.one * (2f * radius);
                size[Mathf.Clamp(direction, 0, 2)] = Mathf.Max(height, 2f * radius);
                return new Bounds(center, size);
            }
        }
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        internal readonly HashSet<Collider> contacts = new HashSet<Collider>();

        public Rigidbody() { all.Add(this); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public float maxDepenetrationVelocity { get; set; } = 1e32f;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// This moves the body at once. Unity moves it during the next physics step, and for
        /// kinematic bodies it moves through the way with interpolation.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;
        public void MoveRotation(Quaternion rotation) => this.rotation = rotation;

        private Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);

        internal Collider[] Colliders() => GetComponentsInChildren<Collider>().Where(c => c.Live && c.attachedRigidbody == this).ToArray();
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        private const float ContactOffset = 0.01f;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        // A local box carried into world space: the world-aligned box around its eight corners.
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            var b = new Bounds(t.TransformPoint(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            return b;
        }

        private static List<Collider> Live()
        {
            Collider.all.RemoveAll(c => c.isDestroyed);
            return Collider.all.Where(c => c.Live).ToList();
        }

        private static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction q) =>
            Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers)));

        // Where a ray enters a collider's box (a ray starting inside it does not hit it, as in the engine).
        internal static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Bounds b = c.bounds;
            Vector3 o = ray.origin, d = ray.direction, normal = Vector3.zero;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > enter) { enter = t1; normal = Vector3.zero; normal[i] = -Mathf.Sign(d[i]); }
                exit = Mathf.Min(exit, t2);
            }
            if (enter > exit || enter < 0f || enter > maxDistance) return false;
            hit = new RaycastHit { point = ray.GetPoint(enter), normal = normal, distance = enter, collider = c };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Query(layerMask, q))
                if (Hit(c, ray, maxDistance, out RaycastHit h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray, out _, maxDistance, layerMask, q);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);

        /// <summary>
        /// The distance is measured to each collider's box, so a sphere collider counts as hit near
        /// its corners, where Unity's would not.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Query(layerMask, q).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();

        // One fixed step, run by the frame loop.
        internal static void Step(float dt)
        {
            Rigidbody.all.RemoveAll(b => b.isDestroyed);
            foreach (Rigidbody body in Rigidbody.all.ToArray())
            {
                if (body.isDestroyed || body.owner == null || !body.owner.activeInHierarchy) continue;
                // A kinematic body, moved by its transform, meets triggers only.
                if (body.isKinematic) { Contacts(body, new HashSet<Collider>(Overlapping(body, body.Colliders(), 0f).Where(c => c.isTrigger)), Vector3.zero); continue; }
                Collider[] own = body.Colliders();
                if (body.useGravity) body.velocity += gravity * dt;
                body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
                body.angularVelocity *= Mathf.Clamp01(1f - body.angularDrag * dt);
                Vector3 from = body.position, to = from + body.velocity * dt, impact = body.velocity;
                // What it already overlaps at the start does not stop it (it moves out of it).
                var inside = new HashSet<Collider>(Overlapping(body, own, 0f));
                Func<bool> blocked = () => body.detectCollisions && Overlapping(body, own, 0f).Any(c => !c.isTrigger && !inside.Contains(c));
                body.position = to;
                if (blocked())
                {
                    // Back to the last free point on the way, then at rest against what it hit.
                    float free = 0f, stop = 1f;
                    for (int i = 0; i < 8; i++)
                    {
                        float mid = (free + stop) * 0.5f;
                        body.position = Vector3.Lerp(from, to, mid);
                        if (blocked()) stop = mid; else free = mid;
                    }
                    body.position = Vector3.Lerp(from, to, free);
                    // A blocked body simply stops dead. Unlike Unity, there is no bounce, friction
                    // or sliding along the surface, and mass plays no part.
                    body.velocity = body.angularVelocity = Vector3.zero;
                }
                else if (body.angularVelocity.sqrMagnitude > 1e-8f)
                    body.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * Mathf.Rad2Deg * dt, body.angularVelocity.normalized) * body.rotation;
                // Only Enter and Exit are sent, when the contact set changes. Unity also sends
                // OnTriggerStay and OnCollisionStay every step while the contact lasts.
                Contacts(body, body.detectCollisions ? new HashSet<Collider>(Overlapping(body, own, ContactOffset)) : new HashSet<Collider>(), impact);
            }
        }

        private static IEnumerable<Collider> Overlapping(Rigidbody body, Collider[] own, float offset)
        {
            if (own.Length == 0) return Enumerable.Empty<Collider>();
            Bounds[] boxes = own.Select(c => { Bounds b = c.bounds; b.Expand(offset * 2f); return b; }).ToArray();
            return Live().Where(c => c.attachedRigidbody != body && boxes.Any(b => b.Intersects(c.bounds))).ToList();
        }

        private static void Contacts(Rigidbody body, HashSet<Collider> now, Vector3 velocity)
        {
            foreach (Collider c in now.Where(c => !body.contacts.Contains(c)).ToList()) Send(body, c, "Enter", velocity);
            foreach (Collider c in body.contacts.Where(c => !now.Contains(c)).ToList()) Send(body, c, "Exit", velocity);
            body.contacts.Clear();
            body.contacts.UnionWith(now);
        }

        private static void Send(Rigidbody body, Collider other, string phase, Vector3 velocity)
        {
            // The body's first collider is reported to the other object as the one that touched,
            // even when another of its colliders did. Unity reports the collider actually in
            // contact.
            Collider mine = body.GetComponentInChildren<Collider>();
            if (other.isDestroyed || mine == null) return;
            if (other.isTrigger || mine.isTrigger)
            {
                body.gameObject.SendMessage("OnTrigger" + phase, other, SendMessageOptions.DontRequireReceiver);
                if (!other.isDestroyed) other.gameObject.SendMessage("OnTrigger" + phase, mine, SendMessageOptions.DontRequireReceiver);
                return;
            }
            Vector3 relative = velocity - (other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero);
            body.gameObject.SendMessage("OnCollision" + phase, new Collision(other, relative), SendMessageOptions.DontRequireReceiver);
            if (!other.isDestroyed) other.gameObject.SendMessage("OnCollision" + phase, new Collision(mine, -relative), SendMessageOptions.DontRequireReceiver);
        }
    }
}
