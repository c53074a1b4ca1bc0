// Stand-in for Unity's UnityEngine.Renderer and MeshRenderer: they keep the material they are
// given; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material material;
    }

    public sealed class MeshRenderer : Renderer
    {
    }
}
