// Stand-in for UnityEngine.Transform and RectTransform: a hierarchy with positions and scale
// (no rotation is applied to positions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 position { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 lossyScale => throw new NotImplementedException();
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 eulerAngles { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 right => Vector3.right;
        public Vector3 up => Vector3.up;
        public Vector3 forward => Vector3.forward;
        public Transform parent { get => throw new NotImplementedException(); set => SetParent(value); }
        public Transform root => throw new NotImplementedException();
        public int childCount => throw new NotImplementedException();
        public Transform GetChild(int index) => throw new NotImplementedException();
        public Transform Find(string n) => throw new NotImplementedException();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) => throw new NotImplementedException();
        public void SetAsFirstSibling() => throw new NotImplementedException();
        public void SetAsLastSibling() => throw new NotImplementedException();
        public void SetSiblingIndex(int index) => throw new NotImplementedException();
        public int GetSiblingIndex() => throw new NotImplementedException();
        public bool IsChildOf(Transform p) => throw new NotImplementedException();
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(Vector3 translation) => position += translation;
        public IEnumerator GetEnumerator() => throw new NotImplementedException();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
