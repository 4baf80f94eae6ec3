// Stands in for Transform and RectTransform: hierarchy, local/world position, scale and rotation about z.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> kids = new();
        internal Vector3 lp, ls = Vector3.one, le;

        public Transform parent { get => parentT; set => SetParent(value); }
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => Norm(le); set => le = value; }
        public Vector3 position { get => parentT is null ? lp : parentT.TransformPoint(lp); set => lp = parentT is null ? value : parentT.InverseTransformPoint(value); }
        public Vector3 eulerAngles { get => Norm(WorldEuler); set => le = parentT is null ? value : value - parentT.WorldEuler; }
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        internal Vector3 WorldEuler => parentT is null ? le : parentT.WorldEuler + le;

        /// <summary>
        /// Only the z angle turns points; x and y angles are stored but ignored, where Unity
        /// applies the full 3D rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { var q = lp + Rot(le.z, Vector3.Scale(ls, p)); return parentT is null ? q : parentT.TransformPoint(q); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Rot(-le.z, (parentT is null ? p : parentT.InverseTransformPoint(p)) - lp);
            return new(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Norm(Vector3 e) => new(Mathf.Repeat(e.x, 360), Mathf.Repeat(e.y, 360), Mathf.Repeat(e.z, 360));
        static Vector3 Rot(float deg, Vector3 v)
        {
            if (deg % 360 == 0) return v;
            float r = deg * Mathf.Deg2Rad, c = MathF.Cos(r), s = MathF.Sin(r);
            return new(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentT)) return;
            Vector3 wp = position, we = WorldEuler, ws = lossyScale;
            var before = go.activeInHierarchy;
            parentT?.kids.Remove(this);
            parentT = parent;
            parent?.kids.Add(this);
            if (worldPositionStays)
            {
                lp = parent is null ? wp : parent.InverseTransformPoint(wp);
                le = parent is null ? we : we - parent.WorldEuler;
                var ps = parent is null ? Vector3.one : parent.lossyScale;
                ls = new(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (before != go.activeInHierarchy) Engine.Activated(go, !before);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/')) if ((t = t.Child(part, false)) is null) return null;
            return t;
        }
        internal Transform Child(string name, bool activeOnly) => kids.Find(k => k.go.name == name && (!activeOnly || k.go.activeSelf));

        List<Transform> Siblings => parentT?.kids;
        /// <summary>
        /// A root transform has no sibling list here, so this does nothing; Unity also reorders
        /// root objects within their scene.
        /// </summary>
        public void SetSiblingIndex(int index) { var s = Siblings; if (s == null) return; s.Remove(this); s.Insert(Math.Clamp(index, 0, s.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        internal virtual void CopyFrom(Transform t) { lp = t.lp; ls = t.ls; le = t.le; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new(100, 100);
        public Vector2 pivot { get; set; } = new(0.5f, 0.5f);
        /// <summary>
        /// Anchors are not modelled, so this is simply the local x and y; Unity measures
        /// anchoredPosition from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => new(lp.x, lp.y); set { lp.x = value.x; lp.y = value.y; } }
        public Rect rect => new(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; }
        }
    }
}
