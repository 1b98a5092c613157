// Stand-in for the engine's player: the host's entry (Reset/Step/Run), the player loop, life cycle, messages, coroutines, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool quitRequested;
        public static Action<string> sceneBuilder;
        public static List<string> scenes = new List<string>();
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal const double FrameTime = 1.0 / 60.0;
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Async, Www }
        internal class Invocation { public MonoBehaviour target; public string method; public double at; public float repeat; public bool repeating; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<GameObject> prefabs = new List<GameObject>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> syncLoads = new List<AsyncOperation>(), asyncLoads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();
        static int fixedSteps, endPasses;
        static bool quitSent;

        // ---- host API ----
        public static void Reset()
        {
            for (int round = 0; round < 3 && objects.Count > 0; round++)
            {
                foreach (GameObject go in objects.ToArray()) if (!go.destroyed && (object)go.transform.parent == null) DestroyGameObject(go);
                Compact();
            }
            foreach (GameObject go in objects.Concat(prefabs)) { go.destroyed = true; foreach (Component c in go.comps) c.destroyed = true; }
            objects.Clear(); components.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
            syncLoads.Clear(); asyncLoads.Clear(); assets.Clear(); prefabs.Clear();
            scenes = new List<string>(); sceneBuilder = null;
            quitRequested = quitSent = false; fixedSteps = endPasses = 0;
            Time.Reset(); Input.Reset(); Application.Reset(); PlayerPrefs.Reset();
            exceptions.Clear();
        }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static int Run(int maxFrames)
        {
            int n = 0;
            for (; !quitRequested && (maxFrames <= 0 || n < maxFrames); n++) Step();
            return n;
        }

        public static void Step()
        {
            Time.BeginFrame();
            RunStarts();
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-9)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixed = true;
                ScriptPass("FixedUpdate");
                foreach (Component c in components.ToArray()) if (c.Running) Guard(c.EngineFixedUpdate);
                fixedSteps++;
                RunRoutines(Wait.Fixed);
                Time.inFixed = false;
            }
            RunStarts();
            ScriptPass("Update");
            RunRoutines(Wait.Frame);
            RunInvokes();
            foreach (Component c in components.ToArray()) if (c.Running) Guard(c.EngineUpdate);
            ScriptPass("LateUpdate");
            endPasses++;
            RunRoutines(Wait.EndOfFrame);
            RunDestroys();
            RunLoads();
            Compact();
            if (quitRequested && !quitSent) { quitSent = true; SendToAll("OnApplicationQuit", null, false); }
            Input.EndFrame();
        }

        // Takes a GameObject (with its children) out of the scene as a prefab, or registers any asset for Resources.Load(path).
        public static T AddAsset<T>(T asset, string resourcesPath = null) where T : Object
        {
            if (asset is GameObject root)
            {
                root.transform.parent = null;
                List<GameObject> all = new List<GameObject>();
                Gather(root, all);
                foreach (GameObject g in all)
                {
                    if (g.isAsset) continue;
                    g.isAsset = true;
                    objects.Remove(g);
                    foreach (Component c in g.comps)
                    {
                        components.Remove(c);
                        if (c is MonoBehaviour mb) { StopRoutines(mb, co => true); invokes.RemoveAll(i => ReferenceEquals(i.target, mb)); }
                    }
                }
                prefabs.Add(root);
            }
            if (resourcesPath != null) assets[resourcesPath] = asset;
            return asset;
        }

        public static void SendApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused, true); }

        // ---- life cycle ----
        internal static void ActivationChanged(GameObject go, bool on)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (go.Live != on) return;
                if (on) AwakeAndEnable(c); else Disable(c, true);
            }
            foreach (Transform ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf && go.Live == on) ActivationChanged(ch.gameObject, on);
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Guard(c.EngineAwake);
                if (c is MonoBehaviour mb) Deliver(mb, "Awake", null, false);
            }
            if (c is Behaviour b) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (!b.awoken || b.enabledCalled || !b.enabledFlag || b.destroyed || !b.go.Live) return;
            b.enabledCalled = true;
            if (b is MonoBehaviour mb) Deliver(mb, "OnEnable", null, false);
        }

        internal static void Disable(Component c, bool deactivating)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                if (c is MonoBehaviour mb) Deliver(mb, "OnDisable", null, false);
            }
            if (deactivating && c is MonoBehaviour m) StopRoutines(m, co => true);
        }

        static void RunStarts()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.started && mb.enabledCalled) { mb.started = true; Deliver(mb, "Start", null, false); }
        }

        static void ScriptPass(string message)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.started && mb.enabledCalled) Deliver(mb, message, null, false);
        }

        static void SendToAll(string message, object value, bool hasArg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.go.Live) Deliver(mb, message, value, hasArg);
        }

        // ---- destroying ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj != null) doomed.Add(new KeyValuePair<Object, double>(obj, Time.Now + delay));
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c.go.dying) return;
                Disable(c, true);
                Kill(c);
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.dying) return;
            List<GameObject> all = new List<GameObject>();
            Gather(go, all);
            foreach (GameObject g in all) g.dying = true;
            foreach (GameObject g in all) foreach (Component c in g.comps.ToArray()) Disable(c, true);
            foreach (GameObject g in all) foreach (Component c in g.comps.ToArray()) Kill(c);
            foreach (GameObject g in all) g.destroyed = true;
            go.transform.RawParent(null);
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (c.awoken && mb is not null) Deliver(mb, "OnDestroy", null, false);
            Guard(c.EngineDestroy);
            c.destroyed = true;
            if (mb is not null) { StopRoutines(mb, co => true); invokes.RemoveAll(i => ReferenceEquals(i.target, mb)); }
        }

        static void Gather(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform t in g.transform.children) Gather(t.gameObject, all);
        }

        static void RunDestroys()
        {
            double now = Time.Now + 1e-6;
            List<KeyValuePair<Object, double>> due = doomed.FindAll(d => d.Value <= now);
            doomed.RemoveAll(d => d.Value <= now);
            foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // ---- messages ----
        internal static void Send(GameObject go, string name, object value, bool hasArg, SendMessageOptions options, int direction)
        {
            List<GameObject> targets = new List<GameObject>();
            if (direction > 0) Gather(go, targets);
            else if (direction < 0) for (Transform t = go.transform; (object)t != null; t = t.parent) targets.Add(t.gameObject);
            else targets.Add(go);
            bool received = false;
            foreach (GameObject g in targets)
            {
                if (!g.Live) continue;
                foreach (Component c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && Deliver(mb, name, value, hasArg)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static bool Deliver(MonoBehaviour mb, string name, object value, bool hasArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value, hasArg);
            if (m == null) return false;
            if (Call(mb, m, value) is IEnumerator e) mb.StartCoroutine(e);
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name, object value, bool hasArg)
        {
            var key = (type, name, value?.GetType(), hasArg);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            MethodInfo zero = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) zero = zero ?? m;
                    else if (ps.Length == 1 && !ps[0].ParameterType.IsByRef && Fits(value, ps[0].ParameterType)) one = one ?? m;
                }
            found = hasArg ? one ?? zero : zero ?? one;
            methods[key] = found;
            return found;
        }

        static bool Fits(object v, Type t) { return v == null || t.IsInstanceOfType(v) || (v is IConvertible && t.IsPrimitive); }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type t = ps[0].ParameterType;
                args = new[] { value == null ? (t.IsValueType ? Activator.CreateInstance(t) : null) : t.IsInstanceOfType(value) ? value : Convert.ChangeType(value, t) };
            }
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
        }

        internal static void Report(Exception e) { exceptions.Add(e); Debug.LogException(e); }
        static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }

        // ---- coroutines and invokes ----
        internal static void Resume(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (co.done) return;
            if (!more) { Finish(co); return; }
            object y = co.routine.Current;
            co.target = y;
            co.stamp = Time.frameCount;
            co.wait = Wait.Frame;
            if (y is WaitForSeconds w) { co.wait = Wait.Seconds; co.until = Time.Now + w.seconds; }
            else if (y is WaitForFixedUpdate) { co.wait = Wait.Fixed; co.stamp = fixedSteps; }
            else if (y is WaitForEndOfFrame) { co.wait = Wait.EndOfFrame; co.stamp = endPasses; }
            else if (y is AsyncOperation) co.wait = Wait.Async;
            else if (y is WWW) co.wait = Wait.Www;
            else if (y is Coroutine c) Await(co, c);
            else if (y is IEnumerator e) Await(co, co.owner.StartCoroutine(e));
        }

        static void Await(Coroutine co, Coroutine child)
        {
            if (child == null || child.done) return;
            co.wait = Wait.Routine;
            child.waiters.Add(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine w in co.waiters.ToArray()) if (!w.done) Resume(w);
        }

        static bool Ready(Coroutine co, Wait phase)
        {
            switch (co.wait)
            {
                case Wait.Frame: return phase == Wait.Frame && Time.frameCount > co.stamp;
                case Wait.Seconds: return phase == Wait.Frame && Time.frameCount > co.stamp && Time.Now + 1e-6 >= co.until;
                case Wait.Async: return phase == Wait.Frame && ((AsyncOperation)co.target).isDone;
                case Wait.Www: return phase == Wait.Frame && ((WWW)co.target).isDone;
                case Wait.Fixed: return phase == Wait.Fixed && fixedSteps > co.stamp;
                case Wait.EndOfFrame: return phase == Wait.EndOfFrame && endPasses > co.stamp;
                default: return false;
            }
        }

        static void RunRoutines(Wait phase)
        {
            foreach (Coroutine co in routines.ToArray()) if (!co.done && Ready(co, phase)) Resume(co);
            routines.RemoveAll(co => co.done);
        }

        internal static void StopRoutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in routines) if (!co.done && ReferenceEquals(co.owner, mb) && which(co)) co.done = true;
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.target == null) { invokes.Remove(inv); continue; }
                for (int n = 0; n < 100 && invokes.Contains(inv) && Time.Now + 1e-6 >= inv.at; n++)
                {
                    if (!inv.repeating) invokes.Remove(inv); else inv.at += inv.repeat;
                    if (!Deliver(inv.target, inv.method, null, false))
                        Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                    if (inv.repeat <= 0) break;
                }
            }
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(string name, int index, bool additive, bool async)
        {
            AsyncOperation op = new AsyncOperation { additive = additive };
            if (name != null) index = scenes.IndexOf(name);
            else if (index >= 0 && index < scenes.Count) name = scenes[index];
            else if (scenes.Count == 0) name = index.ToString();
            // An empty scene list accepts any name or index. Unity rejects a scene missing from
            // the build settings, which this code does only once the list has entries.
            if (scenes.Count > 0 && (index < 0 || index >= scenes.Count))
            {
                Debug.LogError("Level '" + (name ?? index.ToString()) + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
                op.isDone = true; op.progress = 1f;
                return op;
            }
            op.scene = name; op.index = index;
            (async ? asyncLoads : syncLoads).Add(op);
            return op;
        }

        static void RunLoads()
        {
            AsyncOperation[] due = syncLoads.ToArray();
            syncLoads.Clear();
            foreach (AsyncOperation op in due) LoadScene(op);
            if (asyncLoads.Count == 0) return;
            AsyncOperation head = asyncLoads[0];
            // Progress is simulated rather than measured, unlike Unity's real loading progress.
            // The first queued load moves to 0.45 in one frame and 0.9 in the next, then loads if
            // activation is allowed. Otherwise it holds at 0.9 and every later async load waits
            // behind it.
            head.progress = head.progress < 0.45f ? 0.45f : 0.9f;
            if (head.progress >= 0.9f && head.allowSceneActivation) { asyncLoads.RemoveAt(0); LoadScene(head); }
        }

        static void LoadScene(AsyncOperation op)
        {
            if (!op.additive)
            {
                HashSet<GameObject> keep = new HashSet<GameObject>();
                foreach (GameObject g in objects) if (g.keepOnLoad && !g.destroyed) keep.Add(g.transform.root.gameObject);
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && (object)g.transform.parent == null && !keep.Contains(g)) DestroyGameObject(g);
                Compact();
                Application.loadedLevel = op.index;
                Application.loadedLevelName = op.scene;
                Time.levelStart = Time.now;
            }
            if (sceneBuilder != null) Guard(() => sceneBuilder(op.scene));
            op.progress = 1f;
            op.isDone = true;
            if (!op.additive) SendToAll("OnLevelWasLoaded", op.index, true);
        }
    }
}
