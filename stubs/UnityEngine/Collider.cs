// Stand-in for Unity's UnityEngine.Collider and BoxCollider: they keep their shape; the player's
// touch hits them (see Physics.cs).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        // the middle of the collider in the world
        internal virtual Vector3 middle { get { return transform.position; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 middle { get { return transform.TransformPoint(center); } }
    }
}
