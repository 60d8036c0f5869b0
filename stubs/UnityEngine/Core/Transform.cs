// Stand-in for Unity's Transform and RectTransform: hierarchy, local and world positions and rotations.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentValue;
        List<Transform> children = new List<Transform>();
        Vector3 localPositionValue = Vector3.zero;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        internal override void ResetState()
        {
            parentValue = null;
            children = new List<Transform>();
        }

        internal IEnumerable<Transform> Children() { return children.ToArray(); }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        internal void SetParentRaw(Transform p)
        {
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (p != null) gameObject.AttachToScene(p.gameObject.scene);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive) PlayerLoop.Deactivate(gameObject);
            else if (!wasActive && isActive) PlayerLoop.Activate(gameObject);
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// A root transform always gives 0 here, while Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        /// <summary>
        /// Only a getter here; Unity's localEulerAngles can also be set.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        /// <summary>
        /// Read-only here, while Unity's forward can also be set to turn the transform.
        /// </summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
            return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // Rotates by the Euler angles x, y, z in the local space.
        public void Rotate(float x, float y, float z) { localRotation = localRotationValue * Quaternion.Euler(new Vector3(x, y, z)); }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Read and written straight as localPosition x and y, ignoring anchors, pivot and parent
        /// size; Unity measures anchoredPosition from the anchors' reference point instead.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Built from sizeDelta and pivot alone; Unity adds the span between anchorMin and
        /// anchorMax times the parent's size, so stretched anchors give a larger rect there.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 max = offsetMax;
                sizeDelta = max - value;
                anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }
    }
}
