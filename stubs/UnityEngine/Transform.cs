// Stands in for the Unity engine: Transform hierarchy, RectTransform and RectTransformUtility.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentValue;
        private Vector3 localPositionValue;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        // Used when a RectTransform replaces the plain Transform of a GameObject.
        internal void TakeOver(Transform old)
        {
            parentValue = old.parentValue;
            children = old.children;
            children.ForEach(c => c.parentValue = this);
            if (parentValue != null)
                parentValue.children[parentValue.children.IndexOf(old)] = this;
            localPositionValue = old.localPositionValue;
            localRotationValue = old.localRotationValue;
            localScaleValue = old.localScaleValue;
        }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Vector3 position
        {
            get
            {
                if (parentValue == null)
                    return localPositionValue;
                return parentValue.position + parentValue.rotation * Vector3.Scale(parentValue.lossyScale, localPositionValue);
            }
            set
            {
                if (parentValue == null)
                {
                    localPositionValue = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position);
                localPositionValue = Divide(local, parentValue.lossyScale);
            }
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
        public Quaternion rotation { get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotationValue.eulerAngles; set => localRotationValue = Quaternion.Euler(value); }
        public Transform parent { get => parentValue; set => SetParent(value); }
        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentValue))
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScaleValue = p == null ? scale : Divide(scale, p.lossyScale);
            }
            if (was != gameObject.activeInHierarchy)
                EngineHost.ActiveChanged(gameObject, !was);
        }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Vector3 v = new Vector3(x, y, z);
            position += relativeTo == Space.World ? v : rotation * v;
        }

        public void Rotate(Vector3 eulers) => localRotationValue = localRotationValue * Quaternion.Euler(eulers);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward != Vector3.zero)
                rotation = Quaternion.LookRotation(forward);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>
        /// A transform with no parent keeps its place here, while Unity reorders root objects
        /// within the scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
            }
        }

        public int GetSiblingIndex() => parentValue == null ? 0 : parentValue.children.IndexOf(this);
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches only a direct child's exact name; Unity's Find also takes a slash-separated path
        /// such as "a/b" and walks it down the hierarchy.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.gameObject.name == n);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }

    public sealed class RectTransformUtility
    {
        // Screen and world coincide here, so the local point is the screen point less the rectangle's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
