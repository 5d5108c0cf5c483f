// Stand-in for UnityEngine.Transform and RectTransform: a hierarchy with positions and scale
// (no rotation is applied to positions). Every GameObject's transform is a RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Transform() { }

        /// World position = parent's position + parent's lossyScale ⊙ localPosition.
        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition);
            set => localPosition = m_parent == null ? value : Divide(value - m_parent.position, m_parent.lossyScale);
        }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        internal Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);
        public Quaternion rotation { get; set; } = Quaternion.identity;
        /// Setting the parent keeps the world position (as Unity).
        public Transform parent { get => m_parent; set => SetParent(value); }
        internal Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        /// A direct child by name, or a "a/b" path of names.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.m_children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public void SetParent(Transform p) => Engine.SetParent(this, p, true);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        internal void SetSiblingIndex(int index)
        {
            if (m_parent == null) return; // root order is creation order here
            var list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        /// True for the transform itself and for any of its descendants (as Unity).
        internal bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.m_parent) if (t == p) return true;
            return false;
        }
        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        internal static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        /// The same values as localPosition (x, y), so both views agree.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}
