// Stand-in for UnityEngine (materials): Material, Shader.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_byName = new Dictionary<string, Shader>();

        public Shader()
        {
        }

        // Shaders are engine data; every name answers with one shader object of that name.
        public static Shader Find(string name)
        {
            // Unity returns null for a name with no matching shader in the build; here only a null
            // name gives null, and any other name makes or reuses a shader.
            if (name == null) return null;
            lock (s_byName)
            {
                Shader shader;
                if (!s_byName.TryGetValue(name, out shader) || shader == null)
                {
                    shader = new Shader { name = name };
                    s_byName[name] = shader;
                }
                return shader;
            }
        }
    }

    /// <summary>Keeps its shader and the property values set on it; draws nothing.</summary>
    public class Material : Object
    {
        private const string ColorProperty = "_Color";
        private const string MainTexProperty = "_MainTex";

        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        // The renderer this material was instanced for by Renderer.material (null for shared materials).
        internal Renderer instanceOwner;

        public Material() : this(Shader.Find("Standard"))
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            name = source.name;
            foreach (var kv in source._colors) _colors[kv.Key] = kv.Value;
            foreach (var kv in source._floats) _floats[kv.Key] = kv.Value;
            foreach (var kv in source._textures) _textures[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(ColorProperty); }
            set { SetColor(ColorProperty, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTexProperty); }
            set { SetTexture(MainTexProperty, value); }
        }

        public void SetColor(string name, Color value) { _colors[name] = value; }

        public Color GetColor(string name)
        {
            Color c;
            if (_colors.TryGetValue(name, out c)) return c;
            return name == ColorProperty ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string name, float value) { _floats[name] = value; }

        public float GetFloat(string name)
        {
            float f;
            return _floats.TryGetValue(name, out f) ? f : 0f;
        }

        public void SetTexture(string name, Texture value) { _textures[name] = value; }

        public Texture GetTexture(string name)
        {
            Texture t;
            return _textures.TryGetValue(name, out t) ? t : null;
        }

        public bool HasProperty(string name)
        {
            // This looks at no shader: _Color and _MainTex count for every material, and other
            // names once set, whereas Unity answers from the properties the material's shader
            // declares.
            return name == ColorProperty || name == MainTexProperty
                || _colors.ContainsKey(name) || _floats.ContainsKey(name) || _textures.ContainsKey(name);
        }

        internal static Material CreateDefault()
        {
            return new Material(Shader.Find("Standard")) { name = "Default-Material" };
        }

        internal Material InstanceFor(Renderer owner)
        {
            return new Material(this) { name = name + " (Instance)", instanceOwner = owner };
        }
    }
}
