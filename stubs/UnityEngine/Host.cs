// The stand-in engine's host side (not a Unity API): builds scenes and prefabs, registers scene builders,
// steps one frame and drives the input device, calling the engine's messages on the game's scripts the way
// Unity's player loop does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Context { public bool prefab; public List<Component> pending = new List<Component>(); }

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public float next, rate; }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly Stack<Context> s_Contexts = new Stack<Context>();
        static readonly List<(Object obj, float at)> s_DestroyQueue = new List<(Object, float)>();
        static readonly Dictionary<int, Action> s_Builders = new Dictionary<int, Action>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static int? s_PendingLoad;

        /// <summary>Set by Application.Quit: the host's loop should end.</summary>
        public static bool QuitRequested { get; private set; }

        internal static IEnumerable<GameObject> SceneObjects() => s_Objects.Where(g => !g.m_Destroyed);
        internal static IEnumerable<Component> SceneComponents() => s_Components.Where(c => !c.m_Destroyed);

        // ---- building ----

        /// <summary>Clears the scene, time and input, builds a new scene with <paramref name="build"/> and wakes
        /// its objects in creation order once the build is done.</summary>
        public static void BuildScene(Action build)
        {
            ClearScene();
            Time.time = 0;
            Time.deltaTime = 0;
            Input.Reset();
            QuitRequested = false;
            Build(build);
        }

        /// <summary>Builds an object tree outside the scene (a prefab): no messages, not found by Find*.</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            var ctx = PushContext(true);
            try { return build(); }
            finally { PopContext(ctx); }
        }

        /// <summary>Registers the builder of scene <paramref name="index"/> for SceneManager.LoadScene.</summary>
        public static void RegisterScene(int index, Action build) => s_Builders[index] = build;

        /// <summary>Builds registered scene <paramref name="index"/> now, as BuildScene does.</summary>
        public static void LoadScene(int index) => BuildScene(s_Builders[index]);

        internal static void RequestLoad(int index) => s_PendingLoad = index;
        internal static void RequestQuit() => QuitRequested = true;

        static void Build(Action build)
        {
            var ctx = PushContext(false);
            try { build(); }
            finally { PopContext(ctx); }
        }

        static void ClearScene()
        {
            foreach (var go in s_Objects.ToList())
                if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyGameObject(go);
            s_Objects.Clear();
            s_Components.Clear();
            s_DestroyQueue.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            Physics.Reset();
            s_PendingLoad = null;
        }

        internal static bool BuildingPrefab => s_Contexts.Count > 0 && s_Contexts.Peek().prefab;

        internal static Context PushContext(bool prefab)
        {
            var ctx = new Context { prefab = prefab };
            s_Contexts.Push(ctx);
            return ctx;
        }

        internal static void PopContext(Context ctx)
        {
            s_Contexts.Pop();
            if (ctx.prefab) return;
            if (s_Contexts.Count > 0 && !s_Contexts.Peek().prefab) { s_Contexts.Peek().pending.AddRange(ctx.pending); return; }
            // OnValidate goes to every newly built scene component here, whereas Unity calls it
            // only in the editor.
            foreach (var c in ctx.pending) if (!c.m_Destroyed) Send(c, "OnValidate");
            foreach (var c in ctx.pending) Wake(c);
        }

        // Returns true when the object is part of a prefab.
        internal static bool Register(GameObject go)
        {
            if (BuildingPrefab) return true;
            s_Objects.Add(go);
            return false;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.m_GameObject.m_Prefab) return;
            s_Components.Add(c);
            if (s_Contexts.Count > 0) s_Contexts.Peek().pending.Add(c);
            else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
            c.m_Awoken = true;
            if (!(c is Behaviour b)) return;
            Send(c, "Awake");
            if (b.enabled && !c.m_Destroyed) Send(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.m_Prefab) return;
            foreach (var child in go.Hierarchy(true).ToList())
            {
                if (child != go && !child.activeSelf) continue;
                foreach (var c in child.m_Components.ToList())
                {
                    if (nowActive)
                    {
                        if (!c.m_Awoken) { if (s_Contexts.Count == 0) Wake(c); }
                        else if (c is Behaviour b && b.enabled) Send(c, "OnEnable");
                    }
                    else if (c.m_Awoken && c is Behaviour b && b.enabled) Send(c, "OnDisable");
                }
            }
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float at) => s_DestroyQueue.Add((obj, at));

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Transform child in go.transform) DestroyGameObject(child.gameObject);
            foreach (var c in go.m_Components.ToList()) DestroyComponent(c, true);
            go.m_Destroyed = true;
            go.transform.AttachTo(null);
            s_Objects.Remove(go);
        }

        internal static void DestroyComponent(Component c) => DestroyComponent(c, false);

        static void DestroyComponent(Component c, bool withObject)
        {
            if (c.m_Destroyed || (c is Transform && !withObject)) return;
            if (c.m_Awoken && c is Behaviour b)
            {
                if (b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                Send(c, "OnDestroy");
            }
            c.m_Destroyed = true;
            if (!withObject) c.gameObject.m_Components.Remove(c);
            s_Components.Remove(c);
        }

        // ---- messages ----

        static MethodInfo Method(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return s_Methods[(type, name)] = m;
        }

        internal static bool Has(Component c, string name) => c is MonoBehaviour && Method(c.GetType(), name) != null;

        /// <summary>Calls the message on the component when its script has it; exceptions are not swallowed.</summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return;
            object[] callArgs = m.GetParameters().Length == 0 ? null : args;
            // With DoNotWrapExceptions a throwing script stops the rest of Step, whereas Unity
            // logs the exception and carries on with the other scripts.
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
        }

        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            foreach (var c in go.m_Components.ToList())
                if (!c.m_Destroyed && go.activeInHierarchy) Send(c, name, args);
        }

        // ---- the frame ----

        /// <summary>Runs one frame of <paramref name="dt"/> seconds.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;

            foreach (var b in Behaviours())
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Send(b, "Start"); }
            // As Unity's player loop: the physics step and its trigger and collision messages, then Update.
            Physics.Step(dt);
            foreach (var b in Behaviours())
                if (b.m_Started && b.isActiveAndEnabled) Send(b, "Update");

            RunCoroutines();
            RunInvokes();

            foreach (var b in Behaviours())
                if (b.m_Started && b.isActiveAndEnabled) Send(b, "LateUpdate");

            foreach (var cam in SceneComponents().OfType<Camera>().ToList())
                if (cam.isActiveAndEnabled) cam.Render();
            AudioSource.Mix(dt);

            // Queued destructions that are due take effect only after cameras render and audio
            // mixes, while Unity carries out Destroy before rendering.
            foreach (var d in s_DestroyQueue.ToList())
                if (d.at <= Time.time) { s_DestroyQueue.Remove(d); Object.DestroyImmediate(d.obj); }
            if (s_PendingLoad is int load)
            {
                ClearScene();
                Build(s_Builders[load]);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames of <paramref name="dt"/> for <paramref name="seconds"/>.</summary>
        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (float t = 0; t < seconds - 1e-5f && !QuitRequested; t += dt) Step(dt);
        }

        static List<MonoBehaviour> Behaviours() => SceneComponents().OfType<MonoBehaviour>().Where(b => b.m_Awoken).ToList();

        static void RunCoroutines()
        {
            foreach (var co in s_Coroutines.ToList())
            {
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { s_Coroutines.Remove(co); continue; }
                if (Time.time >= co.m_WaitUntil && !co.Advance()) s_Coroutines.Remove(co);
            }
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToList())
            {
                while (s_Invokes.Contains(e) && e.next <= Time.time)
                {
                    if (e.owner.m_Destroyed) { s_Invokes.Remove(e); break; }
                    if (e.rate <= 0) s_Invokes.Remove(e);
                    else e.next += e.rate;
                    Send(e.owner, e.method);
                }
            }
        }

        // ---- input device ----

        /// <summary>Presses a key or mouse button (KeyCode.Mouse0..); GetKeyDown holds for the next frame.</summary>
        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);
        /// <summary>Sets an axis (Horizontal, Vertical, Mouse X, Mouse Y, Fire1, Jump) until set again.</summary>
        public static void SetAxis(string axis, float value) => Input.s_Axes[axis] = value;
        /// <summary>Sets the scroll delta for the next frame.</summary>
        public static void Scroll(float y) => Input.s_Scroll = new Vector2(0, y);
    }
}
