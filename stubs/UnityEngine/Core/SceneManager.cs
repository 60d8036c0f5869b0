// Stand-in for Unity's SceneManagement: scenes are registered by the host as code that builds their objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal int index;

        public string name { get { return SceneManager.NameOf(this); } }
        public bool isLoaded { get { return SceneManager.IsLoadedHandle(handle); } }
        public bool IsValid() { return handle != 0; }

        public override int GetHashCode() { return handle; }
        public override bool Equals(object other) { return other is Scene s && s.handle == handle; }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
    }

    public static class SceneManager
    {
        class SceneDef
        {
            public int index;
            public string name;
            public Action build;
        }

        class Pending
        {
            public SceneDef def;
            public LoadSceneMode mode;
            public bool unload;
            public AsyncOperation op;
        }

        static readonly List<SceneDef> registered = new List<SceneDef>();
        static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<Pending> pending = new List<Pending>();
        static readonly Dictionary<int, SceneDef> defs = new Dictionary<int, SceneDef>();
        static int nextHandle = 2;
        static Scene active;
        internal static readonly Scene DontDestroyOnLoadScene = new Scene { handle = 1, index = -1 };

        public static void Register(int buildIndex, string name, Action build)
        {
            registered.Add(new SceneDef { index = buildIndex, name = name, build = build });
        }

        internal static bool IsLoadedHandle(int handle)
        {
            if (handle == DontDestroyOnLoadScene.handle) return true;
            foreach (Scene s in loaded)
                if (s.handle == handle) return true;
            return false;
        }

        internal static Scene SceneFromHandle(int handle)
        {
            if (handle == DontDestroyOnLoadScene.handle) return DontDestroyOnLoadScene;
            foreach (Scene s in loaded)
                if (s.handle == handle) return s;
            return default(Scene);
        }

        internal static string NameOf(Scene s)
        {
            if (s.handle == DontDestroyOnLoadScene.handle) return "DontDestroyOnLoad";
            return defs.TryGetValue(s.handle, out SceneDef d) ? d.name : "";
        }

        public static Scene GetActiveScene() { return active; }

        public static Scene GetSceneByName(string name)
        {
            foreach (Scene s in loaded)
                if (s.name == name) return s;
            return default(Scene);
        }

        static SceneDef Find(int index, string name)
        {
            foreach (SceneDef d in registered)
                if (name == null ? d.index == index : (d.name == name || d.name.EndsWith("/" + name))) return d;
            throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
        }

        public static void LoadScene(int sceneBuildIndex) { Queue(Find(sceneBuildIndex, null), LoadSceneMode.Single, false); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(Find(sceneBuildIndex, null), LoadSceneMode.Single, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(Find(0, sceneName), mode, false); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Queue(Find(0, sceneName), LoadSceneMode.Additive, true); }

        static AsyncOperation Queue(SceneDef def, LoadSceneMode mode, bool unload)
        {
            var op = new AsyncOperation();
            pending.Add(new Pending { def = def, mode = mode, unload = unload, op = op });
            return op;
        }

        /// <summary>
        /// Every queued load and unload runs to completion within this one call, in queue order,
        /// whereas Unity spreads an asynchronous load over several frames.
        /// </summary>
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                Pending p = pending[0];
                pending.RemoveAt(0);
                if (p.unload) Unload(p.def.index);
                else Load(p.def, p.mode);
                p.op.Complete();
            }
        }

        static void Unload(int buildIndex)
        {
            foreach (Scene s in loaded.ToArray())
            {
                if (s.index != buildIndex) continue;
                PlayerLoop.UnloadScene(s.handle);
                loaded.Remove(s);
                if (active == s) active = loaded.Count > 0 ? loaded[0] : default(Scene);
            }
        }

        static void Load(SceneDef def, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (Scene s in loaded.ToArray()) Unload(s.index);
            var scene = new Scene { handle = nextHandle++, index = def.index };
            defs[scene.handle] = def;
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || !active.IsValid()) active = scene;
            PlayerLoop.BuildScene(scene, def.build);
        }
    }
}
