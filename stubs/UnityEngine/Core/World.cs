// Stand-in for the engine's player loop: the world of objects, message calls by reflection, lifecycle, invokes, coroutines, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Finds and calls the engine messages (Awake, Update, SendMessage targets...) by name, whatever their access.
    static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object);
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] result;
            if (byName.TryGetValue(name, out result)) return result;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && !list.Exists(o => o.GetParameters().Length == m.GetParameters().Length))
                        list.Add(m);
            byName[name] = result = list.ToArray();
            return result;
        }

        internal static bool Has(Object target, string name) { return Methods(target.GetType(), name).Length > 0; }

        // Calls a parameterless message; returns whether the target has it.
        internal static bool Call(Object target, string name)
        {
            MethodInfo m = Array.Find(Methods(target.GetType(), name), x => x.GetParameters().Length == 0);
            if (m == null) return false;
            Run(target, m, null);
            return true;
        }

        internal static bool Call(Object target, string name, object arg)
        {
            MethodInfo[] ms = Methods(target.GetType(), name);
            if (ms.Length == 0) return false;
            Invoke(target, name, arg, true);
            return true;
        }

        // Calls the method with the argument when it takes one, without when it takes none; returns its result.
        internal static object Invoke(Object target, string name, object arg, bool hasArg)
        {
            MethodInfo[] ms = Methods(target.GetType(), name);
            if (ms.Length == 0) return null;
            MethodInfo m = Array.Find(ms, x => x.GetParameters().Length == (hasArg && arg != null ? 1 : 0)) ?? ms[0];
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new object[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            return RunRaw(target, m, args);
        }

        static object RunRaw(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        static void Run(Object target, MethodInfo m, object[] args)
        {
            object result = RunRaw(target, m, args);
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null) World.StartCoroutine(mb, routine, m.Name);
        }

        internal static bool SendTo(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || Methods(c.GetType(), name).Length == 0) continue;
                received = true;
                object result = Invoke(c, name, value, true);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && c is MonoBehaviour) World.StartCoroutine((MonoBehaviour)c, routine, name);
            }
            return received;
        }
    }

    static class World
    {
        internal const int WaitFrame = 0, WaitSeconds = 1, WaitEndOfFrame = 2, WaitFixed = 3, WaitRoutine = 4;

        class PendingInvoke { public MonoBehaviour owner; public string name; public float at; public float rate; }
        class PendingDestroy { public Object obj; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly List<KeyValuePair<string, bool>> sceneLoads = new List<KeyValuePair<string, bool>>();
        internal static bool inFrame, inEndOfFrame, quitSent;
        internal static string loadedScene = "";

        // ---- the world
        internal static void AddTree(GameObject go)
        {
            if (!go.inWorld) { go.inWorld = true; objects.Add(go); }
            foreach (Transform child in go.transform.children) AddTree(child.gameObject);
        }

        internal static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Awaken(c);
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabledField && !c.destroyed && c.gameObject.activeInHierarchy) Messages.Call(c, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Disable(c);
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.enabledField && b.awoken && !c.destroyed) Messages.Call(c, "OnDisable");
            if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
        }

        internal static GameObject Find(string name)
        {
            if (name.IndexOf('/') < 0)
                return objects.Find(g => !g.destroyed && g.name == name && g.activeInHierarchy);
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = path.Substring(0, slash), rest = path.Substring(slash + 1);
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.name != first || !g.activeInHierarchy || (rooted && g.transform.parent != null)) continue;
                Transform t = g.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static List<Object> FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject g in objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (Component c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        static List<MonoBehaviour> Active()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && mb.enabledField && mb.awoken) list.Add(mb);
                }
            }
            return list;
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabledField && mb.gameObject.activeInHierarchy; }

        // ---- the frame
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> todo = Active().FindAll(mb => !mb.started);
                if (todo.Count == 0) return;
                foreach (MonoBehaviour mb in todo)
                {
                    if (mb.started || !Live(mb)) continue;
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Active())
                if (mb.started && Live(mb)) Messages.Call(mb, message);
        }

        internal static void Frame()
        {
            inFrame = true;
            Time.BeginFrame(EngineLoop.FrameStep);
            RunStarts();
            float fixedStep = Math.Max(Time.fixedDeltaTime, 0.0001f);
            Time.fixedAccumulator += Time.deltaTime;
            // At most 50 fixed steps run per frame, and when that cap is hit the leftover time is
            // dropped; Unity instead limits how far fixed steps catch up through
            // Time.maximumDeltaTime.
            for (int steps = 0; Time.fixedAccumulator >= fixedStep && steps < 50; steps++)
            {
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Time.inFixedStep = false;
                ResumeCoroutines(WaitFixed);
                Time.fixedAccumulator -= fixedStep;
            }
            if (Time.fixedAccumulator > fixedStep) Time.fixedAccumulator = 0f;
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(WaitFrame);
            RunInvokes();
            RunStarts();
            Broadcast("LateUpdate");
            inEndOfFrame = true;
            ResumeCoroutines(WaitEndOfFrame);
            inEndOfFrame = false;
            RunDestroys();
            while (sceneLoads.Count > 0)
            {
                KeyValuePair<string, bool> load = sceneLoads[0];
                sceneLoads.RemoveAt(0);
                DoLoadScene(load.Key, load.Value);
            }
            if (EngineLoop.QuitRequested && !quitSent)
            {
                quitSent = true;
                foreach (MonoBehaviour mb in Active()) Messages.Call(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Flush();
            Input.EndFrame();
            inFrame = false;
        }

        // ---- invokes
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            invokes.Add(new PendingInvoke { owner = owner, name = name, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Exists(i => i.owner == (object)owner && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                for (int n = 0; n < 100 && inv.at <= Time.time && invokes.Contains(inv); n++)
                {
                    if (inv.owner.destroyed) { invokes.Remove(inv); break; }
                    if (inv.rate > 0f) inv.at += inv.rate;
                    else invokes.Remove(inv);
                    if (!Messages.Call(inv.owner, inv.name))
                        Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                    if (inv.rate <= 0f) break;
                }
            }
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool moved;
                try
                {
                    moved = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                }
                if (c.done) return;
                if (!moved) { Finish(c); return; }
                object y = c.routine.Current;
                if (y is IEnumerator)
                {
                    Coroutine child = StartCoroutine(c.owner, (IEnumerator)y, null);
                    if (child == null || child.done) continue;
                    y = child;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other.done) continue;
                    c.kind = WaitRoutine;
                    c.waitingFor = other;
                    return;
                }
                if (y is WaitForSeconds)
                {
                    c.kind = WaitSeconds;
                    c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                    c.resumeFrame = Time.frameCount + 1;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.kind = WaitEndOfFrame;
                    c.resumeFrame = (inFrame && !inEndOfFrame) ? Time.frameCount : Time.frameCount + 1;
                }
                else if (y is WaitForFixedUpdate)
                    c.kind = WaitFixed;
                else
                {
                    c.kind = WaitFrame;
                    c.resumeFrame = Time.frameCount + 1;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine w in coroutines.ToArray())
                if (w.kind == WaitRoutine && w.waitingFor == c && !w.done)
                {
                    w.waitingFor = null;
                    w.kind = WaitFrame;
                    Step(w);
                }
        }

        static void ResumeCoroutines(int kind)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.kind != kind) continue;
                if (kind != WaitFixed && c.resumeFrame > Time.frameCount) continue;
                if (kind == WaitSeconds && c.resumeAt > Time.time) continue;
                Step(c);
            }
            if (kind == WaitFrame) ResumeCoroutines(WaitSeconds);
        }

        // ---- destroying
        internal static void QueueDestroy(Object obj, float at)
        {
            destroys.Add(new PendingDestroy { obj = obj, at = at });
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<PendingDestroy> due = destroys.FindAll(d => d.at <= Time.time || d.obj.destroyed);
                if (due.Count == 0) return;
                foreach (PendingDestroy d in due)
                {
                    destroys.Remove(d);
                    if (!d.obj.destroyed) DestroyNow(d.obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.inWorld) Deactivate(go);
                DestroyTree(go);
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
            }
            else if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (comp != null)
            {
                if (comp.gameObject.activeInHierarchy) Disable(comp);
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                if (obj is ScriptableObject) { Messages.Call(obj, "OnDisable"); Messages.Call(obj, "OnDestroy"); }
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            go.inWorld = false;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            if (c.awoken && !(c is Transform)) Messages.Call(c, "OnDestroy");
            c.destroyed = true;
        }

        // ---- scenes
        internal static void LoadScene(string name, bool additive)
        {
            if (inFrame) sceneLoads.Add(new KeyValuePair<string, bool>(name, additive));
            else DoLoadScene(name, additive);
        }

        static void DoLoadScene(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
                loadedScene = name;
                Time.levelLoadTime = Time.time;
            }
            if (EngineLoop.SceneStarter != null)
            {
                try
                {
                    EngineLoop.SceneStarter(name);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            sceneLoads.Clear();
            inFrame = inEndOfFrame = quitSent = false;
            loadedScene = "";
        }
    }
}
