// Stand-in for Unity's Object: names, instance ids, Instantiate/Destroy, and null-equality of destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, Tuple.Create(position, rotation)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, false, Tuple.Create(position, rotation)); }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Anything that is not a GameObject or a component gets a shallow field copy here,
                // so its arrays and lists stay shared with the original, whereas Unity copies
                // serialized arrays and lists into the clone.
                var copy = (Object)original.MemberwiseCloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c) RemapFields(c, map);
            Transform t = clone.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (placement != null)
            {
                t.position = placement.Item1;
                t.rotation = placement.Item2;
            }
            clone.AttachToScene(parent != null ? parent.gameObject.scene : SceneManagement.SceneManager.GetActiveScene());
            PlayerLoop.Activate(clone);
            return original is Component oc ? map[oc] : clone;
        }

        internal object MemberwiseCloneObject()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            copy.instanceId = ++nextId;
            return copy;
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in PlayerLoop.InstanceFields(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                else if (v is Events.UnityEventBase calls) calls.RemapTargets(map);
                else if (v is Array arr && !(v is string))
                {
                    var copy = (Array)arr.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                    f.SetValue(c, copy);
                }
                else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                    f.SetValue(c, copy);
                }
            }
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.AttachToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType<T>(false); }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (Object o in PlayerLoop.AllObjects(typeof(T), includeInactive)) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (Object o in PlayerLoop.AllObjects(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in PlayerLoop.AllObjects(type, false)) return o;
            return null;
        }

        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(PlayerLoop.AllObjects(type, false)).ToArray(); }
    }
}
