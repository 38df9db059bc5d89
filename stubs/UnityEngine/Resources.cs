// Stand-in for the Unity engine's Resources: prefabs are built from the prefab list in the game's Resources folder
// ("path = ComponentType, ComponentType" a line, their serialized fields from "<path>.json"), settings assets
// (ScriptableObject, of the class its data file names as "m_Script" when it does) and text from their data files there,
// and art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static Dictionary<string, string[]> prefabList;

        // The game's Resources folder, copied beside the program.
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly Type[] artTypes = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Shader), typeof(Font), typeof(Mesh) };

        private static Dictionary<string, string[]> PrefabList
        {
            get
            {
                if (prefabList != null) return prefabList;
                prefabList = new Dictionary<string, string[]>(StringComparer.Ordinal);
                string file = Path.Combine(Root, "prefabs.txt");
                if (File.Exists(file))
                    foreach (string raw in File.ReadAllLines(file))
                    {
                        string line = raw.Trim();
                        int eq = line.IndexOf('=');
                        if (line.Length == 0 || line.StartsWith("#") || eq < 0) continue;
                        prefabList[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                    }
                return prefabList;
            }
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object result = Build(path, type);
            if (result != null) loaded[key] = result;
            return result;
        }

        private static Object Build(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                GameObject prefab = BuildPrefab(path);
                if (prefab != null) return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
                if (type != typeof(Object)) return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string json = ReadData(path, ".json");
                if (json == null) return null;
                // The asset's own class, when its data file names it ("m_Script") and it is of the type asked for.
                Type script = System.Text.Json.Nodes.JsonNode.Parse(json)?["m_Script"] is System.Text.Json.Nodes.JsonNode name ? FindType((string)name) : null;
                ScriptableObject so = ScriptableObject.CreateInstance(script != null && type.IsAssignableFrom(script) ? script : type);
                so.name = Path.GetFileName(path);
                // A reference to an asset (a prefab, a sprite, ...) is written as its Resources path.
                ReadFields(json, so, Load);
                return so;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string text = ReadData(path, ".txt", ".json", ".bytes", ".xml", ".csv");
                if (text != null) return new TextAsset(text) { name = Path.GetFileName(path) };
                if (type == typeof(TextAsset)) return null;
            }
            if (artTypes.Any(a => a.IsAssignableFrom(type))) return Placeholder(type, Path.GetFileName(path));
            return null;
        }

        private static string ReadData(string path, params string[] extensions)
        {
            foreach (string ext in extensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return File.ReadAllText(file);
            }
            return null;
        }

        private static GameObject BuildPrefab(string path)
        {
            if (!PrefabList.TryGetValue(path, out string[] componentNames)) return null;
            var types = componentNames.Select(FindType).ToArray();
            bool rect = types.Any(t => t == typeof(RectTransform) || (t != null && Engine.NeedsRectTransform(t)));
            var go = new GameObject(Path.GetFileName(path), rect ? new[] { typeof(RectTransform) } : new Type[0]) { isAsset = true };
            foreach (var (name, t) in componentNames.Zip(types))
            {
                if (t == null) Debug.LogError("Resources: prefab " + path + " names an unknown component " + name);
                else go.AddComponent(t);
            }
            // Lines "path/child/..." set out the prefab's inside: each object on the way is the prefab's own of that name
            // (wherever the wiring put it) or a new one, moved under the one before, and gets the components listed.
            foreach (var inner in PrefabList.Where(p => p.Key.StartsWith(path + "/")).OrderBy(p => p.Key.Length))
            {
                Transform parent = Inside(go, inner.Key.Substring(path.Length + 1));
                foreach (Type t in inner.Value.Select(FindType))
                    if (t != null && parent.GetComponent(t) == null) parent.gameObject.AddComponent(t);
            }
            // A data file "<path>.json" holds serialized fields, by component type name: {"Type": {"field": value}}.
            // A reference to an object or component is the path of an object inside the prefab (made as above, the
            // component added if missing); other assets are Resources paths.
            string data = ReadData(path, ".json");
            if (data != null)
                using (var doc = System.Text.Json.JsonDocument.Parse(data))
                    foreach (var property in doc.RootElement.EnumerateObject())
                    {
                        Component c = go.GetComponent(FindType(property.Name));
                        if (c == null) { Debug.LogError("Resources: prefab " + path + " has no " + property.Name); continue; }
                        ReadFields(property.Value.GetRawText(), c, (p, t) => t == typeof(GameObject) ? Inside(go, p).gameObject
                            : typeof(Transform).IsAssignableFrom(t) ? Inside(go, p)
                            : typeof(Component).IsAssignableFrom(t) ? Inside(go, p).GetComponent(t) ?? Inside(go, p).gameObject.AddComponent(t)
                            : Load(p, t));
                    }
            return go;
        }

        private static void ReadFields(string json, object target, Func<string, Type, Object> references)
        {
            var before = JsonUtility.AssetReference;
            JsonUtility.AssetReference = references;
            try { JsonUtility.FromJsonOverwrite(json, target); }
            finally { JsonUtility.AssetReference = before; }
        }

        // The object at a path inside a prefab: each one on the way is a child of that name of the one before, else the
        // prefab's own of that name wherever the wiring put it (moved under the one before), else a new one; "." is the
        // prefab itself. Names of objects made this way had best be unique in the prefab.
        private static Transform Inside(GameObject go, string relative)
        {
            Transform parent = go.transform;
            if (relative == ".") return parent;
            foreach (string part in relative.Split('/'))
            {
                Transform t = parent.children.FirstOrDefault(c => c.name == part);
                if (t == null) t = go.GetComponentsInChildren<Transform>(true).FirstOrDefault(c => c != go.transform && c.name == part);
                if (t == null) t = new GameObject(part).transform;
                t.SetParent(parent, false);
                parent = t;
            }
            return parent;
        }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name, false);
                if (t != null) return t;
            }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                Type t = types.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
                if (t != null) return t;
            }
            return null;
        }

        // A blank asset of an art or sound type, named as asked.
        internal static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(1, 1);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (type == typeof(Shader)) return Shader.Find(name);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        // Every prefab listed under the folder, or every data file in it for a settings type.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = path.TrimEnd('/') + "/";
            var found = new List<Object>();
            if (systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(Object))
                foreach (string p in PrefabList.Keys.Where(k => k.StartsWith(prefix) || k == path))
                    if (Load(p, systemTypeInstance) is Object o) found.Add(o);
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                string dir = Path.Combine(Root, path);
                if (Directory.Exists(dir))
                    foreach (string file in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                        if (Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)).Replace('\\', '/'), systemTypeInstance) is Object o) found.Add(o);
            }
            Array result = Array.CreateInstance(systemTypeInstance, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) loaded.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        internal static void Reset() { loaded.Clear(); prefabList = null; }
    }
}
