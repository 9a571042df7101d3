// Stand-in of the Unity engine: 2D colliders, bodies and queries as plain geometry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1;

        public bool simulated = true;
        public Vector2 velocity;
        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Mass is ignored, as if every body weighed 1, whereas Unity divides the force by the
            // body's mass.
            if (bodyType == RigidbodyType2D.Dynamic) velocity += force * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }
        // Dynamic bodies fall by gravityScale and move by their velocity.
        internal void Move()
        {
            // Bodies pass through colliders because there is no contact or collision response,
            // unlike Unity's physics step.
            if (!simulated || bodyType != RigidbodyType2D.Dynamic) return;
            velocity += new Vector2(0, -9.81f * gravityScale * Time.deltaTime);
            transform.position += (Vector3)(velocity * Time.deltaTime);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public abstract Bounds bounds { get; }
        public abstract bool OverlapPoint(Vector2 point);
        internal abstract float Distance(Vector2 point);
        internal abstract bool OverlapCircle(Vector2 center, float radius);
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] _points = new Vector2[0];
        public Vector2[] points { get => (Vector2[])_points.Clone(); set => _points = (Vector2[])value.Clone(); }
        internal Vector2[] World() => _points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
        public override Bounds bounds => Bounds.FromPoints(World());

        public override bool OverlapPoint(Vector2 p)
        {
            Vector2[] w = World();
            bool inside = false;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
                if ((w[i].y > p.y) != (w[j].y > p.y) && p.x < (w[j].x - w[i].x) * (p.y - w[i].y) / (w[j].y - w[i].y) + w[i].x)
                    inside = !inside;
            return inside;
        }
        internal override float Distance(Vector2 p)
        {
            Vector2[] w = World();
            float best = float.MaxValue;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
            {
                Vector2 e = w[i] - w[j];
                float t = e.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - w[j], e) / e.sqrMagnitude) : 0;
                best = Math.Min(best, Vector2.Distance(p, w[j] + e * t));
            }
            return best;
        }
        internal override bool OverlapCircle(Vector2 c, float r) => OverlapPoint(c) || Distance(c) <= r;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal Vector2 Center => transform.TransformPoint(offset);
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override Bounds bounds => new Bounds(Center, new Vector3(WorldRadius * 2, WorldRadius * 2, 0));
        public override bool OverlapPoint(Vector2 p) => Vector2.Distance(p, Center) <= WorldRadius;
        internal override float Distance(Vector2 p) => Math.Abs(Vector2.Distance(p, Center) - WorldRadius);
        internal override bool OverlapCircle(Vector2 c, float r) => Vector2.Distance(c, Center) <= r + WorldRadius;
    }

    public class SphereCollider : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Host.layers.Where(l => l.Value == name).Select(l => l.Key).DefaultIfEmpty(-1).First();
        public static int GetMask(params string[] names)
            => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
    }

    public static class Physics2D
    {
        internal static IEnumerable<Collider2D> Colliders(int mask)
            => Host.Live().Where(g => (mask & 1 << g.layer) != 0).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);

        // A zero direction gives the collider at the origin; otherwise the ray is sampled along its length.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            List<Collider2D> colliders = Colliders(layerMask).ToList();
            Vector2 dir = direction.normalized;
            float length = dir == Vector2.zero ? 0 : Math.Min(distance, 1000f);
            // Sampling every 0.01 units can miss colliders thinner than the step, and rays stop at
            // 1000 units, whereas Unity casts the ray exactly over any distance.
            for (float d = 0; d <= length; d += 0.01f)
            {
                Vector2 p = origin + dir * d;
                Collider2D hit = colliders.FirstOrDefault(c => c.OverlapPoint(p));
                if (hit != null) return new RaycastHit2D { collider = hit };
            }
            return new RaycastHit2D();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0)
            => Colliders(layerMask).Where(c => c.OverlapCircle(point, radius)).ToArray();

        // Fills results with the colliders that touch collider; returns the count.
        public static int OverlapCollider(Collider2D collider, ContactFilter2D filter, Collider2D[] results)
        {
            // useTriggers is never read here, whereas Unity uses it to leave out trigger
            // colliders.
            int mask = filter.useLayerMask ? filter.layerMask.value : ~0, n = 0;
            foreach (Collider2D c in Colliders(mask))
            {
                if (n >= results.Length) break;
                if (c == collider || !Touch(collider, c)) continue;
                results[n++] = c;
            }
            return n;
        }

        static bool Touch(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return b.OverlapCircle(ca.Center, ca.WorldRadius);
            if (b is CircleCollider2D cb) return a.OverlapCircle(cb.Center, cb.WorldRadius);
            var pa = (PolygonCollider2D)a;
            var pb = (PolygonCollider2D)b;
            // Two polygons count as touching only when a corner of one lies inside the other, so
            // edges that cross with no corner inside are missed, whereas Unity tests the shapes
            // exactly.
            return pa.World().Any(b.OverlapPoint) || pb.World().Any(a.OverlapPoint);
        }
    }
}
