// Stand-in for Unity's Transform and RectTransform: the parent/child tree with local position, rotation and scale.
// World position is the sum of the local positions up the tree (parents' rotation and scale are not applied); there is
// no layout, anchoring or rendering. Every GameObject's transform is a RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Quaternion m_LocalRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentRef;
            set => SetParent(value);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRef)) return;
            Vector3 world = position;
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.RefreshTree(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public void SetAsLastSibling()
        {
            if (parentRef is null) return;
            parentRef.children.Remove(this);
            parentRef.children.Add(this);
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }

        public Vector3 position
        {
            get => parentRef is null ? m_LocalPosition : parentRef.position + m_LocalPosition;
            set => m_LocalPosition = parentRef is null ? value : value - parentRef.position;
        }
    }

    public sealed class RectTransform : Transform { }
}
