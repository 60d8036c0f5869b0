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

        /// <summary>
        /// The tag is read-only here, whereas setting Unity's Component.tag sets the GameObject's
        /// tag.
        /// </summary>
        public string tag
        {
            get { return owner.tag; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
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
