// Stand-in for Unity's player loop: calls the script messages by name each frame, runs coroutines and Invokes,
// destroys objects at the end of the frame and builds scenes. Frames are driven by the host (RunFrames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>(); // woken and not yet started, in wake order
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        internal static Scene buildingScene;
        internal static bool building;

        public static bool QuitRequested { get; internal set; }

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        internal static Scene ConstructionScene() { return building ? buildingScene : SceneManager.GetActiveScene(); }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            go.sceneHandle = ConstructionScene().handle;
        }

        internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive)
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (InWorld(go) && (includeInactive || go.activeInHierarchy))
                    yield return go;
        }

        static bool InWorld(GameObject go) { return !go.destroyed && !go.isAsset && SceneManager.IsLoadedHandle(go.sceneHandle); }

        internal static IEnumerable<Object> AllObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in AllGameObjects(includeInactive))
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<GameObject> SceneObjects(int handle)
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.sceneHandle == handle) yield return go;
        }

        internal static FieldInfo[] InstanceFields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fields[type] = list.ToArray();
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition && (m == null || mi.GetParameters().Length == 0))
                        m = mi;
            return methods[key] = m;
        }

        internal static object CallMethod(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            return Invoke(mb, m, arg);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
        }

        public static void ReportException(Exception e)
        {
            Debug.LogException(e);
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            object result = Invoke(mb, m, arg);
            if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            return true;
        }

        static void Message(MonoBehaviour mb, string name) { CallMessage(mb, name, null); }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) yield return mb;
        }

        internal static void ComponentAdded(Component c)
        {
            if (building || !(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            Wake(mb);
        }

        internal static void Activate(GameObject root)
        {
            if (building) return;
            foreach (Transform t in root.transform.SelfAndDescendants())
                WakeObject(t.gameObject);
        }

        // onlyAsleep: the scene's first wake skips what an Awake before it already woke (activating its object): that had its OnEnable.
        static void WakeObject(GameObject go, bool onlyAsleep = false)
        {
            foreach (MonoBehaviour mb in Behaviours(go))
            {
                if (!go.activeInHierarchy) return;
                if (onlyAsleep && mb.awoken) continue;
                Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                unstarted.Add(mb);
                Message(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
        }

        internal static void Deactivate(GameObject root) { Disable(Leaving(root)); }

        // The behaviours that deactivating root takes out of the hierarchy, listed before its active state changes.
        internal static List<MonoBehaviour> Leaving(GameObject root)
        {
            var list = new List<MonoBehaviour>();
            if (building) return list;
            foreach (Transform t in root.transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy) list.AddRange(Behaviours(t.gameObject));
            return list;
        }

        internal static void Disable(List<MonoBehaviour> leaving)
        {
            foreach (MonoBehaviour mb in leaving)
            {
                if (mb.destroyed) continue;
                if (mb.enabled && mb.awoken) Message(mb, "OnDisable");
                StopAllCoroutines(mb);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (building || !(b is MonoBehaviour mb) || mb.gameObject == null || !mb.gameObject.activeInHierarchy || !mb.awoken) return;
            Message(mb, value ? "OnEnable" : "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !building) Deactivate(go);
                var all = new List<Transform>(go.transform.SelfAndDescendants());
                foreach (Transform t in all)
                    foreach (MonoBehaviour mb in Behaviours(t.gameObject))
                        if (mb.awoken) Message(mb, "OnDestroy");
                go.transform.SetParentRaw(null);
                foreach (Transform t in all)
                {
                    foreach (Component c in t.gameObject.components) Forget(c);
                    t.gameObject.destroyed = true;
                    gameObjects.Remove(t.gameObject);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform does nothing here and reports nothing; Unity also keeps
                // the Transform but logs an error.
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb.awoken && !building)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
                    Message(mb, "OnDestroy");
                }
                Forget(c);
                c.gameObject.RemoveComponent(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                invokes.RemoveAll(e => ReferenceEquals(e.target, mb));
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner && coroutines.Contains(routine)) Finish(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            coroutines.Remove(co);
        }

        static bool Waiting(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame) return !endOfFrame;
            if (endOfFrame) return true;
            if (w is WaitForSeconds) return Time.time < co.resumeTime;
            if (w is Coroutine other) return !other.finished;
            if (w is AsyncOperation op) return op.KeepWaiting;
            return false;
        }

        static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.finished)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds wfs)
                {
                    co.waitingOn = wfs;
                    co.resumeTime = Time.time + wfs.seconds;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current;
                return;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.finished && !Waiting(co, endOfFrame)) Step(co);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || Time.time < e.time) continue;
                invokes.Remove(e);
                if (!e.target.destroyed && e.target.gameObject.activeInHierarchy) CallMethod(e.target, e.method, null);
            }
        }

        static void ForActive(string message)
        {
            foreach (GameObject go in AllGameObjects(false))
                foreach (MonoBehaviour mb in Behaviours(go))
                    if (mb.enabled && mb.awoken && mb.started && go.activeInHierarchy && !mb.destroyed) Message(mb, message);
        }

        // As Unity, in the order the behaviours woke up: those woken, not started, in an active object of the world when
        // the frame's starts begin (one that is disabled then can still be enabled by an earlier Start); the others wait.
        static void RunStarts()
        {
            unstarted.RemoveAll(mb => mb.destroyed || mb.started);
            var waiting = unstarted.FindAll(mb => InWorld(mb.gameObject) && mb.gameObject.activeInHierarchy);
            foreach (MonoBehaviour mb in waiting)
            {
                if (mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy || mb.destroyed) continue;
                mb.started = true;
                Message(mb, "Start");
            }
        }

        public static void SendToAll(string message, object arg)
        {
            foreach (GameObject go in AllGameObjects(false))
                foreach (MonoBehaviour mb in Behaviours(go))
                    if (mb.enabled && !mb.destroyed) CallMessage(mb, message, arg);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            SceneManager.ProcessPending();
            RunStarts();
            // FixedUpdate and one physics step run exactly once per frame with that frame's
            // deltaTime, whereas Unity runs them zero or more times per frame on a fixed timestep.
            ForActive("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            ForActive("Update");
            StepCoroutines(false);
            RunInvokes();
            DestroyPending();
            ForActive("LateUpdate");
            StepCoroutines(true);
            DestroyPending();
            Input.EndFrame();
        }

        // As Unity: what is destroyed during Update is gone after the Update loop, before LateUpdate; what LateUpdate destroys, at the frame's end.
        static void DestroyPending()
        {
            foreach (KeyValuePair<Object, float> pair in pendingDestroy.ToArray())
                if (Time.time >= pair.Value)
                {
                    pendingDestroy.Remove(pair);
                    DestroyNow(pair.Key);
                }
        }

        public static void Quit()
        {
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        internal static void BuildScene(Scene scene, Action build)
        {
            building = true;
            buildingScene = scene;
            try
            {
                build();
                SceneReferences.Fill(SceneObjects(scene.handle));
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in new List<GameObject>(SceneObjects(scene.handle)))
                if (go.activeInHierarchy) WakeObject(go, true);
        }

        internal static void UnloadScene(int handle)
        {
            foreach (GameObject go in SceneObjects(handle))
                if (go.transform.parent == null) DestroyNow(go);
        }
    }
}
