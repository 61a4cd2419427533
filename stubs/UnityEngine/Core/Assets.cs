// Stand-in for the Unity engine's assets and renderers (UnityEngine.TextAsset, Texture,
// Texture2D, Sprite, Font, Material, Shader, Mesh, MeshFilter, Renderer, MeshRenderer,
// TextMesh, Animator, ImageConversion). Nothing is drawn: textures keep their size and
// pixels, an Animator records the states it is asked to play.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
        public string text
        {
            get
            {
                int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
            }
        }
        public byte[] bytes { get { return m_bytes; } }
        public override string ToString() { return text; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public Vector2 texelSize { get { return new Vector2(width == 0 ? 0f : 1f / width, height == 0 ? 0f : 1f / height); } }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width;
            m_height = height;
            format = textureFormat;
            m_pixels = new Color32[Math.Max(0, width * height)];
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public TextureFormat format { get; private set; }
        /// <summary>
        /// A new texture is built on each read, so two reads give different objects; Unity returns
        /// one shared texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); var px = t.m_pixels; for (int i = 0; i < px.Length; i++) px[i] = new Color32(255, 255, 255, 255); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); var px = t.m_pixels; for (int i = 0; i < px.Length; i++) px[i] = new Color32(0, 0, 0, 255); return t; } }

        public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
        public Color[] GetPixels()
        {
            var r = new Color[m_pixels.Length];
            for (int i = 0; i < r.Length; i++) r[i] = m_pixels[i];
            return r;
        }
        /// <summary>
        /// Outside the texture this gives Color.clear, where Unity clamps or repeats the
        /// coordinates by wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) { return InRange(x, y) ? (Color)m_pixels[y * m_width + x] : Color.clear; }
        public void SetPixel(int x, int y, Color color) { if (InRange(x, y)) m_pixels[y * m_width + x] = color; }
        /// <summary>
        /// An array of the wrong length is not rejected: as many pixels as fit are copied and the
        /// rest stay as they were, where Unity reports an error.
        /// </summary>
        public void SetPixels32(Color32[] colors) { if (colors != null) Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
        public void SetPixels(Color[] colors)
        {
            if (colors == null) return;
            for (int i = 0; i < Math.Min(colors.Length, m_pixels.Length); i++) m_pixels[i] = colors[i];
        }
        bool InRange(int x, int y) { return x >= 0 && y >= 0 && x < m_width && y < m_height; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height)
        {
            m_width = width; m_height = height;
            m_pixels = new Color32[Math.Max(0, width * height)];
            return true;
        }
        public void Reinitialize(int width, int height) { Resize(width, height); }

        internal byte[] m_encoded;
        /// <summary>Keeps the encoded image; a PNG header gives the size.</summary>
        internal bool Load(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            m_encoded = data;
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                Resize(w, h);
            }
            return true;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) { return tex.Load(data); }
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) { return tex.Load(data); }
        /// <summary>
        /// Returns the bytes last given to LoadImage, not an encoding of the pixels, so SetPixel
        /// changes are not in it and a texture never loaded gives an empty array; EncodeToJPG
        /// returns the same bytes.
        /// </summary>
        public static byte[] EncodeToPNG(this Texture2D tex) { return tex.m_encoded ?? new byte[0]; }
        public static byte[] EncodeToJPG(this Texture2D tex) { return tex.m_encoded ?? new byte[0]; }
    }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect;
        Vector2 m_pivot;
        float m_pixelsPerUnit = 100f;
        Vector4 m_border;

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            return new Sprite { m_texture = texture, m_rect = rect, m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_pixelsPerUnit = pixelsPerUnit, m_border = border, m_name = texture.name };
        }

        public Texture2D texture { get { return m_texture; } }
        public Rect rect { get { return m_rect; } }
        public Rect textureRect { get { return m_rect; } }
        public Vector2 pivot { get { return m_pivot; } }
        public float pixelsPerUnit { get { return m_pixelsPerUnit; } }
        public Vector4 border { get { return m_border; } }
        /// <summary>
        /// The bounds are centred at zero whatever the pivot; in Unity the centre moves with the
        /// pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f)); } }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { m_name = name; }
        public Material material { get; set; }
        public int fontSize { get { return 16; } }
        public bool dynamic { get { return true; } }
        public string[] fontNames { get; set; } = new string[0];
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
        /// <summary>
        /// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { m_name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; m_name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            m_name = source.name;
            foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value;
        }
        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public int renderQueue { get; set; } = 2000;

        T Get<T>(string n, T def) { return m_props.TryGetValue(n, out var v) && v is T t ? t : def; }
        /// <summary>
        /// True only for properties set on this material, not, as in Unity, for every property the
        /// shader declares.
        /// </summary>
        public bool HasProperty(string n) { return m_props.ContainsKey(n); }
        public void SetColor(string n, Color v) { m_props[n] = v; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetFloat(string n, float v) { m_props[n] = v; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetInt(string n, int v) { m_props[n] = v; }
        public int GetInt(string n) { return Get(n, 0); }
        public void SetVector(string n, Vector4 v) { m_props[n] = v; }
        public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
        public void SetTexture(string n, Texture v) { m_props[n] = v; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void EnableKeyword(string keyword) { m_props["keyword:" + keyword] = true; }
        public void DisableKeyword(string keyword) { m_props.Remove("keyword:" + keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_props.ContainsKey("keyword:" + keyword); }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Visible whenever enabled and active; Unity's isVisible asks whether any camera sees the
        /// renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        /// <summary>
        /// material and sharedMaterial are the same object here; Unity's material getter gives the
        /// renderer its own copy.
        /// </summary>
        public Material material { get; set; }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        /// <summary>
        /// Only the first material of an assigned array is kept; Unity keeps the whole array.
        /// </summary>
        public Material[] materials { get { return material != null ? new[] { material } : new Material[0]; } set { material = value != null && value.Length > 0 ? value[0] : null; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_normalizedTime;
        public bool IsName(string name) { return m_name == name || (m_name != null && m_name.EndsWith("." + name)); }
        public float normalizedTime { get { return m_normalizedTime; } }
        /// <summary>
        /// The length is fixed at 1 second, so normalizedTime is just the seconds since Play times
        /// speed: 2.5 s after Play at speed 1 it reads 2.5.
        /// </summary>
        public float length { get { return 1f; } }
        public int fullPathHash { get { return m_name != null ? Animator.StringToHash(m_name) : 0; } }
        /// <summary>
        /// Short and full path hashes are equal here, both hashed from the name as given; in Unity
        /// they differ.
        /// </summary>
        public int shortNameHash { get { return fullPathHash; } }
    }

    /// <summary>Plays nothing: remembers the state last played and the parameters set.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        string m_state;
        float m_playTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        /// <summary>State given to the last Play/CrossFade (host API).</summary>
        public string CurrentState { get { return m_state; } }
        public readonly List<string> PlayedStates = new List<string>();

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// Layer and normalizedTime are ignored: the state always restarts at Time.time, and
        /// CrossFade switches at once with no blend.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
            m_playTime = Time.time;
            PlayedStates.Add(stateName);
        }
        /// <summary>
        /// The hash's decimal text becomes the state name, so IsName with a real state name does
        /// not match it afterwards.
        /// </summary>
        public void Play(int stateNameHash) { Play(stateNameHash.ToString()); }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName); }

        /// <summary>
        /// A trigger stays set until ResetTrigger; no transition consumes it as in Unity, and
        /// GetBool reads it as true.
        /// </summary>
        public void SetTrigger(string name) { m_params[name] = true; }
        public void ResetTrigger(string name) { m_params.Remove(name); }
        public void SetBool(string name, bool value) { m_params[name] = value; }
        public bool GetBool(string name) { return m_params.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { m_params[name] = value; }
        public int GetInteger(string name) { return m_params.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { m_params[name] = value; }
        public float GetFloat(string name) { return m_params.TryGetValue(name, out var v) && v is float f ? f : 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_name = m_state, m_normalizedTime = (Time.time - m_playTime) * speed };
        }

        public void Rebind() { }
        public void Update(float deltaTime) { }

        /// <summary>
        /// Uses string.GetHashCode, whose values on .NET Core can differ between runs; Unity's hash
        /// is fixed for a name.
        /// </summary>
        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }
    }
}
