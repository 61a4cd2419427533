// Stand-in for the Unity engine's player loop (what the Unity player does every frame), plus
// the host API that Unity itself does not have: Step/Run/RunUntil/Post/Track/Reset.
// One frame: posted actions, Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate,
// end-of-frame coroutines, then Destroy and scene loads. Time.deltaTime is fixed at 1/30 s.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        /// <summary>Length of one frame in seconds (Time.unscaledDeltaTime).</summary>
        public const float FrameTime = 1f / 30f;

        internal static int s_buildingTemplate;
        internal static int s_deferActivation;

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<DestroyEntry> s_destroyQueue = new List<DestroyEntry>();
        static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        static readonly List<Func<bool>> s_tickers = new List<Func<bool>>();
        static readonly List<Action> s_endOfFrame = new List<Action>();
        static readonly List<Task> s_tracked = new List<Task>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool s_inFrame;
        static int s_stage;

        class InvokeEntry { public MonoBehaviour owner; public string name; public double time; public float rate; public int minFrame; }
        class DestroyEntry { public Object obj; public double time; }

        /// <summary>True while Step() is running a frame.</summary>
        public static bool InFrame { get { return s_inFrame; } }

        // ------------------------------------------------------------------ host API

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (s_inFrame) return;
            s_inFrame = true;
            try
            {
                Time.Advance(FrameTime);
                WaitForTracked();
                RunPosted();
                RunTickers();
                s_stage = 1;
                foreach (var mb in s_behaviours.ToArray())
                    if (!mb.m_started && Runnable(mb))
                    {
                        mb.m_started = true;
                        CallMessage(mb, "Start", null, false);
                    }
                // FixedUpdate is sent exactly once per frame here, right before Update, while
                // Unity sends it once for each fixed timestep that has come due, which can be none
                // or several times in one frame.
                SendToStarted("FixedUpdate");
                SendToStarted("Update");
                ResumeCoroutines(false);
                RunInvokes();
                SendToStarted("LateUpdate");
                s_stage = 2;
                // End-of-frame coroutines resume here before the objects queued by Destroy this
                // frame are destroyed, so they still find those objects alive, while Unity
                // destroys them before rendering and resumes WaitForEndOfFrame after rendering.
                ResumeCoroutines(true);
                ProcessDestroyQueue();
                RunEndOfFrame();
                s_behaviours.RemoveAll(b => b.m_destroyed);
            }
            finally
            {
                s_inFrame = false;
                s_stage = 0;
            }
        }

        /// <summary>Runs frames for that much time (seconds at 1/30 s a frame).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < frames; i++)
            {
                Step();
                Idle();
            }
        }

        /// <summary>Runs frames until done() is true (checked before each frame) or maxSeconds
        /// of frame time have passed; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            int frames = (int)Math.Ceiling(maxSeconds / FrameTime - 0.001);
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Step();
                Idle();
            }
            return done();
        }

        /// <summary>Runs an action on the frame loop at the start of the next frame. Thread-safe.</summary>
        public static void Post(Action action)
        {
            if (action != null) s_posted.Enqueue(action);
        }

        /// <summary>
        /// Work running outside the frame loop (an HTTP request whose end Posts its callback):
        /// the next frame waits for it (up to 10 s), so outside work takes no frame time.
        /// </summary>
        public static void Track(Task task)
        {
            if (task == null) return;
            lock (s_tracked) s_tracked.Add(task);
        }

        /// <summary>Destroys every object and clears the loop's state, the time, the scene and
        /// the prefab cache.</summary>
        public static void Reset()
        {
            foreach (var r in s_roots.ToArray())
            {
                try { DestroyNow(r); } catch (Exception e) { Console.WriteLine(e); }
            }
            s_roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            while (s_posted.TryDequeue(out _)) { }
            s_tickers.Clear();
            s_endOfFrame.Clear();
            lock (s_tracked) s_tracked.Clear();
            s_deferActivation = 0;
            s_buildingTemplate = 0;
            Resources.ClearCache();
            Time.ResetTime();
            SceneManagement.SceneManager.ResetState();
            PlayerPrefs.ResetCache();
            Application.ResetState();
            WebCamTexture.ResetState();
            Input.ResetState();
            s_pointerOver = null;
        }

        static void Idle()
        {
            if (s_posted.IsEmpty) Thread.Sleep(1);
        }

        static void WaitForTracked()
        {
            Task[] pending;
            lock (s_tracked)
            {
                s_tracked.RemoveAll(t => t.IsCompleted);
                pending = s_tracked.ToArray();
            }
            if (pending.Length == 0 || !s_posted.IsEmpty) return;
            try { Task.WaitAny(pending, 10000); } catch { }
            for (int i = 0; i < 20 && s_posted.IsEmpty; i++) Thread.Sleep(1);
        }

        static void RunPosted()
        {
            int n = s_posted.Count;
            for (int i = 0; i < n && s_posted.TryDequeue(out var a); i++)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Calls tick at the start of every frame until it returns true.</summary>
        internal static void AddTicker(Func<bool> tick) { s_tickers.Add(tick); }

        static void RunTickers()
        {
            foreach (var t in s_tickers.ToArray())
            {
                bool finished;
                try { finished = t(); }
                catch (Exception e) { Debug.LogException(e); finished = true; }
                if (finished) s_tickers.Remove(t);
            }
        }

        /// <summary>Runs the action at the end of the current frame (at once outside a frame).</summary>
        internal static void AtEndOfFrame(Action a)
        {
            if (s_inFrame) s_endOfFrame.Add(a);
            else a();
        }

        static void RunEndOfFrame()
        {
            var list = s_endOfFrame.ToArray();
            s_endOfFrame.Clear();
            foreach (var a in list)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ------------------------------------------------------------------ roots

        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        internal static List<GameObject> RootsSnapshot()
        {
            var list = new List<GameObject>();
            foreach (var r in s_roots) if (!r.m_destroyed) list.Add(r);
            return list;
        }

        internal static List<Transform> RootTransforms(GameObject go)
        {
            var list = new List<Transform>();
            foreach (var r in s_roots) list.Add(r.transform);
            return list;
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!s_roots.Remove(go)) return;
            if (index < 0) index = 0;
            if (index > s_roots.Count) index = s_roots.Count;
            s_roots.Insert(index, go);
        }

        // ------------------------------------------------------------------ messages

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_enabled && mb.m_enableCalled && mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy;
        }

        static void SendToStarted(string message)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && Runnable(mb)) CallMessage(mb, message, null, false);
        }

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            lock (s_methods)
            {
                if (s_methods.TryGetValue(key, out var found)) return found;
                MethodInfo m = null;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
                s_methods[key] = m;
                return m;
            }
        }

        /// <summary>Sends a message (method found by name) to a behaviour; returns whether it had one.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = null;
            object[] args = null;
            if (withArg)
            {
                m = FindMethod(mb.GetType(), name, 1);
                if (m != null) args = new[] { arg };
            }
            if (m == null) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e && name == "Start") StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        // ------------------------------------------------------------------ activation

        /// <summary>Awake (first time) and OnEnable for every behaviour of an object that has
        /// become active in the hierarchy, then its children.</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (s_deferActivation > 0 || go.m_destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb) ActivateComponent(mb);
                if (!go.activeInHierarchy) return;
            }
            foreach (var ch in go.transform.m_children.ToArray())
                ActivateTree(ch.m_gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            if (s_deferActivation > 0) return;
            var mb = c as MonoBehaviour;
            if (mb == null || mb.m_destroyed || mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                s_behaviours.Add(mb);
                CallMessage(mb, "Awake", null, false);
            }
            if (mb.m_enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_enableCalled = true;
                CallMessage(mb, "OnEnable", null, false);
            }
        }

        internal static void DisableComponent(MonoBehaviour mb)
        {
            if (!mb.m_enableCalled) return;
            mb.m_enableCalled = false;
            CallMessage(mb, "OnDisable", null, false);
        }

        /// <summary>OnDisable for an object that is no longer active in the hierarchy, and its
        /// children; their coroutines stop.</summary>
        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    mb.StopAllCoroutines();
                    DisableComponent(mb);
                }
            foreach (var ch in go.transform.m_children.ToArray())
                DeactivateTree(ch.m_gameObject);
        }

        /// <summary>Awake/OnEnable for every active root that has not had them (after a batch of
        /// objects was built with activation deferred).</summary>
        internal static void ActivateAll()
        {
            foreach (var r in RootsSnapshot()) ActivateTree(r);
        }

        // ------------------------------------------------------------------ destroy

        internal static void QueueDestroy(Object obj, float t)
        {
            s_destroyQueue.Add(new DestroyEntry { obj = obj, time = Time.s_time + t });
        }

        static void ProcessDestroyQueue()
        {
            foreach (var e in s_destroyQueue.ToArray())
                if (e.time <= Time.s_time + 1e-5)
                {
                    s_destroyQueue.Remove(e);
                    DestroyNow(e.obj);
                }
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_destroyed) return;
            if (o is GameObject go) { DestroyGameObject(go); return; }
            if (o is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                return;
            }
            if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    CancelInvoke(mb, null);
                    DisableComponent(mb);
                    if (mb.m_awoken) CallMessage(mb, "OnDestroy", null, false);
                }
                if (c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
                return;
            }
            o.m_destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) DeactivateTree(go);
            var tree = new List<GameObject>(go.EnumerateTree());
            foreach (var g in tree)
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        mb.StopAllCoroutines();
                        CancelInvoke(mb, null);
                        if (mb.m_awoken) CallMessage(mb, "OnDestroy", null, false);
                    }
            foreach (var g in tree)
            {
                g.m_destroyed = true;
                foreach (var c in g.m_components) c.m_destroyed = true;
            }
            var parent = go.transform.m_parent;
            if (parent != null) parent.m_children.Remove(go.transform);
            else RemoveRoot(go);
        }

        // ------------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            c.m_stack.Push(routine);
            owner.m_coroutines.Add(c);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c.m_done) return;
            c.m_done = true;
            s_coroutines.Remove(c);
            c.m_owner.m_coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_done)
            {
                var top = c.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(c);
                    return;
                }
                if (c.m_done) return;
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        StopCoroutine(c);
                        // a coroutine waiting for this one goes on at once, as in Unity
                        foreach (var w in s_coroutines.ToArray())
                            if (!w.m_done && w.m_waitFor == (object)c) Advance(w);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
                SetWait(c, y);
                return;
            }
        }

        static void SetWait(Coroutine c, object y)
        {
            // Any yielded value other than WaitForSeconds, WaitForEndOfFrame, a Coroutine, an
            // AsyncOperation or an IEnumerator waits one frame and resumes after Update,
            // WaitForFixedUpdate included, while Unity resumes WaitForFixedUpdate after
            // FixedUpdate.
            c.m_waitFor = null;
            c.m_endOfFrame = false;
            c.m_readyFrame = Time.frameCount + 1;
            if (y is WaitForSeconds ws)
            {
                c.m_waitFor = ws;
                c.m_resumeTime = (float)(Time.s_time + ws.m_Seconds);
            }
            else if (y is WaitForEndOfFrame)
            {
                c.m_endOfFrame = true;
                if (s_inFrame && s_stage < 2) c.m_readyFrame = Time.frameCount;
            }
            else if (y is Coroutine || y is AsyncOperation) c.m_waitFor = y;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_done || c.m_endOfFrame != endOfFrame || Time.frameCount < c.m_readyFrame) return false;
            switch (c.m_waitFor)
            {
                case WaitForSeconds _: return Time.s_time + 1e-5 >= c.m_resumeTime;
                case Coroutine co: return co.m_done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in s_coroutines.ToArray())
                if (Ready(c, endOfFrame)) Advance(c);
        }

        // ------------------------------------------------------------------ Invoke

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, name = name, time = Time.s_time + time, rate = rate, minFrame = Time.frameCount + 1 });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            s_invokes.RemoveAll(e => e.owner == (object)owner && (name == null || e.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return s_invokes.Exists(e => e.owner == (object)owner && (name == null || e.name == name));
        }

        static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(e)) continue;
                if (e.owner.m_destroyed) { s_invokes.Remove(e); continue; }
                if (Time.frameCount < e.minFrame || Time.s_time + 1e-5 < e.time) continue;
                if (e.rate < 0f) s_invokes.Remove(e);
                else e.time += e.rate > 0f ? e.rate : FrameTime;
                if (FindMethod(e.owner.GetType(), e.name, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                else CallMessage(e.owner, e.name, null, false);
            }
        }
    }
}
