// Stand-in for UnityEngine.Renderer, MeshRenderer, Material, Shader, Texture, Texture2D, RenderTexture and Graphics: keep the values set on them and draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] _shared = new Material[0];
        int _instancedFor = int.MinValue;
        bool Instanced { get => _instancedFor == GetInstanceID(); set => _instancedFor = value ? GetInstanceID() : int.MinValue; }

        public Material sharedMaterial
        {
            get => _shared.Length > 0 ? _shared[0] : null;
            set { _shared = new[] { value }; Instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])_shared.Clone();
            set { _shared = (Material[])value.Clone(); Instanced = false; }
        }
        public Material material
        {
            get => materials.FirstOrDefault();
            set { sharedMaterial = value; Instanced = true; }
        }
        public Material[] materials
        {
            get
            {
                if (!Instanced)
                {
                    _shared = _shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    Instanced = true;
                }
                return (Material[])_shared.Clone();
            }
            set { sharedMaterials = value; Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader, made and cached on first request; Unity returns null for a
            // shader name it cannot find.
            if (!_found.TryGetValue(name, out Shader s)) _found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textures = new Dictionary<string, Texture>(source._textures);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
            _scales = new Dictionary<string, Vector2>(source._scales);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }

        /// <summary>
        /// Here _Color and _MainTex always count, plus names set through SetColor, SetFloat or
        /// SetTexture; Unity checks the properties the material's shader declares.
        /// </summary>
        public bool HasProperty(string n) => n == "_Color" || n == "_MainTex" || _colors.ContainsKey(n) || _floats.ContainsKey(n) || _textures.ContainsKey(n);
        public Color GetColor(string n) => _colors.TryGetValue(n, out Color c) ? c : Color.white;
        public void SetColor(string n, Color c) => _colors[n] = c;
        public float GetFloat(string n) => _floats.TryGetValue(n, out float f) ? f : 0f;
        public void SetFloat(string n, float f) => _floats[n] = f;
        public Texture GetTexture(string n) => _textures.TryGetValue(n, out Texture t) ? t : null;
        public void SetTexture(string n, Texture t) => _textures[n] = t;
        public Vector2 GetTextureOffset(string n) => _offsets.TryGetValue(n, out Vector2 v) ? v : Vector2.zero;
        public void SetTextureOffset(string n, Vector2 v) => _offsets[n] = v;
        public Vector2 GetTextureScale(string n) => _scales.TryGetValue(n, out Vector2 v) ? v : Vector2.one;
        public void SetTextureScale(string n, Vector2 v) => _scales[n] = v;
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads do nothing, so dest is left unchanged; Unity copies source into dest,
        /// through the material's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }
}
