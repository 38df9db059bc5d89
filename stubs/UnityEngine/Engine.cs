// Stand-in for the Unity engine's runtime: the scene's objects, the component lifecycle (Awake, OnEnable, Start,
// Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy), the frame loop, coroutines, Invoke, destruction, cloning and
// the wiring of a new component's unset serialized references, as a scene or prefab would set them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class InvokeEntry
        {
            internal readonly string methodName;
            internal float time;
            internal readonly float repeatRate;
            internal InvokeEntry(string methodName, float time, float repeatRate) { this.methodName = methodName; this.time = time; this.repeatRate = repeatRate; }
        }

        // How deep the wiring of unset serialized references goes below a component that is added.
        internal const int WiringDepth = 3;

        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> looseObjects = new List<Object>();
        private static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        private static float fixedAccumulator;

        internal static string pendingScene;
        internal static Action<string> sceneBuilder;

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.isDestroyed && !g.transform.root.gameObject.isAsset).ToList();
        internal static IEnumerable<Object> LooseObjects() => looseObjects.Where(o => !o.isDestroyed).ToList();

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void RegisterLoose(Object o) => looseObjects.Add(o);

        internal static int RootIndex(Transform t) => objects.Where(g => g.transform.parent == null).ToList().IndexOf(t.gameObject);

        // Components --------------------------------------------------------------------------------------------------

        internal static void AttachTransform(GameObject go, Type transformType)
        {
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.owner = go;
            go.components.Insert(0, t);
        }

        internal static Component AddComponent(GameObject go, Type type, int depth)
        {
            if (type == null || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform)) return ReplaceTransform(go);
                return go.transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req, depth);

            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = go;
            go.components.Add(component);
            // Wire fills unset serialized references, making child objects for Component and
            // GameObject fields and blank assets for other asset fields. Unity's AddComponent
            // makes no objects and leaves such references null until code or a scene sets them.
            Wire(component, depth);
            if (go.activeInHierarchy && component is Behaviour b) RefreshBehaviour(b);
            return component;
        }

        private static RectTransform ReplaceTransform(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform { owner = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.parentValue = old.parentValue;
            if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rt;
            foreach (Transform c in old.children) { c.parentValue = rt; rt.children.Add(c); }
            go.components[0] = rt;
            old.isDestroyed = true;
            return rt;
        }

        // Whether the engine serializes this field (public, or [SerializeField], and not [NonSerialized]).
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        // Sets unset serialized fields the way a scene or prefab would: a Component reference gets a child object named
        // after the field carrying that component; a GameObject reference an empty child; a field named like "...Prefab"
        // a detached inactive object (an asset); arrays and lists are empty; strings empty; serializable classes a new
        // instance; settings assets a blank instance; art a blank placeholder.
        internal static void Wire(object target, int depth)
        {
            Component owner = target as Component;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Engine).Assembly) continue;
                if (f.GetValue(target) is object existing && !(existing is Object o && o == null)) continue;
                object value = DefaultFor(f.FieldType, f.Name, owner, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        private static object DefaultFor(Type type, string fieldName, Component owner, int depth)
        {
            if (type == typeof(string)) return string.Empty;
            if (type == typeof(AnimationCurve)) return new AnimationCurve();
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
            {
                if (owner == null || depth >= WiringDepth) return null;
                if (typeof(Component).IsAssignableFrom(type) && (type.IsAbstract || type.IsInterface)) return null;
                bool prefab = fieldName.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase);
                bool rect = type == typeof(RectTransform) || owner.transform is RectTransform || NeedsRectTransform(type);
                var child = new GameObject(fieldName, rect ? new[] { typeof(RectTransform) } : new Type[0]);
                if (prefab) child.isAsset = true;
                else child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                return AddComponent(child, type, depth + 1);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (type.IsAbstract || depth >= WiringDepth) return null;
                var so = ScriptableObject.CreateInstance(type);
                so.name = fieldName;
                Wire(so, depth + 1);
                return so;
            }
            if (typeof(Object).IsAssignableFrom(type))
                return type.IsAbstract ? null : Resources.Placeholder(type, fieldName);
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != typeof(Engine).Assembly && depth < WiringDepth && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object instance = Activator.CreateInstance(type);
                WireData(instance, owner, depth + 1);
                return instance;
            }
            return null;
        }

        private static void WireData(object target, Component owner, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                object value = DefaultFor(f.FieldType, f.Name, owner, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        internal static bool NeedsRectTransform(Type type) =>
            type.GetCustomAttributes<RequireComponent>(true).Any(r => r.m_Type0 == typeof(RectTransform) || r.m_Type1 == typeof(RectTransform))
            || (Type.GetType("UnityEngine.EventSystems.UIBehaviour") is Type ui && ui.IsAssignableFrom(type));

        // Lifecycle ---------------------------------------------------------------------------------------------------

        internal static void RefreshActivation(GameObject go)
        {
            if (go == null) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b) RefreshBehaviour(b);
            foreach (Transform child in go.transform.children.ToArray())
                RefreshActivation(child.gameObject);
        }

        // Brings a behaviour's lifecycle in line with its object's activity and its enabled flag.
        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b.isDestroyed || b.owner == null) return;
            bool active = b.owner.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.isDestroyed) return;
            bool shouldRun = active && b.enabled && b.owner.activeInHierarchy;
            if (shouldRun && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
            else if (!shouldRun && b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
                if (!b.owner.activeInHierarchy && b is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo cached) && (cached == null || Fits(cached, value))) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AllInstance | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && Fits(m, value)) { found = m; break; }
            messageCache[(type, name)] = found;
            return found;
        }

        private static bool Fits(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return true;
            if (ps.Length != 1) return false;
            return value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value);
        }

        internal static void Call(Object b, string method)
        {
            MethodInfo m = FindMessage(b.GetType(), method, null);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object result = m.Invoke(b, null);
                if (result is IEnumerator routine && b is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        private static List<MonoBehaviour> Running() =>
            objects.Where(g => !g.isDestroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
                   .Where(b => b.enabledCalled && !b.isDestroyed).ToList();

        // One frame as the engine runs it.
        internal static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();

            fixedAccumulator += deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // Start runs only after this fixed-step loop, and FixedUpdate waits for started.
                // So a behaviour gets no FixedUpdate in the frame it starts, whereas Unity calls
                // Start before that frame's first FixedUpdate.
                foreach (MonoBehaviour b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }

            foreach (MonoBehaviour b in Running())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }

            foreach (MonoBehaviour b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");

            RunInvokes();
            RunCoroutines(false);

            foreach (MonoBehaviour b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");

            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour b in objects.Where(g => !g.isDestroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.invokes.Count > 0).ToList())
            {
                foreach (InvokeEntry entry in b.invokes.ToArray())
                {
                    if (b.isDestroyed || Time.time < entry.time || !b.invokes.Contains(entry)) continue;
                    if (entry.repeatRate > 0f) entry.time += entry.repeatRate; else b.invokes.Remove(entry);
                    MethodInfo m = FindMessage(b.GetType(), entry.methodName, null);
                    if (m == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + entry.methodName + " couldn't be called."); continue; }
                    try { m.Invoke(b, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            var owners = objects.Where(g => !g.isDestroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.coroutines.Count > 0).ToList();
            foreach (MonoBehaviour b in owners)
            {
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    if (c.IsDone || b.isDestroyed || !b.gameObject.activeInHierarchy) continue;
                    if (c.operation != null && c.wait == Coroutine.Wait.Operation && c.operation.isDone) c.operation.FireCompleted();
                    if (c.Ready(endOfFrame)) c.Advance();
                }
                b.coroutines.RemoveAll(c => c.IsDone);
            }
            AsyncOperations.Poll();
        }

        // Destruction ----------------------------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroys.Add((obj, Time.time + delay));

        private static void RunDestroys()
        {
            foreach (var entry in pendingDestroys.ToArray())
            {
                if (Time.time < entry.time) continue;
                pendingDestroys.Remove(entry);
                DestroyNow(entry.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.isDestroyed) return;
            // Given a Transform, this destroys the whole object the Transform sits on, while Unity
            // refuses to destroy a Transform and logs an error.
            if (obj is GameObject go) DestroyObject(go, true);
            else if (obj is Transform t) DestroyObject(t.gameObject, true);
            else if (obj is Component c) DestroyComponent(c);
            else obj.isDestroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invokes.Clear(); }
            }
            c.owner?.components.Remove(c);
            c.isDestroyed = true;
        }

        private static void DestroyObject(GameObject go, bool detach)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); if (b is MonoBehaviour mb) mb.StopAllCoroutines(); }
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject, false);
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invokes.Clear(); }
                c.isDestroyed = true;
            }
            if (detach && go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
            go.isDestroyed = true;
            objects.Remove(go);
        }

        // Hierarchy -------------------------------------------------------------------------------------------------------

        internal static void Reparent(Transform t, Transform newParent)
        {
            t.parentValue?.children.Remove(t);
            t.parentValue = newParent;
            newParent?.children.Add(t);
            if (newParent != null) t.gameObject.isAsset = false;
        }

        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? placement)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);

            // Not yet active while placed: its lifecycle starts once it is in place.
            bool activeSelf = clone.activeSelfValue;
            clone.activeSelfValue = false;
            if (parent != null)
            {
                Reparent(clone.transform, parent);
                if (worldPositionStays)
                {
                    clone.transform.position = source.transform.position;
                    clone.transform.rotation = source.transform.rotation;
                }
            }
            if (placement.HasValue)
            {
                clone.transform.position = placement.Value.position;
                clone.transform.rotation = placement.Value.rotation;
            }
            clone.activeSelfValue = activeSelf;
            RefreshActivation(clone);
            return clone;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.activeSelfValue = source.activeSelfValue;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            Transform st = source.transform, ct = go.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            if (st is RectTransform sr && ct is RectTransform cr)
            {
                cr.anchorMin = sr.anchorMin; cr.anchorMax = sr.anchorMax; cr.pivot = sr.pivot; cr.sizeDelta = sr.sizeDelta;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentValue = ct;
                ct.children.Add(childCopy.transform);
            }
            return go;
        }

        // Serialized fields are copied; references into the cloned tree point at the clones.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || f.IsLiteral || f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component)) continue;
                    if (f.DeclaringType.Assembly == typeof(Engine).Assembly ? IsEngineState(f) : !IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        private static bool IsEngineState(FieldInfo f) =>
            f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour) || f.IsInitOnly;

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth = 0)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                        return copy;
                    }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                        return copy;
                    }
                case var data when depth < 8 && IsSerializableData(data.GetType()):
                    {
                        object copy = Activator.CreateInstance(data.GetType(), true);
                        foreach (FieldInfo f in SerializedFields(data.GetType())) f.SetValue(copy, CopyValue(f.GetValue(data), map, depth + 1));
                        return copy;
                    }
                default: return value;
            }
        }

        // A [Serializable] class, or a game's [Serializable] struct (its references into the tree are mapped too).
        private static bool IsSerializableData(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? string.Empty).StartsWith("System")
            && (t.IsClass ? t.GetConstructor(AllInstance, null, Type.EmptyTypes, null) != null : t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly != typeof(Engine).Assembly);

        // Scenes -------------------------------------------------------------------------------------------------------------

        internal static void LoadScene(string name)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keptOnLoad && !g.isAsset && !g.isDestroyed).ToList())
                DestroyObject(go, true);
            SceneManagement.SceneManager.activeScene = new SceneManagement.Scene(name);
            // No scene data is read: the new scene's objects come only from sceneBuilder, and a
            // name it does not know gives an empty scene without error. Unity logs an error for a
            // scene that is not in the build.
            sceneBuilder?.Invoke(name);
        }

        // Clears everything (the host's fresh start and tests).
        internal static void Reset()
        {
            // Objects made by OnDisable/OnDestroy while tearing down are torn down too.
            while (objects.Count > 0)
                foreach (GameObject go in objects.Where(g => g.transform.parent == null || !objects.Contains(g.transform.parent.gameObject)).ToList()) DestroyObject(go, true);
            looseObjects.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
            fixedAccumulator = 0f;
            // Operations in flight end with the program they ran in.
            AsyncOperations.Clear();
        }
    }
}
