// Stand-in for Unity's native player loop (the engine side of stubs/UnityPlayer): the messages
// Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit,
// coroutines, deferred Destroy, and a SynchronizationContext drained every frame.
// The player (or a test) calls Install() once on its main thread, then Frame() per frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class State { public bool awoken, enabledSent, started; }

        class FrameContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
            public Thread thread;

            public override void Post(SendOrPostCallback d, object state) { queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state)); }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == thread) { d(state); return; }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    Post(s => { try { d(s); } finally { done.Set(); } }, state);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() { return this; }
        }

        static readonly Dictionary<MonoBehaviour, State> _states = new Dictionary<MonoBehaviour, State>();
        static readonly List<MonoBehaviour> _live = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _destroys = new List<Object>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static FrameContext _context;

        internal static bool running;

        /// <summary>
        /// Starts at 30, where Unity's Application.targetFrameRate defaults to -1; here it also
        /// fixes the length of every simulated frame.
        /// </summary>
        public static int frameRate = 30;
        public static bool quitRequested { get; internal set; }

        // installs the frame's SynchronizationContext on the calling (main) thread
        public static void Install()
        {
            _context = new FrameContext { thread = Thread.CurrentThread };
            SynchronizationContext.SetSynchronizationContext(_context);
            running = true;
        }

        // one frame, in Unity's order
        public static void Frame()
        {
            // Time advances by a fixed 1/frameRate per call rather than by the real time elapsed
            // as in Unity, and no FixedUpdate or OnGUI is ever sent.
            Time.deltaTime = 1f / frameRate;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            drain();
            foreach (MonoBehaviour mb in snapshot())
            {
                if (!_states.TryGetValue(mb, out State s) || mb.destroyed) continue;
                if (!s.started && s.enabledSent)
                {
                    s.started = true;
                    object r = send(mb, "Start");
                    if (r is IEnumerator e) StartCoroutine(mb, e);
                }
            }
            foreach (MonoBehaviour mb in snapshot()) if (started(mb)) send(mb, "Update");
            resume(false);
            foreach (MonoBehaviour mb in snapshot()) if (started(mb)) send(mb, "LateUpdate");
            resume(true);
            List<Object> destroys = new List<Object>(_destroys);
            _destroys.Clear();
            foreach (Object obj in destroys) obj.DestroyNow();
        }

        // OnApplicationQuit, then every object destroyed (OnDisable, OnDestroy)
        public static void Quit()
        {
            foreach (MonoBehaviour mb in _live.ToArray()) send(mb, "OnApplicationQuit");
            running = false;
            foreach (GameObject root in GameObject.Roots()) root.DestroyNow();
        }

        static bool started(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.isActiveAndEnabled && _states.TryGetValue(mb, out State s) && s.started;
        }

        static List<MonoBehaviour> snapshot()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in _live) if (!mb.destroyed && mb.isActiveAndEnabled) list.Add(mb);
            return list;
        }

        static void drain()
        {
            if (_context == null) return;
            int n = _context.queue.Count;
            while (n-- > 0 && _context.queue.TryDequeue(out KeyValuePair<SendOrPostCallback, object> p))
            {
                try { p.Key(p.Value); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // -- messages ---------------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) { found = m; break; }
            _methods[key] = found;
            return found;
        }

        static object send(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void Added(MonoBehaviour mb)
        {
            _live.Add(mb);
            _states[mb] = new State();
            wake(mb);
        }

        static void wake(MonoBehaviour mb)
        {
            State s = _states[mb];
            if (!mb.gameObject.activeInHierarchy) return;
            if (!s.awoken) { s.awoken = true; send(mb, "Awake"); }
            if (mb.enabled && !s.enabledSent && !mb.destroyed) { s.enabledSent = true; send(mb, "OnEnable"); }
        }

        static void sleep(MonoBehaviour mb)
        {
            State s = _states[mb];
            if (!s.enabledSent) return;
            s.enabledSent = false;
            send(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!_states.ContainsKey(mb)) continue;
                if (active) wake(mb);
                else if (!mb.gameObject.activeInHierarchy)
                {
                    sleep(mb);
                    StopCoroutines(mb, c => true);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!_states.ContainsKey(mb)) return;
            if (mb.enabled) wake(mb); else sleep(mb);
        }

        internal static void Destroying(MonoBehaviour mb)
        {
            if (!_states.TryGetValue(mb, out State s)) return;
            sleep(mb);
            if (s.awoken) send(mb, "OnDestroy");
            StopCoroutines(mb, c => true);
            _live.Remove(mb);
            _states.Remove(mb);
        }

        internal static void DestroyLater(Object obj)
        {
            _destroys.Add(obj);
        }

        // -- coroutines -------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            Coroutine c = new Coroutine(mb, routine);
            _coroutines.Add(c);
            step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c.owner == mb && match(c)) { c.done = true; _coroutines.Remove(c); }
        }

        // resumes the coroutines whose wait is over: the frame's (after Update) or end of frame
        static void resume(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c.done || c.lastFrame == Time.frameCount && !(endOfFrame && c.waiting is WaitForEndOfFrame)) continue;
                if (c.owner.destroyed) { c.done = true; _coroutines.Remove(c); continue; }
                bool ready;
                if (c.waiting is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (c.waiting is WaitForSeconds) ready = Time.time >= c.resumeTime - 1e-4f;
                else if (c.waiting is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) step(c);
            }
        }

        static void step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); }
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; _coroutines.Remove(c); }
                    continue;
                }
                object y = top.Current;
                c.waiting = y;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                return;
            }
        }
    }
}
