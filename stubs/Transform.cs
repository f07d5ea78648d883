// Stand-in for Unity's Transform: not Unity, only what the game and its host call. World position and
// rotation come through the parents; angles read back in [0, 360), as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting it keeps the world pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var (p, r) = (position, rotation);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                (position, rotation) = (p, r);
            }
        }

        public void SetParent(Transform p) => parent = p;

        /// <summary>Sets the parent keeping the local pose, as a scene or a copy is laid out.</summary>
        internal void Attach(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform FindChild(string n) => Find(n);
        public Transform root => parentTransform == null ? this : parentTransform.root;

        internal IEnumerable<GameObject> Subtree() => new[] { gameObject }.Concat(children.ToList().SelectMany(c => c.Subtree()));

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                var s = parentTransform.lossyScale;
                var p = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>Turns +z towards the target, with world up.</summary>
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            if (d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        /// <summary>Moves along the axes of relativeTo, or the world's when it is null.</summary>
        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            var v = new Vector3(x, y, z);
            position += relativeTo == null ? v : relativeTo.rotation * v;
        }
    }
}
