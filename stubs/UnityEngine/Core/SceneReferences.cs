// Stand-in for what loading a Unity scene file gives the scripts: serialized references that the scene left empty
// point to the scene's own component of that type, else to a blank placeholder; arrays and lists are never null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class SceneReferences
    {
        const int MaxDepth = 3;

        // objects: a scene's, or a prefab and its descendants.
        internal static void Fill(IEnumerable<GameObject> objects)
        {
            var own = new List<Component>();
            foreach (GameObject go in objects) own.AddRange(go.components);
            Fill(own);
        }

        static void Fill(List<Component> own)
        {
            var queue = new Queue<KeyValuePair<Component, int>>();
            foreach (Component c in own) queue.Enqueue(new KeyValuePair<Component, int>(c, 0));
            var created = new List<Component>();
            while (queue.Count > 0)
            {
                KeyValuePair<Component, int> item = queue.Dequeue();
                if (item.Key.GetType().Assembly == typeof(Object).Assembly) continue;
                foreach (FieldInfo f in PlayerLoop.InstanceFields(item.Key.GetType()))
                {
                    if (!IsSerialized(f) || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                    object value = f.GetValue(item.Key);
                    Type type = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(type))
                    {
                        if (!ReferenceEquals(value, null) || SceneFile.IsNone(item.Key, f.Name)) continue;
                        Object resolved = Resolve(type, f.Name, item.Key, item.Value == 0 ? own : Concat(own, created), item.Value, out Component made);
                        if (resolved != null) f.SetValue(item.Key, resolved);
                        if (made != null)
                        {
                            created.Add(made);
                            // Placeholders made here have their own references filled only while
                            // their depth stays under MaxDepth. For example, one made at depth 2
                            // is not queued, so its references keep whatever its constructor left.
                            // Unity's loader makes no such objects.
                            if (item.Value + 1 < MaxDepth) queue.Enqueue(new KeyValuePair<Component, int>(made, item.Value + 1));
                        }
                    }
                    else if (value == null) f.SetValue(item.Key, DefaultValue(type));
                }
            }
        }

        static List<Component> Concat(List<Component> a, List<Component> b)
        {
            var list = new List<Component>(a);
            list.AddRange(b);
            return list;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static object DefaultValue(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object o = Activator.CreateInstance(type);
                // Only this object's public fields that are strings, arrays or lists are filled,
                // and only one level deep, whereas Unity's serializer also fills private
                // [SerializeField] fields and creates nested serializable objects.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (!f.IsInitOnly && f.GetValue(o) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray
                        || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
                        f.SetValue(o, DefaultValue(f.FieldType));
                return o;
            }
            return null;
        }

        static Object Resolve(Type type, string fieldName, Component owner, List<Component> candidates, int depth, out Component made)
        {
            made = null;
            if (type == typeof(GameObject)) return Child(fieldName, owner);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (!IsPart(type))
                    foreach (Component c in candidates)
                        if (type.IsInstanceOfType(c) && c != owner && !c.destroyed) return c;
                if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
                GameObject go = Child(fieldName, owner);
                if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
                made = go.AddComponent(type);
                return made;
            }
            if (type.IsAbstract) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = fieldName;
                return so;
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = fieldName;
            return asset;
        }

        // A transform or a UI element is a part of its owner's own layout, never another object's that happens to be in the scene.
        static bool IsPart(Type type)
        {
            return typeof(Transform).IsAssignableFrom(type) || type.Namespace == "UnityEngine.UI";
        }

        static GameObject Child(string name, Component owner)
        {
            var go = new GameObject(name);
            go.transform.SetParentRaw(owner.transform);
            go.sceneHandle = owner.gameObject.sceneHandle;
            return go;
        }
    }
}

namespace UnityEngine
{
    // What a scene file holds for a private [SerializeField] field (of a component, or of a [Serializable] object it holds):
    // the scene code sets it by name, as Unity's loader does.
    public static class SceneFile
    {
        public static void Set(object target, string field, object value)
        {
            foreach (FieldInfo f in PlayerLoop.InstanceFields(target.GetType()))
                if (f.Name == field && f.IsDefined(typeof(SerializeField), true))
                {
                    f.SetValue(target, value);
                    return;
                }
            throw new ArgumentException("no serialized field " + field + " on " + target.GetType().Name);
        }

        static readonly HashSet<KeyValuePair<Object, string>> none = new HashSet<KeyValuePair<Object, string>>();

        // A reference the scene file leaves None: filling the scene's references keeps it null.
        public static void None(Object target, string field)
        {
            foreach (FieldInfo f in PlayerLoop.InstanceFields(target.GetType()))
                if (f.Name == field)
                {
                    none.Add(new KeyValuePair<Object, string>(target, field));
                    return;
                }
            throw new ArgumentException("no field " + field + " on " + target.GetType().Name);
        }

        internal static bool IsNone(Object target, string field) { return none.Contains(new KeyValuePair<Object, string>(target, field)); }
    }
}
