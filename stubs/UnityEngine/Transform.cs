// Stand-in for Unity's Transform and RectTransform: parent chain, children, sibling order and consistent
// geometry (anchors, pivot, sizeDelta, anchoredPosition, offsets, rect). Rotation is kept but left out of positions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPositionValue;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal override void OnCloned()
        {
            children = new List<Transform>();
        }

        public virtual Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var d = p - position;
            var s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            // Subtracting the parent's Euler angles gives the same result as Unity's
            // inverse-parent product only when both rotations turn about the same single axis.
            set => localRotation = parentTransform == null ? value
                : new Quaternion { eulerAngles = value.eulerAngles - parentTransform.rotation.eulerAngles };
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position;
            var scale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            // Only world position and scale are kept here and localRotation stays as it was. Unity
            // also keeps the world rotation when worldPositionStays is true.
            if (worldPositionStays)
            {
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
                position = pos;
            }
            Engine.RefreshActive(gameObject);
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition;
        float z;

        /// <summary>A new pivot keeps the anchored position, so the rect moves around the pivot point.</summary>
        public Vector2 pivot { get => pivotValue; set => pivotValue = value; }

        Rect ParentRect => parentTransform is RectTransform p ? p.rect : new Rect();

        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                return new Vector2(pr.x + pr.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                    pr.y + pr.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
            }
        }

        public override Vector3 localPosition
        {
            get { var a = AnchorReference + anchoredPosition; return new Vector3(a.x, a.y, z); }
            set { anchoredPosition = (Vector2)value - AnchorReference; z = value.z; }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var size = sizeDelta + new Vector2((anchorMax.x - anchorMin.x) * pr.width, (anchorMax.y - anchorMin.y) * pr.height);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                var d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                var d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        /// <summary>The rect's corners in world space (screen pixels under a canvas).</summary>
        internal Rect WorldRect
        {
            get
            {
                var r = rect;
                Vector2 a = TransformPoint(r.min), b = TransformPoint(r.max);
                return new Rect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Abs(b.x - a.x), System.Math.Abs(b.y - a.y));
            }
        }
    }
}
