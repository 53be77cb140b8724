// Stand-in for Unity's Resources: reads the game's data files under Resources/ (copied next to the
// program from src/Resources/). A prefab or data asset is a JSON file <path>.json: its name, tag, layer,
// active flag, local position/rotation/scale, components (type name and the serialized values the code
// reads; enums by name; Obscured fields as plain values; references: "./child/path" inside the prefab, else a
// Resources path, or "Prefab/Path/child/path" for an object inside another prefab; "@type" for a field named
// type) and children. Art is a blank placeholder: <path>.png is a Sprite (or Texture), .txt a TextAsset, .wav an
// AudioClip. A path with no file gives null, as in Unity. One loaded object per path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static int s_LoadingDepth;
        internal static bool s_Loading => s_LoadingDepth > 0;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static string s_Root;

        /// <summary>Stand-in only: where the Resources folder is (default: next to the program, else src/Resources above the current folder).</summary>
        public static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
                for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(dir) && d != null; d = d.Parent)
                    dir = Path.Combine(d.FullName, "src", "Resources");
                return s_Root = dir;
            }
            set { s_Root = value; s_Cache.Clear(); }
        }

        internal static void Reset() { s_Cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file == null) return null;
            return AsType(LoadFile(file), type);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path.Trim('/'));
            var result = new List<Object>();
            // For a single file, only the one loaded object is returned. Unity's LoadAll would
            // return every sub-asset stored in it.
            if (!Directory.Exists(dir)) { var one = Load(path, type); if (one != null) result.Add(one); return result.ToArray(); }
            Collect(dir, type, result);
            return result.ToArray();
        }
        static void Collect(string dir, Type type, List<Object> result)
        {
            foreach (var f in Directory.GetFiles(dir).Where(IsAsset).OrderBy(Path.GetFileNameWithoutExtension, NaturalOrder.Instance))
            {
                var o = AsType(LoadFile(f), type);
                if (o != null) result.Add(o);
            }
            foreach (var d in Directory.GetDirectories(dir).OrderBy(Path.GetFileName, NaturalOrder.Instance)) Collect(d, type, result);
        }

        /// <summary>
        /// The request is already done when returned, with progress 1. The load runs synchronously,
        /// unlike Unity's background load.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>
        /// This does nothing and returns nothing. Unity's version unloads unreferenced assets and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static bool IsAsset(string f) { var e = Path.GetExtension(f); return e == ".json" || e == ".png" || e == ".txt" || e == ".wav" || e == ".bytes"; }

        internal static string FindFile(string path)
        {
            string full = Path.Combine(Root, path.Trim('/'));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(IsAsset).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        static Object AsType(Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (o is Sprite s && typeof(Texture).IsAssignableFrom(type)) return s.texture;
            return null;
        }

        static Object LoadFile(string file)
        {
            if (s_Cache.TryGetValue(file, out var cached)) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object o;
            switch (Path.GetExtension(file))
            {
                case ".png": o = new Sprite { name = name }; break;
                // A .bytes file is read as text, and TextAsset.bytes re-encodes that text as
                // UTF-8. Binary content that is not valid UTF-8 comes back changed, whereas Unity
                // returns the file's raw bytes.
                case ".txt": case ".bytes": o = new TextAsset(File.ReadAllText(file)) { name = name }; break;
                // The file is not read: every clip gets a fixed length of 1 second.
                case ".wav": o = new AudioClip { name = name, length = 1f }; break;
                default:
                    s_Cache[file] = null;
                    o = PrefabLoader.Load(JObject.Parse(File.ReadAllText(file)), name);
                    break;
            }
            s_Cache[file] = o;
            if (!s_Loading) PrefabLoader.RunDeferred();
            return o;
        }

        class NaturalOrder : IComparer<string>
        {
            public static readonly NaturalOrder Instance = new NaturalOrder();
            public int Compare(string a, string b)
            {
                int i = 0, j = 0;
                while (i < a.Length && j < b.Length)
                {
                    if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                    {
                        int si = i, sj = j;
                        while (i < a.Length && char.IsDigit(a[i])) i++;
                        while (j < b.Length && char.IsDigit(b[j])) j++;
                        int c = long.Parse(a.Substring(si, i - si)).CompareTo(long.Parse(b.Substring(sj, j - sj)));
                        if (c != 0) return c;
                    }
                    else { int c = a[i].CompareTo(b[j]); if (c != 0) return c; i++; j++; }
                }
                return (a.Length - i).CompareTo(b.Length - j);
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) { this.asset = asset; m_Done = true; m_Progress = 1f; }
        public Object asset { get; }
    }

    /// <summary>Builds a prefab (an asset: never woken, only instantiated) from its JSON description.</summary>
    internal static class PrefabLoader
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        /// <summary>References into other prefabs, set once every prefab being loaded is built (prefabs may refer to each other).</summary>
        static readonly List<Action> s_Deferred = new List<Action>();

        internal static void RunDeferred()
        {
            var todo = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (var a in todo) a();
        }

        internal static GameObject Load(JObject json, string name)
        {
            Resources.s_LoadingDepth++;
            try
            {
                var fixups = new List<Action<GameObject>>();
                var root = Build(json, null, fixups);
                root.name = name;
                foreach (var f in fixups) f(root);
                foreach (var c in root.GetComponentsInChildren<Component>(true)) Serializer.FillUnassigned(c);
                return root;
            }
            finally { Resources.s_LoadingDepth--; }
        }

        static GameObject Build(JObject j, Transform parent, List<Action<GameObject>> fixups)
        {
            var go = new GameObject((string)j["name"] ?? "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (j["tag"] != null) go.tag = (string)j["tag"];
            if (j["layer"] != null) go.layer = (int)j["layer"];
            if (j["active"] != null) go.m_ActiveSelf = (bool)j["active"];
            if (j["position"] != null) go.transform.localPosition = (Vector3)Convert(j["position"], typeof(Vector3), null, null);
            if (j["rotation"] != null) go.transform.localRotation = Quaternion.Euler((Vector3)Convert(j["rotation"], typeof(Vector3), null, null));
            if (j["scale"] != null) go.transform.localScale = (Vector3)Convert(j["scale"], typeof(Vector3), null, null);
            if (j["size"] != null && go.transform is RectTransform rt) rt.sizeDelta = (Vector2)Convert(j["size"], typeof(Vector2), null, null);
            foreach (JObject cj in (j["components"] as JArray ?? new JArray()))
            {
                var type = FindType((string)cj["type"]);
                var c = go.GetComponent(type);
                if (c == null || type != typeof(RectTransform) && type != typeof(Transform)) c = go.AddComponent(type);
                Fill(c, cj, fixups);
            }
            foreach (JObject child in (j["children"] as JArray ?? new JArray())) Build(child, go.transform, fixups);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = asm.GetType(name) ?? asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            // An unknown type stops the load with an exception. Unity instead keeps a
            // missing-script component and loads the rest.
            if (t == null) throw new InvalidDataException("Unknown component type in a prefab: " + name);
            return s_Types[name] = t;
        }

        /// <summary>Sets an object's fields (or, on engine types, properties) from the JSON keys.</summary>
        internal static void Fill(object target, JObject j, List<Action<GameObject>> fixups)
        {
            foreach (var p in j.Properties())
            {
                if (p.Name == "type" && target is Component) continue;   // the component's type; "@type" sets a field named type
                var member = FindMember(target.GetType(), p.Name.TrimStart('@'));
                // A key with no matching field or settable property throws. Unity's serializer
                // silently ignores data for fields it does not find.
                if (member == null) throw new InvalidDataException("No field '" + p.Name + "' on " + target.GetType().Name);
                Type mt = member is FieldInfo fi ? fi.FieldType : ((PropertyInfo)member).PropertyType;
                Action<object> set = v => { if (member is FieldInfo f) f.SetValue(target, v); else ((PropertyInfo)member).SetValue(target, v); };
                set(Convert(p.Value, mt, fixups, set));
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Inst | BindingFlags.DeclaredOnly);
                if (f != null) return f;
                var p = t.GetProperty(name, Inst | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        internal static object Convert(JToken v, Type t, List<Action<GameObject>> fixups, Action<object> set)
        {
            if (v == null || v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return (string)v;
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (long)v);
            if (t.IsPrimitive) return v.ToObject(t);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Quaternion))
            {
                var a = v is JArray arr ? arr.Select(x => (float)x).ToArray() : new[] { "x", "y", "z", "w" }.Select(k => (float?)v[k] ?? 0f).ToArray();
                float At(int i, float d) => i < a.Length ? a[i] : d;
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (t == typeof(Quaternion)) return Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            if (t == typeof(LayerMask)) return (LayerMask)(int)v;
            if (t == typeof(AnimationCurve)) return new AnimationCurve(((JArray)v).Select(k => new Keyframe((float)k[0], (float)k[1])).ToArray());
            if (typeof(Object).IsAssignableFrom(t)) return Reference((string)v, t, fixups, set);
            if (t.IsArray)
            {
                var items = (JArray)v; var et = t.GetElementType();
                var a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) { int k = i; a.SetValue(Convert(items[i], et, fixups, x => a.SetValue(x, k)), i); }
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t); var et = t.GetGenericArguments()[0];
                foreach (var item in (JArray)v) { int k = list.Count; list.Add(et.IsValueType ? Activator.CreateInstance(et) : null); list[k] = Convert(item, et, fixups, x => list[k] = x); }
                return list;
            }
            var implicitFrom = t.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && (m.GetParameters()[0].ParameterType.IsPrimitive || m.GetParameters()[0].ParameterType == typeof(string)));
            if (implicitFrom != null && !(v is JObject)) return implicitFrom.Invoke(null, new[] { v.ToObject(implicitFrom.GetParameters()[0].ParameterType) });
            var obj = Activator.CreateInstance(t, true);
            Fill(obj, (JObject)v, fixups);
            return obj;
        }

        /// <summary>"." or "./a/b" is an object inside the prefab (resolved once it is built); anything else a Resources path.</summary>
        static object Reference(string path, Type t, List<Action<GameObject>> fixups, Action<object> set)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (path == "." || path.StartsWith("./"))
            {
                fixups.Add(root =>
                {
                    var tr = path == "." ? root.transform : root.transform.Find(path.Substring(2));
                    if (tr == null) throw new InvalidDataException("No object '" + path + "' in prefab " + root.name);
                    set(As(tr, t));
                });
                return null;
            }
            var o = Resources.Load(path, t);
            int cut = path.Length;
            while (o == null && (cut = path.LastIndexOf('/', cut - 1)) > 0)
                if (Resources.FindFile(path.Substring(0, cut)) != null)
                {
                    string prefab = path.Substring(0, cut), child = path.Substring(cut + 1);
                    s_Deferred.Add(() =>
                    {
                        var tr = Resources.Load<GameObject>(prefab)?.transform.Find(child);
                        object v = tr == null ? null : As(tr, t);
                        if (v == null) throw new InvalidDataException("Missing resource '" + path + "' (" + t.Name + ")");
                        set(v);
                    });
                    return null;
                }
            if (o == null) throw new InvalidDataException("Missing resource '" + path + "' (" + t.Name + ")");
            return o;
        }

        /// <summary>What a reference to an object means for a field of type t: the GameObject, its Transform or its t component.</summary>
        static object As(Transform tr, Type t) { return t == typeof(GameObject) ? tr.gameObject : typeof(Transform).IsAssignableFrom(t) ? tr : (object)tr.gameObject.GetComponent(t); }
    }
}
