// Stand-in for Unity's UnityEngine.Bounds.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        /// <summary>
        /// Unlike Unity's Bounds, where setting size sets extents to half of it, size can only be
        /// read here.
        /// </summary>
        public Vector3 size { get { return extents * 2f; } }
    }
}
