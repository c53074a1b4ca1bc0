// Stand-in for Unity's UnityEngine.Material: it keeps its textures by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) { _textures[name] = value; }
    }
}
