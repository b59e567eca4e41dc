// Stand-in for UnityEngine's Transform: parent/child hierarchy and local position, scale and rotation (no world math).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;

        internal Transform() { }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        /// <summary>
        /// worldPositionStays is ignored and the local position, scale and angles are kept as they
        /// are, unlike Unity, where true changes the local values so that the world pose stays the
        /// same.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentT)) return;
            if (parent is not null && parent.IsUnder(this))
            {
                Debug.LogError("SetParent: cannot parent '" + name + "' under itself or its own child '" + parent.name + "'");
                return;
            }
            if (parentT is not null) parentT.children.Remove(this);
            else if (go.inScene) SceneRegistry.RemoveRoot(go);
            parentT = parent;
            if (parent is not null)
            {
                parent.children.Add(this);
                if (parent.go.inScene && !go.inScene) SceneRegistry.Enter(go);
            }
            else if (go.inScene) SceneRegistry.AddRoot(go);
            if (go.inScene) Lifecycle.RefreshTree(go);
        }

        internal bool IsUnder(Transform ancestor)
        {
            for (var t = this; t is not null; t = t.parentT)
                if (ReferenceEquals(t, ancestor)) return true;
            return false;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetSiblingIndex(int index)
        {
            if (parentT is null) { SceneRegistry.MoveRoot(go, index); return; }
            var list = parentT.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            var s = (Transform)source;
            localPos = s.localPos;
            localScale = s.localScale;
            localEulerAngles = s.localEulerAngles;
        }
    }
}
