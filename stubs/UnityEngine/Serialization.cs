// Stand-in for Unity's serialization as the scripts feel it: which fields a scene or prefab holds
// (public or [SerializeField], of serializable types), Instantiate cloning a hierarchy with those fields
// (references inside the clone point at the clones), and blank placeholders for engine-typed fields
// that a scene or prefab leaves unassigned, where Unity's inspector would have held a widget or art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Picks each type's copied fields by Unity's serialization rules and caches them per type.
    /// Those fields drive two jobs: deep-copying values during Instantiate, and filling null fields
    /// of scripts with defaults. Cloner first rebuilds the GameObject tree, mapping each source
    /// object to its copy, and only then copies component fields, so references into the tree
    /// resolve to the copies.
    /// </summary>
    internal static class Serializer
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t) { return t.Assembly == s_Engine; }

        /// <summary>The fields Unity would serialize on a script or [Serializable] type (engine types: all their state).</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute)) && !IsEngineType(t)) continue;
                    if (IsEngineType(t)) { list.Add(f); continue; }
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (IsSerializableType(f.FieldType)) list.Add(f);
                }
            return s_Fields[type] = list.ToArray();
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }
        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
        }

        // ---- cloning ----
        internal static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate) return null;
            // A cloned UnityEvent starts with no listeners here, while Unity's Instantiate keeps
            // the persistent listeners set in the inspector.
            if (v is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(CloneValue(e, map));
                return copy;
            }
            if (v is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value;
                return copy;
            }
            if (t.IsValueType) return v;
            var clone = Activator.CreateInstance(t, true);
            CopyFields(v, clone, map);
            return clone;
        }

        internal static object CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map));
            return dst;
        }

        // ---- defaults and placeholders ----
        /// <summary>What Unity's deserializer leaves in a script's fields: arrays, lists, strings and [Serializable]
        /// objects never null; unassigned engine widgets and art get blank placeholders named after the field.</summary>
        internal static void FillUnassigned(Component c)
        {
            if (!(c is MonoBehaviour) || IsEngineType(c.GetType())) return;
            FillObject(c, c);
        }

        static void FillObject(object target, Component owner)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (IsEngineType(f.DeclaringType)) continue;
                var ft = f.FieldType;
                var v = f.GetValue(target);
                if (v is Object uo && !uo) v = null;
                if (v == null)
                {
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (!f.IsDefined(typeof(HideInInspector))) { var p = Placeholder(ft, f.Name, owner); if (p != null) f.SetValue(target, p); }
                    }
                    else if (!ft.IsValueType) { var o = Activator.CreateInstance(ft, true); FillObject(o, owner); f.SetValue(target, o); }
                }
                else if (!ft.IsValueType && !(v is Object) && !(v is string) && !(v is IEnumerable)) FillObject(v, owner);
            }
        }

        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>
        {
            { typeof(Collider2D), typeof(BoxCollider2D) }, { typeof(Renderer), typeof(SpriteRenderer) },
            { typeof(UI.Graphic), typeof(UI.Image) }, { typeof(UI.MaskableGraphic), typeof(UI.Image) }, { typeof(UI.Selectable), typeof(UI.Button) },
        };

        /// <summary>
        /// Unity leaves an unassigned reference null. Here a field typed as a GameObject or
        /// component instead gets a new child object of the owner, so the owner gains children that
        /// Unity's would not have.
        /// </summary>
        internal static Object Placeholder(Type ft, string name, Component owner)
        {
            if (!IsEngineType(ft)) return null;
            if (s_Concrete.TryGetValue(ft, out var concrete)) ft = concrete;
            if (ft.IsAbstract) return null;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                if (ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return null;
                var go = new GameObject(name);
                go.transform.SetParent(owner.transform, false);
                if (ft == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(ft)) return go.transform;
                return go.AddComponent(ft);
            }
            if (ft == typeof(TextAsset)) return new TextAsset("") { name = name };
            if (ft == typeof(Object)) return null;
            var o = (Object)Activator.CreateInstance(ft, true);
            o.name = name;
            return o;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                if (original is Material mat) return new Material(mat) { name = mat.name + "(Clone)" };
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Engine.Suspend();
            GameObject root = null;
            try
            {
                root = CloneTree(srcRoot, map);
                foreach (var kv in map.ToArray())
                    if (kv.Key is Component sc && !(sc is Transform)) Serializer.CopyFields(sc, kv.Value, map);
                root.name = srcRoot.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
                if (parent == null && !position.HasValue) { root.transform.localPosition = srcRoot.transform.localPosition; root.transform.localRotation = srcRoot.transform.localRotation; }
            }
            finally { Engine.Resume(root); }
            return original is Component c ? map[c] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            map[src] = go;
            map[src.transform] = go.transform;
            go.tag = src.tag; go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf;
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.m_Components.Add(nc);
                map[c] = nc;
                Engine.ComponentAdded(nc);
            }
            foreach (var child in src.transform.m_Children.ToArray())
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }
    }
}
