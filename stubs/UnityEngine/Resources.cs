// Stand-in for Unity's UnityEngine.Resources: loads from the Resources/ folder beside the game's assembly.
// A prefab is a JSON file "<path>.prefab.json": {"name": "...", "active": true, "layer": 0,
// "components": ["UILabel", {"type": "UILabel", "text": "..."}, ...], "children": [...]};
// a component given as an object has its fields or properties set from the other keys (a component member
// from the name of the prefab's object that holds it).
// Any other file "<path>.<ext>" is a TextAsset. Textures, fonts and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    /// <summary>
    /// Assets come from files under Root and are cached by requested type and path. Textures, fonts
    /// and audio clips are blank objects made whether or not a file exists, where Unity gives null
    /// for a missing asset. Any requested type other than those, Object, GameObject or TextAsset
    /// gives null, where Unity loads assets of any type.
    /// </summary>
    public static class Resources {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        // The folder named by the setting RESOURCES_PATH, else Resources/ beside the program.
        static string Root {
            get {
                string path = Environment.GetEnvironmentVariable("RESOURCES_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
            }
        }

        public static Object Load(string path) {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type) {
            string key = type.Name + ":" + path;
            if (s_loaded.TryGetValue(key, out Object cached) && cached) return cached;
            Object asset = Read(path, type);
            if (asset != null) s_loaded[key] = asset;
            return asset;
        }

        // A new start loads every asset afresh.
        internal static void Forget() {
            s_loaded.Clear();
        }

        /// <summary>
        /// This only drops the cache entry and leaves the asset as it was, whereas Unity frees the
        /// asset's memory.
        /// </summary>
        public static void UnloadAsset(Object asset) {
            foreach (var pair in new List<KeyValuePair<string, Object>>(s_loaded)) {
                if (ReferenceEquals(pair.Value, asset)) s_loaded.Remove(pair.Key);
            }
        }

        static Object Read(string path, Type type) {
            string name = Path.GetFileName(path);
            if (type == typeof(Texture) || type == typeof(Font) || type == typeof(AudioClip)) {
                var blank = (Object)Activator.CreateInstance(type);
                blank.name = name;
                return blank;
            }
            string file = Path.Combine(Root, path);
            if ((type == typeof(Object) || type == typeof(GameObject)) && File.Exists(file + ".prefab.json")) {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".prefab.json"))) {
                    GameObject root = Build(doc.RootElement, null);
                    foreach (Action<GameObject> link in s_links) link(root);
                    s_links.Clear();
                    return root;
                }
            }
            if (type != typeof(Object) && type != typeof(TextAsset)) return null;
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*")) {
                if (!f.EndsWith(".prefab.json")) return new TextAsset(name, File.ReadAllBytes(f));
            }
            return null;
        }

        static GameObject Build(JsonElement node, Transform parent) {
            var go = new GameObject(Text(node, "name", "GameObject"), false);
            if (node.TryGetProperty("active", out JsonElement active)) go.m_active_self = active.GetBoolean();
            if (node.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (parent != null) {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            if (node.TryGetProperty("components", out JsonElement comps)) {
                foreach (JsonElement comp in comps.EnumerateArray()) {
                    string type_name = comp.ValueKind == JsonValueKind.String ? comp.GetString() : Text(comp, "type", null);
                    Type type = FindType(type_name);
                    if (type == null) throw new UnityException("Prefab " + go.name + ": no component type " + type_name);
                    var c = (Component)Activator.CreateInstance(type, true);
                    go.Attach(c);
                    if (comp.ValueKind == JsonValueKind.Object) SetMembers(c, comp);
                }
            }
            if (node.TryGetProperty("children", out JsonElement children)) {
                foreach (JsonElement child in children.EnumerateArray()) Build(child, go.transform);
            }
            return go;
        }

        static string Text(JsonElement node, string key, string otherwise) {
            return node.TryGetProperty(key, out JsonElement v) ? v.GetString() : otherwise;
        }

        // Members that refer to another object of the prefab, set once the whole prefab is built.
        static readonly List<Action<GameObject>> s_links = new List<Action<GameObject>>();

        static void SetMembers(Component c, JsonElement values) {
            foreach (JsonProperty p in values.EnumerateObject()) {
                if (p.Name == "type") continue;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo prop = c.GetType().GetProperty(p.Name, flags);
                FieldInfo field = prop != null && prop.CanWrite ? null : c.GetType().GetField(p.Name, flags);
                if (field == null && (prop == null || !prop.CanWrite)) throw new UnityException(c.GetType().Name + " has no member " + p.Name);
                Type type = field != null ? field.FieldType : prop.PropertyType;
                Action<object> set = v => { if (field != null) field.SetValue(c, v); else prop.SetValue(c, v); };
                if (typeof(Component).IsAssignableFrom(type) && p.Value.ValueKind == JsonValueKind.String) {
                    // a component of the prefab's object of that name
                    string node = p.Value.GetString();
                    s_links.Add(root => set(Engine.Subtree(root).First(go => go.name == node).GetComponent(type)));
                } else {
                    set(Convert(p.Value, type));
                }
            }
        }

        static object Convert(JsonElement v, Type type) {
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            if (v.ValueKind != JsonValueKind.Array || !type.IsValueType) return JsonSerializer.Deserialize(v.GetRawText(), type);
            // A vector or colour is an array of its numbers, in the order of its fields.
            object value = Activator.CreateInstance(type);
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < fields.Length && i < v.GetArrayLength(); i++) fields[i].SetValue(value, v[i].GetSingle());
            return value;
        }

        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        static Type FindType(string name) {
            if (s_types.TryGetValue(name, out Type found)) return found;
            LoadReferences();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                foreach (Type t in SafeTypes(a)) {
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t) && (t.Namespace == null || found == null)) found = t;
                }
            }
            s_types[name] = found;
            return found;
        }

        // Loads the assemblies that the loaded ones reference, so that the game's component types can be found.
        static void LoadReferences() {
            var seen = new HashSet<string>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0) {
                Assembly a = queue.Dequeue();
                if (!seen.Add(a.FullName)) continue;
                foreach (AssemblyName r in a.GetReferencedAssemblies()) {
                    if (seen.Contains(r.FullName)) continue;
                    try {
                        queue.Enqueue(Assembly.Load(r));
                    } catch (IOException) {
                    }
                }
            }
        }

        static Type[] SafeTypes(Assembly a) {
            try {
                return a.GetTypes();
            } catch (ReflectionTypeLoadException e) {
                return Array.FindAll(e.Types, t => t != null);
            }
        }
    }
}
