// Stand-in for Unity's Transform: parent/child hierarchy with local and world pose (scale does not affect children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == parentTransform) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive) EngineHost.Enliven(gameObject);
            else if (wasActive && !nowActive) EngineHost.Deaden(gameObject);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
