// Stand-in for the rest of the Unity surface the scripts name: inspector attributes (no effect at run
// time), Tilemaps (a map's tile layers; their colliders are boxes like the others), the U2D and
// Serialization namespaces, and AssetBundleRequest.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    public class GUIContent { public string text; public GUIContent() { } public GUIContent(string text) { this.text = text; } }

    /// <summary>Asset bundles: the game loads none, so the loaded set stays empty.</summary>
    public class AssetBundle : Object
    {
        static readonly System.Collections.Generic.List<AssetBundle> s_Loaded = new System.Collections.Generic.List<AssetBundle>();
        public static System.Collections.Generic.IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return s_Loaded; }
        public bool Contains(string name) { return false; }
        public Object LoadAsset(string name, Type type) { return null; }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(null); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public AssetBundleRequest(Object asset) { this.asset = asset; m_Done = true; m_Progress = 1f; }
        public Object asset { get; }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }
    public class Tilemap : Component { }
    public class TilemapRenderer : Renderer { }
    /// <summary>A tile layer's collider, given its box (size/offset) like a BoxCollider2D.</summary>
    public class TilemapCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.zero;
        internal override Vector2 LocalSize => size;
    }
}

namespace UnityEngine.U2D
{
    /// <summary>The namespace is imported by a script that uses nothing from it.</summary>
    internal static class U2DNamespace { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
