// Stands in for 2D physics: colliders' world bounds, point queries, layers and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Only Unity's built-in layers are known, so any project-defined layer name gives -1 here,
        /// where Unity returns its index.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public abstract Bounds bounds { get; }
        public abstract bool OverlapPoint(Vector2 point);
        internal Vector3 Center => transform.TransformPoint(offset);
        internal Vector3 Scale { get { var s = transform.lossyScale; return new(Math.Abs(s.x), Math.Abs(s.y), 1); } }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isPrefab;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// Rotation is ignored, so a turned box is tested as an upright one; Unity rotates a
        /// BoxCollider2D with its transform.
        /// </summary>
        public override Bounds bounds => new(Center, Vector3.Scale(size, Scale));
        public override bool OverlapPoint(Vector2 point) { var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        float R => radius * Math.Max(Scale.x, Scale.y);
        public override Bounds bounds => new(Center, new Vector3(R * 2, R * 2));
        public override bool OverlapPoint(Vector2 point) => Vector2.Distance(point, Center) <= R;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new();

        static IEnumerable<Collider2D> Colliders => Engine.comps.OfType<Collider2D>().Where(c => c.Live);
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) =>
            Colliders.Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();

        static bool Touch(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D && b is not CircleCollider2D) (a, b) = (b, a);
            Bounds x = a.bounds, y = b.bounds;
            if (x.min.x > y.max.x || y.min.x > x.max.x || x.min.y > y.max.y || y.min.y > x.max.y) return false;
            if (b is not CircleCollider2D) return true;
            if (a is CircleCollider2D) return Vector2.Distance(x.center, y.center) <= x.extents.x + y.extents.x;
            var p = new Vector2(Mathf.Clamp(y.center.x, x.min.x, x.max.x), Mathf.Clamp(y.center.y, x.min.y, x.max.y));
            return Vector2.Distance(p, y.center) <= y.extents.x;
        }

        // Each frame: enter, stay and exit messages for every pair of overlapping colliders, to both objects.
        internal static void Step()
        {
            var all = Colliders.ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].gameObject != all[j].gameObject && Touch(all[i], all[j])) now.Add((all[i], all[j]));
            foreach (var p in contacts.Where(p => !now.Contains(p)).ToArray()) Tell(p, "OnTriggerExit2D");
            foreach (var p in now) Tell(p, contacts.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Tell((Collider2D a, Collider2D b) p, string msg)
        {
            Send(p.a, p.b, msg);
            Send(p.b, p.a, msg);
        }
        static void Send(Collider2D to, Collider2D other, string msg)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            foreach (var c in to.gameObject.comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) Engine.Send(c, msg, other, true);
        }
    }
}
