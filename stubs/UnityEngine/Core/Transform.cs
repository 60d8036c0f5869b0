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
        public bool hasChanged;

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
            hasChanged = true;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentValue != null) t = t.parentValue;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray()) c.SetParent(null);
        }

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

        public Transform FindChild(string n) { return Find(n); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentValue)
                if (t == p) return true;
            return false;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; hasChanged = true; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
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

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
            return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return rotation * new Vector3(x, y, z); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 r = Quaternion.Inverse(rotation) * v, s = lossyScale;
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation; }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotationValue * q;
            else rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = localRotationValue * q;
            else rotation = q * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }
    }

    public enum Space { World, Self }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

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

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
        }

        public void GetWorldCorners(Vector3[] corners) { GetLocalCorners(corners); for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]); }

        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void ForceUpdateRectTransforms() { }
    }
}
