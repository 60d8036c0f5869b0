// Stand-in for Unity's Resources: text assets from files under Resources/ beside the program, ScriptableObjects from .json,
// blank named placeholders for art, and for a prefab with no file a blank GameObject carrying the component asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindFile(string path, params string[] extensions)
        {
            foreach (string ext in extensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object cached) && cached) return cached;
            Object result = Create(path, systemTypeInstance);
            if (result != null) cache[key] = result;
            return result;
        }

        static Object Create(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path, TextExtensions);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                if (type == typeof(TextAsset)) return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(path, ".json");
                if (file == null) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonConvert.PopulateObject(File.ReadAllText(file), so);
                so.name = name;
                return so;
            }
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = new GameObject(name);
                prefab.MakeAsset();
                if (type == typeof(GameObject) || type == typeof(Object)) return prefab;
                if (type.IsAbstract) return null;
                Component component = prefab.GetComponent(type) ?? prefab.AddComponent(type);
                SceneReferences.Fill(prefab.transform.SelfAndDescendants().Select(t => t.gameObject));
                return component;
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Only GameObjects and components of loaded scenes are found here, inactive ones
            // included, so prefabs made assets are left out; Unity's FindObjectsOfTypeAll also
            // returns loaded assets.
            var found = new List<Object>(PlayerLoop.AllObjects(type, true));
            var result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in new List<string>(cache.Keys))
                if (cache[key] == assetToUnload) cache.Remove(key);
        }

        public static void Provide(string path, GameObject prefab)
        {
            prefab.MakeAsset();
            SceneReferences.Fill(prefab.transform.SelfAndDescendants().Select(t => t.gameObject));
            cache[typeof(GameObject).FullName + ":" + path] = prefab;
            cache[typeof(Object).FullName + ":" + path] = prefab;
            foreach (Component c in prefab.components) cache[c.GetType().FullName + ":" + path] = c;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // Nothing is unloaded, and the operation is already complete when it is returned,
            // while Unity's finishes over later frames.
            op.Complete();
            return op;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }

        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }

        public byte[] bytes { get { return data; } }

        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the type's constructor runs, a non-public one included; Unity's CreateInstance also
        /// calls the new object's Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }
}
