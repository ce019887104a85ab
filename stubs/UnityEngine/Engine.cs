// Stand-in for Unity's player loop (Unity is not on this machine): one frame of messages, timers, coroutines, destruction, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class Invocation { internal MonoBehaviour mb; internal string method; internal double at; internal float repeat; internal bool dead; }
        internal sealed class Handlers { internal MethodInfo none; internal List<KeyValuePair<Type, MethodInfo>> one = new List<KeyValuePair<Type, MethodInfo>>(); }

        internal static readonly object NoArg = new object();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<KeyValuePair<Object, double>> timed = new List<KeyValuePair<Object, double>>();
        internal static readonly List<string> scenes = new List<string>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<string, AsyncOperation>> additive = new List<KeyValuePair<string, AsyncOperation>>();
        internal static string pendingLoad;
        internal static bool inFrame;
        // While a scene is being built its behaviours wait, as Unity deserialises a whole scene before Awake/OnEnable.
        static int building;
        static readonly List<MonoBehaviour> waiting = new List<MonoBehaviour>();
        internal static void Build(Action build) {
            building++;
            try { build(); } finally { building--; }
            if (building > 0) return;
            MonoBehaviour[] ready = waiting.ToArray();
            waiting.Clear();
            foreach (MonoBehaviour mb in ready)
                if (!mb.destroyed && mb.go.active) Activate(mb);
        }

        internal static void Frame() {
            inFrame = true;
            try {
                Time.frameCount++;
                // Every frame lasts a fixed 1/30 s scaled by timeScale, whereas Unity measures how
                // long each frame really took.
                Time.dt = Time.timeScale / 30f;
                Time.now += Time.dt;
                Time.real += 1.0 / 30;
                foreach (var kv in additive.ToArray()) {
                    additive.Remove(kv);
                    Build(builders[kv.Key]);
                    kv.Value.isDone = true;
                }
                StartAll();
                while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6) {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    Broadcast("FixedUpdate", false);
                    Physics.Simulate(Time.fixedDeltaTime);
                    Time.inFixed = false;
                }
                Broadcast("Update", false);
                RunInvokes();
                RunRoutines(false);
                Broadcast("LateUpdate", false);
                GUI.BeginFrame();
                // OnGUI runs once per frame here and receives no events; Unity calls it several
                // times a frame, once for each GUI event such as layout, repaint or input.
                Broadcast("OnGUI", true);
                RunRoutines(true);
                for (int i = timed.Count - 1; i >= 0; i--)
                    if (timed[i].Value <= Time.now + 1e-6) {
                        doomed.Add(timed[i].Key);
                        timed.RemoveAt(i);
                    }
                while (doomed.Count > 0) {
                    Object o = doomed[0];
                    doomed.RemoveAt(0);
                    DestroyNow(o);
                }
                Input.Advance();
            } finally {
                Time.inFixed = false;
                inFrame = false;
            }
            if (pendingLoad != null) Load(null);
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.awoken && mb.go.active;

        // Start runs before a behaviour's first FixedUpdate / Update (also for behaviours enabled by another's Start).
        static void StartAll() {
            for (bool again = true; again;) {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.started && Live(mb)) {
                        mb.started = again = true;
                        Call(mb, "Start", NoArg);
                    }
            }
        }

        static void Broadcast(string method, bool gui) {
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (!Live(mb) || Lookup(mb.GetType(), method).none == null) continue;
                if (!mb.started) {
                    mb.started = true;
                    Call(mb, "Start", NoArg);
                    if (!Live(mb)) continue;
                }
                if (gui) GUI.owner = mb.go;
                Call(mb, method, NoArg);
            }
        }

        internal static void SendAll(string method, object arg) {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go.active) Call(mb, method, arg);
        }

        internal static void Activate(MonoBehaviour mb) {
            if (building > 0) {
                if (!waiting.Contains(mb)) waiting.Add(mb);
                return;
            }
            if (!mb.awoken) {
                mb.awoken = true;
                Call(mb, "Awake", NoArg);
            }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.active) {
                mb.onEnabled = true;
                Call(mb, "OnEnable", NoArg);
            }
        }

        internal static void Deactivate(MonoBehaviour mb, bool stopRoutines) {
            if (mb.onEnabled) {
                mb.onEnabled = false;
                Call(mb, "OnDisable", NoArg);
            }
            if (stopRoutines)
                foreach (Coroutine c in routines.ToArray())
                    if (ReferenceEquals(c.owner, mb)) Finish(c);
        }

        // Messages: a public or private method of that name with no parameter or one, found up to MonoBehaviour.
        static readonly Dictionary<(Type, string), Handlers> handlers = new Dictionary<(Type, string), Handlers>();
        internal static Handlers Lookup(Type t, string name) {
            if (!handlers.TryGetValue((t, name), out Handlers h)) {
                h = new Handlers();
                for (Type k = t; k != typeof(MonoBehaviour) && k != null; k = k.BaseType)
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (m.Name != name || m.ContainsGenericParameters) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 0) h.none ??= m;
                        else if (ps.Length == 1) h.one.Add(new KeyValuePair<Type, MethodInfo>(ps[0].ParameterType, m));
                    }
                handlers[(t, name)] = h;
            }
            return h;
        }

        // What a receiver draws in OnGUI is its own (GUI.Drawn.owner).
        internal static bool Send(GameObject go, string method, object arg) {
            bool any = false;
            GameObject sender = GUI.who;
            GUI.who = go;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) any |= Call(mb, method, arg);
            GUI.who = sender;
            return any;
        }

        // A method returning IEnumerator runs as a coroutine, as Unity does for Start and SendMessage.
        internal static bool Call(MonoBehaviour mb, string method, object arg) {
            Handlers h = Lookup(mb.GetType(), method);
            MethodInfo m = null;
            object[] args = null;
            if (arg != NoArg)
                foreach (var kv in h.one)
                    if (arg == null ? !kv.Key.IsValueType : kv.Key.IsInstanceOfType(arg)) {
                        m = kv.Value;
                        args = new[] { arg };
                        break;
                    }
            m ??= h.none;
            if (m == null) return false;
            if (Run(mb, m, args) is IEnumerator e) Start(mb, e);
            return true;
        }

        // A script's exception is logged and the frame goes on, as in Unity.
        internal static object Run(MonoBehaviour mb, MethodInfo m, object[] args) {
            try {
                return m.Invoke(mb, args);
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static void RunInvokes() {
            foreach (Invocation i in invokes.ToArray()) {
                if (i.dead || i.at > Time.now + 1e-6) continue;
                if (i.repeat > 0) i.at += i.repeat;
                else i.dead = true;
                if (!Call(i.mb, i.method, NoArg))
                    Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.dead);
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method) {
            foreach (Invocation i in invokes)
                if (ReferenceEquals(i.mb, mb) && (method == null || i.method == method)) i.dead = true;
            invokes.RemoveAll(i => i.dead);
        }

        // Coroutines: run to the first yield at once; a nested IEnumerator runs to its end first; one waiting on a
        // finished coroutine goes on at once.
        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine) {
            var c = new Coroutine { owner = mb };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c) {
            while (!c.done) {
                IEnumerator top = c.stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogError(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more) {
                    c.stack.Pop();
                    if (c.stack.Count == 0) {
                        Finish(c);
                        foreach (Coroutine next in routines.ToArray())
                            if (next.wait == c && !next.done && next.owner.go.active) Step(next);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner) {
                    c.stack.Push(inner);
                    continue;
                }
                if (y is Coroutine o && o.done) continue;
                c.wait = y;
                c.ready = Time.frameCount + 1;
                if (y is WaitForSeconds w) c.until = Time.now + w.seconds;
                return;
            }
        }

        internal static void Finish(Coroutine c) {
            c.done = true;
            routines.Remove(c);
        }

        static void RunRoutines(bool endOfFrame) {
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.owner.go.active && (c.wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame || Ready(c))) Step(c);
        }

        static bool Ready(Coroutine c) {
            if (Time.frameCount < c.ready) return false;
            if (c.wait is WaitForSeconds) return Time.now + 1e-5 >= c.until;
            if (c.wait is Coroutine o) return o.done;
            if (c.wait is AsyncOperation a) return a.isDone;
            return true;
        }

        internal static void DestroyNow(Object o) {
            if (o.destroyed) return;
            if (o is GameObject g) {
                foreach (Transform k in g.tr.kids.ToArray()) DestroyNow(k.go);
                foreach (Component c in g.components.ToArray())
                    if (!(c is Transform)) DestroyNow(c);
                g.tr.par?.kids.Remove(g.tr);
                g.tr.destroyed = g.destroyed = true;
                GameObject.all.Remove(g);
            } else if (o is Component c) {
                if (c is Transform) return;
                if (c is MonoBehaviour mb) {
                    // Destruction sends only OnDisable; Unity also calls OnDestroy on a destroyed
                    // behaviour, which this stub never does.
                    Deactivate(mb, true);
                    behaviours.Remove(mb);
                    CancelInvoke(mb, null);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            } else o.destroyed = true;
        }

        // Loads `name` now (null: the pending one): the old scene's roots go, except those kept by DontDestroyOnLoad.
        internal static void Load(string name) {
            bool outer = !inFrame;
            inFrame = true;
            try {
                if (name == null) {
                    name = pendingLoad;
                    pendingLoad = null;
                }
                foreach (GameObject g in GameObject.all.ToArray())
                    if (!g.destroyed && g.tr.par == null && !g.keep) DestroyNow(g);
                Application.loadedLevelName = name;
                Application.loadedLevel = scenes.IndexOf(name);
                Time.levelStart = Time.now;
                Build(builders[name]);
                SendAll("OnLevelWasLoaded", Application.loadedLevel);
            } finally {
                if (outer) inFrame = false;
            }
            if (outer && pendingLoad != null) Load(null);
        }

        internal static void Reset() {
            foreach (GameObject g in GameObject.all.ToArray()) DestroyNow(g);
            GameObject.all.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            timed.Clear();
            additive.Clear();
            pendingLoad = null;
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
        }
    }
}
