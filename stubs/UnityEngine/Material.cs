// Stand-in for Unity's UnityEngine.Material and Shader: a material keeps its shader and its textures
// by property name; Shader.Find gives the shader of that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; private set; }

        public void SetTexture(string name, Texture value) { _textures[name] = value; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here; Unity gives null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
