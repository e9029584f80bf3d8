// Stand-in for UnityEngine (Unity engine): Resources (files under the output's Resources/, JSON-built assets, blank placeholders) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static List<ScriptableObject> s_Created;
        static readonly HashSet<(Object, string)> s_KeptNull = new HashSet<(Object, string)>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string JsonPath(string path) => Path.Combine(Root, path + ".json");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (s_Cache.TryGetValue((path, type), out Object cached) && cached)
                return cached;
            if (typeof(Component).IsAssignableFrom(type) && File.Exists(JsonPath(path)))
                return s_Cache[(path, type)] = ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            var created = s_Created = new List<ScriptableObject>();
            Object result;
            Host.buildingAsset++;
            try
            {
                result = Build(path, type);
            }
            finally
            {
                Host.buildingAsset--;
                s_Created = null;
            }
            // 资源建好之后才发 Awake/OnEnable（字段已从 JSON 读入）
            foreach (ScriptableObject so in created)
                so.SendCreated();
            return s_Cache[(path, type)] = result;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Loads synchronously, so the asset is ready as soon as the request exists; in Unity
            // the request finishes over later frames.
            return new ResourceRequest { asset = Load(path, typeof(T)) };
        }

        public static void UnloadAsset(Object asset)
        {
            // Only drops cache entries, so the next Load builds a new object; the old object stays
            // usable.
            foreach (var key in s_Cache.Where(p => p.Value == asset).Select(p => p.Key).ToList())
                s_Cache.Remove(key);
        }

        internal static void ClearCache() => s_Cache.Clear();

        static Object Build(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string json = JsonPath(path);
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                string dir = Path.GetDirectoryName(Path.Combine(Root, path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            // Where Unity would load the asset stored at the path, this stub creates a concrete
            // component type whose name matches the path's last segment.
            if (type.IsAbstract && typeof(Component).IsAssignableFrom(type))
            {
                // 抽象类型：按路径末段找同名的具体组件（如 DLGUI/UILauncherPanel）
                Type named = FindType(name);
                if (named == null || named.IsAbstract || !type.IsAssignableFrom(named))
                    return null;
                type = named;
            }
            if (type.IsAbstract)
                return null;
            // Unity returns null when no asset exists at a path, but from here on this stub
            // creates a ScriptableObject, GameObject, component or blank object even without a
            // JSON file; only an abstract type or a missing text file gives null.
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = NewScriptableObject(type, name);
                if (File.Exists(json))
                    Serialization.ApplyJson(so, JObject.Parse(File.ReadAllText(json)), (n, t) => Reference(n, t, null));
                Placeholders(so, null, 0, new List<Type> { type });
                return so;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (File.Exists(json))
                    return BuildPrefab(name, JObject.Parse(File.ReadAllText(json)));
                GameObject go = new GameObject(name, typeof(RectTransform));
                if (type == typeof(GameObject))
                    return go;
                Component c = go.AddComponent(type);
                foreach (Component each in go.m_Components.ToArray())
                    Placeholders(each, go, 0, new List<Type> { each.GetType() });
                return c;
            }
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        static ScriptableObject NewScriptableObject(Type type, string name)
        {
            ScriptableObject so = ScriptableObject.Create(type);
            so.name = name;
            s_Created?.Add(so);
            return so;
        }

        // 预制体 JSON：{"components": [{"type": ..., "fields": {...}}], "children": [{"name": ..., "active": false（可选）, "position": [x, y, z]（可选，本地坐标）, ...}]}
        static GameObject BuildPrefab(string name, JObject json)
        {
            GameObject root = new GameObject(name);
            var fields = new List<(Component, JObject)>();
            BuildNode(root, json, fields);
            foreach (var (c, f) in fields)
            {
                Serialization.ApplyJson(c, f, (n, t) => Reference(n, t, c.gameObject));
                // JSON 里明写为 null 的引用留空（如按钮未设的定制音效）
                foreach (JProperty p in f.Properties().Where(x => x.Value.Type == JTokenType.Null))
                    s_KeptNull.Add((c, p.Name));
            }
            foreach (Component c in root.InChildren<Component>(true).ToList())
                Placeholders(c, c.gameObject, 0, new List<Type> { c.GetType() });
            s_KeptNull.RemoveWhere(k => fields.Exists(x => ReferenceEquals(x.Item1, k.Item1)));
            return root;
        }

        // 内联预制体：独立的资源 GameObject（预制体引用，不挂在树里）
        internal static Object Inline(JObject json, Type type)
        {
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                // 内联的其他资源（如动画剪辑）：字段取自 JSON
                Object asset = (Object)Activator.CreateInstance(type, true);
                Serialization.ApplyJson(asset, json, (n, t) => Reference(n, t, null));
                return asset;
            }
            GameObject go = BuildPrefab((string)json["name"] ?? type.Name, json);
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }

        static void BuildNode(GameObject go, JObject node, List<(Component, JObject)> fields)
        {
            foreach (JObject entry in node["components"] ?? new JArray())
            {
                Type t = FindType((string)entry["type"]);
                if (t == null)
                {
                    Debug.LogError("Resources: unknown component type " + entry["type"]);
                    continue;
                }
                Component c = go.GetComponent(t) ?? go.AddComponent(t);
                if (entry["fields"] is JObject f)
                    fields.Add((c, f));
            }
            foreach (JObject child in node["children"] ?? new JArray())
            {
                GameObject cg = new GameObject((string)child["name"]);
                cg.m_Transform.SetParentRaw(go.m_Transform);
                cg.m_ActiveSelf = (bool?)child["active"] ?? true;
                if (child["position"] is JArray p)
                    cg.m_Transform.localPosition = new Vector3((float)p[0], (float)p[1], (float)p[2]);
                BuildNode(cg, child, fields);
            }
        }

        static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type t))
                return t;
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try
                {
                    return a.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    return e.Types.Where(x => x != null).ToArray();
                }
            }).Where(x => typeof(Component).IsAssignableFrom(x)).ToList();
            t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name);
            return s_Types[name] = t;
        }

        // JSON 中按名字引用的对象：资源树中同名的 GameObject，否则新建空白占位
        static Object Reference(string name, Type type, GameObject owner)
        {
            if (name == null)
                return null;
            if (owner != null && (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject found = owner.m_Transform.root.gameObject.InChildren<Transform>(true).FirstOrDefault(t => t.name == name)?.gameObject;
                if (found != null)
                    return type == typeof(GameObject) || type == typeof(Object) ? found : found.GetComponent(type) ?? found.AddComponent(type);
            }
            return Placeholder(type, name, owner, 0, new List<Type>());
        }

        // 空白占位：null 的 UnityEngine.Object 字段各得一个按字段名命名的空白对象（带 RectTransform，界面代码也能用）
        static void Placeholders(Object target, GameObject owner, int depth, List<Type> path)
        {
            // Unity leaves unassigned object fields null, but this stub fills each such field with
            // a blank object named after the field, to a depth of three and skipping types already
            // on the path.
            foreach (var f in Serialization.Fields(target.GetType()))
            {
                // [HideInInspector] 字段由代码在运行时赋值，预制体里为空；名为 *Prefab 的字段引用的是另一个预制体：独立的资源，不挂在树里
                if (!typeof(Object).IsAssignableFrom(f.FieldType) || (Object)f.GetValue(target) || f.IsDefined(typeof(HideInInspector), true) || s_KeptNull.Contains((target, f.Name)))
                    continue;
                // 物体自身已有该类型的组件（如 RequireComponent 加上的，Transform 除外）时，字段指向它
                Component own = owner != null && typeof(Component).IsAssignableFrom(f.FieldType) && !typeof(Transform).IsAssignableFrom(f.FieldType) ? owner.GetComponent(f.FieldType) : null;
                if (own != null && own != target)
                    f.SetValue(target, own);
                else
                    f.SetValue(target, Placeholder(f.FieldType, f.Name, f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? null : owner, depth + 1, path));
            }
        }

        static Object Placeholder(Type type, string name, GameObject owner, int depth, List<Type> path)
        {
            if (type.IsAbstract || type == typeof(Object))
                return null;
            Object made;
            GameObject go = null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                go = new GameObject(name, typeof(RectTransform));
                if (owner != null)
                    go.m_Transform.SetParentRaw(owner.m_Transform);
                made = type == typeof(GameObject) ? go : (Object)go.GetComponent(type) ?? go.AddComponent(type);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                made = NewScriptableObject(type, name);
            else
            {
                made = (Object)Activator.CreateInstance(type, true);
                made.name = name;
            }
            if (made is GameObject || depth >= 3 || path.Contains(type))
                return made;
            var sub = new List<Type>(path) { type };
            if (go != null)
            {
                foreach (Component c in go.m_Components.ToArray())
                    Placeholders(c, go, depth, sub);
            }
            else
                Placeholders(made, null, depth, sub);
            return made;
        }
    }

    public partial class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) => m_Bytes = bytes;

        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
    }
}
