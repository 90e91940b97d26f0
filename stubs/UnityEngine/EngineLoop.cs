// Stand-in for the Unity player loop: object registry, the frame (Start, FixedUpdate, Update, coroutines, Invoke,
// LateUpdate, LateTick, end of frame, destruction), activation messages and destruction. Driven by the host or a test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // every GameObject not yet destroyed (scene objects and templates), roots in root order
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<(Object obj, double due)> s_PendingDestroy = new List<(Object, double)>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<Type> s_StopTypes = new HashSet<Type> { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };
        static double s_FixedAccumulator;
        static bool s_InStep;

        /// <summary>Raised once per frame after coroutines/Invoke/LateUpdate, before end of frame and destruction (tweens).</summary>
        public static event Action LateTick;

        /// <summary>Raised by Reset(), so other stand-in parts (tweens, event system) clear themselves.</summary>
        public static event Action OnReset;

        /// <summary>The live root objects of the scene (DontDestroyOnLoad ones included), in root order.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                var list = new List<GameObject>();
                foreach (var go in s_Objects)
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_IsAsset) list.Add(go);
                return list;
            }
        }

        /// <summary>Destroys every object (no messages), clears scene state, time, input, invokes, coroutines, resource cache.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_PendingDestroy.Clear();
            s_Invokes.Clear();
            CoroutineRunner.Reset();
            s_FixedAccumulator = 0;
            s_InStep = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Resources.ClearCache();
            SceneManagement.SceneManager.ResetState();
            Debug.ResetLogger();
            OnReset?.Invoke();
        }

        /// <summary>Runs frames for that many seconds (60 frames a second).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameSeconds);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            if (s_InStep) throw new InvalidOperationException("EngineLoop.Step called from inside a frame");
            s_InStep = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                ProcessDestroy();   // Destroy calls made between frames (e.g. in Awake during a LoadScene by the host)

                var behaviours = CollectBehaviours();
                foreach (var mb in behaviours) EnsureStarted(mb);

                s_FixedAccumulator += Time.s_DeltaTime;
                int fixedSteps = 0;
                while (s_FixedAccumulator + 1e-7 >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0 && fixedSteps < 5)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    fixedSteps++;
                    Time.s_InFixedStep = true;
                    try
                    {
                        foreach (var mb in CollectBehaviours())
                            if (Runnable(mb) && mb.m_Started) CallMessage(mb, "FixedUpdate");
                    }
                    finally { Time.s_InFixedStep = false; }
                }
                // At most five fixed steps run per frame, and when that cap is hit the leftover
                // time is dropped; Unity instead bounds the catch-up by Time.maximumDeltaTime.
                if (fixedSteps == 5) s_FixedAccumulator = 0;

                foreach (var mb in behaviours)
                {
                    if (!Runnable(mb)) continue;
                    EnsureStarted(mb);
                    if (Runnable(mb)) CallMessage(mb, "Update");
                }

                CoroutineRunner.RunFrame();
                RunInvokes();

                foreach (var mb in CollectBehaviours())
                    if (Runnable(mb) && mb.m_Started) CallMessage(mb, "LateUpdate");

                if (LateTick != null)
                {
                    try { LateTick(); }
                    catch (Exception e) { Debug.ReportException(e, "LateTick"); }
                }

                CoroutineRunner.RunEndOfFrame();
                ProcessDestroy();
            }
            finally { s_InStep = false; }
        }

        /// <summary>The active object at hierarchy path "Root/Child/Grandchild" among the scene roots; null if none or inactive.</summary>
        public static GameObject FindByPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (var root in Roots)
            {
                if (root.name != first || !root.m_ActiveSelf) continue;
                var t = root.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        // ---------------------------------------------------------------- registry

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static void BecameRoot(GameObject go)
        {
            s_Objects.Remove(go);
            s_Objects.Add(go);
        }

        internal static void BecameRootIfRoot(GameObject go)
        {
            if (go.m_Transform.m_Parent == null) BecameRoot(go);
        }

        static void AddSubtree(Transform t, List<GameObject> list, bool activeOnly)
        {
            var go = t.m_GameObject;
            if (go.m_Destroyed || (activeOnly && !go.m_ActiveSelf)) return;
            list.Add(go);
            foreach (var c in t.m_Children) AddSubtree(c, list, activeOnly);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            var list = new List<Object>();
            foreach (var root in Roots)
            {
                var objs = new List<GameObject>();
                AddSubtree(root.m_Transform, objs, !includeInactive);
                foreach (var go in objs)
                {
                    if (type.IsInstanceOfType(go)) list.Add(go);
                    foreach (var c in go.m_Components)
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
                }
            }
            return list;
        }

        static List<MonoBehaviour> CollectBehaviours()
        {
            var list = new List<MonoBehaviour>();
            var objs = new List<GameObject>();
            foreach (var root in Roots) AddSubtree(root.m_Transform, objs, true);
            foreach (var go in objs)
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) list.Add(mb);
            return list;
        }

        static bool Runnable(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.activeInHierarchy;

        static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.m_Started || !Runnable(mb)) return;
            mb.m_Started = true;
            if (CallMessage(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
        }

        // ---------------------------------------------------------------- activation

        /// <summary>Call after a change that may have changed whether go (and its subtree) is live and active.</summary>
        internal static void ActivityChanged(GameObject go, bool wasActiveInHierarchy)
        {
            bool now = go.activeInHierarchy;
            if (!wasActiveInHierarchy && now) Activate(go);
            else if (wasActiveInHierarchy && !now) Deactivate(go);
        }

        /// <summary>Awake (first time) and OnEnable for the active MonoBehaviours of the subtree.</summary>
        internal static void Activate(GameObject root)
        {
            var objs = new List<GameObject>();
            AddSubtree(root.m_Transform, objs, true);
            foreach (var go in objs)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) AwakeAndEnable(mb);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) SendOnEnable(mb);
        }

        static void SendOnEnable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = true;
            CallMessage(mb, "OnEnable");
        }

        static void SendOnDisable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            CallMessage(mb, "OnDisable");
        }

        static void Deactivate(GameObject root)
        {
            var objs = new List<GameObject> { root };
            foreach (var ch in root.m_Transform.m_Children) AddSubtree(ch, objs, true);
            foreach (var go in objs)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        SendOnDisable(mb);
                        CoroutineRunner.StopAll(mb);
                    }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.m_GameObject.activeInHierarchy) AwakeAndEnable(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) SendOnEnable(mb);
            else SendOnDisable(mb);
        }

        // ---------------------------------------------------------------- messages

        /// <summary>A parameterless instance method declared by the game class (most-derived first); null if none.</summary>
        internal static MethodInfo FindMessage(Type type, string name) => FindMethodCore(type, name, 0, true);

        /// <summary>An instance method by name and argument count, public or not, anywhere in the class hierarchy.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount) => FindMethodCore(type, name, argCount, false);

        static MethodInfo FindMethodCore(Type type, string name, int argCount, bool stopAtEngine)
        {
            var key = (type, (stopAtEngine ? "!" : "") + name, argCount);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && !(stopAtEngine && s_StopTypes.Contains(t)); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        /// <summary>Calls a Unity message; exceptions are reported and swallowed, like Unity does.</summary>
        internal static object CallMessage(MonoBehaviour mb, string name)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null) return null;
            return CallMethod(mb, m, null, name);
        }

        static object CallMethod(MonoBehaviour mb, MethodInfo m, object[] args, string what)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Debug.ReportException(e.InnerException, $"{mb.GetType().Name}.{what} on '{mb.m_GameObject?.name}'");
                return null;
            }
        }

        // ---------------------------------------------------------------- Invoke

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public bool cancelled;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = methodName, due = Time.s_Time + Math.Max(0f, time), rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (var e in s_Invokes)
                if (e.owner == (object)owner && (methodName == null || e.method == methodName)) e.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.s_Time + 1e-5 < e.due) continue;   // as in Unity, an Invoke fires on an inactive object too
                if (e.rate > 0f) e.due += e.rate;
                else e.cancelled = true;
                var m = FindMethod(e.owner.GetType(), e.method, 0);
                if (m == null)
                {
                    Debug.EngineError($"Trying to Invoke method: {e.owner.GetType().Name}.{e.method} couldn't be called.");
                    e.cancelled = true;
                    continue;
                }
                CallMethod(e.owner, m, null, e.method);
            }
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        // ---------------------------------------------------------------- destruction

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add((obj, Time.s_Time + Math.Max(0f, delay)));
        }

        static void ProcessDestroy()
        {
            for (int round = 0; round < 100 && s_PendingDestroy.Count > 0; round++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_PendingDestroy.Count; i++)
                    if (s_PendingDestroy[i].due <= Time.s_Time + 1e-5)
                    {
                        due.Add(s_PendingDestroy[i].obj);
                        s_PendingDestroy.RemoveAt(i--);
                    }
                if (due.Count == 0) break;
                foreach (var o in due) DestroyNow(o, true);
            }
        }

        /// <summary>Destroys at once: OnDisable/OnDestroy (when messages), children with the parent, fake null afterwards.</summary>
        internal static void DestroyNow(Object obj, bool messages)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go, messages);
                    break;
                case Transform t:
                    Debug.EngineError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb && messages) SendDestroyMessages(mb);
                    c.m_Destroyed = true;
                    c.m_GameObject?.m_Components.Remove(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static readonly HashSet<GameObject> s_Dying = new HashSet<GameObject>();

        static void DestroyGameObject(GameObject go, bool messages)
        {
            if (!s_Dying.Add(go)) return;
            try
            {
                var objs = new List<GameObject>();
                AddSubtree(go.m_Transform, objs, false);
                if (messages)
                    foreach (var o in objs)
                        foreach (var c in o.m_Components.ToArray())
                            if (c is MonoBehaviour mb && !mb.m_Destroyed) SendDestroyMessages(mb);
                foreach (var o in objs)
                {
                    o.m_Destroyed = true;
                    foreach (var c in o.m_Components) c.m_Destroyed = true;
                    s_Objects.Remove(o);
                }
                var p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform);
            }
            finally { s_Dying.Remove(go); }
        }

        static void SendDestroyMessages(MonoBehaviour mb)
        {
            SendOnDisable(mb);
            CoroutineRunner.StopAll(mb);
            if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
        }

        /// <summary>Used by SceneManager: destroys the roots not kept by DontDestroyOnLoad (OnDestroy runs).</summary>
        internal static void DestroySceneRoots()
        {
            foreach (var root in Roots)
                if (!root.m_DontDestroyOnLoad) DestroyNow(root, true);
            s_PendingDestroy.RemoveAll(p => p.obj.m_Destroyed);
        }
    }
}
