// Stand-in for Unity's GameObject: active state, layer, tag, components and messages.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        internal bool isAsset;
        internal int sceneHandle = -1;
        /// <summary>
        /// Any number is taken here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is taken here; Unity's tag setter throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here. In Unity a new GameObject has a plain
            // Transform and gets a RectTransform only when UI needs one.
            var t = new RectTransform();
            t.SetOwner(this);
            this.components.Add(t);
            PlayerLoop.Register(this);
            foreach (Type type in components) AddComponent(type);
        }

        internal void MakeAsset()
        {
            isAsset = true;
            AttachToScene(default(Scene));
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public Scene scene { get { return SceneManager.SceneFromHandle(sceneHandle); } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue || t.gameObject.isAsset) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool wasActive = activeInHierarchy;
            var leaving = !value && wasActive ? PlayerLoop.Leaving(this) : null;
            activeSelfValue = value;
            if (leaving != null) PlayerLoop.Disable(leaving);
            if (value && !wasActive && activeInHierarchy) PlayerLoop.Activate(this);
        }

        internal void AttachToScene(Scene s)
        {
            foreach (Transform t in transform.SelfAndDescendants()) t.gameObject.sceneHandle = s.handle;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.SetOwner(this);
            components.Add(c);
            foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var req = (RequireComponent)attr;
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
            }
            PlayerLoop.ComponentAdded(c);
            return c;
        }

        internal void RemoveComponent(Component c) { components.Remove(c); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Transform t in transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Transform t in transform.SelfAndDescendants())
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>
        /// Inactive objects in the chain are searched too; Unity's GetComponentInParent without
        /// includeInactive skips them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) received |= PlayerLoop.CallMessage(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.AllGameObjects(false))
            {
                if (name.Contains("/"))
                {
                    if (go.transform.parent == null && go.transform.Find(name.Substring(name.IndexOf('/') + 1)) is Transform f
                        && go.name == name.Substring(0, name.IndexOf('/')) && f.gameObject.activeInHierarchy) return f.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws; no list
        /// of defined tags is kept.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in PlayerLoop.AllGameObjects(false))
                if (go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = (GameObject)MemberwiseCloneObject();
            copy.components = new List<Component>();
            copy.isAsset = false;
            PlayerLoop.Register(copy);
            map[this] = copy;
            foreach (Component c in components)
            {
                if (c.destroyed) continue;
                var componentCopy = (Component)c.MemberwiseCloneObject();
                componentCopy.SetOwner(copy);
                componentCopy.ResetState();
                copy.components.Add(componentCopy);
                map[c] = componentCopy;
            }
            Transform t = transform, ct = copy.transform;
            foreach (Transform child in t.Children())
            {
                GameObject childCopy = child.gameObject.CloneTree(map);
                childCopy.transform.SetParentRaw(ct);
            }
            return copy;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
