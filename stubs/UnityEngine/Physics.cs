// Stand-in for Unity's UnityEngine.Physics, Ray and RaycastHit: a ray from any camera hits the
// collider of the object the player is touching (see Input.cs), and nothing otherwise.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            GameObject target = Input.touched;
            if (target == null || !target.activeInHierarchy) return false;
            Collider c = target.GetComponent<Collider>();
            if (c == null || !c.enabled)
            {
                c = null;
                foreach (Collider child in target.GetComponentsInChildren<Collider>())
                    if (child.enabled) { c = child; break; }
            }
            if (c == null) return false;
            hit.collider = c;
            hit.transform = c.transform;
            hit.point = c.middle; // the middle of what is touched
            hit.distance = Vector3.Distance(ray.origin, hit.point);
            return true;
        }

    }
}
