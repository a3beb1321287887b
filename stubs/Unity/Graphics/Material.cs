// Stand-in for UnityEngine's Material and Shader, written from the callers in src/ and the other
// stand-ins. Nothing is drawn: a material keeps the properties and keywords set on it, under
// Unity's names ("_Color", "_MainTex", "_MainTex_ST" for a texture's scale and offset).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        // The same Shader for the same name; no shader source exists to be missing.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        // Not copied by Object.Instantiate (a copy keeps the shader only); new Material(other) copies them.
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        Material() { }
        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        // A property the shader would declare: here, one that was set.
        public bool HasProperty(string name) => props.ContainsKey(name) || props.ContainsKey(name + "_ST");
        T Get<T>(string name, T otherwise) => props.TryGetValue(name, out var v) && v is T t ? t : otherwise;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => Get(name, default(Color));
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);

        Vector4 ST(string name) => Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f));
        public Vector2 GetTextureScale(string name) => ST(name);
        public void SetTextureScale(string name, Vector2 value) { var st = ST(name); props[name + "_ST"] = new Vector4(value.x, value.y, st.z, st.w); }
        public Vector2 GetTextureOffset(string name) { var st = ST(name); return new Vector2(st.z, st.w); }
        public void SetTextureOffset(string name, Vector2 value) { var st = ST(name); props[name + "_ST"] = new Vector4(st.x, st.y, value.x, value.y); }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);

        // Takes the other material's properties and keywords (Unity copies them whatever the shaders).
        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var p in mat.props) props[p.Key] = p.Value;
            keywords.UnionWith(mat.keywords);
        }
    }
}
