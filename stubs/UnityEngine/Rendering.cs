// Stand-in for Unity's assets and output components: Sprite, Texture, Material, TextAsset, AudioClip,
// Renderer/SpriteRenderer, Camera, Canvas, AudioSource, Graphics. Nothing is drawn or heard: each holds the
// state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { public int width { get; set; } = 1; public int height { get; set; } = 1; }
    public class Texture2D : Texture { public Texture2D(int w, int h) { width = w; height = h; } }
    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D(1, 1);
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        public float pixelsPerUnit => 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(texture.width / 100f, texture.height / 100f, 0));
    }

    /// <summary>
    /// This hands back a new shader for any name. Unity returns null when no shader of that name
    /// exists.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value; }
        internal Material() { }
        public void SetFloat(string property, float value) { m_Floats[property] = value; }
        public float GetFloat(string property) { float v; return m_Floats.TryGetValue(property, out v) ? v : 0f; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class AudioClip : Object { public float length { get; set; } }
    public class Font : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material m_Material;
        public Material material { get { return m_Material; } set { m_Material = value; } }
        /// <summary>
        /// Both properties share one field. Unity's material getter makes a per-renderer copy
        /// instead.
        /// </summary>
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// This is always a 1-unit cube at the position, whatever the sprite or size.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteDrawMode drawMode { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float aspect => (float)Screen.width / Screen.height;
        public Color backgroundColor { get; set; }
        /// <summary>Screen and world coincide in the stand-in, so a test can point at a world position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
    }

    public static class Graphics
    {
        /// <summary>
        /// This does nothing: no pixels are copied and the material is not used.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        /// <summary>Stand-in only: the clips started with PlayOneShot, in order.</summary>
        public List<AudioClip> OneShots { get; } = new List<AudioClip>();
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip c) { OneShots.Add(c); }
        /// <summary>
        /// The volumeScale is ignored, and the clip is only recorded in OneShots.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { OneShots.Add(c); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        public void SetBool(string n, bool v) { m_Params[n] = v; }
        public bool GetBool(string n) { object v; return m_Params.TryGetValue(n, out v) && (bool)v; }
        public void SetFloat(string n, float v) { m_Params[n] = v; }
        public void SetTrigger(string n) { m_Params[n] = true; }
        public void Play(string state) { m_Params["state"] = state; }
    }
}
