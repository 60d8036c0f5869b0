// Stand-in for Unity's Component, Behaviour and RequireComponent.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;

        internal void SetOwner(GameObject go) { owner = go; }

        internal virtual void ResetState() { }

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string t) { return owner.tag == t; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return owner.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return owner.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                PlayerLoop.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
