// Stand-in for Unity's UnityEngine.Material and Shader: a material keeps its shader, colours,
// textures and numbers by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Shader shader;
        public int renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            _values = new Dictionary<string, object>(source._values);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return get("_MainTex_ST_offset", Vector2.zero); } set { _values["_MainTex_ST_offset"] = value; } }
        public Vector2 mainTextureScale { get { return get("_MainTex_ST_scale", Vector2.one); } set { _values["_MainTex_ST_scale"] = value; } }

        T get<T>(string key, T fallback) { return _values.TryGetValue(key, out object v) && v is T t ? t : fallback; }

        public bool HasProperty(string name) { return _values.ContainsKey(name); }
        public void SetColor(string name, Color value) { _values[name] = value; }
        public Color GetColor(string name) { return get(name, Color.white); }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public Texture GetTexture(string name) { return get<Texture>(name, null); }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public float GetFloat(string name) { return get(name, 0f); }
        public void SetVector(string name, Vector4 value) { _values[name] = value; }
        public Vector4 GetVector(string name) { return get(name, Vector4.zero); }
    }
}
