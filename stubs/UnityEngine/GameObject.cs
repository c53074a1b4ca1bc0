// Stand-in for Unity's UnityEngine.GameObject: components, active state, and the registry of
// root objects that Find and the player's dump walk.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> _roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;
        internal bool dying;

        public int layer;
        /// <summary>
        /// This stub accepts any string as the tag, while Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Transform t = new Transform();
            t.Attach(this);
            this.components.Add(t);
            _roots.Add(this);
            foreach (Type c in components) AddComponent(c);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object gives false here, while in Unity reading activeInHierarchy on
                // a destroyed GameObject throws a MissingReferenceException.
                if (destroyed || !_activeSelf) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) PlayerLoop.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.Added(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.Children())
                collect(child.gameObject, includeInactive, list);
        }

        // Find: a name, or a path from a root ("root/child/leaf"), among active objects

        // the root objects, in creation order
        public static List<GameObject> Roots()
        {
            _roots.RemoveAll(g => g.destroyed || g.transform.parent != null);
            return new List<GameObject>(_roots);
        }

        internal static void RootChanged(GameObject go, bool isRoot)
        {
            if (isRoot) { if (!_roots.Contains(go)) _roots.Add(go); }
            else _roots.Remove(go);
        }

        internal override void DestroyNow()
        {
            if (destroyed || dying) return;
            dying = true;
            Transform t = transform;
            foreach (Transform child in t.Children()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (c != t) c.DestroyNow();
            t.destroyed = true;
            destroyed = true;
            t.Detach();
            _roots.Remove(this);
        }
    }
}
