// Stand-in for UnityEngine (Unity engine): Unity's serialization rules (serialized fields, empty defaults, JSON values) and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nesting stops after 7 levels in this stub, while Unity's serializer goes down to a depth
        /// limit of 10.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // Unity 的规则：public 或 [SerializeField] 的实例字段，非 [NonSerialized]/readonly，类型可序列化
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    // Only public or [SerializeField] fields are picked here; Unity also
                    // serializes fields marked [SerializeReference], including ones of interface
                    // or abstract type.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType))
                        list.Add(f);
                }
            }
            return s_Fields[type] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray && t.GetArrayRank() == 1 || IsList(t))
            {
                Type e = ElementType(t);
                return !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            return IsPlain(t);
        }

        // [Serializable] 的普通类或结构（非 System 命名空间、非委托、非抽象）
        static bool IsPlain(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // 序列化器给出的空值：null 的字符串/数组/列表/可序列化类变为空的实例
        internal static void FillEmpty(object obj, int depth = 0)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t))
                    continue;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string))
                        v = "";
                    else if (t.IsArray)
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t))
                        v = New(t);
                    else if (depth < MaxDepth)
                        v = New(t);
                    f.SetValue(obj, v);
                }
                if (v != null && IsPlain(t) && depth < MaxDepth)
                    FillEmpty(v, depth + 1);
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map != null && map.TryGetValue(o, out Object m) ? m : o;
            if (t.IsArray)
            {
                Array src = (Array)v;
                Array a = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    a.SetValue(CopyValue(src.GetValue(i), t.GetElementType(), map, depth), i);
                return a;
            }
            if (IsList(t))
            {
                IList l = (IList)New(t);
                foreach (object x in (IList)v)
                    l.Add(CopyValue(x, ElementType(t), map, depth));
                return l;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine" && t.IsValueType || depth >= MaxDepth)
                return v;
            object c = t.IsValueType ? v : New(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        // JSON 中的字段值：{"字段名": 值}
        internal static void ApplyJson(object target, JObject fields, Func<string, Type, Object> resolve, int depth = 0)
        {
            FieldInfo[] all = Fields(target.GetType());
            foreach (JProperty p in fields.Properties())
            {
                FieldInfo f = Array.Find(all, x => x.Name == p.Name);
                if (f == null)
                    Debug.LogWarning("Resources: no serialized field '" + p.Name + "' in " + target.GetType().Name);
                else
                    f.SetValue(target, FromJson(p.Value, f.FieldType, resolve, depth));
            }
        }

        static object FromJson(JToken tok, Type t, Func<string, Type, Object> resolve, int depth)
        {
            if (tok.Type == JTokenType.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return (string)tok;
            if (t.IsEnum)
                return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
            if (t.IsPrimitive)
                return tok.ToObject(t);
            if (typeof(Object).IsAssignableFrom(t))
                return tok is JObject inline ? Resources.Inline(inline, t) : resolve((string)tok, t);
            if (t == typeof(Quaternion))
                return new Quaternion((float)tok[0], (float)tok[1], (float)tok[2], (float)tok[3]);
            if (t == typeof(Color))
                return ParseColor((string)tok);
            if (t == typeof(Color32))
                return (Color32)ParseColor((string)tok);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4))
            {
                float[] f = new float[4];
                for (int i = 0; i < Math.Min(4, ((JArray)tok).Count); i++)
                    f[i] = (float)tok[i];
                return t == typeof(Vector2) ? new Vector2(f[0], f[1]) : t == typeof(Vector3) ? new Vector3(f[0], f[1], f[2]) : (object)new Vector4(f[0], f[1], f[2], f[3]);
            }
            if (t.IsArray || IsList(t))
            {
                Type e = ElementType(t);
                var items = new List<object>();
                foreach (JToken x in (JArray)tok)
                    items.Add(FromJson(x, e, resolve, depth));
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        a.SetValue(items[i], i);
                    return a;
                }
                IList l = (IList)New(t);
                items.ForEach(x => l.Add(x));
                return l;
            }
            object obj = New(t);
            FillEmpty(obj, depth + 1);
            ApplyJson(obj, (JObject)tok, resolve, depth + 1);
            return obj;
        }

        static Color ParseColor(string s)
        {
            s = s.TrimStart('#');
            float C(int i) => i + 2 <= s.Length ? int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(C(0), C(2), C(4), C(6));
        }
    }

    // Instantiate：复制整棵树与各组件的序列化字段，树内引用指向复制品
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = ScriptableObject.Create(so.GetType());
                Serialization.CopyFields(so, copy, null, 0);
                copy.name = so.name + "(Clone)";
                copy.SendCreated();
                return copy;
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object raw = original.CloneRaw();
                raw.name = original.name + "(Clone)";
                return raw;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component src, Component dst)>();
            GameObject root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            Transform rt = root.m_Transform, st = source.m_Transform;
            if (parent != null)
                rt.SetParentRaw(parent);
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent == null || worldStays)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
            }
            foreach (var (src, dst) in pairs)
            {
                Serialization.CopyFields(src, dst, map, 0);
                Serialization.FillEmpty(dst);
            }
            foreach (var (_, dst) in pairs)
                Host.Register(dst);
            if (root.IsLive)
                Host.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.name, src.m_Transform.GetType());
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_Transform.CopyFrom(src.m_Transform);
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform)
                    continue;
                Component d = Host.NewComponent(c.GetType(), go);
                go.m_Components.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in src.m_Transform.m_Children)
                CloneTree(child.gameObject, map, pairs).m_Transform.SetParentRaw(go.m_Transform);
            return go;
        }
    }
}
