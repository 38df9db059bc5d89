// Stand-in for the Unity engine's base object (UnityEngine.Object): names, instantiation, destruction, lookup and the
// engine's null rule (a destroyed object equals null).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets an id from a shared counter and a name, and copying, timed destruction and
    /// the scene list are handed to Engine.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        private string objectName = string.Empty;

        internal bool isDestroyed;

        public HideFlags hideFlags { get; set; }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? string.Empty; }
        }

        public int GetInstanceID() => instanceId;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.isDestroyed;
            bool yNull = y is null || y.isDestroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.isDestroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && isDestroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Instantiation -------------------------------------------------------------------------------------------

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, (position, rotation));
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, (position, rotation));

        private static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? placement)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                // Objects other than GameObjects and components are copied with MemberwiseClone,
                // so lists, arrays and other reference-type fields stay shared with the original.
                // Unity's Instantiate copies their serialized fields into new ones.
                Object copy = original is Material m ? new Material(m) : (Object)original.MemberwiseClone();
                copy.RenewIdentity(original.name + "(Clone)");
                return copy;
            }

            GameObject clone = Engine.CloneHierarchy(sourceObject, parent, worldPositionStays, placement);
            if (original is GameObject) return clone;
            int index = sourceObject.components.IndexOf((Component)original);
            return clone.components[index];
        }

        private void RenewIdentity(string newName)
        {
            typeof(Object).GetField(nameof(instanceId), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(this, ++nextInstanceId);
            objectName = newName;
            isDestroyed = false;
        }

        // Destruction ---------------------------------------------------------------------------------------------

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// The allowDestroyingAssets flag is ignored here. Unity refuses to destroy an asset unless
        /// it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj == null) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object here marks its whole root as kept. Unity applies DontDestroyOnLoad
            // only to root GameObjects and warns for a child.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        // Lookup ----------------------------------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        // Active scene objects only, as in the engine. The array's element type is the type asked for.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (Object o in Engine.LooseObjects())
                if (type.IsInstanceOfType(o)) found.Add(o);
            Array result = Array.CreateInstance(type.IsSubclassOf(typeof(Object)) || type == typeof(Object) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }
}
