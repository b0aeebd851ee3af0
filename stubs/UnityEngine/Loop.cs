// Stand-in for the Unity engine's player loop: frame order, script messages, simulated time, Invoke timers, Instantiate, scenes and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal const float Frame = 0.02f;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static event Action ResetHooks;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static int makingPrefab, frame;
        internal static double now;
        static bool dirty;

        sealed class Timer { public MonoBehaviour mb; public string method; public double due; public float rate; public int lastFrame = -1; }
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> destroyQueue = new List<Object>();

        /// <summary>Runs one frame of 0.02 simulated seconds.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            SceneManager.DoPendingLoad();
            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (!mb.destroyed && mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, mb.msgs.Start); }
            }
            // Each frame runs every Update first and then one FixedUpdate pass. Unity differs: it
            // calls FixedUpdate before Update, and as many times per frame as fixed steps are due,
            // which can be zero or several.
            Pass(false); Pass(true);
            PhysicsLite.Step();
            RunTimers();
            while (destroyQueue.Count > 0) { var o = destroyQueue[0]; destroyQueue.RemoveAt(0); DestroyNow(o); }
            Input.EndFrame();
            frame++;
            now = frame * (double)Frame;
            Compact();
        }

        /// <summary>Runs frames until that much simulated time passed.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Frame - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }

        /// <summary>Destroys every object, clears timers, input and the scene, sets time to 0 and calls ResetHooks.</summary>
        public static void Reset()
        {
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
            {
                var all = objects.ToArray();
                objects.Clear();
                foreach (var go in all) if (Object.Alive(go) && go.transform._parent == null) DestroyNow(go);
            }
            foreach (var go in objects) go.MarkDestroyed(false);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear();
            timers.Clear(); destroyQueue.Clear();
            Resources.ClearCache();
            Input.Reset();
            SceneManager.Reset();
            PhysicsLite.Reset();
            // The random sequence restarts from seed 0 on every Reset, so runs repeat exactly.
            // Unity picks a different seed on each launch unless a script calls InitState.
            Random.InitState(0);
            frame = 0; now = 0; makingPrefab = 0;
            ResetHooks?.Invoke();
            Exceptions.Clear();
        }

        static void Pass(bool fixedUpdate)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = behaviours[i];
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, fixedUpdate ? mb.msgs.FixedUpdate : mb.msgs.Update);
            }
        }

        internal static void Call(MonoBehaviour mb, Action<MonoBehaviour> d)
        {
            if (d == null) return;
            try { d(mb); } catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogException(e);
            Exceptions.Add(e);
        }

        // ---- registry ----
        internal static void Register(GameObject go)
        {
            if (go.inScene) return;
            go.inScene = true;
            objects.Add(go);
            foreach (var c in go.comps) RegisterComponent(c);
        }

        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Collider col) colliders.Add(col);
            else if (c is Rigidbody rb) bodies.Add(rb);
        }

        static void Compact()
        {
            if (!dirty) return;
            dirty = false;
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
        }

        /// <summary>The components of that type on active objects, in the order the objects were made.</summary>
        internal static IEnumerable<T> FindObjects<T>()
        {
            for (int i = 0; i < objects.Count; i++)
                if (!objects[i].destroyed && objects[i].activeInHierarchy)
                    foreach (var c in objects[i].comps) if (c is T t) yield return t;
        }

        // ---- activation ----
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, mb.msgs.Awake); }
            if (!mb.destroyed) Enable(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Enable(mb); else Disable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.enabled && !mb.onEnabled && mb.go.activeInHierarchy) { mb.onEnabled = true; Call(mb, mb.msgs.OnEnable); }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, mb.msgs.OnDisable); }
        }

        /// <summary>The object's activeInHierarchy turned to <paramref name="on"/>: Awake/OnEnable or OnDisable down the tree.</summary>
        internal static void Cascade(GameObject go, bool on)
        {
            if (go.destroyed || go.activeInHierarchy != on) return;
            for (int i = 0; i < go.comps.Count; i++)
            {
                if (!(go.comps[i] is MonoBehaviour mb) || mb.destroyed) continue;
                if (!on) Disable(mb);
                else if (go.activeInHierarchy) Activate(mb);
            }
            var ch = go.transform.children;
            for (int i = 0; i < ch.Count; i++) if (ch[i].go.active) Cascade(ch[i].go, on);
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object o)
        {
            if (Object.Alive(o)) destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject go) { DestroyTree(go); return; }
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, mb.msgs.OnDestroy);
                    CancelTimers(mb, null);
                }
                c.go.comps.Remove(c);
                c.destroyed = true;
                dirty = true;
                return;
            }
            o.destroyed = true;
        }

        static void DestroyTree(GameObject root)
        {
            var all = new List<GameObject>();
            Gather(root.transform, all);
            foreach (var go in all)
                foreach (var c in go.comps.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) Disable(mb);
            foreach (var go in all)
                foreach (var c in go.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, mb.msgs.OnDestroy);
            foreach (var go in all)
            {
                go.MarkDestroyed(false);
                foreach (var c in go.comps) if (c is MonoBehaviour mb) CancelTimers(mb, null);
            }
            root.transform._parent?.children.Remove(root.transform);
            dirty = true;
        }

        static void Gather(Transform t, List<GameObject> into)
        {
            if (t.go.destroyed) return;
            into.Add(t.go);
            foreach (var c in t.children) Gather(c, into);
        }

        // ---- Invoke timers ----
        internal static void AddTimer(MonoBehaviour mb, string method, float delay, float rate)
        {
            if (!Object.Alive(mb)) return;
            timers.Add(new Timer { mb = mb, method = method, due = now + Math.Max(0f, delay), rate = rate });
        }

        internal static void CancelTimers(MonoBehaviour mb, string method)
        {
            for (int i = timers.Count - 1; i >= 0; i--)
                if (timers[i].mb == (object)mb && (method == null || timers[i].method == method)) timers.RemoveAt(i);
        }

        internal static bool HasTimer(MonoBehaviour mb, string method) => timers.Exists(t => t.mb == (object)mb && t.method == method);

        static void RunTimers()
        {
            while (true)
            {
                Timer next = null;
                foreach (var t in timers)
                    if (t.due <= now + Frame + 1e-6 && t.lastFrame != frame && (next == null || t.due < next.due)) next = t;
                if (next == null) return;
                var mb = next.mb;
                next.lastFrame = frame;
                if (next.rate > 0f) next.due += next.rate; else timers.Remove(next);
                if (!Object.Alive(mb)) { timers.Remove(next); continue; }
                var d = Messages.Named(mb.GetType(), next.method);
                if (d == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + next.method + " couldn't be called.");
                else Call(mb, d);
            }
        }
    }

    /// <summary>The script messages of one MonoBehaviour type, found by reflection once.</summary>
    sealed class Messages
    {
        /// <summary>
        /// Only these ten messages are looked up, so messages such as LateUpdate, OnCollisionEnter
        /// or OnApplicationQuit never run in this stub, whereas Unity calls them.
        /// </summary>
        public Action<MonoBehaviour> Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnDestroy;
        public Action<MonoBehaviour, Collider> OnTriggerEnter, OnTriggerStay, OnTriggerExit;

        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), Action<MonoBehaviour>> named = new Dictionary<(Type, string), Action<MonoBehaviour>>();

        public static Messages For(Type t)
        {
            if (cache.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = Make0(Find(t, "Awake", null)), OnEnable = Make0(Find(t, "OnEnable", null)), Start = Make0(Find(t, "Start", null)),
                Update = Make0(Find(t, "Update", null)), FixedUpdate = Make0(Find(t, "FixedUpdate", null)),
                OnDisable = Make0(Find(t, "OnDisable", null)), OnDestroy = Make0(Find(t, "OnDestroy", null)),
                OnTriggerEnter = Make1(Find(t, "OnTriggerEnter", typeof(Collider))),
                OnTriggerStay = Make1(Find(t, "OnTriggerStay", typeof(Collider))),
                OnTriggerExit = Make1(Find(t, "OnTriggerExit", typeof(Collider))),
            };
            cache[t] = m;
            return m;
        }

        public static Action<MonoBehaviour> Named(Type t, string name)
        {
            if (!named.TryGetValue((t, name), out var d)) named[(t, name)] = d = Make0(Find(t, name, null));
            return d;
        }

        static MethodInfo Find(Type t, string name, Type arg)
        {
            const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var args = arg == null ? Type.EmptyTypes : new[] { arg };
            for (var k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                var m = k.GetMethod(name, f, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        static Action<MonoBehaviour> Make0(MethodInfo m) => m == null ? null : mb => m.Invoke(mb, null);
        static Action<MonoBehaviour, Collider> Make1(MethodInfo m) => m == null ? null : (mb, c) => m.Invoke(mb, new object[] { c });
    }

    /// <summary>Instantiate: copies a hierarchy, its components and field values; references inside the copy are remapped.</summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject original, Transform parent)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(original.transform, map);
            root.go.name = original.name + "(Clone)";
            foreach (var kv in map) if (kv.Value is Component c) Remap(c, map);
            Mark(root);
            var st = original.transform;
            if (parent != null) root.SetParent(parent, false);
            else if (st._parent != null) { root.lp = st.position; root.lr = st.rotation; root.ls = st.lossyScale; }
            if (root.go.activeInHierarchy) EngineLoop.Cascade(root.go, true);
            return root.go;
        }

        static void Mark(Transform t)
        {
            EngineLoop.Register(t.go);
            foreach (var c in t.children) Mark(c);
        }

        static Transform CopyTree(Transform src, Dictionary<Object, Object> map)
        {
            var sgo = src.go;
            var go = new GameObject(sgo.name, null) { layer = sgo.layer, tag = sgo.tag, active = sgo.active };
            map[sgo] = go;
            foreach (var c in sgo.comps)
            {
                var k = (Component)c.ShallowCopy();
                k.go = go;
                if (k is MonoBehaviour mb) { mb.awoken = mb.started = mb.onEnabled = false; }
                if (k is Transform t) { t.children = new List<Transform>(); t._parent = null; go.SetTransform(t); }
                else go.comps.Add(k);
                map[c] = k;
            }
            foreach (var ch in src.children)
            {
                var cc = CopyTree(ch, map);
                cc._parent = go.transform;
                go.transform.children.Add(cc);
            }
            return go.transform;
        }

        enum Kind { Ref, Event, Coll, Shallow, Fresh }
        static readonly Dictionary<Type, KeyValuePair<FieldInfo, Kind>[]> plans = new Dictionary<Type, KeyValuePair<FieldInfo, Kind>[]>();

        // Engine components: every field is copied. Game components: as Unity, fields it does not serialize (non-public,
        // dictionaries, delegates...) of reference type get the value a new instance has.
        static KeyValuePair<FieldInfo, Kind>[] Plan(Type t)
        {
            if (plans.TryGetValue(t, out var plan)) return plan;
            var l = new List<KeyValuePair<FieldInfo, Kind>>();
            for (var k = t; k != null && k != typeof(Object); k = k.BaseType)
            {
                if (k == typeof(Component) || k == typeof(Behaviour) || k == typeof(MonoBehaviour) || k == typeof(Transform)) continue;
                bool engine = k.Assembly == typeof(Object).Assembly;
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (ft.IsValueType || ft == typeof(string) || f.IsLiteral) continue;
                    bool ser = engine || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false));
                    Kind kind;
                    if (typeof(Object).IsAssignableFrom(ft)) kind = Kind.Ref;
                    else if (typeof(Events.UnityEvent).IsAssignableFrom(ft)) kind = Kind.Event;
                    else if (!ser) kind = Kind.Fresh;
                    else if (ft.IsArray || IsList(ft)) kind = Kind.Coll;
                    else if (engine) continue;
                    else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly != typeof(object).Assembly && !typeof(IEnumerable).IsAssignableFrom(ft)) kind = Kind.Shallow;
                    else kind = Kind.Fresh;
                    l.Add(new KeyValuePair<FieldInfo, Kind>(f, kind));
                }
            }
            return plans[t] = l.ToArray();
        }

        static bool IsList(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return false;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            object fresh = null;
            foreach (var kv in Plan(c.GetType()))
            {
                var f = kv.Key;
                var v = f.GetValue(c);
                switch (kv.Value)
                {
                    case Kind.Ref:
                        if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
                        break;
                    case Kind.Event:
                        if (v != null) f.SetValue(c, Activator.CreateInstance(v.GetType(), true));
                        break;
                    case Kind.Fresh:
                        fresh ??= Activator.CreateInstance(c.GetType(), true);
                        f.SetValue(c, f.GetValue(fresh));
                        break;
                    case Kind.Shallow:
                        if (v != null) f.SetValue(c, memberwise.Invoke(v, null));
                        break;
                    case Kind.Coll:
                        if (v is Array a)
                        {
                            var copy = (Array)a.Clone();
                            for (int i = 0; i < copy.Length; i++)
                                if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                            f.SetValue(c, copy);
                        }
                        else if (v is IList list)
                        {
                            var copy = (IList)Activator.CreateInstance(v.GetType(), true);
                            foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var m) ? m : e);
                            f.SetValue(c, copy);
                        }
                        break;
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Time.deltaTime is always 0.02 here, even in Update. In Unity, Update gets the real time
        /// since the last frame, and only FixedUpdate gets the fixed step, whose default is 0.02.
        /// </summary>
        public static float deltaTime => EngineLoop.Frame;
        public static float time => (float)EngineLoop.now;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Stand-in: the key reads as pressed (GetKeyDown true) during the next frame only.</summary>
        public static void PressKey(KeyCode key) => pending.Add(key);

        internal static void BeginFrame() { down.UnionWith(pending); pending.Clear(); }
        internal static void EndFrame() => down.Clear();
        internal static void Reset() { pending.Clear(); down.Clear(); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// This stub has only Single. Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        static string current = "", pending;

        /// <summary>Stand-in for the scene file: called with the scene's name to fill a freshly loaded scene.</summary>
        public static Action<string> BuildScene;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => new Scene(current);

        internal static void DoPendingLoad()
        {
            if (pending == null) return;
            var n = pending;
            pending = null;
            foreach (var go in EngineLoop.objects.ToArray())
                if (Object.Alive(go) && go.transform._parent == null && !go.ddol) EngineLoop.DestroyNow(go);
            current = n;
            try { BuildScene?.Invoke(n); } catch (Exception e) { EngineLoop.Report(e); }
            var h = sceneLoaded;
            if (h == null) return;
            foreach (Events.UnityAction<Scene, LoadSceneMode> d in h.GetInvocationList())
                try { d(new Scene(n), LoadSceneMode.Single); } catch (Exception e) { EngineLoop.Report(e); }
        }

        internal static void Reset() { current = ""; pending = null; sceneLoaded = null; }
    }
}
